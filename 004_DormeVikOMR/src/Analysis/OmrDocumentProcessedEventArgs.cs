/*
 * Groups a processed page's analysis result, its original and processed bitmaps, and its resulting
 * state into one object.
 */
using System.Drawing;

namespace DormeVik.OMR.Analysis
{
    /// <summary>
    /// Summary description for OmrDocumentProcessedEventArgs.
    /// </summary>
    public class OmrDocumentProcessedEventArgs
    {
        public OmrAnalysisDocument OmrResult { get; set; }
        public Bitmap OriginalBitmap { get; set; }
        public Bitmap ProcessedBitmap { get; set; }
        public OmrDocumentState State { get; set; }
    }
}
