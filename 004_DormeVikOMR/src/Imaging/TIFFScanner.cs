using System.Windows.Forms;

namespace DormeVik.OMR.Imaging
{
    /// <summary>
    /// Imports the pages of a multi-page TIFF file that the user picks when scanning starts.
    /// </summary>
    public class TIFFScanner : TIFFImageSource
    {
        /// <summary>
        /// Lets the user pick the TIFF file and loads it; false when none is picked.
        /// </summary>
        public override bool Initialize()
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Title = "Select the TIFF file with the test forms";
                dialog.Filter = "TIFF files (*.tif;*.tiff)|*.tif;*.tiff|All files (*.*)|*.*";

                if (dialog.ShowDialog() != DialogResult.OK)
                    return false;

                LoadImage(dialog.FileName);
            }

            return true;
        }
    }
}
