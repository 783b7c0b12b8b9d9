/*
 * Drives a TWAIN scanner through a Dynamsoft TwainManager as an ImageSource. Initialize shows the
 * source selection dialog, keeps the chosen source's name and copies attributes from a matching
 * scanner profile onto this object's properties. Scan then reopens the source and sets
 * capabilities from those properties and from checks on the source name. It starts acquisition
 * with this object as the callback: each transferred page reaches AddBitmap, and the all-done,
 * UI-close, cancel and error callbacks each call FinishedScanning. Scan uses m_twain and
 * SourceName, so Initialize must have returned true first.
 */
using System;
using Dynamsoft.TWAIN.Interface;
using System.Windows.Forms;
using Dynamsoft.TWAIN;
using System.Drawing;
using System.Drawing.Imaging;
using System.Xml;
using DormeVik.OMR.TWAIN;

namespace DormeVik.OMR.Imaging
{
    public class TWAINScanner : ImageSource, IAcquireCallback
    {
        public override bool UseMultiThreadedScanning 
        { 
            get { return false; } 
        }
        
        public TwainManager m_twain = null;
        string m_key = "YOUR_TWAIN_LICENSE_KEY";
        int m_resolution = 100;
        bool m_singlepage = false;
        /// <summary>
        /// Zero means unset for brightness and contrast: their getters then read the device's
        /// current value instead.
        /// </summary>
        float m_brightness = 0;
        float m_contrast = 0;

        public TWAINScanner()
        {
        }

        public override bool SourceAvailable
        {
            get
            {
                // A separate manager, disposed right away, counts sources, so this check works
                // before Initialize.
                using (TwainManager test = new TwainManager(m_key))
                {
                    if (test.SourceCount > 0) return true;
                }
                return false;
            }
        }

        public override bool Initialize()
        {
            m_twain = new TwainManager(m_key);
            m_twain.LogLevel = 1;

            bool dialogresult = m_twain.SelectSource();

            if (dialogresult)
            {
                // The selected source is closed at once; Scan opens it again itself.
                m_twain.CloseSource();
                SourceName = m_twain.CurrentSourceName;

                // With no profile for this source name, the property defaults stay in place.
                ScannerProfiles.SelectedProfile = ScannerProfiles.Profiles.Find(SourceName);

                if (ScannerProfiles.SelectedProfile != null)
                    LoadTWAINSettings(ScannerProfiles.SelectedProfile.XmlNode);
            }
            else
            {
                m_twain.Dispose();
                // Nulling after dispose lets Cleanup's null check skip the disposed manager.
                m_twain = null;
            }
            return dialogresult;
        }

        /// <summary>
        /// Each attribute of the first m_twain element under the profile is taken as a public
        /// property name of this class, and its text is converted to that property's type, so
        /// Resolution="200" sets Resolution to 200. An attribute that names no property, or whose
        /// text won't convert, throws inside the try and is skipped.
        /// </summary>
        void LoadTWAINSettings(XmlNode scannerNode)
        {
            if (scannerNode != null)
            {
                XmlNode profileNode = scannerNode.SelectSingleNode(".//m_twain");
                if (profileNode != null)
                {
                    foreach (XmlAttribute attr in profileNode.Attributes)
                    {
                        try
                        {
                            System.Reflection.PropertyInfo pinfo = this.GetType().GetProperty(attr.Name);
                            object value = Convert.ChangeType(attr.Value, pinfo.PropertyType);
                            pinfo.SetValue(this, value, null);
                        }
                        catch (Exception) { }
                    }
                }
            }
        }

        public int Resolution
        {
            set { m_resolution = value; }
            get { return m_resolution; }
        }

        public float Brightness
        {
            set { m_brightness = value; }
            // The device value is cached on first read; if the device also reports zero, every
            // read asks it again.
            get { if (m_brightness == 0) { m_brightness = m_twain.Brightness; } return m_brightness; }
        }

        public float Contrast
        {
            set { m_contrast = value; }
            get { if (m_contrast == 0) { m_contrast = m_twain.Contrast; } return m_contrast; }
        }

