/*
 * Holds the WIA scan settings and the diagnostic helpers for a WIA device on top of the
 * ImageSource base. Scan calls GetNextImage until it returns null, passes each bitmap to AddBitmap
 * and then signals completion once. LoadWIASettings fills the settings from a profile's WIA node
 * by reflection. The pixel extents come from resolution times page size. A setting that fails to
 * load is logged to fixed text files together with a dump of the device's item and device
 * properties.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml;
using WIA;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;

namespace DormeVik.OMR.Imaging
{
    public partial class WIAScanner : ImageSource
    {
        /// <summary>
        /// WriteItemPropertiesToFile reads this device's root item and its matching connected
        /// device, so the dump depends on this field being set.
        /// </summary>
        WIA.IDevice m_wiadevice;
        int m_horizontalresolution = 100;
        int m_brightness;
        int m_contrast;
        int m_datatype = 2;
        int m_verticalresolution = 100;
        /// <summary>
        /// The page width and height default to 8.5 by 11; multiplied by a resolution, they give
        /// the pixel extents below.
        /// </summary>
        double m_pagewidth = 8.5;
        double m_pageheight = 11;
        /// <summary>
        /// Built on the first read of GrayscalePalette and then reused.
        /// </summary>
        ColorPalette m_colorpalette;
        object propertyName;
        object setValue;

        WIA.CommonDialogClass WIADialog = new CommonDialogClass();

        /// <summary>
        /// The ID of the root item whose properties the property dump lists first.
        /// </summary>
        string MainItemID = "0000\\Root\\Top";

        public string ScannerName = "";

        public WIAScanner()
        {
        }

        public override bool Initialize()
        {
            return true;
        }

        /// <summary>
        /// An empty feeder means no AddBitmap calls, but FinishedScanning still runs once.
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
        /// Writes the exception text to one fixed file, then the property dump to a second file;
        /// each write replaces any existing file. Any failure, such as a null device during the
        /// dump, is swallowed, so logging never throws back into LoadWIASettings.
        /// </summary>
        void WriteException(Exception ex)
        {
            try
            {
                StreamWriter sw = new StreamWriter("C:\\awarescanner1.txt");
                sw.WriteLine(ex.ToString());
                sw.Close();

                WriteItemPropertiesToFile("C:\\awarescanner2.txt");    
            }
            catch { }
        }

        /// <summary>
        /// The root item's properties are written first, then a separator line, then the properties
        /// of the connected device that has the same ID. A device property that reads as neither
        /// string nor int is left out.
        /// </summary>
        void WriteItemPropertiesToFile(string filename)
        {
            // Write out properties
            // Write the item properties
            using StreamWriter sw = new StreamWriter(filename);
            sw.Write("Device ID: " + m_wiadevice.DeviceID + "\r\n");
            // Each value is written as a string first. If that cast throws, it is written as an
            // int. A value that is neither type escapes this loop, because only the second catch
            // level below guards the device properties; the writer is closed all the same.
            foreach (WIA.Property p in m_wiadevice.GetItem(MainItemID).Properties)
            {
                try
                {
                    sw.Write(p.Name + " : " + (string)p.get_Value() + "\r\n");
                }
                catch
                {
                    sw.Write(p.Name + " : " + ((int)p.get_Value()).ToString() + "\r\n");
                }
            }
            sw.WriteLine("**************");
            // Write the scanner properties
            DeviceManager dm = new DeviceManagerClass();
            // A new DeviceManager lists every device, and only the entry whose ID matches
            // m_wiadevice is connected and written.
            foreach (DeviceInfo info in dm.DeviceInfos)
            {
                if (info.DeviceID == m_wiadevice.DeviceID)
                {
                    WIA.Device device = info.Connect();
                    foreach (Property device_prop in device.Properties)
                    {
                        try
                        {
                            sw.Write(device_prop.Name + " : " + (string)device_prop.get_Value() + "\r\n");
                        }
                        catch
                        {
                            try
                            {
                                sw.Write(device_prop.Name + " : " + ((int)device_prop.get_Value()).ToString() + "\r\n");
                            }
                            catch
                            {

                            }
                        }
                    }
                }
            }
            sw.Close();
        }
        /// <summary>
        /// Maps WIA node attributes onto same-named properties. A name or value that fails is logged
        /// through WriteException.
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
                            // HorizontalResolution="300" becomes the int 300. An unknown name
                            // leaves pinfo null and throws here, and WriteException logs it; the
                            // remaining attributes still load.
                            object obj = Convert.ChangeType(attr.Value, pinfo.PropertyType);
                            pinfo.SetValue(this, obj, null);
                        }
                        catch (Exception ex)
                        {
                            WriteException(ex);
                        }
                    }
                }
            }
        }
        void LoadScannerProfile(ScannerProfile profile)
        {
        }
       
        public WIA.IDevice WIADevice
        {
            get { return m_wiadevice; }
            set { m_wiadevice = value; }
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

        /// <summary>
        /// Truncated toward zero: 300 times 8.5 gives 2550, and 75 times 8.5 gives 637.5, which
        /// becomes 637.
        /// </summary>
        public int HorizontalSize
        {
            get { return (int)(HorizontalResolution * PageWidth); }
        }

        public int VerticalSize
        {
            // With the defaults, 100 times 11 gives 1100 pixels.
            get { return (int)(VerticalResolution * PageHeight); }
        }

        /// <summary>
        /// Builds a 256-entry grayscale palette in which entry i is (i, i, i), so entry 128 is
        /// mid-gray. ColorPalette has no public constructor, so the palette is taken from a
        /// temporary 8-bit indexed bitmap. Palette returns a copy, so editing it after the bitmap
        /// is disposed is fine.
        /// </summary>
        ColorPalette GrayscalePalette
        {
            get
            {
                if (m_colorpalette == null)
                {
                    Bitmap temp = new Bitmap(1, 1, PixelFormat.Format8bppIndexed);
                    m_colorpalette = temp.Palette;
                    temp.Dispose();

                    for (int i = 0; i < 256; i++)
                    {
                        m_colorpalette.Entries[i] = Color.FromArgb(i, i, i);
                    }
                }
                return m_colorpalette;
            }
        }

        /// <summary>
        /// Collects one "name : value" line per property, reading the value as a string and
        /// otherwise as an int, and skips any other type. Then it creates or overwrites a text file
        /// whose name contains a and writes all the lines at once.
        /// </summary>
        void ExplodeProperties(WIA.Properties props, int a)
        {
            StringBuilder sb = new StringBuilder();
            System.IO.StreamWriter sw;
            foreach (WIA.Property prop in props)
            {
                try
                {
                    sb.Append(prop.Name + " : " + (string)prop.get_Value() + "\r\n");

                }
                catch
                {
                    try
                    {
                        sb.Append(prop.Name + " : " + ((int)prop.get_Value()).ToString() + "\r\n");
                    }
                    catch { }
                }
            }
            sw = System.IO.File.CreateText(String.Format("C:\\omrdata{0}.txt", a));
            
            sw.Write(sb.ToString());
            sw.Flush();
            sw.Close();
        }
    }
}
