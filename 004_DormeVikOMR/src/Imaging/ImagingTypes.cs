/*
 * Event handler signatures: one carrying BitmapAcquiredEventArgs, one with plain EventArgs for
 * scanning completion.
 */
namespace DormeVik.OMR.Imaging
{
    public delegate void BitmapAcquiredEventHandler(object sender,
       BitmapAcquiredEventArgs e);

    public delegate void ScanningCompletedEventHandler(object sender, System.EventArgs e);
}
