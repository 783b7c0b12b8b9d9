/*
 * Holds an 8bpp nearest-neighbour resize and a lazily built, shared 256-level gray palette.
 */
using System.Drawing;
using System.Drawing.Imaging;

namespace DormeVik.OMR.Imaging
{
    public class ImageUtility
    {
        unsafe void ResizeImage(Bitmap input, Bitmap output)
        {
            // Both bitmaps are locked as 8bpp indexed, so each pixel is one byte.
            BitmapData inputBitmapData = input.LockBits(
                new Rectangle(0, 0, input.Width, input.Height),
                ImageLockMode.ReadOnly,
                PixelFormat.Format8bppIndexed);

            BitmapData outputBitmapData = output.LockBits(
                new Rectangle(0, 0, output.Width, output.Height),
                ImageLockMode.WriteOnly,
                PixelFormat.Format8bppIndexed);

            int newX; int newY; int newOffset; int oldOffset;
            byte* oldRow = (byte*)inputBitmapData.Scan0;
            byte* newRow = (byte*)outputBitmapData.Scan0;

            for (int x = 0; x < output.Width; x++)
            {
                for (int y = 0; y < output.Height; y++)
                {
                    // Integer division floors the source coordinate; with an input 1000 wide and
                    // an output 500 wide, x = 3 maps to 6.
                    newX = x * input.Width / output.Width;
                    newY = y * input.Height / output.Height;

                    // Offsets use each bitmap's stride, because rows may be padded beyond the
                    // width.
                    newOffset = y * outputBitmapData.Stride + x;
                    oldOffset = newY * inputBitmapData.Stride + newX;

                    newRow[newOffset] = oldRow[oldOffset];
                }
            }

            input.UnlockBits(inputBitmapData);
            output.UnlockBits(outputBitmapData);
        }

        static ColorPalette m_colorpalette = null;

        static ColorPalette GrayscalePalette
        {
            get
            {
                if (m_colorpalette == null)
                {
                    // The palette is taken from a temporary 8bpp bitmap; the copy remains usable
                    // after that bitmap is disposed, and the static field shares it across all
                    // callers.
                    Bitmap bitmap = new Bitmap(1, 1, PixelFormat.Format8bppIndexed);
                    m_colorpalette = bitmap.Palette;
                    bitmap.Dispose();

                    for (int i = 0; i < 256; i++)
                    {
                        m_colorpalette.Entries[i] = Color.FromArgb(i, i, i);
                    }
                }
                return m_colorpalette;
            }
        }
    }
}
