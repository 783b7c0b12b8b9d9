/*
 * Drives a TWAIN scanner through a TwainControl and hands each scanned page to the ImageSource
 * base as a bitmap. Initialize lets the user pick a source and stores its product name in
 * SourceName. When a scanner profile matches that name, Initialize copies the attributes of the
 * profile's TWAIN node onto this object's public properties by reflection. Scan reads SourceName
 * and those properties while it negotiates capabilities. It then either pulls pages in a loop or
 * starts a feeder scan whose event handlers add the pages and end the run.
 */
using System;
using System.Xml;
using DTI.ImageMan;

using DTI.ImageMan.Twain;
using System.Reflection;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace DormeVik.OMR.Imaging
{
    public class TWAINScanner : ImageSource
    {
        /// <summary>
        /// This one control holds the selected source and the event subscriptions, and Initialize,
        /// Scan and the handlers all share it.
        /// </summary>
        public TwainControl TWAIN;
        /// <summary>
        /// Set from the active form in Initialize; Scan passes its own handle argument to the
        /// control instead.
        /// </summary>
        IntPtr WindowHandle;
        /// <summary>
        /// Always false, so this source never asks for multi-threaded scanning.
        /// </summary>
        public override bool UseMultiThreadedScanning
        {
            get { return false; }
        }
        /// <summary>
        /// Stays at 100 unless a profile's Resolution attribute replaces it before Scan runs.
        /// </summary>
        private int m_resolution = 100;
        float m_brightness;
        float m_contrast;
        /// <summary>
        /// Chooses between the ScanPage loop and the event-driven ScanAll path in Scan.
        /// </summary>
        bool m_singlepage;

        public TWAINScanner()
        {
            TWAIN = new TwainControl();
            TWAIN.RegistrationKey = "YOUR-REGISTRATION-KEY";
            ((System.ComponentModel.ISupportInitialize)(TWAIN)).BeginInit();
            // The version setting is made between BeginInit and EndInit, so the control applies it
            // during its own initialization.
            TWAIN.UseTwainVersion = DTI.ImageMan.Twain.TwainVersion.V1001Only;
            ((System.ComponentModel.ISupportInitialize)(TWAIN)).EndInit();

        }
        public override bool Initialize()
        {
            // The log file is written in the application's base directory.
            TWAIN.InitializeLogging(AppDomain.CurrentDomain.BaseDirectory + "TwainLog.txt");
            //get the handle of the window that will be scanned to
            this.WindowHandle = Form.ActiveForm.Handle;
            // The method returns false here, before a source is selected, so SourceName and the
            // profile are left unset.
            if (!TWAIN.TwainInstalled)
            {
                MessageBox.Show("TWAIN is not installed correctly on this system.");
                return false;
            }

            TWAIN.SelectScanner();
            SourceName = TWAIN.CurrentSource.ProductName;
            // A null result means no profile matches, and every property keeps its default.
            ScannerProfiles.SelectedProfile = ScannerProfiles.Profiles.Find(SourceName);

            if (ScannerProfiles.SelectedProfile != null)
            {
                //Load Capabilities from Node
                LoadTWAINSettings(ScannerProfiles.SelectedProfile.XmlNode);
            }
            return true;
        }
        /// <summary>
        /// Each attribute of the TWAIN node is matched by name to a public property and converted
        /// with Convert.ChangeType, so Resolution="200" sets Resolution to 200. An attribute with
        /// no matching property makes pinfo null. That attribute, or one whose value won't convert,
        /// throws and is swallowed, so only that attribute is skipped.
        /// </summary>
        void LoadTWAINSettings(XmlNode scannerNode)
        {
            if (scannerNode != null)
            {
                // ".//TWAIN" searches every depth below the profile node, and only the first match
                // is used.
                XmlNode twainNode = scannerNode.SelectSingleNode(".//TWAIN");

                if (twainNode != null)
                {
                    foreach (XmlAttribute attr in twainNode.Attributes)
                    {
                        try
                        {
                            PropertyInfo pinfo = GetType().GetProperty(attr.Name);
                            object obj = Convert.ChangeType(attr.Value, pinfo.PropertyType);
                            pinfo.SetValue(this, obj, null);
                        }
                        catch (Exception) { }
                    }
                }
            }
        }

        public int Resolution
        {
            get { return m_resolution; }
            set { m_resolution = value; }
        }

        public float Brightness
        {
            get
            {
                return m_brightness;
            }
            set { m_brightness = value; }
        }

        public float Contrast
        {
            get
            {
                return m_contrast;
            }
            set { m_contrast = value; }
        }

        public bool SinglePageScanning
        {
            get { return m_singlepage; }
            set { m_singlepage = value; }
        }
        public bool DisableCompression { get; set; }

        public bool Rotate90 { get; set; }        

        public bool ScanInColor { get; set; }
        
        /// <summary>
        /// The handle becomes the control's display handle. The source's own user interface is
        /// disabled, so no source dialog appears during the scan.
        /// </summary>
        public override void Scan(IntPtr handle)
        {
            TWAIN.ShowIndicators = false;
            TWAIN.DisplayHandle = handle;
            TWAIN.UserInterface = UserInterfaces.Disable;
            
            //special settings of the Fujitsu iNSIGHT 20 series of scanners
            if (SourceName.Contains("iNSIGHT 20"))
            {
                TWAIN.NegotiateCapability(Capabilities.ICapAutoBright, false);
                // These capabilities are sent by raw id only when the source name contains the
                // model string checked above.
                TWAIN.NegotiateCapability(32927L, 3);
                TWAIN.NegotiateCapability(32942L, 2);
                // For a name that also contains "Plus", capability 32942 is negotiated again, so
                // its value 1 replaces the 2 sent just before.
                if (SourceName.Contains("Plus"))
                {
                    TWAIN.NegotiateCapability(32942L, 1);
                    TWAIN.NegotiateCapability(33032L, 1);
                }

                TWAIN.NegotiateCapability(32944L, 1);
                TWAIN.NegotiateCapability(32950L, 3);
            }
            // Auto feed is turned on so the feeder supplies pages without a prompt.
            TWAIN.NegotiateCapability(Capabilities.CapAutoFeed, true);
            // Auto brightness is negotiated as on for every model but the iNSIGHT 20 series, whose
            // branch above turned it off.
            if (!SourceName.Contains("iNSIGHT 20"))
                TWAIN.NegotiateCapability(Capabilities.ICapAutoBright, 1);
            TWAIN.NegotiateCapability(Capabilities.ICapNoiseFilter, 1);
            TWAIN.PaperSize = PaperSizes.USLetter;
            TWAIN.Resolution = Resolution;
            TWAIN.Brightness = Brightness;
            TWAIN.Contrast = Contrast;
            TWAIN.Orientation = Orientations.Portrait;
            // Orientation and rotation are reset to portrait and 0 on every call before the
            // Rotate90 check, so a rotation from an earlier scan doesn't carry over.
            TWAIN.NegotiateCapability(Capabilities.ICapRotation, 0);
            if (Rotate90)
            {
                TWAIN.Orientation = Orientations.Left;
                TWAIN.NegotiateCapability(Capabilities.ICapRotation, 90);
            }

            // When DisableCompression is false, compression isn't negotiated at all and the source
            // keeps its own setting.
            if (DisableCompression)
            {
                TWAIN.NegotiateCapability(Capabilities.ICapCompression, 0);
            }

            TWAIN.Duplex = Duplexes.Simplex;
            TWAIN.UseDuplex = false;
            TWAIN.UseADF = true;
            // Black-and-white is set first and is replaced only when ScanInColor is true.
            TWAIN.PixelType = PixelTypes.BW;

            if (ScanInColor)
                TWAIN.PixelType = PixelTypes.Color;

            // This extra capability is sent only when the source name contains either of the two
            // model strings.
            if (SourceName.Contains("fi-6670") || SourceName.Contains("fi-6770"))
                TWAIN.NegotiateCapability(40985L, 2);

            // ScanPage is called until it returns null. Each image is copied into a new Bitmap
            // before it is disposed, so AddBitmap keeps a copy that stays valid. The source is
            // then closed and FinishedScanning is called once.
            if (SinglePageScanning)
            {
                TWAIN.MaxPages = 500;

                Image scanimage = TWAIN.ScanPage();

                while (scanimage != null)
                {
                    AddBitmap(new Bitmap(scanimage));
                    scanimage.Dispose();
                    scanimage = TWAIN.ScanPage();
                }
                TWAIN.CloseSource();
                FinishedScanning();
            }
            else
            {
                // Both paths cap a run at 500 pages.
                TWAIN.MaxPages = 500;

                // Each call in feeder mode first removes the handlers an earlier scan attached, so
                // every page and the completion are handled once.
                TWAIN.PageScanned -= new TwainControl.PageScannedHandler(TWAIN_PageScanned);
                TWAIN.ScanComplete -= new TwainControl.ScanCompleteHandler(TWAIN_ScanComplete);
                TWAIN.ScanCancelled -= new TwainControl.ScanCancelledHandler(TWAIN_ScanCancelled);
                TWAIN.PageScanned += new TwainControl.PageScannedHandler(TWAIN_PageScanned);
                TWAIN.ScanComplete += new TwainControl.ScanCompleteHandler(TWAIN_ScanComplete);
                TWAIN.ScanCancelled += new TwainControl.ScanCancelledHandler(TWAIN_ScanCancelled);
                // In this mode the scan's completed or cancelled handler closes the source and
                // calls FinishedScanning, not this method.
                TWAIN.ScanAll();
            }
        }

        /// <summary>
        /// A cancel ends the run the same way completion does; this handler doesn't remove pages
        /// that were added before the cancel.
        /// </summary>
        void TWAIN_ScanCancelled(object sender, EventArgs e)
        {
            FinishedScanning();
            TWAIN.CloseSource();
        }

        void TWAIN_ScanComplete(object sender, EventArgs e)
        {
            FinishedScanning();
            TWAIN.CloseSource();
        }

        void TWAIN_PageScanned(object sender, PageScannedEventArgs e)
        {
            // The event's image is copied before it is disposed, for the same reason as in the
            // page loop.
            AddBitmap(new Bitmap(e.ScanImage));
            e.ScanImage.Dispose();
        }
        public override void Cleanup()
        {
        }
    }
}
