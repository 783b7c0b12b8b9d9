using System;
using System.Windows.Forms;

namespace DormeVik.OMR.Imaging
{
    /// <summary>
    /// Imports the pages of a multi-page TIFF file that the user picks each time scanning starts.
    /// </summary>
    public class TIFFScanner : TIFFImageSource
    {
        /// <summary>
        /// Lets the user pick the TIFF file and imports its pages; with none picked, scanning
        /// finishes without a page.
        /// </summary>
        public override void Scan(IntPtr handle)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Title = "Select the TIFF file with the test forms";
                dialog.Filter = "TIFF files (*.tif;*.tiff)|*.tif;*.tiff|All files (*.*)|*.*";

                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    FinishedScanning();
                    return;
                }

                LoadImage(dialog.FileName);
                _loaded = true;
            }

            base.Scan(handle);
        }

        bool _loaded = false;

        /// <summary>
        /// Until a file has been picked there is no image to release.
        /// </summary>
        public override void Cleanup()
        {
            if (_loaded)
                base.Cleanup();
        }

        /// <summary>
        /// The file dialog must be shown on the wizard's thread.
        /// </summary>
        public override bool UseMultiThreadedScanning => false;
    }
}
