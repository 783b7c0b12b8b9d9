/*
 * Holds the state shared by response editors: the template, analysis document, processed bitmap,
 * page number and Page thumbnail. All are plain auto-properties with no validation.
 */
using System.Drawing;

using DormeVik.OMR;
using DormeVik.OMR.Analysis;

using Imaging = DormeVik.OMR.Imaging;

namespace OmrScanner.ResponseEditor
{
    // Base class for all editors.
    internal class EditorBase
    {
        internal OmrTemplate Template
        {
            get;
            set;
        }

        internal OmrAnalysisDocument Response
        {
            get;
            set;
        }

        internal Bitmap ProcessedBitmap
        {
            get;
            set;
        }

        internal int PageNumber
        {
            get;
            set;
        }

        /// <summary>
        /// The thumbnail control shown for this editor's page.
        /// </summary>
        internal Page PageIcon
        {
            get;
            set;
        }
    }
}
