/*
 * Reduces a barcode image to one byte per column, the truncated mean of that column's pixel bytes,
 * by reading the locked bitmap memory directly between Lock and Unlock.
 */
using System.Drawing;

namespace DormeVik.OMR.Barcode
{
    /// <summary>
    /// Summary description for BarcodePreprocessor.
    /// </summary>
    internal class BarcodePreprocessor : DormeVik.OMR.Imaging.ImageProcessorBase
    {
        internal byte[] GetVerticalAverage(Bitmap barcodeImage)
        {
            InputBitmap = barcodeImage;
            WorkingOutputBitmap = new Bitmap(1, 1); // Don't need this for the barcode...
            Lock();

            byte[] result = new byte[barcodeImage.Width];

            unsafe
            {
                byte* origPtr = (byte*)InputBitmapData.Scan0;

                for (int x = 0; x < barcodeImage.Width; x++)
                {
                    int sum = 0;
                    for (int y = 0; y < barcodeImage.Height; y++)
                    {
                        // Reads one byte per pixel at row offset y * Stride, so it expects an
                        // 8-bit-per-pixel image.
                        byte p = origPtr[y * InputBitmapData.Stride + x];
                        sum += p;
                    }                    
                    // Image height must be non-zero; a column of 10, 20 and 31 averages to 20.
                    result[x] = (byte)(sum / barcodeImage.Height);
                }
            }
            Unlock();            

            return result;
        }
    }
}
