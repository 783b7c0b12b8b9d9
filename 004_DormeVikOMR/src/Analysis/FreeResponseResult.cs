using System.Drawing;

namespace DormeVik.OMR.Analysis
{
    /// <summary>
    /// Summary description for FreeResponseResult.
    /// </summary>
    public class FreeResponseResult : OmrAnalysisElementResult
    {
        /// <summary>
        /// The bitmap is held by reference; this class does not dispose it.
        /// </summary>
        public Bitmap Image { get; set; }        
    }
}