        public bool SinglePageScanning
        {
            set { m_singlepage = value; }
            get { return m_singlepage; }
        }

        public bool DisableCompression
        {
            get;
            set;
        }

        public bool Rotate90
        {
            get;
            set;
        }

        public bool ScanInColor
        {
            get;
            set;
        }

        public bool IfGetImageInfo
        {
            get { return false; }
        }

        public bool IfGetExtImageInfo
        {
            get { return false; }
        }

        public override void Scan(IntPtr handle)
        {
            m_twain.CloseSource();
            m_twain.OpenSource();
            m_twain.IfShowUI = false;
            m_twain.IfShowIndicator = false;
            m_twain.SetWindowHandle(handle);

            // Model-specific capability values for sources whose name contains iNSIGHT 20; Plus
            // models change 32942 from 2 to 1 and also set 33032.
            if (SourceName.Contains("iNSIGHT 20"))
            {
                m_twain.IfAutoBright = false;
                m_twain.SetCapItems(32927, 3);
                m_twain.SetCapItems(32942, 2);
                if (SourceName.Contains("Plus"))
                {
                    m_twain.SetCapItems(32942, 1);
                    m_twain.SetCapItems(33032, 1);
                }
                m_twain.SetCapItems(32944, 1);
                m_twain.SetCapItems(32950, 3);
            }
            m_twain.IfAutoFeed = true;
            // Auto brightness is on for every model but the iNSIGHT 20 series, whose block above
            // turned it off.
            m_twain.IfAutoBright = !SourceName.Contains("iNSIGHT 20");
            m_twain.PageSize = (short)Dynamsoft.TWAIN.Enums.TWElementsSize.TWSS_USLETTER;
            m_twain.SetCapItems(4424, 1);

            m_twain.Resolution = Resolution;
            m_twain.Brightness = Brightness;
            m_twain.Contrast = Contrast;

            // Orientation and 0x1121 are reset to zero on every scan because m_twain outlives each
            // call, so a previous Rotate90 setting would otherwise stay in effect.
            m_twain.SetCapItems((int)TwCap.Orientation, 0);
            m_twain.SetCapItems(0x1121, 0);

            if (Rotate90)
            {
                m_twain.SetCapItems((int)TwCap.Orientation, 3);
                m_twain.SetCapItems(0x1121, 90);
            }

            if (DisableCompression)
            {
                m_twain.SetCapItems((int)TwCap.ICompression, 0);
            }

            m_twain.IfDuplexEnabled = false;
            m_twain.IfFeederEnabled = true;
            // Grayscale unless ScanInColor asks for RGB.
            m_twain.PixelType = Dynamsoft.TWAIN.Enums.TWICapPixelType.TWPT_GRAY;
            if (ScanInColor) m_twain.PixelType = Dynamsoft.TWAIN.Enums.TWICapPixelType.TWPT_RGB;

            if (SourceName.Contains("fi-6670") || SourceName.Contains("fi-6770"))
            {
                m_twain.SetCapItems(40985, 2);
            }

            // Pages come back through the IAcquireCallback methods below on this object.
            m_twain.AcquireImage(this);

            m_twain.CloseSource();
        }

        public override void Cleanup()
        {
            // m_twain is null when Initialize was never called or its dialog was cancelled.
            if (m_twain == null) return;
            m_twain.CloseSource();
            m_twain.Dispose();
        }

        #region IAcquireCallback Members

        public void OnPreAllTransfers()
        {

        }

        public bool OnPreTransfer()
        {
            return true;
        }

        public bool OnPostTransfer(Bitmap bit, string info)
        {
            AddBitmap(bit);

            return true;
        }
        
        public void OnPostAllTransfers()
        {
            FinishedScanning();
        }

        public void OnSourceUIClose()
        {
            FinishedScanning();
        }

        public void OnTransferCancelled()
        {
            FinishedScanning();
        }


        public void OnTransferError()
        {
            FinishedScanning();
        }
        #endregion
    }
}
