using System;
using System.Drawing;

namespace DormeVik.Imaging.Base
{
    /// <summary>
    /// The BitmapAcquiredEventHandler provides the handler code for the BitmapAcquired event.
    /// </summary>
    public delegate void BitmapAcquiredEventHandler(object sender, BitmapAcquiredEventArgs e);

    /// <summary>
    /// Hands off the acquired bitmap.
    /// </summary>
    public class BitmapAcquiredEventArgs : EventArgs
    {
        public BitmapAcquiredEventArgs(Bitmap bitmap)
        {
            Bitmap = bitmap;
        }

        /// <summary>
        /// The setter lets a handler replace the bitmap that later handlers in the invocation list
        /// will see.
        /// </summary>
        public Bitmap Bitmap { get; set; }
    }

    /// <summary>
    /// The ScanningCompletedEventHandler provides the handler code for the ScanningCompleted event.
    /// </summary>
    public delegate void ScanningCompletedEventHandler(object sender, EventArgs e);

    /// <summary>
    /// Abstract base class for image sources.
    /// </summary>
    public abstract class ImageSource
    {
        /// <summary>
        /// Event that gets called when a bitmap is acquired from the source.
        /// </summary>
        public event BitmapAcquiredEventHandler BitmapAcquired;

        /// <summary>
        /// Event that gets called when the scanning is completed.
        /// </summary>
        public event ScanningCompletedEventHandler ScanningCompleted;

        /// <summary>
        /// Initializes this image source.
        /// </summary>
        public abstract void Initialize();

        /// <summary>
        /// Scans all the pages.
        /// </summary>
        /// <param name="handle">The parent window's handle.</param>
        public abstract void Scan(IntPtr handle);

        /// <summary>
        /// Deinitializes the image source and releases remaining memory usage.
        /// </summary>
        public abstract void Cleanup();

        /// <summary>
        /// Invokes the bitmap aquired event that gets triggered for every scanned page.
        /// </summary>
        protected void AddBitmap(System.Drawing.Bitmap bitmap)
        {
            // With no subscribers the bitmap is dropped here, and nothing else keeps a reference
            // to it.
            if (BitmapAcquired != null)
            {
                var args = new BitmapAcquiredEventArgs(bitmap);
                // Handlers run synchronously on the caller's thread, so a source reports its next
                // page only after every handler has returned.
                BitmapAcquired(this, args);
            }
        }

        /// <summary>
        /// Invokes the scanning completed event.
        /// </summary>
        protected void FinishedScanning()
        {
            if (ScanningCompleted != null)
            {
                // Handlers receive null rather than an EventArgs instance, so they must not read
                // members of e.
                ScanningCompleted(this, null);
            }
        }

        /// <summary>
        /// The source name.
        /// </summary>
        public string SourceName { get; set; }
    }
}
