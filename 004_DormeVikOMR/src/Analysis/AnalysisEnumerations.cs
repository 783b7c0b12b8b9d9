/*
 * Shared enums and delegate signatures for the analysis code. OmrVerifier assigns the document and
 * element states, and OmrWebService uses the document state to decide what to post. Directions,
 * sides and two event signatures are declared alongside.
 */
namespace DormeVik.OMR.Analysis
{
    public enum Direction
    {
        Up,
        Down,
        Left,
        Right,
        Up_Left,
        Up_Right,
        Down_Left,
        Down_Right
    }

    public delegate void OmrDocumentProcessed(object sender, OmrDocumentProcessedEventArgs e);

    public enum OmrDocumentState
    {
        Processed,
        NotFound,
        Deleted,
        Unreadable,
        Blank,
        PossibleErrorsFound
    }

    public enum OmrElementState
    {
        Blank,
        Processed,
        MultipleBubblesFound,
        InvalidResponse,
        LightlyBubbled
    }

    public delegate void ScanningCompleted(object sender, System.EventArgs e);

    public enum Side
    {
        Top,
        Bottom,
        Left,
        Right
    }
}
