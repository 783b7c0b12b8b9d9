using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Eduphoria.Windows.Controls.Wizard
{
    /// <summary>
    /// Shows one of its Pages at a time above a row of Back, Next and Cancel buttons. Next and
    /// Back move one page in the order of Pages; a CloseFromNext or CloseFromBack handler may
    /// send the wizard to another page, or keep it where it is.
    /// </summary>
    public class Wizard : UserControl
    {
        private readonly Panel pnlButtons = new Panel();
        private readonly Button btnBack = new Button();
        private readonly Button btnNext = new Button();
        private readonly Button btnCancel = new Button();
        private WizardPage m_currentpage;

        public List<WizardPage> Pages { get; } = new List<WizardPage>();

        public Wizard()
        {
            pnlButtons.Dock = DockStyle.Bottom;
            pnlButtons.Height = 48;
            AddButton(btnBack, "< &Back", 232, (s, e) => Back());
            AddButton(btnNext, "&Next >", 315, (s, e) => Next());
            AddButton(btnCancel, "Cancel", 410, (s, e) => FindForm()?.Close());
            Controls.Add(pnlButtons);
        }

        private void AddButton(Button button, string text, int left, EventHandler click)
        {
            button.Text = text;
            button.Bounds = new Rectangle(left, 12, 75, 23);
            button.Click += click;
            pnlButtons.Controls.Add(button);
        }

        public bool NextEnabled
        {
            get { return btnNext.Enabled; }
            set { btnNext.Enabled = value; }
        }

        public bool BackEnabled
        {
            get { return btnBack.Enabled; }
            set { btnBack.Enabled = value; }
        }

        public bool CancelEnabled
        {
            get { return btnCancel.Enabled; }
            set { btnCancel.Enabled = value; }
        }

        private WizardPage CurrentPage
        {
            get { return m_currentpage ?? (Pages.Count > 0 ? Pages[0] : null); }
        }

        /// <summary>
        /// Moves to the next page; on the last page, or a finish page, it closes the form.
        /// </summary>
        public void Next()
        {
            int index = Pages.IndexOf(CurrentPage);
            if (index == Pages.Count - 1 || CurrentPage.IsFinishPage)
            {
                FindForm()?.Close();
                return;
            }

            PageEventArgs args = new PageEventArgs(Pages[index + 1]);
            CurrentPage.OnCloseFromNext(args);
            ActivatePage(args.Page, true);
        }

        /// <summary>
        /// Moves to the previous page; on the first page it does nothing.
        /// </summary>
        public void Back()
        {
            int index = Pages.IndexOf(CurrentPage);
            if (index <= 0)
                return;

            PageEventArgs args = new PageEventArgs(Pages[index - 1]);
            CurrentPage.OnCloseFromBack(args);
            ActivatePage(args.Page, false);
        }

        /// <summary>
        /// The new page is current before its Show event runs, so a handler that calls Next or
        /// Back there moves on from the new page.
        /// </summary>
        private void ActivatePage(WizardPage page, bool fromNext)
        {
            if (page == null || page == CurrentPage)
                return;

            m_currentpage = page;
            ShowCurrentPage();

            if (fromNext)
                page.OnShowFromNext(EventArgs.Empty);
            else
                page.OnShowFromBack(EventArgs.Empty);
        }

        private void ShowCurrentPage()
        {
            WizardPage current = CurrentPage;
            int index = Pages.IndexOf(current);
            foreach (WizardPage page in Pages)
                page.Visible = page == current;

            btnNext.Text = (index == Pages.Count - 1 || current.IsFinishPage) ? "&Finish" : "&Next >";
            NextEnabled = true;
            BackEnabled = index > 0;
            CancelEnabled = true;
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            if (CurrentPage != null)
                ShowCurrentPage();
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            // Docked last in the z-order, the buttons keep the bottom rows and the pages fill the
            // rest.
            pnlButtons.SendToBack();
        }
    }
}
