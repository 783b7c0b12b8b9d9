/*
 * Carries one acquired bitmap to BitmapAcquired handlers; ImageSource.AddBitmap builds one for
 * each image it receives.
 */
using System;
using System.Drawing;

namespace DormeVik.OMR.Imaging
{
    public class BitmapAcquiredEventArgs : EventArgs
    {
        public BitmapAcquiredEventArgs(Bitmap bitmap)
        {
            Bitmap = bitmap;
        }

        public System.Drawing.Bitmap Bitmap { get; set; }
    }
}
