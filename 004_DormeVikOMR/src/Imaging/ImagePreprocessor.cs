/*
 * Scales the input image to the page size at the scanning resolution and writes one 8-bit gray
 * byte per pixel into a new indexed bitmap, which then becomes the working input for any later
 * step.
 */
using System.Drawing;
using System.Drawing.Imaging;

namespace DormeVik.OMR.Imaging
{
    class ImagePreprocessor : ImageProcessorBase
    {
        /// <summary>
        /// Makes a new image with the correct scanning resolution and makes it grayscale
        /// </summary>
        unsafe internal void ResizeAndConvertToGrayscale()
        {
            // For example, a PageWidth of 8.5 and a ScanningResolution of 200 give 1700 columns;
            // the cast truncates any fraction.
            int newImageWidth = (int)(Settings.PageWidth * Settings.ScanningResolution);
            int newImageHeight = (int)(Settings.PageHeight * Settings.ScanningResolution);

            // InputBitmap is replaced before anything reads WorkingInputBitmap, whose getter
            // latches InputBitmap on first use, so Lock sees the resized bitmap, which has the
            // same size as the output.
            InputBitmap = new Bitmap(InputBitmap, new Size(newImageWidth, newImageHeight));

            WorkingOutputBitmap = new Bitmap(newImageWidth, newImageHeight, PixelFormat.Format8bppIndexed);

            Lock();

            int outputOffset;
            int inputBytesPerPixel = BytesPerPixel(WorkingInputBitmap.PixelFormat);
            double ratioX = WorkingInputBitmap.Width / (double)WorkingOutputBitmap.Width;
            double ratioY = WorkingInputBitmap.Height / (double)WorkingOutputBitmap.Height;

            byte* inputRow = (byte*)InputBitmapData.Scan0;
            byte* outputRow = (byte*)OutputBitmapData.Scan0;

            // Local copies are faster than referencing the Stride, Width and Height properties in the loop
            int inputStride = InputBitmapData.Stride;
            int outputStride = OutputBitmapData.Stride;
            int outputWidth = WorkingOutputBitmap.Width;
            int outputHeight = WorkingOutputBitmap.Height;

            for (int y = 0; y < outputHeight; y++)
            {
                for (int x = 0; x < outputWidth; x++)
                {
                    // The output is one byte per pixel, so x is a byte offset; rows start at
                    // multiples of the stride, which can exceed the width because of padding.
                    outputOffset = y * outputStride + x;
                    // Input and output share pixel coordinates because both bitmaps have the same
                    // dimensions, so no interpolation is needed.
                    outputRow[outputOffset] = GetLuminance(inputRow, y * inputStride + x * inputBytesPerPixel, inputBytesPerPixel);
                }
            }

            Unlock();
            // Transfer makes the gray result the working input, and the palette maps each byte
            // value i to gray level i.
            Transfer();
            SetGrayscalePallete(WorkingOutputBitmap);
        }
    }
}
