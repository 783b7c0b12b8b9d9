/*
 * Builds one PDF from a list of answer documents, giving each document as many pages as its
 * rendered template has. Each page is assembled from three forms drawn at fixed Settings
 * positions: a header with the field values, a barcode carrying the page number, and the template
 * page. Every save method calls Render again, producing a fresh PdfDocument each time.
 */
using PdfSharpCore.Drawing;
using PdfSharpCore.Pdf;
using PdfSharpCore.Pdf.Security;
using System.IO;


namespace DormeVik.OMR.Printing
{
    public class OmrDocumentReport
    {
        private OmrDocuments m_documents;
        public OmrDocumentReport()
        {
        }
        /// <summary>
        /// Set by Render and read by GetRenderedTemplate, so templates are rendered into the same
        /// document as the pages that use them.
        /// </summary>
        private PdfDocument PdfDocument;
        public PdfDocument Render()
        {
            PdfDocument = new PdfDocument();
            TemplateCache.Clear();
            PdfDocument.Info.Title = "evrotra! DormeVik:answerdocument";
            PdfDocument.Options.NoCompression = true;
            PdfDocument.SecuritySettings.DocumentSecurityLevel = PdfDocumentSecurityLevel.None;
            OmrHeaderRenderer headerRenderer = new OmrHeaderRenderer();
            OmrBarcodeRenderer barcodeRenderer = new OmrBarcodeRenderer();
            headerRenderer.Settings = this.Settings;
            barcodeRenderer.Settings = this.Settings;

            foreach (OmrDocument omrDoc in OmrDocuments)
            {
                // Templates are rendered once per MD5 hash into this PdfDocument's forms and
                // reused for later documents; the cache is cleared at each Render, as the forms
                // belong to the PdfDocument they were rendered into.
                OmrPdfTemplate omrPdf = GetRenderedTemplate(omrDoc.Template);

                for (int i = 0; i < omrPdf.Count; i++)
                {
                    PdfPage page = PdfDocument.AddPage();
                    page.Width = new XUnit(Settings.PageWidth, XGraphicsUnit.Inch);
                    page.Height = new XUnit(Settings.PageHeight, XGraphicsUnit.Inch);
                    page.ArtBox = Settings.ArtBox.ToPdfRectangle();
                    XGraphics gfx = XGraphics.FromPdfPage(page);

                    // Page numbers start at 0 and are set on the document's Barcode before it is
                    // rendered, so each page's barcode differs. Afterwards the Barcode keeps the
                    // last page's number.
                    omrDoc.Barcode.PageNumber = i;
                    // The header renderer swaps in the template's own Settings, while the barcode
                    // and template forms use this report's Settings.
                    XForm header = headerRenderer.Render(PdfDocument, omrDoc);
                    XForm barcode = barcodeRenderer.Render(PdfDocument, omrDoc.Barcode);
                    XForm template = omrPdf[i];
                    gfx.DrawImage(header, Settings.HeaderBoxFromPage.Location.ToXPoint());
                    gfx.DrawImage(barcode, Settings.BarcodeBoxFromPage.Location.ToXPoint());
                    gfx.DrawImage(template, Settings.ArtBox.Location.ToXPoint());
                }
            }

            // An empty document list still yields a one-page PDF, so the result always has at
            // least one page.
            if (PdfDocument.PageCount == 0) PdfDocument.AddPage();
            return PdfDocument;
        }

        public void WriteToStream(Stream outputStream)
        {
            PdfDocument doc = Render();
            // Passing false leaves the caller's stream open, which SaveToStream relies on so it
            // can rewind and return the stream.
            doc.Save(outputStream, false);
        }

        public void SaveToFile(string fileName)
        {
            PdfDocument doc = Render();
            doc.Save(fileName);
        }

        public MemoryStream SaveToStream()
        {
            MemoryStream memoryStream = new MemoryStream();
            WriteToStream(memoryStream);
            memoryStream.Position = 0;
            return memoryStream;
        }



        public OmrDocuments OmrDocuments
        {
            get
            {
                if (m_documents == null)
                {
                    m_documents = new OmrDocuments();

                }
                return m_documents;
            }
            set { m_documents = value; }
        }

        private string m_filename = "AnswerSheets.pdf";
        public string Filename
        {
            get { return m_filename; }
            set { m_filename = value; }
        }


        OmrPdfTemplateCache TemplateCache = new OmrPdfTemplateCache();
        /// <summary>
        /// The key is the template XML's MD5 attribute rather than the object, so two template
        /// objects with the same attribute share one rendering.
        /// </summary>
        OmrPdfTemplate GetRenderedTemplate(OmrTemplate omrTemplate)
        {
            string hashCode = omrTemplate.MD5Hash;
            if (!TemplateCache.ContainsKey(hashCode))
            {
                OmrTemplateRenderer renderer = new OmrTemplateRenderer(omrTemplate);
                renderer.Settings = Settings;
                OmrPdfTemplate rendered = renderer.Render(PdfDocument);
                TemplateCache[hashCode] = rendered;
            }
            return TemplateCache[hashCode];
        }

        /// <summary>
        /// Starts as the shared GlobalSettings instance, so changes made through it reach every
        /// other holder unless a separate Settings is assigned.
        /// </summary>
        private Settings m_settings = DormeVik.OMR.Settings.GlobalSettings;
        public Settings Settings
        {
            get { return m_settings; }
            set { m_settings = value; }
        }
    }
}
