/*
 * Builds the wizard form with a web service tagged with this machine's name and an image source
 * chosen by the first command-line switch, then runs it. Any exception thrown during setup or
 * while the form runs is shown in a message box.
 */
using System;
using System.Windows.Forms;
using DormeVik.OMR.Analysis;
using DormeVik.OMR.Imaging;
using DormeVik.Imaging.Base;

namespace OmrScanner
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            try
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                frmWizard wizard = new frmWizard();
                wizard.WebService = new OmrWebService();
                // ImageSource stays null when no argument is given or the first argument matches
                // none of the switches below.
                wizard.ImageSource = null;
                wizard.WebService.MachineName = Environment.MachineName;

                if (args.Length > 0)
                {
                    // Only the first argument is read, and the match ignores case, so "/TWAIN"
                    // also selects the TWAIN scanner.
                    switch (args[0].ToLower())
                    {
                        case "/folder":
                            wizard.ImageSource = new FileImporter();
                            break;

                        case "/vista":
                            wizard.ImageSource = new WIAScannerVista();
                            break;

                        case "/twain":
                            wizard.ImageSource = new TWAINScanner();
                            break;

                        case "/tiff":
                            wizard.ImageSource = new TIFFScanner();
                            break;
                    }
                }

                // Run blocks until the wizard closes, so exceptions raised inside the form's
                // message loop also reach the catch below.
                Application.Run(wizard);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }
    }
}
