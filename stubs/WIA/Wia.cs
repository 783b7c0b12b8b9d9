// Stand-in for Windows Image Acquisition's automation library (the WIA namespace): one plain
// scanner whose feeder is a folder of page images. WIA_FEEDER_FOLDER names the folder; without
// it there is no device. WIA_DEVICE_NAME is the device's Description (so that a scanner profile
// can match it). Each transfer hands over the next page as BMP bytes; an empty feeder throws, as
// a real one does, and is then loaded again from the folder for the next batch. It shows no
// dialog and drives no device; the properties only keep the values written to them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace WIA
{
    public enum WiaDeviceType
    {
        UnspecifiedDeviceType = 0
    }

    public class Property
    {
        private object m_value;

        public Property(int propertyId, string name, object value)
        {
            PropertyID = propertyId;
            Name = name;
            m_value = value;
        }

        public int PropertyID { get; }
        public string Name { get; }

        public object get_Value()
        {
            return m_value;
        }

        public void set_Value(ref object value)
        {
            m_value = value;
        }
    }

    public class Properties : IEnumerable
    {
        private readonly List<Property> m_properties;

        public Properties(params Property[] properties)
        {
            m_properties = new List<Property>(properties);
        }

        public IEnumerator GetEnumerator()
        {
            return m_properties.GetEnumerator();
        }
    }

    public class Item
    {
        internal Item(FolderDevice device)
        {
            Device = device;
        }

        internal FolderDevice Device { get; }

        public Properties Properties { get; } = new Properties(
            new Property(4103, "Data Type", 2),
            new Property(4108, "Media Type", 2),
            new Property(6147, "Horizontal Resolution", 100),
            new Property(6148, "Vertical Resolution", 100),
            new Property(6149, "Horizontal Start Position", 0),
            new Property(6150, "Vertical Start Position", 0),
            new Property(6151, "Horizontal Extent", 850),
            new Property(6152, "Vertical Extent", 1100),
            new Property(6154, "Brightness", 0),
            new Property(6155, "Contrast", 0));
    }

    public class Items
    {
        private readonly Item m_item;

        internal Items(Item item)
        {
            m_item = item;
        }

        /// <summary>
        /// WIA counts items from 1; the stand-in has one.
        /// </summary>
        public Item this[int index]
        {
            get
            {
                if (index != 1)
                    throw new ArgumentOutOfRangeException(nameof(index));
                return m_item;
            }
        }
    }

    public interface IDevice
    {
        string DeviceID { get; }
        Properties Properties { get; }
        Items Items { get; }
    }

    public interface Device : IDevice
    {
    }

    internal class FolderDevice : Device
    {
        private readonly string m_folder;
        private Queue<string> m_feeder;

        public FolderDevice(string folder)
        {
            m_folder = folder;
            Items = new Items(new Item(this));
            Properties = new Properties(
                new Property(2, "Device ID", DeviceID),
                new Property(4, "Description", Environment.GetEnvironmentVariable("WIA_DEVICE_NAME") ?? "WIA Stand-in Scanner"),
                new Property(3088, "Document Handling Select", 1),
                new Property(3096, "Pages", 1));
        }

        public string DeviceID
        {
            get { return "{6BDD1FC6-810F-11D0-BEC7-08002BE2092F}\\0000"; }
        }

        public Properties Properties { get; }
        public Items Items { get; }

        /// <summary>
        /// Takes the next page from the feeder; when it is empty the feeder is loaded again and
        /// the transfer fails.
        /// </summary>
        public byte[] TakePage()
        {
            if (m_feeder == null)
                m_feeder = new Queue<string>(Directory.GetFiles(m_folder).OrderBy(f => f, StringComparer.Ordinal));

            if (m_feeder.Count == 0)
            {
                m_feeder = null;
                throw new InvalidOperationException("The document feeder is empty.");
            }

            using (Image page = Image.FromFile(m_feeder.Dequeue()))
            using (MemoryStream bmp = new MemoryStream())
            {
                page.Save(bmp, ImageFormat.Bmp);
                return bmp.ToArray();
            }
        }
    }

    public class DeviceInfo
    {
        private readonly string m_folder;

        internal DeviceInfo(string folder)
        {
            m_folder = folder;
        }

        public string DeviceID
        {
            get { return new FolderDevice(m_folder).DeviceID; }
        }

        public Device Connect()
        {
            return new FolderDevice(m_folder);
        }
    }

    public class DeviceInfos : IEnumerable
    {
        private readonly List<DeviceInfo> m_infos = new List<DeviceInfo>();

        internal DeviceInfos()
        {
            string folder = Environment.GetEnvironmentVariable("WIA_FEEDER_FOLDER");
            if (Directory.Exists(folder))
                m_infos.Add(new DeviceInfo(folder));
        }

        public int Count
        {
            get { return m_infos.Count; }
        }

        public IEnumerator GetEnumerator()
        {
            return m_infos.GetEnumerator();
        }
    }

    public interface DeviceManager
    {
        DeviceInfos DeviceInfos { get; }
    }

    public class DeviceManagerClass : DeviceManager
    {
        public DeviceInfos DeviceInfos
        {
            get { return new DeviceInfos(); }
        }
    }

    public class Vector
    {
        private readonly byte[] m_data;

        internal Vector(byte[] data)
        {
            m_data = data;
        }

        public object get_BinaryData()
        {
            return m_data;
        }
    }

    public interface IImageFile
    {
        Vector FileData { get; }
    }

    internal class ImageFile : IImageFile
    {
        public ImageFile(byte[] data)
        {
            FileData = new Vector(data);
        }

        public Vector FileData { get; }
    }

    public class CommonDialogClass
    {
        /// <summary>
        /// Picks the one device there is; with none it throws, as WIA does.
        /// </summary>
        public Device ShowSelectDevice(WiaDeviceType deviceType, bool alwaysSelectDevice, bool cancelError)
        {
            foreach (DeviceInfo info in new DeviceManagerClass().DeviceInfos)
                return info.Connect();
            throw new InvalidOperationException("No WIA device is available.");
        }

        public object ShowTransfer(Item item, string formatId, bool cancelError)
        {
            return new ImageFile(item.Device.TakePage());
        }
    }
}
