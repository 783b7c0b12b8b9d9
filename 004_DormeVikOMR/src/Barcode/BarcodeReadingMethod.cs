namespace DormeVik.OMR.Barcode
{
    /// <summary>
    /// Different methods for reading barcodes
    /// </summary>
    public enum BarcodeReadingMethod
    {
        /// <summary>
        /// Default method for processing bitmap barcodes
        /// </summary>
        Default,
        
        /// <summary>
        /// Method for processing bitmap barcodes with a high level of threshold
        /// </summary>
        BitThreshold2,
        
        /// <summary>
        /// Method for processing bitmap barcodes that appear similar to mosquitos
        /// </summary>
        Blob,
    }
}
