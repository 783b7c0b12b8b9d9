using WIA;

namespace DormeVik.OMR.Imaging
{
    /// <summary>
    /// Reads and writes the WIA properties of the chosen device and of its scan item.
    /// </summary>
    public partial class WIAScannerVista
    {
        /// <summary>
        /// The scanner's name is its device Description, and it becomes the source name that the
        /// scanner profiles are matched on.
        /// </summary>
        protected string GetScannerName()
        {
            SourceName = ScannerName;
            return SourceName;
        }

        protected object ReadProperty(string name)
        {
            foreach (Property prop in WIADevice.Properties)
            {
                if (prop.Name == name)
                    return prop.get_Value();
            }
            return null;
        }

        protected void SetDeviceProperty(string name, object value)
        {
            SetProperty(WIADevice.Properties, name, value);
        }

        /// <summary>
        /// The scan item is taken from the device when none is held yet.
        /// </summary>
        protected void SetItemProperty(string name, object value)
        {
            if (WIAItem == null)
                WIAItem = WIADevice.Items[1];

            SetProperty(WIAItem.Properties, name, value);
        }

        /// <summary>
        /// A property the device doesn't have is left out.
        /// </summary>
        private static void SetProperty(Properties props, string name, object value)
        {
            foreach (Property prop in props)
            {
                if (prop.Name == name)
                {
                    prop.set_Value(ref value);
                    return;
                }
            }
        }
    }
}
