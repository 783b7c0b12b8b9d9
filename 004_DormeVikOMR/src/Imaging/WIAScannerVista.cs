/*
 * A WIA image source that picks a device on first use, applies the profile and page settings, and
 * transfers one image per GetNextImage call. Scan drives the loop until GetNextImage returns null.
 * While no device is held, GetNextImage runs InitializeScanner. InitializeScanner opens the
 * selection dialog, finds a profile by SourceName, loads its WIA attributes and then writes the
 * device and item properties. Every later call writes the properties again before it transfers.
 * The cached name and device are cleared each time a device is chosen.
 */
using System;
using System.Text;
using System.Reflection;
using System.Drawing;
using System.IO;
using WIA;
using System.Xml;
using System.Windows.Forms;

namespace DormeVik.OMR.Imaging
{
    public partial class WIAScannerVista : ImageSource
    {
        /// <summary>
        /// Null until the dialog returns a device; GetNextImage uses null as the signal to run
        /// selection.
        /// </summary>
        WIA.IDevice m_wiadevice;
        int m_horizontalresolution = 100;
        /// <summary>
        /// Used as the start offset on both axes and subtracted twice from each extent.
        /// </summary>
        int m_margin;
        int m_brightness;
        int m_contrast;
        int m_datatype = 2;
        int m_verticalresolution = 100;
        double m_pagewidth = 8.5;
        double m_pageheight = 11;
        WIA.CommonDialogClass WIADialog = new WIA.CommonDialogClass();
        /// <summary>
        /// This cache and m_currentdevice are reset in GetDeviceDialog, so both are read again for
        /// a newly chosen device.
        /// </summary>
        string m_scannername;
        WIA.Device m_currentdevice;

        public WIAScannerVista()
        {
        }

        public override bool Initialize()
        {
            return true;
        }

        /// <summary>
        /// A cancelled selection or an empty feeder means no pages, but FinishedScanning still runs
        /// once.
        /// </summary>
        public override void Scan(IntPtr handle)
        {
            Bitmap bitmap = GetNextImage();

            while (bitmap != null)
            {
                AddBitmap(bitmap);
                bitmap = GetNextImage();
            }
            FinishedScanning();
        }

        public override void Cleanup()
        {
        }
        /// <summary>
        /// This method initializes the scanner for scanning
        /// </summary>
        protected void InitializeScanner()
        {
            // A failed or cancelled selection leaves m_wiadevice null, and the method stops before
            // anything is configured.
            GetDeviceDialog();
            if (m_wiadevice == null)
                return;

            GetScannerName();
            ScannerProfiles.SelectedProfile = ScannerProfiles.Profiles.Find(SourceName);

            if (ScannerProfiles.SelectedProfile != null)
            {
                //Load Capabilities from Node
                LoadWIASettings(ScannerProfiles.SelectedProfile.XmlNode);
            }
            LoadScannerProfile();
            // The properties are written only after the profile has set this object's properties,
            // so the profile's values are the ones that reach the device.
            SetDeviceProperties();
        }
        void SetDeviceProperties()
        {
            WIAItem = null;
            SetDeviceProperty("Document Handling Select", 1);
            SetDeviceProperty("Pages", 1);
            SetItemProperty("Horizontal Resolution", HorizontalResolution);
            SetItemProperty("Vertical Resolution", VerticalResolution);
            // Start positions are sent only for a positive margin; with a margin of 0 the device
            // keeps its own values.
            if (Margin > 0)
            {
                SetItemProperty("Horizontal Start Position", Margin);
                SetItemProperty("Vertical Start Position", Margin);
            }
            // With 300 dpi, a width of 8.5 and a margin of 50, HorizontalSize is 2550 minus 100,
            // which is 2450.
            SetItemProperty("Horizontal Extent", HorizontalSize);
            SetItemProperty("Vertical Extent", VerticalSize);
            SetItemProperty("Data Type", DataType);
            SetItemProperty("Media Type", 2);
            SetItemProperty("Brightness", Brightness);
            SetItemProperty("Contrast", Contrast);
            ExplodeProperties(WIAItem.Properties, 0);
        }

