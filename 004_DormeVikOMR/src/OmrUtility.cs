/*
 * Extension helpers shared across the library. They build template XML elements, read and write
 * numeric attributes with defaults, hash text, and convert inch-based System.Drawing geometry and
 * alignments into PdfSharpCore points and string formats. The attribute getters feed OmrElement's
 * constructor, and the setters receive positions after layout. The renderers keep their Settings
 * in inches and call the conversion helpers only at drawing time.
 */
using PdfSharpCore.Drawing;
using PdfSharpCore.Pdf;
using System;
using System.Drawing;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml;

namespace DormeVik.OMR
{
    public static class OmrUtility
    {
        #region Element Helpers

        /// <summary>
        /// Numbers are written with ToString under the current culture, the same culture the
        /// getters parse with. The new element is appended as the parent's last child.
        /// </summary>
        public static XmlElement AddText(this XmlElement parentNode, string title, double x, double y, double width, double height)
        {
            XmlElement labelElement = parentNode.OwnerDocument.CreateElement("Text");
            labelElement.SetAttribute("Title", title);
            labelElement.SetAttribute("X", x.ToString());
            labelElement.SetAttribute("Y", y.ToString());
            labelElement.SetAttribute("Width", width.ToString());
            labelElement.SetAttribute("Height", height.ToString());
            parentNode.AppendChild(labelElement);
            return labelElement;
        }


        /// <summary>
        /// A bubble gets only a label and a position. With no Width or Height attributes, an
        /// OmrElement read from it has size 0.
        /// </summary>
        public static XmlElement AddBubble(this XmlElement parentNode, string label, double x, double y)
        {
            XmlElement bubbleElement = parentNode.OwnerDocument.CreateElement("Bubble");
            bubbleElement.SetAttribute("Label", label);
            bubbleElement.SetAttribute("X", x.ToString());
            bubbleElement.SetAttribute("Y", y.ToString());
            parentNode.AppendChild(bubbleElement);
            return bubbleElement;
        }

        public static XmlElement AddFreeResponse(this XmlElement parentNode, double x, double y, double width, double height)
        {
            XmlElement freeResponseElement = parentNode.OwnerDocument.CreateElement("FreeResponse");
            freeResponseElement.SetAttribute("X", x.ToString());
            freeResponseElement.SetAttribute("Y", y.ToString());
            freeResponseElement.SetAttribute("Width", width.ToString());
            freeResponseElement.SetAttribute("Height", height.ToString());
            parentNode.AppendChild(freeResponseElement);
            return freeResponseElement;
        }

        /// <summary>
        /// The endpoints use X1, Y1, X2 and Y2 rather than X and Y, so GetX and GetY on a line
        /// element fall back to 0.
        /// </summary>
        public static XmlElement AddLine(this XmlElement parentNode, double x1, double y1, double x2, double y2)
        {
            XmlElement lineElement = parentNode.OwnerDocument.CreateElement("Line");
            lineElement.SetAttribute("X1", x1.ToString());
            lineElement.SetAttribute("Y1", y1.ToString());
            lineElement.SetAttribute("X2", x2.ToString());
            lineElement.SetAttribute("Y2", y2.ToString());
            parentNode.AppendChild(lineElement);
            return lineElement;
        }
        #endregion

        #region Attribute Helpers

        /// <summary>
        /// Each getter below falls back to 0, or to an empty group name, when the attribute is
        /// missing.
        /// </summary>
        public static double GetX(this XmlElement parentNode)
        {
            return parentNode.GetDouble("X", 0);
        }

        public static void SetX(this XmlElement parentNode, double x)
        {
            parentNode.SetAttribute("X", x.ToString());
        }

        public static double GetY(this XmlElement parentNode)
        {
            return parentNode.GetDouble("Y", 0);
        }

        public static void SetY(this XmlElement parentNode, double y)
        {
            parentNode.SetAttribute("Y", y.ToString());
        }

        public static int GetPageNumber(this XmlElement parentNode)
        {
            return parentNode.GetInt("PageNumber", 0);
        }

        public static void SetPageNumber(this XmlElement parentNode, int pageNumber)
        {
            parentNode.SetAttribute("PageNumber", pageNumber.ToString());
        }

        public static double GetWidth(this XmlElement parentNode)
        {
            return parentNode.GetDouble("Width", 0);
        }

        public static void SetWidth(this XmlElement parentNode, double width)
        {
            parentNode.SetAttribute("Width", width.ToString());
        }

        public static double GetHeight(this XmlElement parentNode)
        {
            return parentNode.GetDouble("Height", 0);
        }

        public static void SetHeight(this XmlElement parentNode, double height)
        {
            parentNode.SetAttribute("Height", height.ToString());
        }

        public static string GetGroupName(this XmlElement parentNode)
        {
            return parentNode.GetString("GroupName", "");
        }

        public static void SetGroupName(this XmlElement parentNode, string groupName)
        {
            parentNode.SetAttribute("GroupName", groupName);
        }

        /// <summary>
        /// The mode must match one of the three names exactly, including case. Any other value
        /// throws before the attribute is touched, leaving the element unchanged.
        /// </summary>
        public static void SetTextAlign(this XmlElement parentNode, string alignMode)
        {
            string[] alignCodes = new string[] { "Left", "Center", "Right" };
            if (!alignCodes.Contains(alignMode)) throw new Exception("Invalid text alignment");
            parentNode.SetAttribute("TextAlign", alignMode);
        }
        #endregion

