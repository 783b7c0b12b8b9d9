using System;

namespace DormeVik.OMR.Analysis
{
    /// <summary>
    /// Summary description for OmrDocumentNotFoundException.
    /// </summary>
    public class OmrDocumentNotFoundException : Exception
    {
        /// <summary>
        /// ToString returns only this fixed text.
        /// </summary>
        public override string ToString()
        {
            return "Document Not Found";
        }
    }

    /// <summary>
    /// Summary description for OmrDocumentDeletedException.
    /// </summary>
    public class OmrDocumentDeletedException : Exception
    {
        /// <summary>
        /// The same fixed text is returned regardless of which document was deleted.
        /// </summary>
        public override string ToString()
        {
            return "Document Deleted";
        }
    }
}