        void LoadScannerProfile()
        {
        }
        /// <summary>
        /// The caches are cleared before the dialog opens. If the dialog throws, a message is shown
        /// and m_wiadevice keeps the value it had before the call.
        /// </summary>
        public void GetDeviceDialog()
        {
            //get the IDevice using the WIA device selection dialog
            try
            {
                m_scannername = null;
                m_currentdevice = null;
                m_wiadevice = WIADialog.ShowSelectDevice(WiaDeviceType.UnspecifiedDeviceType, true, true);
            }
            catch (Exception)
            {
                MessageBox.Show("Error 3:  Cannot open device selection for WIA!  Make sure drivers are installed.");
            }

        }
        /// <summary>
        /// Works like the reflection loader in WIAScanner, but each value is also written to the
        /// item property of the same name. If SetItemProperty throws after SetValue has succeeded,
        /// this object's property stays set, and the failure is swallowed silently.
        /// </summary>
        void LoadWIASettings(XmlNode scannerNode)
        {
            if (scannerNode != null)
            {
                XmlNode wiaNode = scannerNode.SelectSingleNode(".//WIA");

                if (wiaNode != null)
                {
                    foreach (XmlAttribute attr in wiaNode.Attributes)
                    {
                        try
                        {
                            PropertyInfo pinfo = GetType().GetProperty(attr.Name);
                            object obj = Convert.ChangeType(attr.Value, pinfo.PropertyType);
                            pinfo.SetValue(this, obj, null);
                            SetItemProperty(attr.Name, obj);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Returns the next image from the ADF, will return null if there are no 
        /// images left in the ADF
        /// </summary>
        /// <returns></returns>
        public System.Drawing.Bitmap GetNextImage()
        {
            //Ensure the scanner is properly selected
            if (m_wiadevice == null)
            {
                InitializeScanner();
            }
            // A cancelled or failed device selection ends the scan as an empty feeder does.
            if (m_wiadevice == null)
                return null;
            // The properties are written before every transfer, not only after selection.
            SetDeviceProperties();

            WIA.IImageFile file = null;
            try
            {
                // Any exception from the transfer returns null, which ends Scan's loop.
                file = (WIA.IImageFile)WIADialog.ShowTransfer(WIAItem, "{B96B3CAB-0728-11D3-9D7B-0000F81EF32E}", true);
            }
            catch
            {
                return null;
            }

            // The transferred bytes are decoded from a memory stream. GDI+ needs that stream to
            // stay open for the whole life of the bitmap, so it isn't disposed here.
            MemoryStream ms = new MemoryStream((byte[])file.FileData.get_BinaryData());
            //Return that as a bitmap
            return new Bitmap(ms);
        }
        public WIA.IDevice WIADevice
        {
            get { return m_wiadevice; }
            set { m_wiadevice = value; }
        }
        public int Margin
        {
            get { return m_margin; }
            set { m_margin = value; }
        }
        public int HorizontalResolution
        {
            get { return m_horizontalresolution; }
            set { m_horizontalresolution = value; }
        }

        public int Brightness
        {
            get { return m_brightness; }
            set { m_brightness = value; }
        }

        public int Contrast
        {
            get { return m_contrast; }
            set { m_contrast = value; }
        }

        public int DataType
        {
            get { return m_datatype; }
            set { m_datatype = value; }
        }

        public int VerticalResolution
        {
            get { return m_verticalresolution; }
            set { m_verticalresolution = value; }
        }

        public double PageWidth
        {
            get { return m_pagewidth; }
            set { m_pagewidth = value; }
        }

        public double PageHeight
        {
            get { return m_pageheight; }
            set { m_pageheight = value; }
        }

        public int HorizontalSize
        {
            // The extent in pixels minus both margins: 100 dpi times 8.5 is 850, and with a margin
            // of 25 the result is 800.
            get { return (int)(HorizontalResolution * PageWidth) - Margin * 2; }
        }

        public int VerticalSize
        {
            get { return (int)(VerticalResolution * PageHeight) - Margin * 2; }
        }

        /// <summary>
        /// Read lazily from the device's Description property and cached until the next device
        /// selection.
        /// </summary>
        public string ScannerName
        {
            get 
            {
                if (m_scannername == null)
                    m_scannername = ReadProperty("Description").ToString();
                return m_scannername; 
            }
        }
        /// <summary>
        /// Connects on first use to the listed device whose ID matches WIADevice. If none matches,
        /// it returns null and the search runs again on the next read.
        /// </summary>
        public WIA.Device CurrentDevice
        {
            get
            {
                if (m_currentdevice == null)
                {
                    DeviceManager dm = new DeviceManagerClass();
                    foreach (DeviceInfo info in dm.DeviceInfos)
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
        WIA.Item WIAItem
        {
            get;
            set;
        }
        /// <summary>
        /// Builds one "[id] name : value" line per property, reading the value as a string and
        /// otherwise as an int. A value of neither type gets an "errored" line with a placeholder.
        /// </summary>
        void ExplodeProperties(WIA.Properties props, int a)
        {
            StringBuilder sb = new StringBuilder();
            try
            {
                foreach (WIA.Property prop in props)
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
            catch (Exception)
            {
            }
        }
    }
 }
