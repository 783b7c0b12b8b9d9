/*
 * What a layout position is measured against: the page, art box or render box.
 */
namespace DormeVik.OMR.Layout
{
    public enum PositionMode
    {
        RelativeToPage,
        RelativeToArtBox,
        RelativeToRenderBox
    }
}
