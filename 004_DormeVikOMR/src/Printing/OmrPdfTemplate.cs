/*
 * An OmrPdfTemplate holds the XForm pages rendered for one template, in the order they were
 * created, and OmrPdfTemplateCache maps string keys to such page lists.
 */
using System.Collections.Generic;
using PdfSharpCore.Drawing;

namespace DormeVik.OMR.Printing
{
    class OmrPdfTemplate : List<XForm>
    {
        public OmrPdfTemplate() : base()
        {
        }
    }

    class OmrPdfTemplateCache : Dictionary<string, OmrPdfTemplate>
    {
        public OmrPdfTemplateCache() 
            : base()
        {
        }
    }
}
