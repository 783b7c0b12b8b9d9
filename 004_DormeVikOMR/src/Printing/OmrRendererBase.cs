/*
 * Gives renderers a shared Settings property, from which OmrTemplateRenderer reads fonts, brushes,
 * pens and guide boxes.
 */
namespace DormeVik.OMR.Printing
{
    public class OmrRendererBase
    {
        public Settings Settings { get; set; }
    }
}
