using System;
using System.Drawing;
using System.IO;

namespace DormeVik.OMR.Imaging
{
    /// <summary>
    /// Emits each page of a multi-page TIFF as a separate bitmap.
    /// </summary>
    public class TIFFImageSource : ImageSource
    {
        #region Constructors
                
        public TIFFImageSource(string fileName)
            : base()
        {
            LoadImage(fileName);
        }

        public TIFFImageSource(Stream imageStream)
            : base()
        {
            // GDI+ can need the stream to stay open for the life of the image.
            _sourceImage = Image.FromStream(imageStream);
        }

        /// <summary>
        /// You must call LoadImage before Scan()
        /// </summary>
        public TIFFImageSource()
        {
        }

        #endregion

        public void LoadImage(string fileName)
        {
            _sourceImage = Image.FromFile(fileName);
        }

        Image _sourceImage = null;

        #region Interface Stuff
                
        public override void Cleanup()
        {
            // Throws if no image was loaded or Cleanup already ran.
            _sourceImage.Dispose();
            _sourceImage = null;
        }

        public override bool Initialize()
        {
            return true;
        }

        public override void Scan(IntPtr handle)
        {
            Bitmap bitmap = (Bitmap)_sourceImage;
            int frames = bitmap.GetFrameCount(System.Drawing.Imaging.FrameDimension.Page);
            for (int j = 0; j < frames; j++)
            {
                // Each frame is saved to its own stream so the emitted bitmap holds one page,
                // independent of the active frame. PNG keeps the page as it is, and Mono's
                // GDI+ crashes when it encodes these frames as TIFF.
                bitmap.SelectActiveFrame(System.Drawing.Imaging.FrameDimension.Page, j);
                MemoryStream ms = new MemoryStream();
                bitmap.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                // Handlers receive each frame before the next is selected, followed by one
                // completion call.
                AddBitmap((Bitmap)Image.FromStream(ms));
            }

            FinishedScanning();
        }

        public override bool UseMultiThreadedScanning => true;

        #endregion
    }
}
