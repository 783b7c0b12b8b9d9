namespace DormeVik.OMR
{
    /// <summary>
    /// This interface allows any class to be a cache responsible for storing
    /// OMR templates. In the web documents, SchoolOmrExport will implement
    /// this interface to speed up the barcode processing.
    /// </summary>
    public interface IOmrTemplateCache
    {
         /// <summary>
         /// Returns the template for the hex barcode string, the same key the web service uses.
         /// </summary>
         OmrTemplate GetTemplate(string hexBarcode);
    }
}
