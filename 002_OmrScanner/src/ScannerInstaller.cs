/*
 * Installer that, once installation commits, silently registers the WIA automation library with
 * regsvr32. It uses the copy in the current working directory if there is one, otherwise the copy
 * at a fixed ProgramData path, and does nothing when neither exists.
 */
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.IO;
using System.Diagnostics;

namespace OmrScanner
{
    [RunInstaller(true)]
    public class ScannerInstaller : Installer
    {
        private System.ComponentModel.IContainer components = null;

        public ScannerInstaller()
        {
            InitializeComponent();
        }

        public override void Commit(IDictionary savedState)
        {
            base.Commit(savedState);
            // Registration runs only after the base commit has completed.
            RegisterWIAAut();
        }

        public static void RegisterWIAAut() {

            // The relative name resolves against the installer process's current working
            // directory, not against the application folder.
            if (File.Exists("wiaaut.dll"))
            {
                Process process = new Process();
                process.StartInfo.FileName = "regsvr32.exe";
                // The /s switch suppresses regsvr32's dialog boxes, and CreateNoWindow hides its
                // console.
                process.StartInfo.Arguments = "/s \"wiaaut.dll\"";
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.CreateNoWindow = true;
                process.StartInfo.RedirectStandardOutput = true;
                process.Start();
                // Installation waits here until registration finishes. The exit code is not read,
                // so a failed registration goes unreported.
                process.WaitForExit();
                process.Close();
            }
            else if (File.Exists(@"C:\ProgramData\DormeVik\wiaaut.dll"))
            {
                Process process = new Process();
                process.StartInfo.FileName = "regsvr32.exe";
                process.StartInfo.Arguments = "/s \"C:\\ProgramData\\DormeVik\\wiaaut.dll\"";
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.CreateNoWindow = true;
                process.StartInfo.RedirectStandardOutput = true;
                process.Start();
                process.WaitForExit();
                process.Close();
            }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components is created by InitializeComponent, so the null check only guards against
            // disposal before construction finishes.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
