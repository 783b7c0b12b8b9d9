/*
 * Drives a WIA scanner as an ImageSource. Initialize shows the WIA device selection dialog; if a
 * device was chosen, InitializeScanner looks up the scanner profile by SourceName and copies its
 * WIA attributes onto this object's properties and the item. It then writes the scan settings to
 * the device and item. Scan calls GetNextImage repeatedly, handing each Bitmap to AddBitmap until
 * it returns null, then calls FinishedScanning. GetNextImage rewrites every setting before each
 * page, so changed property values take effect on the next transfer.
 */
using System;
using System.Text;
using WIA;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Xml;

namespace DormeVik.OMR.Imaging
{
    public partial class WIAScannerVista : ImageSource
    {
        IDevice m_wiadevice = null;
        string m_scannername = null;
        /// <summary>
        /// Margin in pixels: it is used as the start position and subtracted twice from each
        /// extent.
        /// </summary>
        int m_margin = 0;
        Device m_currentdevice = null;
        int m_horizontalresolution = 100;
        int m_brightness = 0;
        int m_contrast = 0;
        /// <summary>
        /// Default data type 2; SetDeviceProperties writes it for Data Type.
        /// </summary>
        int m_datatype = 2;
        int m_verticalresolution = 100;
        /// <summary>
        /// Page size in inches; HorizontalSize and VerticalSize multiply it by the resolutions to
        /// get the scan extents in pixels.
        /// </summary>
        double m_pagewidth = 8.50;
        double m_pageheight = 11.00;

        public override bool Initialize()
        {
            GetDeviceDialog();
            // Success is judged by whether a device is assigned, not by GetDeviceDialog's return
            // value.
            if (WIADevice == null) return false;

            InitializeScanner();

            return true;
        }

        public override bool SourceAvailable
        {
            get 
            {
                // Any WIA device of any type counts as an available source.
                WIA.DeviceInfos infos = new DeviceManagerClass().DeviceInfos;
                if (infos.Count > 0) return true;
                return false;
            }
        }

        public override void Scan(IntPtr handle)
        {
            #region -- main --
            for (Bitmap bit = GetNextImage(); bit != null; bit = GetNextImage())
            {
                AddBitmap(bit);
            }
            #endregion

            FinishedScanning();
        }

        public override void Cleanup()
        {

        }


        protected void InitializeScanner()
        {
            GetScannerName();

            ScannerProfiles.SelectedProfile = ScannerProfiles.Profiles.Find(SourceName);

            if (ScannerProfiles.SelectedProfile != null)
                LoadWIASettings(ScannerProfiles.SelectedProfile.XmlNode);

            LoadScannerProfile();

            SetDeviceProperties();
        }

        private void SetDeviceProperties()
        {
            WIAItem = null;

            SetDeviceProperty("Document Handling Select", 1);
            SetDeviceProperty("Pages", 1);

            SetItemProperty("Horizontal Resolution", HorizontalResolution);
            SetItemProperty("Vertical Resolution", VerticalResolution);
            // Start positions are written only for a positive margin, while the extents below
            // always subtract it.
            if (Margin > 0)
            {
                SetItemProperty("Horizontal Start Position", Margin);
                SetItemProperty("Vertical Start Position", Margin);
            }
            // Extent example with the defaults: 100 dpi × 8.5 in = 850 pixels wide and 100 × 11 =
            // 1100 high; a margin of 10 gives 830 by 1080.
            SetItemProperty("Horizontal Extent", HorizontalSize);
            SetItemProperty("Vertical Extent", VerticalSize);

            SetItemProperty("Data Type", DataType);
            SetItemProperty("Media Type", 2);
            SetItemProperty("Brightness", Brightness);
            SetItemProperty("Contrast", Contrast);
            ExplodeProperties(WIAItem.Properties, 0);
        }

        private void LoadScannerProfile()
        {
        }

        WIA.CommonDialogClass WIADialog = new CommonDialogClass();
        public bool GetDeviceDialog()
        {
            try
            {
                // Clearing the cached name and device makes ScannerName and CurrentDevice look
                // them up again for the newly selected device.
                m_scannername = null;
                m_currentdevice = null;
                // With CancelError true, WIA raises an error when the user cancels, and the catch
                // below turns it into false.
                m_wiadevice = WIADialog.ShowSelectDevice(WiaDeviceType.UnspecifiedDeviceType, true, true);
            }
            catch (Exception)
            { 
                return false; 
            }
            return true;
        }

