/*
 * Defines an image source: a caller runs Initialize, then Scan, then Cleanup and listens to the
 * events. A subclass reports each acquired image through AddBitmap, which raises BitmapAcquired,
 * and signals the end through FinishedScanning, which raises ScanningCompleted.
 */
using System;
using System.Drawing;

namespace DormeVik.OMR.Imaging
{
    public abstract class ImageSource
    {
        public abstract bool Initialize();
        public abstract void Scan(IntPtr handle);
        public abstract void Cleanup();

        protected ImageSource()
        {
        }

        public virtual bool SourceAvailable
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Child classes must call this function when they have an image ready
        /// </summary>
        /// <param name="bitmap">The acquired image</param>
        protected void AddBitmap(Bitmap bitmap)
        {
            // If there are no subscribers, the bitmap is not passed anywhere.
            if (BitmapAcquired != null)
            {
                BitmapAcquiredEventArgs args = new BitmapAcquiredEventArgs(bitmap);
                BitmapAcquired(this, args);
            }
        }

        protected void FinishedScanning()
        {
            if (ScanningCompleted != null)
            {
                // Handlers receive null instead of an EventArgs instance.
                ScanningCompleted(this, null);
            }
        }

        public string SourceName { get; set; }

        public event BitmapAcquiredEventHandler BitmapAcquired;

        public event ScanningCompletedEventHandler ScanningCompleted;

        /// <summary>
        /// Defaults to true; subclasses may override this.
        /// </summary>
        public virtual bool UseMultiThreadedScanning { get { return true; } }

        private Settings m_settings;

        public Settings Settings
        {
            get
            {
                return m_settings;
            }
            set
            {
                m_settings = value;
            }
        }
    }
}
