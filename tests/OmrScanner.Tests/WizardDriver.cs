/*
 * Builds the scanner wizard form, shows it, and gives tests access by name to its fields, its
 * current page and the wizard's Next, Back and link handlers. Each action presses the same button
 * or calls the same handler a user's click would reach, and WaitForPage lets a test wait for work
 * that ends on another page. Page and ClickLink reach non-public members by reflection, so they
 * depend on those members' names.
 */
using System.Reflection;
using System.Windows.Forms;
using DormeVik.OMR.Analysis;
using DormeVik.OMR.Imaging;
using Eduphoria.Windows.Controls.Wizard;

namespace OmrScanner.Tests
{
    /// <summary>
    /// The wizard as Program.Main builds it, shown, with access to its controls by name.
    /// </summary>
    sealed class WizardDriver
    {
        public WizardDriver(ImageSource preset = null)
        {
            // The web service, preset source and machine name are all set before Show.
            Form = new frmWizard();
            Form.WebService = new OmrWebService();
            Form.ImageSource = preset;
            Form.WebService.MachineName = System.Environment.MachineName;
            Form.Show();
            // DoEvents handles the window messages queued by Show before a test reads the form.
            Application.DoEvents();
        }

        public frmWizard Form { get; }

        public Wizard Wizard { get { return Control<Wizard>("wizard1"); } }

        public string Page
        {
            get
            {
                // CurrentPage is non-public on Wizard, so the page's Name is read by reflection.
                PropertyInfo current = typeof(Wizard).GetProperty("CurrentPage", BindingFlags.Instance | BindingFlags.NonPublic);
                return ((WizardPage)current.GetValue(Wizard)).Name;
            }
        }

        public T Control<T>(string name)
        {
            return Ui.Field<T>(Form, name);
        }

        public string Text(string name)
        {
            return Control<Control>(name).Text;
        }

        public void Type(string name, string text)
        {
            Control<Control>(name).Text = text;
        }

        public void Click(string name)
        {
            Control<Button>(name).PerformClick();
        }

        /// <summary>
        /// Clicks the wizard's Next (or Finish) button, which does nothing while it is disabled.
        /// </summary>
        public void ClickNext()
        {
            // btnNext is a field of the Wizard control, not of the form.
            Ui.Field<Button>(Wizard, "btnNext").PerformClick();
        }

        public void ClickBack()
        {
            Ui.Field<Button>(Wizard, "btnBack").PerformClick();
        }

        public void ClickLink(string name)
        {
            // Calls the form's handler named name + "_LinkClicked" directly, with a null sender
            // and null arguments.
            typeof(frmWizard).GetMethod(name + "_LinkClicked", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(Form, new object[] { null, null });
        }

        public void WaitForPage(string name)
        {
            // Waits until the current page's Name equals name.
            Ui.WaitFor(() => Page == name);
        }
    }
}
