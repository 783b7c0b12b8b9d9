/*
 * Wraps one ScannerProfile XML element, keeping its MachineName and ScannerName attributes, its
 * inner XML and the node itself. ToXmlElement rebuilds an equivalent element from the properties
 * rather than from the stored node.
 */
using System;
using System.Xml;

namespace DormeVik.OMR.Imaging
{
    public class ScannerProfile
    {
        string m_machinename = String.Empty;
        string m_scannername = String.Empty;
        string m_profilexml = String.Empty;

        public ScannerProfile(XmlNode node)
        {
            // A missing attribute makes the indexer return null, so reading Value throws.
            MachineName = node.Attributes["MachineName"].Value;
            ScannerName = node.Attributes["ScannerName"].Value;
            ProfileXml = node.InnerXml;
            XmlNode = node;
        }

        public string MachineName
        {
            get
            {
                return m_machinename;
            }
            set
            {
                m_machinename = value;
            }
        }

        public string ScannerName
        {
            get
            {
                return m_scannername;
            }
            set
            {
                m_scannername = value;
            }
        }

        public string ProfileXml
        {
            get
            {
                return m_profilexml;
            }
            set
            {
                m_profilexml = value;
            }
        }

        public XmlNode XmlNode { get; set; }

        public XmlElement ToXmlElement(XmlDocument xmlDoc) 
        {
            // Any changes made to the properties are reflected in the new element; the XmlNode
            // property is not used here.
            XmlElement result = xmlDoc.CreateElement("ScannerProfile");
            result.SetAttribute("MachineName", this.MachineName);
            result.SetAttribute("ScannerName", this.ScannerName);
            // ProfileXml must be a well-formed XML fragment, or setting InnerXml throws.
            result.InnerXml = this.ProfileXml;

            return result;
        }
    }
}