        /// <summary>
        /// Works like the TWAIN profile loader but reads the first WIA element. Each accepted
        /// attribute is also passed to SetItemProperty under the same name, so an attribute such as
        /// Brightness sets both the C# property and the WIA item property. Attributes that name no
        /// property of this class, or whose text won't convert, are skipped.
        /// </summary>
        void LoadWIASettings(XmlNode scannerNode)
        {
            if (scannerNode != null)
            {
                XmlNode profileNode = scannerNode.SelectSingleNode(".//WIA");
                if (profileNode != null)
                {
                    foreach (XmlAttribute attr in profileNode.Attributes)
                    {
                        try
                        {
                            System.Reflection.PropertyInfo pinfo = this.GetType().GetProperty(attr.Name);
                            object value = Convert.ChangeType(attr.Value, pinfo.PropertyType);
                            pinfo.SetValue(this, value, null);
                            SetItemProperty(attr.Name, value);
                        }
                        catch (Exception) { }
                    }
                }
            }
        }

        public Bitmap GetNextImage()
        {
            // Allows scanning without a prior Initialize, as long as a device was assigned; with
            // none there is no page to return.
            if (m_wiadevice == null)
                return null;
            // A null WIAItem means the scanner was never set up here, so the full profile and
            // settings pass runs first.
            if (WIAItem == null)
            {
                InitializeScanner();

            }

            // Settings are rewritten before each page, even right after the initialization just
            // above.
            SetDeviceProperties();

            IImageFile image = null;
            try
            {
                // Any exception during transfer, including a user cancel, returns null, which ends
                // the loop in Scan.
                image = (IImageFile)WIADialog.ShowTransfer(WIAItem, "{B96B3CAB-0728-11D3-9D7B-0000F81EF32E}", true);
            }
            catch
            {
                return null;
            }

            // The MemoryStream is left open because a GDI+ Bitmap built from a stream needs that
            // stream for its whole lifetime.
            MemoryStream ms = new MemoryStream((Byte[])image.FileData.get_BinaryData());
            return new Bitmap(ms);
        }

        public WIA.IDevice WIADevice
        {
            set { m_wiadevice = value; }
            get { return m_wiadevice; }
        }

        public int Margin
        {
            set { m_margin = value; }
            get { return m_margin; }
        }

        public int HorizontalResolution
        {
            set { m_horizontalresolution = value; }
            get { return m_horizontalresolution; }
        }

        public int Brightness
        {
            set { m_brightness = value; }
            get { return m_brightness; }
        }

        public int Contrast
        {
            set { m_contrast = value; }
            get { return m_contrast; }
        }

        public int DataType
        {
            set { m_datatype = value; }
            get { return m_datatype; }
        }

        public int VerticalResolution
        {
            set { m_verticalresolution = value; }
            get { return m_verticalresolution; }
        }

        public double PageWidth
        {
            set { m_pagewidth = value; }
            get { return m_pagewidth; }
        }

        public double PageHeight
        {
            set { m_pageheight = value; }
            get { return m_pageheight; }
        }

        public int HorizontalSize
        {
            get { return (int)(HorizontalResolution * PageWidth) - (Margin * 2); }
        }

        public int VerticalSize
        {
            get { return (int)(VerticalResolution * PageHeight) - (Margin * 2); }
        }

        public string ScannerName
        {
            get
            {
                // Read once from the device's Description property and cached until
                // GetDeviceDialog clears it.
                if (m_scannername == null)
                {
                    m_scannername = ReadProperty("Description").ToString();
                }
                return m_scannername;
            }
        }

        public Device CurrentDevice
        {
            get
            {
                // Connects to the device whose DeviceID matches the selected one; if none matches,
                // null is returned and the search repeats on the next read.
                if (m_currentdevice == null)
                {
                    DeviceManager manager = new DeviceManagerClass();
                    foreach (DeviceInfo info in manager.DeviceInfos)
                    {
                        if (info.DeviceID == WIADevice.DeviceID)
                        {
                            m_currentdevice = info.Connect();
                        }
                    }
                }
                return m_currentdevice;
            }
        }

        Item WIAItem
        {
            set;
            get;
        }

        /// <summary>
        /// Formats each property as [id] name : value, trying the value as a string first, then as
        /// an int, and marking the line as errored when both casts throw.
        /// </summary>
        void ExplodeProperties(Properties props, int a)
        {
            StringBuilder sb = new StringBuilder();
            try
            {
                foreach (Property prop in props)
                {
                    try
                    {
                        sb.Append(String.Format("[{0}] {1} : {2}\r\n", prop.PropertyID, prop.Name, (string)prop.get_Value()));
                    }
                    catch
                    {
                        try
                        {
                            sb.Append(String.Format("[{0}] {1} : {2}\r\n", prop.PropertyID, prop.Name, ((int)prop.get_Value()).ToString()));
                        }
                        catch
                        {
                            sb.Append(String.Format("[{0}] - errored {1} : xxxxx\r\n", prop.PropertyID, prop.Name));
                        }
                    }
                }
            }
            catch (Exception) { }
        }
    }
}
