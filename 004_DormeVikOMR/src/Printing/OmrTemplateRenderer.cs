using System;
using System.Linq;
using System.Text;
using PdfSharpCore;
using PdfSharpCore.Pdf;
using PdfSharpCore.Drawing;
using System.Drawing;

namespace DormeVik.OMR.Printing
{
    /// <summary>
    /// Draws a template's elements onto page forms, starting a new form whenever the element page
    /// number changes.
    /// </summary>
    class OmrTemplateRenderer : OmrRendererBase
    {
        internal OmrTemplateRenderer() : base()
        {
        }

        /// <summary>
        /// Creates a new renderer for the given form template
        /// </summary>
        /// <param name="template">The template intended to be rendered</param>
        internal OmrTemplateRenderer(OmrTemplate template)
            : base()
        {
            Template = template;
        }

        /// <summary>
        /// Gets or sets the form template that will be rendered
        /// </summary>
        public OmrTemplate Template { get; set; }

        /// <summary>
        /// Returns one form per run of elements sharing a page number; an empty element list gives
        /// an empty template with no forms.
        /// </summary>
        internal OmrPdfTemplate Render(PdfDocument document)
        {
            OmrPdfTemplate template = new OmrPdfTemplate();

            // No elements to print
            if (Template.Elements.Count == 0) 
                return template;

            // General use
            XForm form = null;
            XGraphics gfx = null; 

            // Starts at -1 so the first element always opens a page, since element page numbers
            // are compared against it.
            int lastPageNumber = -1;
            int pageNumber = 1;

            foreach (var element in Template.Elements)
            {
                // Only a change of page number opens a new form, so elements must be grouped by
                // page; interleaved page numbers open extra forms.
                if (lastPageNumber != element.PageNumber)
                {
                    // The previous page's graphics must be released before a new one is created
                    // for the next form.
                    if (gfx != null)
                        gfx.Dispose();

                    // New page will cause draws on guides, header, and footer
                    CreateNewPage(document, out form, out gfx, element.PageNumber + 1);
                    template.Add(form);
                }
                
                // Iterate through the elements in the element, passing over comments and text
                foreach (System.Xml.XmlElement ele in element.XmlElement.SelectNodes("*"))
                {
                    // Child offsets are in inches relative to the element position; missing
                    // attributes default to 0.
                    double offsetX = OmrUtility.GetDouble(ele, "X", 0);
                    double offsetY = OmrUtility.GetDouble(ele, "Y", 0);

                    switch (ele.Name)
                    {
                        case "Text":
                            // Draw some text

                            string txtTitle = OmrUtility.GetString(ele, "Title", "");
                            string txtTextAlign = OmrUtility.GetString(ele, "TextAlign", "TopLeft");
                            TextAlignment txtTextAlignment = TextAlignment.TopLeft;
                            try
                            {
                                // Alignment names parse case-insensitively; a failed parse
                                // rethrows with the bad value as the message.
                                if (txtTextAlign.Length > 0)
                                    txtTextAlignment = (TextAlignment)Enum.Parse(typeof(TextAlignment), txtTextAlign, true);
                            }
                            catch
                            {
                                throw new Exception(txtTextAlign);
                            }
                            
                            double txtAngle = OmrUtility.GetDouble(ele, "Angle", 0);

                            XStringFormat xsf = XStringFormats.TopLeft;
                            // This switch matches exact case only and its result is not passed to
                            // the draw call below.
                            switch (txtTextAlign)
                            {
                                case "TopLeft": xsf = XStringFormats.TopLeft; break;
                                case "TopCenter": xsf = XStringFormats.TopCenter; break;
                                case "BottomCenter": xsf = XStringFormats.BottomCenter; break;
                                case "Center": xsf = XStringFormats.Center; break;
                                case "Default": xsf = XStringFormats.Default; break;
                            }

                            // Rotation changes the transform, so the state is saved and restored
                            // to keep later draws on this page unrotated.
                            XGraphicsState state = gfx.Save();

                            // PdfSharp deals in points. Right here, we convert from inches to points.
                            gfx.RotateAtTransform(txtAngle, new XPoint((element.X + offsetX) * 72, (element.Y + offsetY) * 72));

                            gfx.DrawString(txtTitle,
                                Settings.TextFont,
                                Settings.HeaderBrush,
                                (element.X + offsetX) * 72,
                                (element.Y + offsetY) * 72,
                                OmrUtility.ToXStringFormat(txtTextAlignment));

                            gfx.Restore(state);
                            break;

                        // The bubble's top-left corner sits at the element position plus offset in
                        // points; the diameter comes from settings unscaled.
                        case "Bubble":
                            // Draw a bubble

                            string bblLabel = OmrUtility.GetString(ele, "Label", "");

                            // Get the bounding circle to be drawn
                            XRect rect = new XRect(
                                (element.X + offsetX) * 72,
                                (element.Y + offsetY) * 72,
                                Settings.BubbleDiameter,
                                Settings.BubbleDiameter);

                            // Draw the circle
                            gfx.DrawEllipse(Settings.BubblePen, rect);

                            // Write the letter in the bubble
                            gfx.DrawString(bblLabel,
                                Settings.BubbleFont,
                                Settings.BubbleBrush,
                                rect,
                                XStringFormats.Center);
                            break;

                        case "FreeResponse":
                            // Draw a freeform response box
                            break;

                        // Line endpoints are inch offsets from the element position, and the
                        // element's X and Y attributes are not applied here.
                        case "Line":
                            double x1 = OmrUtility.GetDouble(ele, "X1", 0);
                            double y1 = OmrUtility.GetDouble(ele, "Y1", 0);
                            double x2 = OmrUtility.GetDouble(ele, "X2", 0);
                            double y2 = OmrUtility.GetDouble(ele, "Y2", 0);

                            gfx.DrawLine(
                                new XPen(XColors.Gray, 0.5),
                                (element.X + x1) * 72,
                                (element.Y + y1) * 72,
                                (element.X + x2) * 72,
                                (element.Y + y2) * 72);

                            break;
                    } // switch (element type)
                } // end (foreach element in template)

                // Remembered so the next element with the same page number keeps drawing on the
                // current form.
                lastPageNumber = element.PageNumber;
                pageNumber++;
            } // end (foreach page)

            // Releases the graphics of the last page; null when no page was created.
            if (gfx != null) gfx.Dispose();

            return template;
        }

