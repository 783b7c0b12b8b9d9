/*
 * Draws a document's barcode as a PDF form: a row of black bars whose widths encode each bit, with
 * the same bits printed beneath as hexadecimal text. The position x travels through the draw
 * helpers in inches and is converted to points only when a bar is drawn; gaps just advance x
 * without drawing.
 */
using PdfSharpCore.Drawing;
using PdfSharpCore.Pdf;
using System;
using DormeVik.OMR.Barcode;

namespace DormeVik.OMR.Printing
{
    public class OmrBarcodeRenderer : OmrRendererBase
    {
        public XForm Render(PdfDocument document, Barcode.Barcode barcode)
        {
            return Render(document, barcode.ToOmrBarcodeData());
        }

        XForm Render(PdfDocument document, char[] rawBarcode)
        {
            // The form is as wide as the art box and as tall as the bars plus one guide height
            // (0.5 inches by default). This leaves room for the number drawn in DebugBox below the
            // bars.
            XForm form = new XForm(document, new XSize(OmrUtility.ToPoints(Settings.ArtBox.Width),
                OmrUtility.ToPoints(Settings.BarcodeBox.Height + Settings.BottomGuideBox.Height)));

            XGraphics gfx = XGraphics.FromForm(form);
            double x = 0;
            // Each bit takes 6 units: a '0' is a 1-unit gap then a 5-unit bar, and any other
            // character is a 5-unit gap then a 1-unit bar. A 15-unit start bar and a closing
            // 1-unit gap plus 14-unit bar frame the bits. With 120 bits that totals 15 + 720 + 15
            // = 750 units, which at BarcodeBaseWidth fills the art box width exactly.
            x = DrawBlack(gfx, x, 15);
            for (int i = 0; i < rawBarcode.Length; i++)
            {
                if (rawBarcode[i] == '0') x = DrawBarcodeZero(gfx, x);
                else x = DrawBarcodeOne(gfx, x);
            }
            x = DrawWhite(gfx, x, 1);
            x = DrawBlack(gfx, x, 14);

            // The first 120 characters must be binary digits, and shorter or non-binary data
            // throws here. Each 60-bit half fits in a long and prints as 15 zero-padded hex
            // digits, giving a 30-digit number.
            long barcodeHigh = Convert.ToInt64(new string(rawBarcode).Substring(0, 60), 2);
            long barcodeLow = Convert.ToInt64(new string(rawBarcode).Substring(60, 60), 2);
            string barcodeNumber = Convert.ToString(barcodeHigh, 16).PadLeft(15, '0') + Convert.ToString(barcodeLow, 16).PadLeft(15, '0');

            gfx.DrawString(barcodeNumber, Settings.BarcodeNumberFont, Settings.BarcodeBrush,
                OmrUtility.ToXRect(Settings.DebugBox), OmrUtility.ToXStringFormat(TextAlignment.MiddleLeft));

            gfx.Dispose();
            return form;
        }



        double DrawBarcodeOne(XGraphics gfx, double x)
        {
            x = DrawWhite(gfx, x, 5);
            x = DrawBlack(gfx, x, 1);
            return x;
        }

        double DrawBarcodeZero(XGraphics gfx, double x)
        {
            x = DrawWhite(gfx, x, 1);
            x = DrawBlack(gfx, x, 5);
            return x;
        }

        double DrawWhite(XGraphics gfx, double x, double length)
        {
            double width = length * Settings.BarcodeBaseWidth;
            x += width;
            return x;
        }

        double DrawBlack(XGraphics gfx, double x, double length)
        {
            double width = length * Settings.BarcodeBaseWidth;
            gfx.DrawRectangle(XBrushes.Black, OmrUtility.ToPoints(x), 0, OmrUtility.ToPoints(width), OmrUtility.ToPoints(Settings.BarcodeHeight));
            x += width;
            return x;
        }

    }
}
