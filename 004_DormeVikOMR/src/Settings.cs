/*
 * Holds the page dimensions, fonts, brushes and pens the renderers use, with lengths in inches
 * that are converted to points only when drawing. The rectangles are recomputed from the margins
 * and heights on each read, so changing a field such as HeaderHeight moves every box derived from
 * it. Most boxes are relative to the art box origin; the FromPage ones, and the page and art
 * boxes, are relative to the page corner.
 */
using System;
using System.Drawing;
using PdfSharpCore.Drawing;
using PdfSharpCore.Pdf;

namespace DormeVik.OMR
{


    public class Settings
    {

        public float PageWidth = 8.5F;
        public float PageHeight = 11F;
        public float MarginTop = 0.5F;
        public float MarginBottom = 0.5F;
        public float MarginLeft = 0.5F;
        public float MarginRight = 0.5F;

        public int ScanningResolution = 100;
        public int ScanningBubbleDiameter = 15;
        public int ScanningInnerBubbleDiameter = 11;

        public RectangleF PageSize
        {
            get
            {
                return new RectangleF(0, 0, PageWidth, PageHeight);
            }
        }

        /// <summary>
        /// The page minus its margins; with the defaults this is (0.5, 0.5) with size 7.5 x 10
        /// inches.
        /// </summary>
        public RectangleF ArtBox
        {
            get
            {
                float x = MarginLeft;
                float y = MarginTop;
                float width = PageWidth - MarginLeft - MarginRight;
                float height = PageHeight - MarginTop - MarginBottom;
                return new RectangleF(x, y, width, height);
            }
        }

        private RectangleF m_renderbox = RectangleF.Empty;
        /// <summary>
        /// The area left for template content, below the top guide, header and padding and above
        /// the barcode and bottom guide. With the defaults, y = 0.5 + 0.25 + 0.25 + 0.125 = 1.125.
        /// The height is 11 - (1.125 + 0.5 + 0.25 + 0.25 + 0.125) = 8.75 inches.
        /// </summary>
        public RectangleF RenderBox
        {
            get
            {
                float x = MarginLeft + InternalPadding;
                float y = MarginTop + GuideHeight + HeaderHeight + (2 * InternalPadding);
                float width = PageWidth - (MarginLeft + MarginRight + (2 * InternalPadding));
                float height = PageHeight - (y + MarginBottom + GuideHeight + BarcodeHeight + (2 * InternalPadding));
                return new RectangleF(x, y, width, height);
            }
        }

        /// <summary>
        /// In art-box coordinates and sitting directly above the bottom guide, so y = 10 - 0.5 =
        /// 9.5 by default.
        /// </summary>
        public RectangleF BarcodeBox
        {
            get
            {
                float x = 0;
                float y = ArtBox.Height - (GuideHeight + BarcodeHeight);
                float width = ArtBox.Width;
                float height = BarcodeHeight;
                return new RectangleF(x, y, width, height);
            }
        }

        /// <summary>
        /// The same box offset by the art box origin for drawing on the page, so y = 0.5 + 9.5 = 10
        /// inches.
        /// </summary>
        public RectangleF BarcodeBoxFromPage
        {
            get
            {
                float x = ArtBox.X;
                float y = ArtBox.Y + ArtBox.Height - (GuideHeight + BarcodeHeight);
                float width = ArtBox.Width;
                float height = BarcodeHeight;
                return new RectangleF(x, y, width, height);
            }
        }

        /// <summary>
        /// Sits below the top guide in page coordinates, at y = 0.75 by default; HeaderBox is the
        /// same band relative to the art box.
        /// </summary>
        public RectangleF HeaderBoxFromPage
        {
            get
            {
                float x = ArtBox.X;
                float y = ArtBox.Y + GuideHeight;
                float width = ArtBox.Width;
                float height = HeaderHeight;
                return new RectangleF(x, y, width, height);
            }
        }

        public RectangleF HeaderBox
        {
            get
            {
                float x = 0;
                float y = GuideHeight;
                float width = ArtBox.Width;
                float height = HeaderHeight;
                return new RectangleF(x, y, width, height);
            }
        }

