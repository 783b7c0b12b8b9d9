/*
 * Draws the header band for one document as a PDF form: ruled lines at each header line, then the
 * template's fields laid out three per line. The template's field list fixes each field's order
 * and label, and the document's fields supply the values, matched by key.
 */
using PdfSharpCore.Drawing;
using PdfSharpCore.Pdf;
using System;

namespace DormeVik.OMR.Printing
{
    class OmrHeaderRenderer : OmrRendererBase
    {
        internal XForm Render(PdfDocument pdfDocument, OmrDocument omrDoc)
        {
            // This replaces whatever Settings the caller assigned, so the template's Settings must
            // be set; it also fixes the header height used below.
            Settings = omrDoc.Template.Settings;

            XForm form = new XForm(pdfDocument, Settings.HeaderBox.Size.ToXSize());
            XGraphics gfx = XGraphics.FromForm(form);

            float startX = 0f;
            float width = OmrUtility.ToPoints(Settings.ArtBox.Width);
            float boxHeight = OmrUtility.ToPoints(Settings.HeaderHeight);
            // With a 0.5-inch header and 0.25-inch lines, the light rules fall at 0 and 18 points
            // and the dark border at 36.
            for (float y = 0; y < Settings.HeaderHeight; y += Settings.HeaderLineHeight)
            {
                gfx.DrawLine(Settings.HeaderDividerPen, startX, OmrUtility.ToPoints(y), width, OmrUtility.ToPoints(y));
            }
            gfx.DrawLine(Settings.HeaderBorderBottomPen, startX, boxHeight, width, boxHeight);

            HeaderFields fields = omrDoc.Template.Fields;
            for (int i = 0; i < fields.Count; i++)
            {
                HeaderField h = fields[i];
                int index = omrDoc.Fields.IndexOf(h.Key);
                // A field missing from the document is skipped but keeps its grid slot, because
                // row and column come from its template position. For example, the fifth field (i
                // = 4) sits at row 1, column 1.
                if (index < 0) continue;

                HeaderField f = omrDoc.Fields[index];
                TextAlignment alignment = TextAlignment.MiddleLeft;
                int row = i / 3;
                int column = i % 3;
                if (column == 2) alignment = TextAlignment.MiddleRight;
                string toprint = "";

                // DisplayKey returns Key unless it was set, so only an explicitly empty label
                // prints the value alone.
                if (h.DisplayKey != "")
                {
                    toprint = string.Format("{0}: {1}", h.DisplayKey, f.Value);
                } else {                  
                    toprint = f.Value;
                }

                gfx.DrawString(toprint, Settings.HeaderFont,
                    Settings.HeaderBrush, GetHeaderBox(row, column), alignment.ToXStringFormat());
            }
            gfx.Dispose();
            return form;
        }

        /// <summary>
        /// Columns take 50%, 35% and 15% of the art box width, with padding taken off the outer
        /// edges only. At 7.5 inches, column 2 starts at 6.375 and is 1.0625 wide, ending 0.0625
        /// inside the right edge.
        /// </summary>
        private XRect GetHeaderBox(int row, int column)
        {
            float x = 0, y = row * Settings.HeaderLineHeight;
            float width = 0f, height = Settings.HeaderLineHeight;

            switch (column)
            {
                case 0:
                    x = 0f + Settings.InternalPadding;
                    width = Settings.ArtBox.Width * 0.50F - Settings.InternalPadding;
                    break;
                case 1:
                    x = Settings.ArtBox.Width * 0.50F;
                    width = Settings.ArtBox.Width * 0.35F;
                    break;
                case 2:
                    x = Settings.ArtBox.Width * 0.85F;
                    width = Settings.ArtBox.Width * 0.15F - Settings.InternalPadding;
                    break;
            }
            return new XRect(OmrUtility.ToPoints(x), OmrUtility.ToPoints(y),
                OmrUtility.ToPoints(width), OmrUtility.ToPoints(height));
        }

        private Settings Settings { get; set; }

    }
}
