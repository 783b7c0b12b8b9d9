namespace DormeVik.OMR.Layout
{
    /// <summary>
    /// This interface is for all OMR layout objects. Layout objects are objects
    /// that work with PdfSharp, but unlike PdfSharp objects, these objects are
    /// stored in the Template object below. Actual PdfSharp objects inside these
    /// layout objects are drawn later inside classes that inherit 
    /// <code>OmrGenerator</code> class. If the object has these properties, and
    /// inside a drawing interface (such as PDF), then the object can be drawn.
    /// </summary>
    public interface ILayoutObject
    {
         /// <summary>
         /// Position and size are in the drawing units of the page given by PageNumber.
         /// </summary>
         double X { get; set; }

         double Y { get; set; }

         int PageNumber { get; set; }

         double Width { get; set; }

         double Height { get; set; }
    }
}
