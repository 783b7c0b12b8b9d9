/*
 * Supplies a PropertyItem taken from the first property of an embedded blank.png image, loaded on
 * the first call and cached in a static field.
 */
using System.Reflection;
using System.Drawing.Imaging;

namespace DormeVik.OMR.Imaging
{
    public class Utility
    {
        static PropertyItem m_propertyitem = null;
        public static PropertyItem NewPropertyItem()
        {
            if (m_propertyitem == null)
            {
                Assembly assembly = Assembly.GetExecutingAssembly();
                using (System.IO.Stream strm = assembly.GetManifestResourceStream("DormeVik.OMR.Imaging.blank.png"))
                using (System.Drawing.Image im = System.Drawing.Image.FromStream(strm))
                {
                    // Every caller gets this same cached instance, so changes made to it are seen
                    // by later callers.
                    m_propertyitem = im.PropertyItems[0];
                }
            }
            return m_propertyitem;
        }
    }
}
