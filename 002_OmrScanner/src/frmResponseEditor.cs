/*
 * Lists each document of DocumentResponses as a clickable Page thumbnail in the left panel and
 * shows one sheet at a time: its image fills the middle and an InterfaceBuilder fills the right
 * panel with that sheet's editor controls. DocumentResponses must be set before the form loads,
 * because Load adds one Page per document, in their order, and then shows the first.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using DormeVik.OMR.Analysis;
using OmrScanner.ResponseEditor;

namespace OmrScanner
{
    /// <summary>
    /// Shows a thumbnail of every scanned sheet; the chosen sheet's processed image is shown
    /// beside the editor controls of its template elements. The controls write the corrections
    /// into the documents of DocumentResponses, which the upload then sends.
    /// </summary>
    public class frmResponseEditor : Form
    {
        public OmrAnalysisDocuments DocumentResponses;
        public OmrWebService WebService;

        public frmResponseEditor()
        {
            InitializeComponent();
        }

        private void frmResponseEditor_Load(object sender, EventArgs e)
        {
            foreach (OmrAnalysisDocument document in DocumentResponses)
            {
                Page page = new Page(document);
                page.Cursor = Cursors.Hand;
                page.Click += page_Click;
                pnlPages.Controls.Add(page);
            }

            // With no documents, nothing is shown and the editor panel stays empty.
            if (pnlPages.Controls.Count > 0)
                ShowPage((Page)pnlPages.Controls[0]);
        }

        private void page_Click(object sender, EventArgs e)
        {
            ShowPage((Page)sender);
        }

        private void ShowPage(Page page)
        {
            OmrAnalysisDocument document = page.Document;
            // Clearing first leaves only the chosen sheet's controls in the editor panel.
            pnlEditor.Controls.Clear();
            // A document without a processed bitmap shows its scanned input instead.
            imgProcessed.Image = document.OutputBitmap ?? document.InputBitmap;

            InterfaceBuilder builder = new InterfaceBuilder();
            builder.Template = document.Template;
            builder.Response = document;
            builder.PageNumber = document.PageNumber;
            builder.PageIcon = page;
            builder.ProcessedBitmap = document.OutputBitmap;
            builder.PopulateForm(pnlEditor);
        }

        private void InitializeComponent()
        {
            this.pnlPages = new FlowLayoutPanel();
            this.imgProcessed = new PictureBox();
            this.pnlEditor = new Panel();
            this.SuspendLayout();
            // 
            // pnlPages
            // 
            this.pnlPages.AutoScroll = true;
            this.pnlPages.Dock = DockStyle.Left;
            this.pnlPages.FlowDirection = FlowDirection.TopDown;
            this.pnlPages.WrapContents = false;
            this.pnlPages.Name = "pnlPages";
            this.pnlPages.Width = 180;
            // 
            // pnlEditor
            // 
            this.pnlEditor.AutoScroll = true;
            this.pnlEditor.BackColor = Color.White;
            this.pnlEditor.Dock = DockStyle.Right;
            this.pnlEditor.Name = "pnlEditor";
            this.pnlEditor.Width = 200;
            // 
            // imgProcessed
            // 
            this.imgProcessed.Dock = DockStyle.Fill;
            this.imgProcessed.Name = "imgProcessed";
            this.imgProcessed.SizeMode = PictureBoxSizeMode.Zoom;
            // 
            // frmResponseEditor
            // 
            this.ClientSize = new Size(800, 600);
            this.Controls.Add(this.imgProcessed);
            this.Controls.Add(this.pnlEditor);
            this.Controls.Add(this.pnlPages);
            this.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.Name = "frmResponseEditor";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Response Editor";
            this.Load += new EventHandler(this.frmResponseEditor_Load);
            this.ResumeLayout(false);
        }

        private FlowLayoutPanel pnlPages;
        private PictureBox imgProcessed;
        private Panel pnlEditor;
    }
}
