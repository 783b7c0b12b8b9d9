/*
 * Nine text anchor positions: three vertical rows by three horizontal columns, internal to this
 * assembly.
 */
namespace DormeVik.OMR
{
    internal enum TextAlignment
    {
        TopLeft,
        TopCenter,
        TopRight,
        MiddleLeft,
        Center,				
        MiddleRight,
        BottomLeft,
        BottomCenter,
        BottomRight
    }
}
