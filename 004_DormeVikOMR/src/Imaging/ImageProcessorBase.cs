/*
 * Gives image-processing steps a common frame: a working input and a working output bitmap, pixel
 * locking around unsafe loops, conversion of a pixel to a gray byte, bilinear sampling, and a gray
 * palette. A step calls Lock, reads and writes through the locked BitmapData, calls Unlock, and
 * then Transfer, so the next step reads the previous output as its input.
 */
using System;
using System.Linq;
using System.Drawing.Imaging;
using System.Drawing;

namespace DormeVik.OMR.Imaging
{
    public class ImageProcessorBase
    {
        internal ImageProcessorBase()
        {
        }

        /// <summary>
        /// The input is locked read-only and the output read-write, each in its own pixel format;
        /// every Lock must be matched by Unlock before the bitmaps are used elsewhere or locked
        /// again.
        /// </summary>
        protected void Lock()
        {
            InputBitmapData = WorkingInputBitmap.LockBits(
                new Rectangle(0, 0, WorkingInputBitmap.Width, WorkingInputBitmap.Height),
                ImageLockMode.ReadOnly,
                WorkingInputBitmap.PixelFormat);

            OutputBitmapData = WorkingOutputBitmap.LockBits(
                new Rectangle(0, 0, WorkingOutputBitmap.Width, WorkingOutputBitmap.Height),
                ImageLockMode.ReadWrite,
                WorkingOutputBitmap.PixelFormat);
        }

        protected void Unlock()
        {
            WorkingInputBitmap.UnlockBits(InputBitmapData);
            WorkingOutputBitmap.UnlockBits(OutputBitmapData);
        }

        protected void Transfer()
        {
            // After this, the input and output refer to the same bitmap until a step assigns a new
            // WorkingOutputBitmap.
            WorkingInputBitmap = WorkingOutputBitmap;
        }

        /// <summary>
        /// Given an array of bytes that represents a Bitmap, this function will return the luminance (or brightness) of a pixel unint the array.
        /// </summary>
        /// <param name="scan0">The array.</param>
        /// <param name="offset">The index of the pixel we're looking at.</param>
        /// <param name="bytesPerPixel">Number of bytes needed to represent 1 pixel. 1 -> Grayscale; 3 or 4 -> 32-bit ARGB or RGB.</param>
        /// <returns></returns>
        protected unsafe byte GetLuminance(byte* scan0, int offset, int bytesPerPixel)
        {
            byte luminance = 0;

            // For one byte per pixel, the stored byte is returned as is, which is the gray level
            // only when the palette is a gray ramp.
            if (bytesPerPixel == 1)
            {
                luminance = scan0[offset];
            }
            else if (bytesPerPixel == 3 || bytesPerPixel == 4)
            {
                // GDI+ stores 24- and 32-bit pixels in blue, green, red order; the fourth byte of
                // a 32-bit pixel is ignored.
                byte B = scan0[offset + 0];
                byte G = scan0[offset + 1];
                byte R = scan0[offset + 2];

                // The weights add up to 1, so the result stays within 0 to 255; pure red (255, 0,
                // 0) gives 76.245, which is truncated to 76.
                luminance = (byte)((R * 0.299) + (G * 0.587) + (B * 0.114));
            }
            else
            {
                // Sizes of 2, 6 and 8 bytes, which BytesPerPixel can return, end up here.
                throw new Exception("Unsupported PixelFormat");
            }

            return luminance;
        }

