/*
 * Reads the first PropertyItem of the embedded blank image once and returns the same cached
 * instance on every call. PropertyItem has no public constructor, so a valid one has to come from
 * an image.
 */
using System.Drawing.Imaging;
using System.Drawing;
using System.IO;
using System.Reflection;

namespace DormeVik.OMR.Imaging
{
    public class Utility
    {
        public static PropertyItem NewPropertyItem()
        {
            if (m_propertyitem == null)
            {
                // Load the blank image embedded in this assembly
                Assembly imagingAssembly = Assembly.GetExecutingAssembly();
                // The stream and image are disposed after the item is read, and the item remains
                // in the static field.
                using (Stream stream = imagingAssembly.GetManifestResourceStream("DormeVik.OMR.Imaging.blank.png"))
                using (Image bitmap = Image.FromStream(stream))
                {
                    // Get a valid property item
                    m_propertyitem = bitmap.PropertyItems[0];
                }
            }

            return m_propertyitem;
        }

        private static PropertyItem m_propertyitem;
    }
}
