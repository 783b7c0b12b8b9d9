/*
 * Wraps one template XML element with numeric position, size and page values that the layout can
 * work on.
 */
using DormeVik.OMR.Layout;
using System.Xml;

namespace DormeVik.OMR
{
    public class OmrElement : ILayoutObject
    {
        public OmrElement()
        {

        }
        /// <summary>
        /// Each value is read from the attribute of the same name and becomes 0 when it is missing
        /// or unparsable. Later edits to these properties do not change the XML by themselves.
        /// </summary>
        public OmrElement(XmlElement elem)
        {
            XmlElement = elem;
            Width = elem.GetWidth();
            Height = elem.GetHeight();
            X = elem.GetX();
            Y = elem.GetY();
            PageNumber = elem.GetPageNumber();
        }
        public XmlElement XmlElement { get; set; }
        public int PageNumber { get; set; }
        public double X { get; set;}
        public double Y { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
    }
}