        public RectangleF TopGuideBox
        {
            get
            {
                float x = 0;
                float y = 0;
                float width = ArtBox.Width;
                float height = GuideHeight;
                return new RectangleF(x, y, width, height);
            }
        }

        public RectangleF BottomGuideBox
        {
            get
            {
                float x = 0;
                float y = ArtBox.Height - GuideHeight;
                float width = ArtBox.Width;
                float height = GuideHeight;
                return new RectangleF(x, y, width, height);
            }
        }

        /// <summary>
        /// A guide-height band above the barcode, one padding clear of it: y = 10 - (0.5 + 0.25 +
        /// 0.0625) = 9.1875 inches by default.
        /// </summary>
        public RectangleF PageNumberBox
        {
            get
            {
                float x = 0;
                float y = ArtBox.Height - ((GuideHeight * 2) + BarcodeHeight + InternalPadding);
                float width = ArtBox.Width - InternalPadding;
                float height = GuideHeight;
                return new RectangleF(x, y, width, height);
            }
        }

        /// <summary>
        /// Starts at BarcodeHeight from its own origin; the barcode renderer uses it inside its
        /// form to place the printed number just under the bars.
        /// </summary>
        public RectangleF DebugBox
        {
            get
            {
                float x = 0;
                float y = BarcodeHeight;
                float width = ArtBox.Width;
                float height = GuideHeight;
                return new RectangleF(x, y, width, height);
            }
        }

        /// <summary>
        /// One barcode unit is 0.01 inch for a 7.5-inch art box and scales with its width, so a
        /// fixed count of units spans the same share of the art box.
        /// </summary>
        public float BarcodeBaseWidth
        {
            get
            {
                return (0.01F * (ArtBox.Width / 7.5F));
            }
        }

        public float GuideHeight = 0.25F;
        public float InternalPadding = (1F / 16F);
        public float HeaderLineHeight = 0.25F;
        /// <summary>
        /// OmrTemplate.Render overwrites this from the field count on whichever Settings it holds.
        /// </summary>
        public float HeaderHeight = 0.25F;
        public float BarcodeHeight = 0.25F;
        public XFont TitleFont = new XFont("Arial", 10, XFontStyle.Regular);
        public XFont HeaderFont = new XFont("Arial", 8, XFontStyle.Regular);
        public XFont FooterFont = new XFont("Arial", 7, XFontStyle.Regular);
        public XFont BubbleFont = new XFont("Arial", 5.5, XFontStyle.Regular);
        public XFont TextFont = new XFont("Arial", 7, XFontStyle.Bold);
        public XFont PageNumberFont = new XFont("Arial", 8, XFontStyle.Regular);
        public XFont BarcodeNumberFont = new XFont("Arial", 8, XFontStyle.Regular);
        public XBrush TitleBrush = XBrushes.White;
        public XBrush HeaderBrush = XBrushes.Black;
        public XBrush FooterBrush = XBrushes.White;
        public XBrush GuideBrush = XBrushes.Black;
        public XBrush BubbleBrush = XBrushes.Black;
        public XBrush BarcodeBrush = XBrushes.Black;
        public double BubbleDiameter = 9.0;

        public XPen HeaderDividerPen = new XPen(XColors.LightGray, 0.5);
        public XPen HeaderBorderBottomPen = new XPen(XColors.Black, 0.5);
        public XPen FreeResponsePen = new XPen(XColors.Black, 3);
        public XPen BubblePen = new XPen(XColors.Black, 0.5);

        public String FooterText = "Copyright © 2006-2010 by evrotra!, Inc.";

        /// <summary>
        /// Builds a new instance on every read, so changes to one result never reach another.
        /// </summary>
        public static Settings DefaultSettings
        {
            get
            {
                return new Settings();
            }
        }

        /// <summary>
        /// A shared static instance, created once from the defaults. Any change to it, such as
        /// OmrTemplate.Render writing HeaderHeight when handed this object, reaches every holder.
        /// </summary>
        private static Settings m_globalsettings = DefaultSettings;
        public static Settings GlobalSettings
        {
            get
            {
                return m_globalsettings;
            }
            set
            {
                m_globalsettings = value;
            }
        }
    }
}