        /// <summary>
        /// Creates a new form and draws all standard stuff: Guides, Header, and Footer
        /// </summary>
        /// <param name="document">The document the form belongs to</param>
        /// <param name="form">The created form</param>
        /// <param name="gfx">Graphics object for the created form</param>
        /// <param name="pageNumber">The page number to print in the footer</param>
        private void CreateNewPage(PdfDocument document, out XForm form, out XGraphics gfx, int pageNumber)
        {
            // 540 by 720 points is 7.5 by 10 inches at 72 points per inch.
            form = new XForm(document, new XSize(540, 720));
            gfx = XGraphics.FromForm(form);

            // Guides are drawn first so the header and footer text are painted over them.
            DrawGuides(gfx);
            DrawHeader(gfx);
            DrawFooter(gfx, pageNumber);
        }

        /// <summary>
        /// Draws the top and bottom guide boxes
        /// </summary>
        /// <param name="gfx">Graphics object</param>
        private void DrawGuides(XGraphics gfx)
        {
            // Draw the top and bottom guides boxes
            gfx.DrawRectangle(Settings.GuideBrush, OmrUtility.ToXRect(Settings.TopGuideBox));
            gfx.DrawRectangle(Settings.GuideBrush, OmrUtility.ToXRect(Settings.BottomGuideBox));
        }

        /// <summary>
        /// Builds a string of 120 random binary digits; a fresh Random per call seeded by time can
        /// repeat across close calls.
        /// </summary>
        private string GenerateRandomBarcode()
        {
            Random r = new Random();
            StringBuilder sb = new StringBuilder();
            for (int j = 0; j < 120; j++)
            {
                sb.Append(r.Next(2));
            }

            return sb.ToString();
        }

        /// <summary>
        /// Writes the template title in the top guide box. All pages get this.
        /// </summary>
        /// <param name="gfx">Graphics object</param>
        private void DrawHeader(XGraphics gfx)
        {
            gfx.DrawString(Template.Title, Settings.TitleFont, Settings.TitleBrush, OmrUtility.ToXRect(Settings.TopGuideBox), XStringFormats.Center);
        }

        private void DrawData(XGraphics gfx)
        {
        }

        /// <summary>
        /// Writes the footer text and the page number
        /// </summary>
        /// <param name="gfx">Graphics object</param>
        /// <param name="pageNumber">The page number to write</param>
        private void DrawFooter(XGraphics gfx, int pageNumber)
        {
            // Footer and page number
            gfx.DrawString(Settings.FooterText, Settings.FooterFont, Settings.FooterBrush, OmrUtility.ToXRect(Settings.BottomGuideBox), XStringFormats.Center);
            // The page number is drawn bottom-right in its own box, separate from the footer text.
            gfx.DrawString(pageNumber.ToString(), Settings.PageNumberFont, XBrushes.Black, OmrUtility.ToXRect(Settings.PageNumberBox), OmrUtility.ToXStringFormat(TextAlignment.BottomRight));
        }
    }
}