        #region XmlElement Helpers

        /// <summary>
        /// TryParse keeps the default whenever the attribute is absent or is not a whole number, so
        /// callers never see a parse exception.
        /// </summary>
        public static int GetInt(this XmlElement parentNode, string attributeName, int defaultValue)
        {
            int returnVal;
            if (int.TryParse(parentNode.GetAttribute(attributeName), out returnVal)) return returnVal;
            return defaultValue;
        }

        /// <summary>
        /// Follows the same pattern as GetInt for decimal values: absent or unparsable text yields
        /// defaultValue.
        /// </summary>
        public static double GetDouble(this XmlElement parentNode, string attributeName, double defaultValue)
        {
            double returnVal;
            if (double.TryParse(parentNode.GetAttribute(attributeName), out returnVal)) return returnVal;
            return defaultValue;
        }

        public static string GetString(this XmlElement parentNode, string attributeName, string defaultValue)
        {
            string value = parentNode.GetAttribute(attributeName);
            if (value != null) return value;
            return defaultValue;
        }
        #endregion

        #region Internal Helpers

        /// <summary>
        /// Hashes the input's UTF-8 bytes with MD5 and writes two hex digits per byte, so the
        /// 16-byte digest becomes a 32-character lowercase string.
        /// </summary>
        internal static string ToMD5Hash(this string input)
        {
            using (MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider())
            {
                byte[] output = md5.ComputeHash(Encoding.UTF8.GetBytes(input));
                StringBuilder hash = new StringBuilder();
                foreach (byte b in output)
                {
                    hash.Append(b.ToString("x2").ToLower());
                }
                return hash.ToString();
            }
        }


        internal static XRect ToXRect(this RectangleF rect)
        {
            return new XRect(ToPoints(rect.X), ToPoints(rect.Y), ToPoints(rect.Width), ToPoints(rect.Height));
        }

        /// <summary>
        /// Uses 72 points per inch, the PDF base unit, so 8.5 inches becomes 612 points.
        /// </summary>
        internal static double ToPoints(this double inches)
        {
            return inches * 72;
        }

        internal static float ToPoints(this float inches)
        {
            return inches * 72;
        }

        internal static PointF ToPoints(this PointF inches)
        {
            return new PointF(ToPoints(inches.X), ToPoints(inches.Y));
        }

        /// <summary>
        /// Converts an inch position to a PdfSharpCore point; for example, the default art box
        /// origin (0.5, 0.5) becomes (36, 36).
        /// </summary>
        internal static XPoint ToXPoint(this PointF inches)
        {
            return new XPoint(ToPoints(inches.X), ToPoints(inches.Y));
        }

        /// <summary>
        /// Converts location and size separately. The default art box (0.5, 0.5, 7.5 x 10 inches)
        /// becomes origin (36, 36) with size 540 x 720 points.
        /// </summary>
        internal static PdfRectangle ToPdfRectangle(this RectangleF inches)
        {
            return new PdfRectangle(new XPoint(ToPoints(inches.X), ToPoints(inches.Y)), new XSize(ToPoints(inches.Width), ToPoints(inches.Height)));
        }

        internal static XSize ToXSize(this SizeF inches)
        {
            return new XSize(ToPoints(inches.Width), ToPoints(inches.Height));
        }

        /// <summary>
        /// Two independent switches build the result. The first sets the horizontal part from the
        /// left, center or right column of the name, and the second sets the vertical part from
        /// top, middle or bottom. Near means left or top and Far means right or bottom, so
        /// MiddleLeft gives Near horizontally and Center vertically. A value not listed keeps
        /// XStringFormat's default for that part.
        /// </summary>
        internal static XStringFormat ToXStringFormat(this TextAlignment alignment)
        {
            XStringFormat returnVal = new XStringFormat();

            switch (alignment)
            {
                case TextAlignment.TopLeft:
                case TextAlignment.MiddleLeft:
                case TextAlignment.BottomLeft:
                    returnVal.Alignment = XStringAlignment.Near;
                    break;
                case TextAlignment.TopCenter:
                case TextAlignment.Center:
                case TextAlignment.BottomCenter:
                    returnVal.Alignment = XStringAlignment.Center;
                    break;
                case TextAlignment.TopRight:
                case TextAlignment.MiddleRight:
                case TextAlignment.BottomRight:
                    returnVal.Alignment = XStringAlignment.Far;
                    break;
            }
            switch (alignment)
            {
                case TextAlignment.TopLeft:
                case TextAlignment.TopCenter:
                case TextAlignment.TopRight:
                    returnVal.LineAlignment = XLineAlignment.Near;
                    break;
                case TextAlignment.MiddleLeft:
                case TextAlignment.Center:
                case TextAlignment.MiddleRight:
                    returnVal.LineAlignment = XLineAlignment.Center;
                    break;
                case TextAlignment.BottomLeft:
                case TextAlignment.BottomCenter:
                case TextAlignment.BottomRight:
                    returnVal.LineAlignment = XLineAlignment.Far;
                    break;
            }
            return returnVal;
        }
        #endregion

    }
}
