/*
 * Loads every ScannerProfile element from an XML document into a typed list of ScannerProfile
 * objects. The static Profiles and SelectedProfile properties hold one process-wide set and
 * choice, and Find picks a profile for a scanner name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace DormeVik.OMR.Imaging
{
    public class ScannerProfiles : CollectionBase
    {
        #region Class Methods

        public ScannerProfiles(XmlDocument xmlDoc)
        {
            LoadXml(xmlDoc);
        }

        public ScannerProfiles(string xmlData)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(xmlData);
            LoadXml(xmlDoc);
        }

        protected void LoadXml(XmlDocument xmlDoc)
        {
            // The //ScannerProfile query matches elements at any depth, and they are added in
            // document order.
            foreach (XmlNode node in xmlDoc.SelectNodes("//ScannerProfile"))
            {
                ScannerProfile p = new ScannerProfile(node);
                this.Add(p);
            }
        }

        public static void SetGlobalProfiles(XmlDocument xmlDoc)
        {
            // This replaces the global set but leaves SelectedProfile unchanged.
            ScannerProfiles.Profiles = new ScannerProfiles(xmlDoc); 
        }

        #endregion

        public static ScannerProfiles Profiles
        {
            get;
            set;
        }

        public static ScannerProfile SelectedProfile
        {
            get;
            set;
        }

        #region CollectionBase Functions / Accessors

        public ScannerProfile this[int index]
        {
            get
            {
                return (ScannerProfile)List[index];
            }
            set
            {
                List[index] = value;
            }
        }

        public int Add(ScannerProfile item)
        {
            return List.Add(item);
        }

        /// <summary>
        /// Returns the first profile in list order that matches, or null if none does.
        /// </summary>
        public ScannerProfile Find(string scannerName)
        {
            if (scannerName == null)
                return null;

            foreach (ScannerProfile p in List)
            {
                // A profile matches if the requested name contains its ScannerName
                // (case-sensitive) or equals it ignoring case; for example, "Model 5 Duplex"
                // matches a profile named "Model 5". A profile with an empty ScannerName matches
                // any name.
                if (scannerName.Contains(p.ScannerName) || String.Compare(p.ScannerName, scannerName, true) == 0)
                {
                    return p;
                }
            }

            return null;
        }

        #endregion
    }
}
