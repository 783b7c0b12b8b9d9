using System.IO;
using System.Windows.Forms;
using System;
using System.Drawing;

namespace DormeVik.Imaging.Base
{
    public class FileImporter : DormeVik.OMR.Imaging.ImageSource
    {
        /// <summary>
        /// The path to import scans from.
        /// </summary>
        public string Path { get; set; }

        /// <summary>
        /// Initializes the folder browser dialog to set the path to import from.
        /// </summary>
        /// <returns>Whether a folder was chosen.</returns>
        public override bool Initialize()
        {
            FolderBrowserDialog browser = new FolderBrowserDialog();
            browser.RootFolder = Environment.SpecialFolder.Desktop;
            browser.Description = "Select the folder you want to read images from:";
            browser.ShowNewFolderButton = false;

            // Any result other than OK, including closing the dialog, clears Path, so an earlier
            // selection is never reused.
            if (browser.ShowDialog() == DialogResult.OK)
            {
                Path = browser.SelectedPath;
            }
            else
            {
                Path = null;
            }

            return Path != null;
        }

        /// <summary>
        /// Iterates through all the files in the path.
        /// </summary>
        /// <param name="handle"></param>
        public override void Scan(IntPtr handle)
        {
            // Without a chosen folder neither event is raised, so callers waiting for completion
            // get no signal.
            if (Path == null)
                return;

            // The file list is taken once before the loop, so files added to the folder during the
            // import are not picked up.
            foreach (var file in Directory.GetFiles(Path, "*.png"))
            {
                // If a file cannot be decoded, the exception ends the loop and completion is not
                // signalled.
                AddBitmap(new Bitmap(file));
            }

            // This is reached even for a folder with no PNG files, so completion can follow zero
            // acquired pages.
            FinishedScanning();
        }

        /// <summary>
        /// Does nothing.
        /// </summary>
        public override void Cleanup()
        {
        }
    }

    public class FileImporter2 : ImageSource
    {
        /// <summary>
        /// The path to import scans from.
        /// </summary>
        public string Path { get; set; }

        /// <summary>
        /// Initializes the folder browser dialog to set the path to import from.
        /// </summary>
        public override void Initialize()
        {
            FolderBrowserDialog browser = new FolderBrowserDialog();
            browser.RootFolder = Environment.SpecialFolder.Desktop;
            browser.Description = "Select the folder you want to read images from:";
            browser.ShowNewFolderButton = false;

            if (browser.ShowDialog() == DialogResult.OK)
            {
                Path = browser.SelectedPath;
            }
            else
            {
                Path = null;
            }
        }

        /// <summary>
        /// Iterates through all the files in the path.
        /// </summary>
        /// <param name="handle"></param>
        public override void Scan(IntPtr handle)
        {
            // Without a chosen folder neither event is raised, so callers waiting for completion
            // get no signal.
            if (Path == null)
                return;

            foreach (var file in Directory.GetFiles(Path, "*.png"))
            {
                AddBitmap(new Bitmap(file));
            }

            // This is reached even for an empty folder, so completion can follow zero acquired
            // pages.
            FinishedScanning();
        }

        /// <summary>
        /// Does nothing.
        /// </summary>
        public override void Cleanup()
        {
        }
    }
}