        /// <summary>
        /// Gets a gray-level value ranging from 0-255 by means of bilinear interpolation
        /// </summary>
        /// <returns>A gray-level value</returns>
        protected unsafe byte GetBilinearColor(byte* scan0, int stride, int bytesPerPixel, int ix_floor, int ix_ceiling, int iy_floor, int iy_ceiling, double fx_ceiling, double fy_ceiling)
        {
            // fx_ceiling and fy_ceiling are the weights of the right and lower neighbours; for
            // example, with fx_ceiling 0.25, left 100 and right 200, the row value is 0.75*100 +
            // 0.25*200 = 125.
            double fx_floor = 1 - fx_ceiling;
            double fy_floor = 1 - fy_ceiling;

            int upperLeft = iy_floor * stride + ix_floor * bytesPerPixel;
            int lowerLeft = iy_ceiling * stride + ix_floor * bytesPerPixel;
            int upperRight = iy_floor * stride + ix_ceiling * bytesPerPixel;
            int lowerRight = iy_ceiling * stride + ix_ceiling * bytesPerPixel;

            byte upperLeftLuminance = GetLuminance(scan0, upperLeft, bytesPerPixel);
            byte lowerLeftLuminance = GetLuminance(scan0, lowerLeft, bytesPerPixel);
            byte upperRightLuminance = GetLuminance(scan0, upperRight, bytesPerPixel);
            byte lowerRightLuminance = GetLuminance(scan0, lowerRight, bytesPerPixel);

            // The two row values are truncated to bytes before the vertical blend, so the result
            // can be slightly lower than an unrounded blend.
            byte upperLuminance = (byte)(fx_floor * upperLeftLuminance + fx_ceiling * upperRightLuminance);
            byte lowerLuminance = (byte)(fx_floor * lowerLeftLuminance + fx_ceiling * lowerRightLuminance);
            return (byte)(fy_floor * upperLuminance + fy_ceiling * lowerLuminance);
        }

        protected void SetGrayscalePallete(Bitmap bitmap)
        {
            // Bitmap.Palette returns a copy, so the edited palette takes effect only once it is
            // assigned back; the 256-entry loop assumes an 8bpp indexed bitmap.
            ColorPalette pallete = bitmap.Palette;

            for (int i = 0; i < 256; i++)
            {
                pallete.Entries[i] = Color.FromArgb(i, i, i);
            }

            bitmap.Palette = pallete;
        }

        public Settings Settings
        {
            get;
            set;
        }

        public System.Drawing.Bitmap InputBitmap
        {
            get;
            set;
        }

        /// <summary>
        /// Stays null until a step creates WorkingOutputBitmap.
        /// </summary>
        public System.Drawing.Bitmap OutputBitmap
        {
            get
            {
                return WorkingOutputBitmap;
            }
        }

        private Bitmap m_workinginputbitmap;

        /// <summary>
        /// On first read, this takes whatever InputBitmap is at that moment and keeps it, so later
        /// changes to InputBitmap do not reach it.
        /// </summary>
        protected Bitmap WorkingInputBitmap
        {
            get
            {
                if (m_workinginputbitmap == null)
                {
                    m_workinginputbitmap = InputBitmap;
                }
                return m_workinginputbitmap;
            }
            set
            {
                m_workinginputbitmap = value;
            }
        }

        protected Bitmap WorkingOutputBitmap
        {
            get;
            set;
        }

        protected BitmapData InputBitmapData
        {
            get;
            set;
        }

        protected BitmapData OutputBitmapData
        {
            get;
            set;
        }

        /// <summary>
        /// Indexed formats below 8 bits, such as 1bpp and 4bpp, have no whole-byte size and fall
        /// through to the exception.
        /// </summary>
        protected int BytesPerPixel(PixelFormat pixelFormat)
        {
            switch (pixelFormat)
            {
                case PixelFormat.Format16bppArgb1555:
                case PixelFormat.Format16bppGrayScale:
                case PixelFormat.Format16bppRgb555:
                case PixelFormat.Format16bppRgb565:
                    return 2;

                case PixelFormat.Format24bppRgb:
                    return 3;

                case PixelFormat.Format32bppArgb:
                case PixelFormat.Format32bppPArgb:
                case PixelFormat.Format32bppRgb:
                    return 4;

                case PixelFormat.Format48bppRgb:
                    return 6;

                case PixelFormat.Format64bppArgb:
                case PixelFormat.Format64bppPArgb:
                    return 8;
                case PixelFormat.Format8bppIndexed:
                    return 1;

                default:
                    throw new Exception("Unsupported PixelFormat");
            }
        }
    }
}
