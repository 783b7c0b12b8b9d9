using System;
using System.Windows.Forms;

namespace Eduphoria.Windows.Controls.Wizard
{
    /// <summary>
    /// One page of a Wizard. CloseFromNext and CloseFromBack run as the wizard leaves the page,
    /// ShowFromNext and ShowFromBack once it shows the page it moved to.
    /// </summary>
    public class WizardPage : Panel
    {
        public bool IsFinishPage { get; set; }

        public event EventHandler<PageEventArgs> CloseFromNext;
        public event EventHandler<PageEventArgs> CloseFromBack;
        public event EventHandler ShowFromNext;
        public event EventHandler ShowFromBack;

        internal void OnCloseFromNext(PageEventArgs e)
        {
            CloseFromNext?.Invoke(this, e);
        }

        internal void OnCloseFromBack(PageEventArgs e)
        {
            CloseFromBack?.Invoke(this, e);
        }

        internal void OnShowFromNext(EventArgs e)
        {
            ShowFromNext?.Invoke(this, e);
        }

        internal void OnShowFromBack(EventArgs e)
        {
            ShowFromBack?.Invoke(this, e);
        }
    }

    /// <summary>
    /// Carries the page the wizard is about to move to; a handler may set another.
    /// </summary>
    public class PageEventArgs : EventArgs
    {
        public PageEventArgs(WizardPage page)
        {
            Page = page;
        }

        public WizardPage Page { get; set; }
    }
}
