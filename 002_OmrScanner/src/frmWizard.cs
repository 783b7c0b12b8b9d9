/*
 * A Windows Forms wizard that takes the user through server settings, an update check, login,
 * choosing an image source, scanning or importing test forms, reviewing counts and uploading the
 * results. Page show and close handlers drive navigation, either by calling wizard1.Next and Back
 * or by setting e.Page to redirect. The pages share ImageSource, OmrScanner and the
 * DocumentResponses batch: scanner events fill the batch, and the summary page, response editor
 * and upload read it. The upload runs on a worker thread and posts every UI change back with
 * BeginInvoke. SetScannerObjects must run before the scanning page, because Scan uses the scanner
 * it creates.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml;
using System.Drawing;

using Eduphoria.Windows.Controls.Wizard;

using DormeVik.OMR.Analysis;
using DormeVik.OMR.Imaging;

namespace OmrScanner
{
    public class frmWizard : Form
    {
        /// <summary>
        /// This class never assigns this field, yet CheckConnection, Check, CheckLogin, Upload and
        /// the scanner all call into it.
        /// </summary>
        public OmrWebService WebService;
        /// <summary>
        /// When this is already set before Load, the scan type buttons are never probed and the
        /// scan type page skips itself.
        /// </summary>
        public ImageSource ImageSource;
        /// <summary>
        /// A new instance is created on every SetScannerObjects call. Its processed and completed
        /// events feed this form.
        /// </summary>
        private DormeVik.OMR.Analysis.OmrScanner OmrScanner;
        /// <summary>
        /// Documents are added from the processed event under a lock. The batch is cleared only
        /// after a full upload succeeds or when the user rejects an unsupported scanner.
        /// </summary>
        private OmrAnalysisDocuments DocumentResponses;

        /// <summary>
        /// Gets or sets the latest version number.
        /// </summary>
        /// <value>The latest version number.</value>
        private Version LatestVersionNumber { get; set; }

        /// <summary>
        /// Gets or sets the current version.
        /// </summary>
        /// <value>The current version.</value>
        private Version CurrentVersion { get; set; }

        /// <summary>
        /// The wpScanType handlers are attached inside InitializeComponent, so they are not
        /// repeated here.
        /// </summary>
        public frmWizard()
        {
            InitializeComponent();

            wpSettings.CloseFromNext += wpSettings_CloseFromNext;

            wpIntro.CloseFromNext += wpIntro_CloseFromNext;
            wpIntro.ShowFromBack += wpIntro_ShowFromBack;
            wpIntro.ShowFromNext += wpIntro_ShowFromNext;

            wpCheck.ShowFromNext += wpCheck_ShowFromNext;
            wpCheck.ShowFromBack += wpCheck_ShowFromBack;
            wpCheck.Paint += wpCheck_Paint;

            wpLogin.ShowFromNext += wpLogin_ShowFromNext;
            wpLogin.CloseFromNext += wpLogin_CloseFromNext;

            wpScanInstructions.CloseFromBack += wpScanInstructions_CloseFromBack;

            wpScanning.ShowFromNext += wpScanning_ShowFromNext;
            wpScanningComplete.ShowFromNext += wpScanningComplete_ShowFromNext;

            wpUpload.ShowFromNext += wpUpload_ShowFromNext;

            wpClose.ShowFromNext += wpClose_ShowFromNext;
            wpClose.CloseFromBack += wpClose_CloseFromBack;

            FormClosing += FrmWizard_FormClosing;
        }

        private void frmWizard_Load(object sender, EventArgs e)
        {
            // Passing null keeps the ImageSource already assigned, so the preset source is the one
            // wrapped by the scanner.
            if (ImageSource != null)
                SetScannerObjects(null);
            else DetermineScanTypes();

            var assembly = Assembly.GetExecutingAssembly();
            var versionInfo = FileVersionInfo.GetVersionInfo(assembly.Location);
            CurrentVersion = new Version(versionInfo.ProductVersion);
            lblVersionNumber.Text = string.Format("v{0}.{1}.{2}", CurrentVersion.Major, CurrentVersion.Minor, CurrentVersion.Build);

            LoadSettings();

            // The settings page comes first in the page order, so a saved server URL moves
            // straight on to the intro page.
            if ((Configuration.CurrentConfiguration.ServerUrl ?? string.Empty) != string.Empty)
                wizard1.Next();
        }

        private void FrmWizard_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (ImageSource != null)
                ImageSource.Cleanup();
        }

        /// <summary>
        /// A null argument keeps the current ImageSource. Each call also starts a new, empty
        /// DocumentResponses, so documents from an earlier scanner object are not carried over.
        /// </summary>
        private void SetScannerObjects(ImageSource selectedSource)
        {
            if (selectedSource != null)
                ImageSource = selectedSource;

            SetTIFFInstructions();

            OmrScanner = new DormeVik.OMR.Analysis.OmrScanner(ImageSource, WebService);
            OmrScanner.Settings = DormeVik.OMR.Settings.DefaultSettings;

            DocumentResponses = new OmrAnalysisDocuments();

            OmrScanner.OmrDocumentProcessed += OmrScanner_OmrDocumentProcessed;
            OmrScanner.ScanningCompleted += OmrScanner_ScanningCompleted;
        }

        private void SetTIFFInstructions()
        {
            // Only a TIFF source rewrites the step titles and bullet text. Other sources keep the
            // scan wording set in InitializeComponent.
            if (!(ImageSource is TIFFScanner))
                return;

            label18.Text = "Step 2: Import File";
            label31.Text = "Step 2: Importing File...";
            label36.Text = "Step 2: Import Complete";

            label25.Text = "Scan the test forms on a supported scanner into a multipart TIFF file. This file should be accessible on this computer.";
            label26.Text = "On the next screen, select the file with the correct test forms.";
            label27.Text = "Wait until all test forms are processed. You will be able to make corrections at that time.";
        }

        protected void OmrScanner_ScanningCompleted(object sender, EventArgs e)
        {
            // BeginInvoke runs Next on the form's UI thread whichever thread raises the event,
            // moving from the scanning page to the scanning complete page.
            this.BeginInvoke(new MethodInvoker(wizard1.Next));
        }

        private void OmrScanner_OmrDocumentProcessed(object sender, OmrDocumentProcessedEventArgs e)
        {
            // Pages are processed on worker threads of their own, so two can finish at once.
            lock (DocumentResponses)
                DocumentResponses.Add(e.OmrResult);
        }

        /// <summary>
        /// Setting e.Page to wpSettings keeps the user on this page. The order matters: FixUrl
        /// rewrites the text box, SaveSettings copies the values into the configuration, and
        /// CheckConnection reads them. The configuration is written to disk only when the
        /// connection check passes.
        /// </summary>
        private void wpSettings_CloseFromNext(object sender, PageEventArgs e)
        {
            if (!FixUrl())
            {
                MessageBox.Show("The URI entered is not valid. Please check the value before continuing.");
                e.Page = wpSettings;
            }
            else
            {
                SaveSettings();

                if (CheckConnection())
                {
                    Configuration.CurrentConfiguration.Save();
                }
                else
                {
                    e.Page = wpSettings;
                }

            }
        }

        private void LoadSettings()
        {
            txtUsername.Text = Configuration.CurrentConfiguration.Username;
            txtServerUrl.Text = Configuration.CurrentConfiguration.ServerUrl;
            txtPassword.Text = Configuration.CurrentConfiguration.Password;

            // The visibility of the proxy group doubles as the UseProxy flag, and SaveSettings
            // reads it back the same way.
            gbProxySettings.Visible = Configuration.CurrentConfiguration.UseProxy;
            txtProxyAddress.Text = Configuration.CurrentConfiguration.ProxyAddress;
            txtProxyPort.Text = Configuration.CurrentConfiguration.ProxyPort;
            txtProxyUsername.Text = Configuration.CurrentConfiguration.ProxyUsername;
            txtProxyPassword.Text = Configuration.CurrentConfiguration.ProxyPassword;
            txtProxyDomain.Text = Configuration.CurrentConfiguration.ProxyDomain;
        }

        private bool FixUrl()
        {
            bool isUrlValid = true;
            var txt = txtServerUrl.Text.ToLower();

            if (string.IsNullOrEmpty(txt)) isUrlValid = false;

            if (txt.StartsWith("http:")) txt = txt.Replace("http", "https");
            if (!txt.StartsWith("https")) txt = "https://" + txt;

            txtServerUrl.Text = txt;

            return isUrlValid;
        }

        private void SaveSettings()
        {
            Configuration.CurrentConfiguration.ServerUrl = txtServerUrl.Text;

            Configuration.CurrentConfiguration.UseProxy = gbProxySettings.Visible;
            Configuration.CurrentConfiguration.ProxyAddress = txtProxyAddress.Text;
            Configuration.CurrentConfiguration.ProxyPort = txtProxyPort.Text;
            Configuration.CurrentConfiguration.ProxyUsername = txtProxyUsername.Text;
            Configuration.CurrentConfiguration.ProxyPassword = txtProxyPassword.Text;
            Configuration.CurrentConfiguration.ProxyDomain = txtProxyDomain.Text;

            Configuration.CurrentConfiguration.Username = txtUsername.Text;
            // The password is copied only when it contains four groups of four lowercase letters
            // separated by spaces, such as "abcd efgh ijkl mnop". Otherwise the configuration
            // keeps its earlier password. The pattern is not anchored, so it can match anywhere in
            // the text.
            if (Regex.IsMatch(txtPassword.Text, "[a-z]{4} [a-z]{4} [a-z]{4} [a-z]{4}"))
                Configuration.CurrentConfiguration.Password = txtPassword.Text;
        }

        //Need to run this only so many times
        private bool wpCheckChecking = false;
        /// <summary>
        /// Only wpCheck_ShowFromNext sets this. Paint starts a check only while it is true, so
        /// returning to the check page by Back does not run the check again.
        /// </summary>
        private bool wpCheckingEnabled = false;
        /// <summary>
        /// The login page advances by itself at most once during the life of the form.
        /// </summary>
        bool _autoAttempted = false;

        private void wpCheck_ShowFromNext(object sender, EventArgs e)
        {
            // Next stays disabled until Check decides the version is acceptable.
            wizard1.NextEnabled = false;
            wpCheckingEnabled = true;
        }

        private void wpCheck_ShowFromBack(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The update check starts from Paint so the check page is drawn before the status request
        /// blocks. wpCheckChecking stops repaints from starting it again. Both flags are cleared
        /// once the check has ended, whatever its outcome, so the next visit checks again.
        /// </summary>
        private void wpCheck_Paint(object sender, PaintEventArgs e)
        {
            if (!wpCheckChecking && wpCheckingEnabled)
            {
                wpCheckChecking = true;

                try {
                    // The thread only posts Check back through BeginInvoke, so Check runs on the
                    // UI thread once the pending paint has finished.
                    var th = new System.Threading.Thread(CheckStarter);
                    th.Start();
                }
                catch (Exception x)
                {
                    // Two Back calls step past the intro page to the settings page in the Pages
                    // order.
                    wizard1.Back();
                    wizard1.Back();
                    MessageBox.Show(String.Format("Please make sure your connection information is correct.\r\n\r\n{0}", x.Message));
                }
            }
        }

        /// <summary>
        /// The wait text is restored and the result panel and download link are hidden, so each
        /// visit to the check page starts from a clean state. Both intro show handlers call this.
        /// </summary>
        public void ResetCheckUpdatePage()
        {
            lblUpdateStatus.BringToFront();
            lblUpdateStatus.Visible = true;
            lblUpdateStatus.Text = "Please wait while we check for updates...";
            lblUpdateDescription.Text = "";
            pnlUpdateFound.Visible = false;
            lnkDownloadUpdate.Visible = false;
        }

        public void CheckStarter()
        {
            this.BeginInvoke(new MethodInvoker(Check));
        }

        /// <summary>
        /// The three version thresholds are read from nodes found anywhere in the status XML and
        /// tested in order: required, recommended, latest. For example, with current 2.1, required
        /// 2.0, recommended 2.2 and latest 2.3, the recommended branch is taken: a warning shows,
        /// Next is enabled, and the user stays on the page. Below the required version, Next stays
        /// disabled and only the download link is offered. At or above latest, the wizard advances
        /// by itself.
        /// </summary>
        protected void Check()
        {
            try
            {
                var data = WebService.GetStatus();

                // A missing Status attribute throws here and is handled by the catch below.
                if (data.DocumentElement.Attributes["Status"].Value == "Success")
                {
                    var minimumVersion = new Version(data.SelectSingleNode("//RequiredVersionNumber64").InnerText);
                    var recommendedVersion = new Version(data.SelectSingleNode("//RecommendedVersionNumber64").InnerText);
                    var latestVersion = new Version(data.SelectSingleNode("//LatestVersionNumber64").InnerText);

                    // The latest version is kept for the download link, which builds the installer
                    // name from it.
                    LatestVersionNumber = latestVersion;

                    // This branch leaves Next disabled, so the user can only download the update
                    // or go back.
                    if (CurrentVersion < minimumVersion)
                    {
                        lblUpdateStatus.Text = "Update Found";
                        lblUpdateDescription.Text = "A newer version of Plain Paper Scanner is required for scanning.";
                        imgUpdateIcon.Image = Properties.Resources.error;
                        lnkDownloadUpdate.Visible = true;
                    }
                    else if (CurrentVersion < recommendedVersion)
                    {
                        lblUpdateStatus.Text = "Update Found";
                        lblUpdateDescription.Text = "A newer version of Plain Paper Scanner is available for download.  We recommended you upgrade to the latest version.";
                        imgUpdateIcon.Image = Properties.Resources.warning;
                        lnkDownloadUpdate.Visible = true;
                        wizard1.NextEnabled = true;
                        lnkDownloadUpdate.Visible = true;
                    }
                    else if (CurrentVersion < latestVersion)
                    {
                        lblUpdateStatus.Text = "Update Found";
                        lblUpdateDescription.Text = "A newer version of Plain Paper Scanner is available for download.  We recommend you stay with the current version.";
                        imgUpdateIcon.Image = Properties.Resources.information2;
                        lnkDownloadUpdate.Visible = true;
                        wizard1.NextEnabled = true;
                        lnkDownloadUpdate.Visible = true;
                        // Only the two lower branches advance automatically. The recommended
                        // branch waits for the user.
                        wizard1.Next();
                    }
                    else
                    {
                        lblUpdateStatus.Text = "Latest Version";
                        lblUpdateDescription.Text = "You are currently on the latest version.";
                        imgUpdateIcon.Image = Properties.Resources.information2;
                        lnkDownloadUpdate.Visible = false;
                        wizard1.NextEnabled = true;
                        wizard1.Next();
                    }

                    pnlUpdateFound.BringToFront();
                    pnlUpdateFound.Visible = true;

                    wpCheckingEnabled = false;
                    wpCheckChecking = false;

                    return;
                }
            }
            catch (Exception)
            {
                MessageBox.Show("Could not check for updated version.");
            }

            // This is reached after a status other than Success or after any exception. Both flags
            // are cleared and the wizard moves on, so a failed check never blocks login.
            wpCheckingEnabled = false;
            wpCheckChecking = false;
            wizard1.Next();
        }

        private void wpIntro_CloseFromNext(object sender, PageEventArgs e)
        {
        }

        private void wpIntro_ShowFromBack(object sender, EventArgs e)
        {
            ResetCheckUpdatePage();
            // Back is disabled on the intro page. The Settings button calls Back itself to return
            // to the settings page.
            wizard1.BackEnabled = false;
        }

        private void wpIntro_ShowFromNext(object sender, EventArgs e)
        {
            ResetCheckUpdatePage();
            wizard1.BackEnabled = false;
        }

        private void wpLogin_ShowFromNext(object sender, EventArgs e)
        {
            if (txtUsername.Text.Length == 0)
                txtUsername.Focus();
            else txtPassword.Focus();

            // A password loaded from the configuration triggers one automatic login attempt, so
            // saved credentials need no click.
            if (txtPassword.Text.Length > 0 && !_autoAttempted)
            {
                _autoAttempted = true;
                wizard1.Next();
            }
        }

        /// <summary>
        /// The credentials go into the configuration first because CheckLogin reads them from
        /// there. Scanner profiles are loaded only after a successful login, and VerifyScannerName
        /// relies on them later. Any exception sends the user to the settings page. A refused login
        /// keeps the user on the login page.
        /// </summary>
        private void wpLogin_CloseFromNext(object sender, PageEventArgs e)
        {
            Configuration.CurrentConfiguration.Username = txtUsername.Text;
            Configuration.CurrentConfiguration.Password = txtPassword.Text;

            bool success = false;
            try
            {
                success = CheckLogin();
                if (success)
                {
                    XmlDocument data = WebService.GetScannerProfiles();
                    ScannerProfiles.SetGlobalProfiles(data);
                }
            }
            catch(Exception x)
            {
                MessageBox.Show(String.Format("Please make sure your connection information is correct.\r\n\r\n{0}", x.Message));
                e.Page = wpSettings;
                return;
            }

            if (success)
            {
                Configuration.CurrentConfiguration.Save();
            }
            else
            {
                e.Page = wpLogin;
            }
        }

        private void txtPassword_KeyDown(object sender, KeyEventArgs e)
        {
            // Pressing Enter in the password box acts as Next, which runs wpLogin_CloseFromNext.
            if (e.KeyCode == Keys.Return)
                wizard1.Next();
        }

        private void btnWIA_Click(object sender, EventArgs e)
        {
            // Each source button wraps its own source type in the scanner objects and then
            // advances past the scan type page, whose Next button is otherwise disabled.
            SetScannerObjects(new WIAScannerVista());

            wizard1.NextEnabled = true;
            wizard1.Next();
        }

        private void btnTWAIN_Click(object sender, EventArgs e)
        {
            SetScannerObjects(new TWAINScanner());

            wizard1.NextEnabled = true;
            wizard1.Next(); 
        }

        private void btnTIFF_Click(object sender, EventArgs e)
        {
            SetScannerObjects(new TIFFScanner());

            wizard1.NextEnabled = true;
            wizard1.Next();
        }

        /// <summary>
        /// A throwaway instance of each source type is created only to read SourceAvailable. A
        /// button stays disabled when no device of that type is present.
        /// </summary>
        private void DetermineScanTypes()
        {
            btnWIA.Enabled = (new WIAScannerVista()).SourceAvailable;
            btnTWAIN.Enabled = (new TWAINScanner()).SourceAvailable;
            btnTIFF.Enabled = (new TIFFScanner()).SourceAvailable;
        }

        private void wpScanType_ShowFromNext(object sender, EventArgs e)
        {
            // Once a source exists, this page skips itself in both directions, so the source
            // cannot be changed later in the session.
            if (ImageSource != null)
                wizard1.Next();

            else wizard1.NextEnabled = false;
        }

        private void wpScanType_ShowFromBack(object sender, EventArgs e)
        {
            if (ImageSource != null)
            {
                wizard1.Back();
            }
        }

        private void wpScanInstructions_CloseFromBack(object sender, PageEventArgs e)
        {
        }

        private void wpScanning_ShowFromNext(object sender, EventArgs e)
        {
            wizard1.NextEnabled = false;
            wizard1.BackEnabled = false;

            // When the scanner fails to initialise, the wizard returns to the instructions page.
            if (!Scan())
                wizard1.Back();
        }

        /// <summary>
        /// Initialize must succeed before Scan is called. Cancel, Next and Back are all disabled,
        /// and the end of the scan is signalled only by ScanningCompleted, which advances the
        /// wizard. The window handle is passed so the scanner can attach its UI to this form.
        /// </summary>
        private bool Scan()
        {
            if (OmrScanner.Initialize())
            {
                wizard1.NextEnabled = false;
                wizard1.BackEnabled = false;
                wizard1.CancelEnabled = false;

                OmrScanner.Scan(Handle);
                return true;
            }
            else
            {
                MessageBox.Show("It appears that your scanner did not properly initialize. Please try again or exit.");
                return false;
            }
        }

        private void wpScanningComplete_ShowFromNext(object sender, EventArgs e)
        {
            if (DocumentResponses.Count == 0)
            {
                // Two Back calls pass over the scanning page to the instructions page, so the user
                // can load the feeder and try again.
                wizard1.Back();
                wizard1.Back();
                MessageBox.Show("No test forms were scanned.  Please make sure the test forms are in the scanner feeder and that you selected the correct scanner.", "No Test Forms", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            if (!VerifyScannerName())
            {
                // Answering No discards the batch. Answering Yes continues even though no profile
                // matched.
                var res = MessageBox.Show("The scanner used is not supported for use with Contoso Aware.  This may give you inaccurate results.  Do you wish to continue processing results?", "Unsupported Scanner", MessageBoxButtons.YesNo);
                if (res == DialogResult.No)
                {
                    DocumentResponses.Clear();
                    wizard1.Back();
                    wizard1.Back();
                    return;
                }
            }

            wizard1.BackEnabled = false;

            int correctCount = 0;
            int badCount = 0;
            int errorCount = 0;
            int totalCount = DocumentResponses.Count;

            // Verify runs before the switch, so each count uses the document's state after
            // verification. A state not listed in the switch counts only toward the total.
            var verifier = new OmrVerifier();
            foreach (OmrAnalysisDocument response in DocumentResponses)
            {
                verifier.Verify(response);

                switch (response.State)
                {
                    case OmrDocumentState.Processed:
                        correctCount++;
                        break;
                    case OmrDocumentState.Unreadable:
                    case OmrDocumentState.Blank:
                    case OmrDocumentState.NotFound:
                    case OmrDocumentState.Deleted:
                        badCount++;
                        break;
                    case OmrDocumentState.PossibleErrorsFound:
                        errorCount++;
                        break;
                }

                // The labels are rewritten on every pass, so only the values after the last
                // document matter. Errors go to the "with warnings" row and bad documents to
                // "Unreadable or blank". For example, 7 Processed, 2 Unreadable and 1
                // PossibleErrorsFound show 7 correct, 1 with warnings, 2 unreadable, 10 total,
                // plus the error notice.
                lblCorrectlyScanned.Text = correctCount.ToString();
                lblIncorrectlyScanned.Text = badCount.ToString();
                lblPossibleErrorsScanned.Text = errorCount.ToString();
                lblTotalScanned.Text = totalCount.ToString();

                lblScanningErrorsFound.Visible = badCount > 0 || errorCount > 0;
            }
        }

        private bool VerifyScannerName()
        {
            // The lookup uses the profiles loaded at login, keyed by the source's name. An unknown
            // name counts as unsupported.
            var profile = ScannerProfiles.Profiles.Find(ImageSource.SourceName);
            return profile != null;
        }

        private void wpUpload_ShowFromNext(object sender, EventArgs e)
        {
            wizard1.NextEnabled = false;
            wizard1.BackEnabled = false;

            // Navigation stays disabled while the upload runs on its own thread. SetDoneUploading
            // or the failure handler re-enables it.
            var th = new System.Threading.Thread(Upload);
            th.Start();
        }

        private void SetUploading()
        {
            lblStatus.Text = "Uploading...";
        }

        private void SetDoneUploading()
        {
            lblStatus.Text = "Done";
            wizard1.Next();
        }

        /// <summary>
        /// This runs on the worker thread and touches the UI only through BeginInvoke. The whole
        /// batch is posted in one call, and then one image is posted for each free-response result,
        /// keyed by the document barcode and the element id.
        /// </summary>
        private void Upload()
        {
            this.BeginInvoke(new MethodInvoker(SetUploading));

            try
            {
                WebService.PostOmrDocumentResponses(DocumentResponses);

                foreach (OmrAnalysisDocument response in DocumentResponses)
                {
                    foreach (OmrAnalysisElement element in response.Elements)
                    {
                        foreach (OmrAnalysisElementResult result in element.Results)
                        {
                            if (result is FreeResponseResult)
                            {
                                var freeResponse = (FreeResponseResult)result;
                                WebService.PostOmrImageAttachment(response.Barcode, element.Id, freeResponse.Image);
                            }
                        }
                    }
                }
            }
            catch (Exception x)
            {
                // A failed upload keeps the batch; Back and then Next send it again.
                this.BeginInvoke(new MethodInvoker(delegate
                {
                    lblStatus.Text = "Upload failed";
                    wizard1.BackEnabled = true;
                    MessageBox.Show(String.Format("Please make sure your connection information is correct.\r\n\r\n{0}", x.Message));
                }));
                return;
            }

            // The batch is cleared only after every post has succeeded. Back on the close page
            // scans into this same collection, and clearing it stops the next upload from sending
            // these documents again.
            DocumentResponses.Clear();

            this.BeginInvoke(new MethodInvoker(SetDoneUploading));
        }

        private void wpClose_ShowFromNext(object sender, EventArgs e)
        {
            wizard1.BackEnabled = true;
        }

        /// <summary>
        /// Back from the close page jumps straight to the scan instructions page, skipping upload,
        /// summary and scanning, to start another batch with the same source.
        /// </summary>
        private void wpClose_CloseFromBack(object sender, PageEventArgs e)
        {
            e.Page = wpScanInstructions;
        }

        private bool CheckConnection()
        {
            // The proxy is applied only when the proxy group was shown. A null proxy means
            // GetWebProxy could not build one from the entered values.
            if (Configuration.CurrentConfiguration.UseProxy)
            {
                var proxy = GetWebProxy(Configuration.CurrentConfiguration.ProxyAddress, Configuration.CurrentConfiguration.ProxyPort, Configuration.CurrentConfiguration.ProxyUsername, Configuration.CurrentConfiguration.ProxyPassword, Configuration.CurrentConfiguration.ProxyDomain);

                if (proxy == null)
                {
                    MessageBox.Show("Your proxy settings are invalid.  Please update your proxy settings and try again.");
                    return false;
                }

                WebService.WebProxy = proxy;
            }

            try
            {
                WebService.Url = Configuration.CurrentConfiguration.ServerUrl;
                var data = WebService.GetStatus();
                if (data == null)
                {
                    // A null status is turned into an exception so that it reaches the same
                    // message box as a failed request.
                    throw new Exception("Invalid URL");
                }
            }
            catch (Exception x)
            {
                MessageBox.Show(String.Format("Please make sure your connection information is correct.\r\n\r\n{0}", x.Message));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Login succeeds when the reply text contains "Success". A protocol error whose message
        /// contains 401 returns false, shows the red label and a message. Every other exception is
        /// thrown again to wpLogin_CloseFromNext, which sends the user to the settings page. A
        /// reply without "Success" shows the message and returns false.
        /// </summary>
        private bool CheckLogin()
        {
            WebService.Username = Configuration.CurrentConfiguration.Username;
            WebService.Password = Configuration.CurrentConfiguration.Password;
            try
            {
                var response = WebService.GetLogin();
                if (response.Contains("Success"))
                {
                    lblLoginError.Visible = false;
                    return true;
                }
            }
            catch (WebException ex)
            {
                switch (ex.Status)
                {
                    case WebExceptionStatus.ProtocolError:
                        if (ex.Message.Contains("401"))
                        {
                            MessageBox.Show("We could not log you in with these credentials.  Please check the username and password and try again.");
                            lblLoginError.Visible = true;
                            return false;
                        }
                        break;
                }
                throw ex;
            }
            catch (Exception x)
            {
                throw x;
            }

            MessageBox.Show("We could not log you in with these credentials.  Please check the username and password and try again.");
            return false;
        }

        public static string FixUrl(string url)
        {
            if (!url.Contains("http://") && !url.Contains("https://"))
            {
                url = "http://" + url.ToLower();
            }

            if (url.EndsWith("/")) url = url.TrimEnd(new[] { '/' });

            return url;
        }

        public static WebProxy GetWebProxy(string webProxyAddress, string webProxyPort, string username, string password, string domain)
        {
            webProxyAddress = FixUrl(webProxyAddress);

            WebProxy pr = null;
            string webproxy = String.Format("{0}:{1}", webProxyAddress, webProxyPort);
            try
            {
                pr = new System.Net.WebProxy(webproxy, true);
                if (username != null && username.Length > 0)
                {
                    pr.Credentials = new System.Net.NetworkCredential(username, password, domain);
                }
            }
            catch { }

            return pr;
        }

        /// <summary>
        /// Any existing profile file in the working directory is deleted before the download. The
        /// response length decides how many bytes are read and written. Any exception ends in the
        /// error message and a false result.
        /// </summary>
        private bool GetUpdatedScannerProfiles()
        {
            string url = "https://update.fabrikam.example";

            try
            {
                if (File.Exists("scannerprofiles.xml"))
                {
                    File.Delete("scannerprofiles.xml");
                }

                WebRequest request = WebRequest.Create(url + "/SOPack/9/scannerprofiles.xml");

                WebResponse resp = request.GetResponse();
                BinaryReader reader = new BinaryReader(resp.GetResponseStream());
                FileStream file = new FileStream("scannerprofiles.xml", FileMode.Create, FileAccess.Write);
                BinaryWriter writer = new BinaryWriter(file);
                writer.Write(reader.ReadBytes(Convert.ToInt32(resp.ContentLength)));
                writer.Flush();
                writer.Close();
                resp.Close();
                file.Close();
                file.Dispose();
                MessageBox.Show("Scanner profiles have been successfully updated.");
                return true;
            }
            catch (Exception)
            {
            }

            MessageBox.Show("An error has occurred while updating the scanner profiles.  Please check your connection and proxy settings.");
            return false;
        }

        private void btnResponseEditor_Click(object sender, EventArgs e)
        {
            frmResponseEditor editor = new frmResponseEditor();
            // The editor receives the batch and the web service and is shown modally. It is
            // disposed as soon as it closes.
            editor.DocumentResponses = DocumentResponses;
            editor.WebService = WebService;
            editor.ShowDialog(this);
            editor.Dispose();
        }

        private void lnkDownloadUpdate_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            string latestVersionNumber = LatestVersionNumber.ToString().Replace(".", "_");
            string url = String.Format("https://downloads.fabrikam.example/Downloads/PlainPaperScanner_x64/PlainPaperScanner_x64_{0}.msi", latestVersionNumber);

            Process.Start(url);
            Application.Exit();
        }

        private void btnSettings_Click(object sender, EventArgs e)
        {
            // This button sits on the intro page, so Back returns to the settings page.
            wizard1.Back();
        }

        private void lnkProxyServer_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Showing the group is what later sets UseProxy to true in SaveSettings.
            gbProxySettings.Visible = true;
        }

        private void lnkHideProxySettings_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Hiding the group makes SaveSettings store UseProxy as false.
            gbProxySettings.Visible = false;
        }

        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            var url = "https://support.contoso.example/hc/en-us/articles/202695930-Supported-Scanners";
            Process.Start(url);
        }

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The order of the Pages list, settings first and close last, is the sequence that the
        /// Back and Next counts in the handlers above rely on.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmWizard));
            this.wizard1 = new Wizard();
            this.wpScanType = new WizardPage();
            this.label50 = new Label();
            this.label12 = new Label();
            this.label13 = new Label();
            this.label11 = new Label();
            this.label10 = new Label();
            this.btnTIFF = new Button();
            this.btnTWAIN = new Button();
            this.btnWIA = new Button();
            this.label47 = new Label();
            this.label48 = new Label();
            this.label49 = new Label();
            this.wpLogin = new WizardPage();
            this.label32 = new Label();
            this.label7 = new Label();
            this.label8 = new Label();
            this.label29 = new Label();
            this.txtPassword = new TextBox();
            this.lblLoginError = new Label();
            this.txtUsername = new TextBox();
            this.label17 = new Label();
            this.wpScanInstructions = new WizardPage();
            this.lblSelectScannerTitle = new Label();
            this.lblSelectedScanner = new Label();
            this.label27 = new Label();
            this.label26 = new Label();
            this.label25 = new Label();
            this.label24 = new Label();
            this.label23 = new Label();
            this.label22 = new Label();
            this.label18 = new Label();
            this.label4 = new Label();
            this.label3 = new Label();
            this.wpScanning = new WizardPage();
            this.pictureBox7 = new PictureBox();
            this.label31 = new Label();
            this.wpScanningComplete = new WizardPage();
            this.lblScanningErrorsFound = new Label();
            this.groupBox1 = new GroupBox();
            this.label34 = new Label();
            this.lblIncorrectlyScanned = new Label();
            this.lblTotalScanned = new Label();
            this.lblPossibleErrorsScanned = new Label();
            this.lblCorrectlyScanned = new Label();
            this.label35 = new Label();
            this.label30 = new Label();
            this.label14 = new Label();
            this.btnResponseEditor = new Button();
            this.label36 = new Label();
            this.label38 = new Label();
            this.label37 = new Label();
            this.wpUpload = new WizardPage();
            this.groupBox3 = new GroupBox();
            this.lblFilesCount = new Label();
            this.lblStatus = new Label();
            this.pbUpload = new ProgressBar();
            this.label28 = new Label();
            this.label19 = new Label();
            this.label5 = new Label();
            this.wpClose = new WizardPage();
            this.label21 = new Label();
            this.label20 = new Label();
            this.label6 = new Label();
            this.wpCheck = new WizardPage();
            this.lblUpdateStatus = new Label();
            this.lnkDownloadUpdate = new LinkLabel();
            this.pnlUpdateFound = new Panel();
            this.panel1 = new Panel();
            this.imgUpdateIcon = new PictureBox();
            this.lblUpdateDescription = new Label();
            this.wpIntro = new WizardPage();
            this.linkLabel1 = new LinkLabel();
            this.btnSettings = new Button();
            this.lblVersionNumber = new Label();
            this.label16 = new Label();
            this.label2 = new Label();
            this.label1 = new Label();
            this.wpSettings = new WizardPage();
            this.gbProxySettings = new GroupBox();
            this.label46 = new Label();
            this.label45 = new Label();
            this.label44 = new Label();
            this.label43 = new Label();
            this.label42 = new Label();
            this.txtProxyDomain = new TextBox();
            this.txtProxyPassword = new TextBox();
            this.txtProxyUsername = new TextBox();
            this.txtProxyPort = new TextBox();
            this.txtProxyAddress = new TextBox();
            this.label41 = new Label();
            this.lnkHideProxySettings = new LinkLabel();
            this.lnkProxyServer = new LinkLabel();
            this.label40 = new Label();
            this.label39 = new Label();
            this.label33 = new Label();
            this.label9 = new Label();
            this.txtServerUrl = new TextBox();
            this.label15 = new Label();
            this.wizard1.SuspendLayout();
            this.wpScanType.SuspendLayout();
            this.wpLogin.SuspendLayout();
            this.wpScanInstructions.SuspendLayout();
            this.wpScanning.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox7)).BeginInit();
            this.wpScanningComplete.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.wpUpload.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.wpClose.SuspendLayout();
            this.wpCheck.SuspendLayout();
            this.pnlUpdateFound.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgUpdateIcon)).BeginInit();
            this.wpIntro.SuspendLayout();
            this.wpSettings.SuspendLayout();
            this.gbProxySettings.SuspendLayout();
            this.SuspendLayout();
            // 
            // wizard1
            // 
            this.wizard1.Controls.Add(this.wpScanType);
            this.wizard1.Controls.Add(this.wpLogin);
            this.wizard1.Controls.Add(this.wpCheck);
            this.wizard1.Controls.Add(this.wpScanInstructions);
            this.wizard1.Controls.Add(this.wpIntro);
            this.wizard1.Controls.Add(this.wpSettings);
            this.wizard1.Controls.Add(this.wpClose);
            this.wizard1.Controls.Add(this.wpUpload);
            this.wizard1.Controls.Add(this.wpScanningComplete);
            this.wizard1.Controls.Add(this.wpScanning);
            this.wizard1.Dock = DockStyle.Fill;
            this.wizard1.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.wizard1.Location = new Point(0, 0);
            this.wizard1.Name = "wizard1";
            this.wizard1.Pages.AddRange(new WizardPage[] {
            this.wpSettings,
            this.wpIntro,
            this.wpCheck,
            this.wpLogin,
            this.wpScanType,
            this.wpScanInstructions,
            this.wpScanning,
            this.wpScanningComplete,
            this.wpUpload,
            this.wpClose});
            this.wizard1.Size = new Size(495, 358);
            this.wizard1.TabIndex = 0;
            // 
            // wpScanType
            // 
            this.wpScanType.BackColor = Color.White;
            this.wpScanType.BackgroundImage = Properties.Resources.wizbg;
            this.wpScanType.BackgroundImageLayout = ImageLayout.Stretch;
            this.wpScanType.Controls.Add(this.label50);
            this.wpScanType.Controls.Add(this.label12);
            this.wpScanType.Controls.Add(this.label13);
            this.wpScanType.Controls.Add(this.label11);
            this.wpScanType.Controls.Add(this.label10);
            this.wpScanType.Controls.Add(this.btnTIFF);
            this.wpScanType.Controls.Add(this.btnTWAIN);
            this.wpScanType.Controls.Add(this.btnWIA);
            this.wpScanType.Controls.Add(this.label47);
            this.wpScanType.Controls.Add(this.label48);
            this.wpScanType.Controls.Add(this.label49);
            this.wpScanType.Dock = DockStyle.Fill;
            this.wpScanType.IsFinishPage = false;
            this.wpScanType.Location = new Point(0, 0);
            this.wpScanType.Name = "wpScanType";
            this.wpScanType.Size = new Size(495, 310);
            this.wpScanType.TabIndex = 10;
            this.wpScanType.ShowFromBack += new EventHandler(this.wpScanType_ShowFromBack);
            this.wpScanType.ShowFromNext += new EventHandler(this.wpScanType_ShowFromNext);
            // 
            // label50
            // 
            this.label50.BackColor = Color.Transparent;
            this.label50.Location = new Point(269, 240);
            this.label50.Name = "label50";
            this.label50.Size = new Size(240, 19);
            this.label50.TabIndex = 20;
            this.label50.Text = "Import a file scanned on another device.";
            // 
            // label12
            // 
            this.label12.BackColor = Color.Transparent;
            this.label12.Font = new Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label12.Location = new Point(269, 162);
            this.label12.Name = "label12";
            this.label12.Size = new Size(154, 13);
            this.label12.TabIndex = 19;
            this.label12.Text = "Twain Scanners";
            // 
            // label13
            // 
            this.label13.BackColor = Color.Transparent;
            this.label13.Location = new Point(269, 176);
            this.label13.Name = "label13";
            this.label13.Size = new Size(214, 33);
            this.label13.TabIndex = 18;
            this.label13.Text = "For Fujitsu, Dell, and most other scanners.";
            // 
            // label11
            // 
            this.label11.BackColor = Color.Transparent;
            this.label11.Font = new Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label11.Location = new Point(269, 90);
            this.label11.Name = "label11";
            this.label11.Size = new Size(154, 14);
            this.label11.TabIndex = 17;
            this.label11.Text = "WIA Scanners (Brother)";
            // 
            // label10
            // 
            this.label10.BackColor = Color.Transparent;
            this.label10.Location = new Point(269, 104);
            this.label10.Name = "label10";
            this.label10.Size = new Size(214, 34);
            this.label10.TabIndex = 16;
            this.label10.Text = "For Brother branded scanners and MFC machines.";
            // 
            // btnTIFF
            // 
            this.btnTIFF.BackColor = SystemColors.Control;
            this.btnTIFF.BackgroundImageLayout = ImageLayout.Zoom;
            this.btnTIFF.Location = new Point(188, 234);
            this.btnTIFF.Name = "btnTIFF";
            this.btnTIFF.Size = new Size(75, 25);
            this.btnTIFF.TabIndex = 15;
            this.btnTIFF.Text = "TIFF File";
            this.btnTIFF.UseVisualStyleBackColor = true;
            this.btnTIFF.Click += new EventHandler(this.btnTIFF_Click);
            // 
            // btnTWAIN
            // 
            this.btnTWAIN.BackgroundImage = Properties.Resources.fujitsu_scanner;
            this.btnTWAIN.BackgroundImageLayout = ImageLayout.Zoom;
            this.btnTWAIN.Location = new Point(188, 157);
            this.btnTWAIN.Name = "btnTWAIN";
            this.btnTWAIN.Size = new Size(75, 56);
            this.btnTWAIN.TabIndex = 14;
            this.btnTWAIN.UseVisualStyleBackColor = false;
            this.btnTWAIN.Click += new EventHandler(this.btnTWAIN_Click);
            // 
            // btnWIA
            // 
            this.btnWIA.BackgroundImage = Properties.Resources.brother_scanner;
            this.btnWIA.BackgroundImageLayout = ImageLayout.Zoom;
            this.btnWIA.Location = new Point(188, 86);
            this.btnWIA.Name = "btnWIA";
            this.btnWIA.Size = new Size(75, 56);
            this.btnWIA.TabIndex = 13;
            this.btnWIA.UseVisualStyleBackColor = false;
            this.btnWIA.Click += new EventHandler(this.btnWIA_Click);
            // 
            // label47
            // 
            this.label47.AutoSize = true;
            this.label47.BackColor = Color.Transparent;
            this.label47.Location = new Point(172, 287);
            this.label47.Name = "label47";
            this.label47.Size = new Size(119, 13);
            this.label47.TabIndex = 12;
            this.label47.Text = "To continue, click Next.";
            // 
            // label48
            // 
            this.label48.BackColor = Color.Transparent;
            this.label48.Location = new Point(172, 55);
            this.label48.Name = "label48";
            this.label48.Size = new Size(311, 15);
            this.label48.TabIndex = 11;
            this.label48.Text = "Use the options below to select the mode for scanning today.";
            // 
            // label49
            // 
            this.label49.BackColor = Color.Transparent;
            this.label49.Font = new Font("Tahoma", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label49.Location = new Point(171, 9);
            this.label49.Name = "label49";
            this.label49.Size = new Size(321, 46);
            this.label49.TabIndex = 10;
            this.label49.Text = "Step 2: Scan or Import?";
            // 
            // wpLogin
            // 
            this.wpLogin.BackColor = Color.White;
            this.wpLogin.BackgroundImage = Properties.Resources.wizbg;
            this.wpLogin.BackgroundImageLayout = ImageLayout.Stretch;
            this.wpLogin.Controls.Add(this.label32);
            this.wpLogin.Controls.Add(this.label7);
            this.wpLogin.Controls.Add(this.label8);
            this.wpLogin.Controls.Add(this.label29);
            this.wpLogin.Controls.Add(this.txtPassword);
            this.wpLogin.Controls.Add(this.lblLoginError);
            this.wpLogin.Controls.Add(this.txtUsername);
            this.wpLogin.Controls.Add(this.label17);
            this.wpLogin.Dock = DockStyle.Fill;
            this.wpLogin.IsFinishPage = false;
            this.wpLogin.Location = new Point(0, 0);
            this.wpLogin.Name = "wpLogin";
            this.wpLogin.Size = new Size(495, 310);
            this.wpLogin.TabIndex = 2;
            // 
            // label32
            // 
            this.label32.AutoSize = true;
            this.label32.BackColor = Color.Transparent;
            this.label32.Location = new Point(172, 55);
            this.label32.Name = "label32";
            this.label32.Size = new Size(213, 13);
            this.label32.TabIndex = 14;
            this.label32.Text = "Enter your username and password below.";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.BackColor = Color.Transparent;
            this.label7.Font = new Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label7.Location = new Point(175, 89);
            this.label7.Name = "label7";
            this.label7.Size = new Size(68, 13);
            this.label7.TabIndex = 4;
            this.label7.Text = "Username:";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.BackColor = Color.Transparent;
            this.label8.Font = new Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label8.Location = new Point(175, 135);
            this.label8.Name = "label8";
            this.label8.Size = new Size(64, 13);
            this.label8.TabIndex = 5;
            this.label8.Text = "Password:";
            // 
            // label29
            // 
            this.label29.AutoSize = true;
            this.label29.BackColor = Color.Transparent;
            this.label29.Location = new Point(172, 287);
            this.label29.Name = "label29";
            this.label29.Size = new Size(100, 13);
            this.label29.TabIndex = 13;
            this.label29.Text = "To login, click Next.";
            // 
            // txtPassword
            // 
            this.txtPassword.Location = new Point(175, 151);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.PasswordChar = '*';
            this.txtPassword.Size = new Size(290, 21);
            this.txtPassword.TabIndex = 2;
            this.txtPassword.KeyDown += new KeyEventHandler(this.txtPassword_KeyDown);
            // 
            // lblLoginError
            // 
            this.lblLoginError.AutoSize = true;
            this.lblLoginError.BackColor = Color.Transparent;
            this.lblLoginError.Font = new Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblLoginError.ForeColor = Color.Red;
            this.lblLoginError.Location = new Point(172, 268);
            this.lblLoginError.Name = "lblLoginError";
            this.lblLoginError.Size = new Size(213, 13);
            this.lblLoginError.TabIndex = 12;
            this.lblLoginError.Text = "Error: Wrong username or password.";
            this.lblLoginError.Visible = false;
            // 
            // txtUsername
            // 
            this.txtUsername.Location = new Point(175, 105);
            this.txtUsername.Name = "txtUsername";
            this.txtUsername.Size = new Size(290, 21);
            this.txtUsername.TabIndex = 1;
            // 
            // label17
            // 
            this.label17.BackColor = Color.Transparent;
            this.label17.Font = new Font("Tahoma", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label17.Location = new Point(171, 9);
            this.label17.Name = "label17";
            this.label17.Size = new Size(321, 24);
            this.label17.TabIndex = 11;
            this.label17.Text = "Step 1: Login";
            // 
            // wpScanInstructions
            // 
            this.wpScanInstructions.BackColor = Color.Transparent;
            this.wpScanInstructions.BackgroundImage = Properties.Resources.wizbg;
            this.wpScanInstructions.BackgroundImageLayout = ImageLayout.Stretch;
            this.wpScanInstructions.Controls.Add(this.lblSelectScannerTitle);
            this.wpScanInstructions.Controls.Add(this.lblSelectedScanner);
            this.wpScanInstructions.Controls.Add(this.label27);
            this.wpScanInstructions.Controls.Add(this.label26);
            this.wpScanInstructions.Controls.Add(this.label25);
            this.wpScanInstructions.Controls.Add(this.label24);
            this.wpScanInstructions.Controls.Add(this.label23);
            this.wpScanInstructions.Controls.Add(this.label22);
            this.wpScanInstructions.Controls.Add(this.label18);
            this.wpScanInstructions.Controls.Add(this.label4);
            this.wpScanInstructions.Controls.Add(this.label3);
            this.wpScanInstructions.Dock = DockStyle.Fill;
            this.wpScanInstructions.IsFinishPage = false;
            this.wpScanInstructions.Location = new Point(0, 0);
            this.wpScanInstructions.Name = "wpScanInstructions";
            this.wpScanInstructions.Size = new Size(495, 310);
            this.wpScanInstructions.TabIndex = 3;
            // 
            // lblSelectScannerTitle
            // 
            this.lblSelectScannerTitle.AutoSize = true;
            this.lblSelectScannerTitle.Font = new Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblSelectScannerTitle.Location = new Point(175, 250);
            this.lblSelectScannerTitle.Name = "lblSelectScannerTitle";
            this.lblSelectScannerTitle.Size = new Size(108, 13);
            this.lblSelectScannerTitle.TabIndex = 18;
            this.lblSelectScannerTitle.Text = "Selected Scanner:";
            this.lblSelectScannerTitle.Visible = false;
            // 
            // lblSelectedScanner
            // 
            this.lblSelectedScanner.AutoSize = true;
            this.lblSelectedScanner.Location = new Point(175, 265);
            this.lblSelectedScanner.Name = "lblSelectedScanner";
            this.lblSelectedScanner.Size = new Size(0, 13);
            this.lblSelectedScanner.TabIndex = 16;
            // 
            // label27
            // 
            this.label27.BackColor = Color.Transparent;
            this.label27.Location = new Point(208, 187);
            this.label27.Name = "label27";
            this.label27.Size = new Size(275, 38);
            this.label27.TabIndex = 12;
            this.label27.Text = "Wait until the scanner finishes scanning all the test forms.";
            // 
            // label26
            // 
            this.label26.BackColor = Color.Transparent;
            this.label26.Location = new Point(208, 141);
            this.label26.Name = "label26";
            this.label26.Size = new Size(275, 38);
            this.label26.TabIndex = 11;
            this.label26.Text = "On the next screen, select the scanner you wish to use.";
            // 
            // label25
            // 
            this.label25.BackColor = Color.Transparent;
            this.label25.Location = new Point(208, 94);
            this.label25.Name = "label25";
            this.label25.Size = new Size(275, 30);
            this.label25.TabIndex = 10;
            this.label25.Text = "Place the test forms on the scanner. Please be sure to make sure none of the forms are upside down.";
            // 
            // label24
            // 
            this.label24.AutoSize = true;
            this.label24.Font = new Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label24.Location = new Point(188, 187);
            this.label24.Name = "label24";
            this.label24.Size = new Size(14, 13);
            this.label24.TabIndex = 9;
            this.label24.Text = "•";
            // 
            // label23
            // 
            this.label23.AutoSize = true;
            this.label23.Font = new Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label23.Location = new Point(188, 94);
            this.label23.Name = "label23";
            this.label23.Size = new Size(14, 13);
            this.label23.TabIndex = 8;
            this.label23.Text = "•";
            // 
            // label22
            // 
            this.label22.AutoSize = true;
            this.label22.Font = new Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label22.Location = new Point(188, 141);
            this.label22.Name = "label22";
            this.label22.Size = new Size(14, 13);
            this.label22.TabIndex = 7;
            this.label22.Text = "•";
            // 
            // label18
            // 
            this.label18.BackColor = Color.Transparent;
            this.label18.Font = new Font("Tahoma", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label18.Location = new Point(174, 9);
            this.label18.Name = "label18";
            this.label18.Size = new Size(321, 24);
            this.label18.TabIndex = 3;
            this.label18.Text = "Step 2: Scan";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new Point(175, 288);
            this.label4.Name = "label4";
            this.label4.Size = new Size(163, 13);
            this.label4.TabIndex = 1;
            this.label4.Text = "To begin the process, click Next.";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.BackColor = Color.Transparent;
            this.label3.Location = new Point(175, 56);
            this.label3.Name = "label3";
            this.label3.Size = new Size(181, 13);
            this.label3.TabIndex = 0;
            this.label3.Text = "Please follow the instructions below:";
            // 
            // wpScanning
            // 
            this.wpScanning.BackColor = Color.White;
            this.wpScanning.BackgroundImage = Properties.Resources.wizbg;
            this.wpScanning.BackgroundImageLayout = ImageLayout.Stretch;
            this.wpScanning.Controls.Add(this.pictureBox7);
            this.wpScanning.Controls.Add(this.label31);
            this.wpScanning.Dock = DockStyle.Fill;
            this.wpScanning.IsFinishPage = false;
            this.wpScanning.Location = new Point(0, 0);
            this.wpScanning.Name = "wpScanning";
            this.wpScanning.Size = new Size(495, 310);
            this.wpScanning.TabIndex = 6;
            // 
            // pictureBox7
            // 
            this.pictureBox7.BackColor = Color.Transparent;
            this.pictureBox7.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox7.Image")));
            this.pictureBox7.Location = new Point(189, 138);
            this.pictureBox7.Name = "pictureBox7";
            this.pictureBox7.Size = new Size(271, 48);
            this.pictureBox7.SizeMode = PictureBoxSizeMode.AutoSize;
            this.pictureBox7.TabIndex = 5;
            this.pictureBox7.TabStop = false;
            // 
            // label31
            // 
            this.label31.BackColor = Color.Transparent;
            this.label31.Font = new Font("Tahoma", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label31.Location = new Point(174, 9);
            this.label31.Name = "label31";
            this.label31.Size = new Size(321, 24);
            this.label31.TabIndex = 4;
            this.label31.Text = "Step 2: Scanning...";
            // 
            // wpScanningComplete
            // 
            this.wpScanningComplete.BackgroundImage = Properties.Resources.wizbg;
            this.wpScanningComplete.BackgroundImageLayout = ImageLayout.Stretch;
            this.wpScanningComplete.Controls.Add(this.lblScanningErrorsFound);
            this.wpScanningComplete.Controls.Add(this.groupBox1);
            this.wpScanningComplete.Controls.Add(this.btnResponseEditor);
            this.wpScanningComplete.Controls.Add(this.label36);
            this.wpScanningComplete.Controls.Add(this.label38);
            this.wpScanningComplete.Controls.Add(this.label37);
            this.wpScanningComplete.Dock = DockStyle.Fill;
            this.wpScanningComplete.IsFinishPage = false;
            this.wpScanningComplete.Location = new Point(0, 0);
            this.wpScanningComplete.Name = "wpScanningComplete";
            this.wpScanningComplete.Size = new Size(495, 310);
            this.wpScanningComplete.TabIndex = 7;
            // 
            // lblScanningErrorsFound
            // 
            this.lblScanningErrorsFound.BackColor = Color.Transparent;
            this.lblScanningErrorsFound.ForeColor = Color.Red;
            this.lblScanningErrorsFound.Location = new Point(180, 232);
            this.lblScanningErrorsFound.Name = "lblScanningErrorsFound";
            this.lblScanningErrorsFound.Size = new Size(288, 27);
            this.lblScanningErrorsFound.TabIndex = 28;
            this.lblScanningErrorsFound.Text = "Possible errors were found during the scanning process, click the button below to view or fix the results:";
            this.lblScanningErrorsFound.Visible = false;
            // 
            // groupBox1
            // 
            this.groupBox1.BackColor = Color.Transparent;
            this.groupBox1.Controls.Add(this.label34);
            this.groupBox1.Controls.Add(this.lblIncorrectlyScanned);
            this.groupBox1.Controls.Add(this.lblTotalScanned);
            this.groupBox1.Controls.Add(this.lblPossibleErrorsScanned);
            this.groupBox1.Controls.Add(this.lblCorrectlyScanned);
            this.groupBox1.Controls.Add(this.label35);
            this.groupBox1.Controls.Add(this.label30);
            this.groupBox1.Controls.Add(this.label14);
            this.groupBox1.Location = new Point(178, 96);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(305, 117);
            this.groupBox1.TabIndex = 27;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Status";
            // 
            // label34
            // 
            this.label34.AutoSize = true;
            this.label34.Location = new Point(39, 65);
            this.label34.Name = "label34";
            this.label34.Size = new Size(103, 13);
            this.label34.TabIndex = 9;
            this.label34.Text = "Unreadable or blank";
            // 
            // lblIncorrectlyScanned
            // 
            this.lblIncorrectlyScanned.AutoSize = true;
            this.lblIncorrectlyScanned.Location = new Point(7, 65);
            this.lblIncorrectlyScanned.Name = "lblIncorrectlyScanned";
            this.lblIncorrectlyScanned.Size = new Size(15, 13);
            this.lblIncorrectlyScanned.TabIndex = 8;
            this.lblIncorrectlyScanned.Text = "#";
            // 
            // lblTotalScanned
            // 
            this.lblTotalScanned.AutoSize = true;
            this.lblTotalScanned.Location = new Point(7, 87);
            this.lblTotalScanned.Name = "lblTotalScanned";
            this.lblTotalScanned.Size = new Size(15, 13);
            this.lblTotalScanned.TabIndex = 7;
            this.lblTotalScanned.Text = "#";
            // 
            // lblPossibleErrorsScanned
            // 
            this.lblPossibleErrorsScanned.AutoSize = true;
            this.lblPossibleErrorsScanned.Location = new Point(7, 44);
            this.lblPossibleErrorsScanned.Name = "lblPossibleErrorsScanned";
            this.lblPossibleErrorsScanned.Size = new Size(15, 13);
            this.lblPossibleErrorsScanned.TabIndex = 6;
            this.lblPossibleErrorsScanned.Text = "#";
            // 
            // lblCorrectlyScanned
            // 
            this.lblCorrectlyScanned.AutoSize = true;
            this.lblCorrectlyScanned.Location = new Point(7, 21);
            this.lblCorrectlyScanned.Name = "lblCorrectlyScanned";
            this.lblCorrectlyScanned.Size = new Size(15, 13);
            this.lblCorrectlyScanned.TabIndex = 5;
            this.lblCorrectlyScanned.Text = "#";
            // 
            // label35
            // 
            this.label35.AutoSize = true;
            this.label35.Location = new Point(39, 44);
            this.label35.Name = "label35";
            this.label35.Size = new Size(163, 13);
            this.label35.TabIndex = 4;
            this.label35.Text = "Correctly scanned with warnings";
            // 
            // label30
            // 
            this.label30.AutoSize = true;
            this.label30.Location = new Point(39, 21);
            this.label30.Name = "label30";
            this.label30.Size = new Size(94, 13);
            this.label30.TabIndex = 1;
            this.label30.Text = "Correctly scanned";
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new Point(39, 87);
            this.label14.Name = "label14";
            this.label14.Size = new Size(31, 13);
            this.label14.TabIndex = 0;
            this.label14.Text = "Total";
            // 
            // btnResponseEditor
            // 
            this.btnResponseEditor.Location = new Point(178, 262);
            this.btnResponseEditor.Name = "btnResponseEditor";
            this.btnResponseEditor.Size = new Size(305, 23);
            this.btnResponseEditor.TabIndex = 26;
            this.btnResponseEditor.Text = "Response Editor";
            this.btnResponseEditor.UseVisualStyleBackColor = true;
            this.btnResponseEditor.Click += new EventHandler(this.btnResponseEditor_Click);
            // 
            // label36
            // 
            this.label36.BackColor = Color.Transparent;
            this.label36.Font = new Font("Tahoma", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label36.Location = new Point(174, 9);
            this.label36.Name = "label36";
            this.label36.Size = new Size(321, 24);
            this.label36.TabIndex = 24;
            this.label36.Text = "Step 2: Scanning Complete";
            // 
            // label38
            // 
            this.label38.BackColor = Color.Transparent;
            this.label38.Location = new Point(175, 56);
            this.label38.Name = "label38";
            this.label38.Size = new Size(308, 37);
            this.label38.TabIndex = 22;
            this.label38.Text = "Click Next to upload your results or click the button below to edit responses.";
            // 
            // label37
            // 
            this.label37.AutoSize = true;
            this.label37.BackColor = Color.Transparent;
            this.label37.Location = new Point(175, 288);
            this.label37.Name = "label37";
            this.label37.Size = new Size(119, 13);
            this.label37.TabIndex = 23;
            this.label37.Text = "To continue, click Next.";
            // 
            // wpUpload
            // 
            this.wpUpload.BackColor = Color.White;
            this.wpUpload.BackgroundImage = Properties.Resources.wizbg;
            this.wpUpload.BackgroundImageLayout = ImageLayout.Stretch;
            this.wpUpload.Controls.Add(this.groupBox3);
            this.wpUpload.Controls.Add(this.label28);
            this.wpUpload.Controls.Add(this.label19);
            this.wpUpload.Controls.Add(this.label5);
            this.wpUpload.Dock = DockStyle.Fill;
            this.wpUpload.IsFinishPage = false;
            this.wpUpload.Location = new Point(0, 0);
            this.wpUpload.Name = "wpUpload";
            this.wpUpload.Size = new Size(495, 310);
            this.wpUpload.TabIndex = 4;
            // 
            // groupBox3
            // 
            this.groupBox3.BackColor = Color.Transparent;
            this.groupBox3.Controls.Add(this.lblFilesCount);
            this.groupBox3.Controls.Add(this.lblStatus);
            this.groupBox3.Controls.Add(this.pbUpload);
            this.groupBox3.Location = new Point(183, 240);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new Size(282, 34);
            this.groupBox3.TabIndex = 6;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Upload Status";
            // 
            // lblFilesCount
            // 
            this.lblFilesCount.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.lblFilesCount.Location = new Point(176, 16);
            this.lblFilesCount.Name = "lblFilesCount";
            this.lblFilesCount.Size = new Size(100, 13);
            this.lblFilesCount.TabIndex = 7;
            this.lblFilesCount.Text = "0 / 0";
            this.lblFilesCount.TextAlign = ContentAlignment.TopRight;
            this.lblFilesCount.Visible = false;
            // 
            // lblStatus
            // 
            this.lblStatus.AutoSize = true;
            this.lblStatus.Location = new Point(6, 16);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new Size(38, 13);
            this.lblStatus.TabIndex = 6;
            this.lblStatus.Text = "Ready";
            // 
            // pbUpload
            // 
            this.pbUpload.Location = new Point(6, 32);
            this.pbUpload.Name = "pbUpload";
            this.pbUpload.Size = new Size(270, 23);
            this.pbUpload.TabIndex = 4;
            this.pbUpload.Visible = false;
            // 
            // label28
            // 
            this.label28.AutoSize = true;
            this.label28.BackColor = Color.Transparent;
            this.label28.Location = new Point(175, 287);
            this.label28.Name = "label28";
            this.label28.Size = new Size(210, 13);
            this.label28.TabIndex = 4;
            this.label28.Text = "The wizard will continue when this is done.";
            // 
            // label19
            // 
            this.label19.BackColor = Color.Transparent;
            this.label19.Font = new Font("Tahoma", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label19.Location = new Point(174, 9);
            this.label19.Name = "label19";
            this.label19.Size = new Size(321, 24);
            this.label19.TabIndex = 3;
            this.label19.Text = "Step 3: Upload";
            // 
            // label5
            // 
            this.label5.BackColor = Color.Transparent;
            this.label5.Location = new Point(175, 55);
            this.label5.Name = "label5";
            this.label5.Size = new Size(282, 65);
            this.label5.TabIndex = 0;
            this.label5.Text = "Please wait while the test results are uploaded to the server.  This may take a few minutes.";
            // 
            // wpClose
            // 
            this.wpClose.BackColor = Color.White;
            this.wpClose.BackgroundImage = Properties.Resources.wizbg;
            this.wpClose.BackgroundImageLayout = ImageLayout.Stretch;
            this.wpClose.Controls.Add(this.label21);
            this.wpClose.Controls.Add(this.label20);
            this.wpClose.Controls.Add(this.label6);
            this.wpClose.Dock = DockStyle.Fill;
            this.wpClose.IsFinishPage = false;
            this.wpClose.Location = new Point(0, 0);
            this.wpClose.Name = "wpClose";
            this.wpClose.Size = new Size(495, 310);
            this.wpClose.TabIndex = 5;
            // 
            // label21
            // 
            this.label21.BackColor = Color.Transparent;
            this.label21.Location = new Point(175, 269);
            this.label21.Name = "label21";
            this.label21.Size = new Size(308, 31);
            this.label21.TabIndex = 10;
            this.label21.Text = "To close this wizard, click Finish.  To scan more documents, click Back.";
            // 
            // label20
            // 
            this.label20.BackColor = Color.Transparent;
            this.label20.Font = new Font("Tahoma", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label20.Location = new Point(174, 9);
            this.label20.Name = "label20";
            this.label20.Size = new Size(321, 24);
            this.label20.TabIndex = 3;
            this.label20.Text = "Results have been uploaded";
            // 
            // label6
            // 
            this.label6.BackColor = Color.Transparent;
            this.label6.Location = new Point(175, 55);
            this.label6.Name = "label6";
            this.label6.Size = new Size(308, 41);
            this.label6.TabIndex = 0;
            this.label6.Text = "Congratulations!  Your results have been saved.  Please use Contoso Aware to view your results.";
            // 
            // wpCheck
            // 
            this.wpCheck.BackgroundImage = Properties.Resources.wizbg;
            this.wpCheck.BackgroundImageLayout = ImageLayout.Stretch;
            this.wpCheck.Controls.Add(this.lblUpdateStatus);
            this.wpCheck.Controls.Add(this.lnkDownloadUpdate);
            this.wpCheck.Controls.Add(this.pnlUpdateFound);
            this.wpCheck.Dock = DockStyle.Fill;
            this.wpCheck.IsFinishPage = false;
            this.wpCheck.Location = new Point(0, 0);
            this.wpCheck.Name = "wpCheck";
            this.wpCheck.Size = new Size(495, 310);
            this.wpCheck.TabIndex = 8;
            // 
            // lblUpdateStatus
            // 
            this.lblUpdateStatus.BackColor = Color.Transparent;
            this.lblUpdateStatus.Font = new Font("Tahoma", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblUpdateStatus.Location = new Point(171, 9);
            this.lblUpdateStatus.Name = "lblUpdateStatus";
            this.lblUpdateStatus.Size = new Size(321, 46);
            this.lblUpdateStatus.TabIndex = 1;
            this.lblUpdateStatus.Text = "Please wait while we check for updates...";
            // 
            // lnkDownloadUpdate
            // 
            this.lnkDownloadUpdate.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.lnkDownloadUpdate.AutoSize = true;
            this.lnkDownloadUpdate.BackColor = Color.Transparent;
            this.lnkDownloadUpdate.Location = new Point(281, 288);
            this.lnkDownloadUpdate.Name = "lnkDownloadUpdate";
            this.lnkDownloadUpdate.Size = new Size(202, 13);
            this.lnkDownloadUpdate.TabIndex = 8;
            this.lnkDownloadUpdate.TabStop = true;
            this.lnkDownloadUpdate.Text = "Click here to download the latest version";
            this.lnkDownloadUpdate.Visible = false;
            this.lnkDownloadUpdate.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lnkDownloadUpdate_LinkClicked);
            // 
            // pnlUpdateFound
            // 
            this.pnlUpdateFound.AutoSize = true;
            this.pnlUpdateFound.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.pnlUpdateFound.BackColor = Color.FromArgb(246, 210, 171);
            this.pnlUpdateFound.Controls.Add(this.panel1);
            this.pnlUpdateFound.Location = new Point(175, 37);
            this.pnlUpdateFound.Name = "pnlUpdateFound";
            this.pnlUpdateFound.Size = new Size(307, 59);
            this.pnlUpdateFound.TabIndex = 5;
            // 
            // panel1
            // 
            this.panel1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.panel1.AutoSize = true;
            this.panel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.panel1.BackColor = Color.FromArgb(248, 237, 207);
            this.panel1.Controls.Add(this.imgUpdateIcon);
            this.panel1.Controls.Add(this.lblUpdateDescription);
            this.panel1.Location = new Point(1, 1);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(305, 57);
            this.panel1.TabIndex = 0;
            // 
            // imgUpdateIcon
            // 
            this.imgUpdateIcon.BackColor = Color.Transparent;
            this.imgUpdateIcon.Image = Properties.Resources.error;
            this.imgUpdateIcon.Location = new Point(7, 9);
            this.imgUpdateIcon.Name = "imgUpdateIcon";
            this.imgUpdateIcon.Size = new Size(26, 29);
            this.imgUpdateIcon.TabIndex = 6;
            this.imgUpdateIcon.TabStop = false;
            // 
            // lblUpdateDescription
            // 
            this.lblUpdateDescription.BackColor = Color.Transparent;
            this.lblUpdateDescription.Font = new Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblUpdateDescription.Location = new Point(36, 9);
            this.lblUpdateDescription.Name = "lblUpdateDescription";
            this.lblUpdateDescription.Size = new Size(266, 48);
            this.lblUpdateDescription.TabIndex = 5;
            // 
            // wpIntro
            // 
            this.wpIntro.BackColor = Color.White;
            this.wpIntro.BackgroundImage = Properties.Resources.wizbg;
            this.wpIntro.BackgroundImageLayout = ImageLayout.Stretch;
            this.wpIntro.Controls.Add(this.linkLabel1);
            this.wpIntro.Controls.Add(this.btnSettings);
            this.wpIntro.Controls.Add(this.lblVersionNumber);
            this.wpIntro.Controls.Add(this.label16);
            this.wpIntro.Controls.Add(this.label2);
            this.wpIntro.Controls.Add(this.label1);
            this.wpIntro.Dock = DockStyle.Fill;
            this.wpIntro.IsFinishPage = false;
            this.wpIntro.Location = new Point(0, 0);
            this.wpIntro.Name = "wpIntro";
            this.wpIntro.Size = new Size(495, 310);
            this.wpIntro.TabIndex = 1;
            // 
            // linkLabel1
            // 
            this.linkLabel1.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.linkLabel1.AutoSize = true;
            this.linkLabel1.BackColor = Color.Transparent;
            this.linkLabel1.Location = new Point(172, 262);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Size = new Size(222, 13);
            this.linkLabel1.TabIndex = 29;
            this.linkLabel1.TabStop = true;
            this.linkLabel1.Text = "View recommended and supported scanners.";
            this.linkLabel1.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // btnSettings
            // 
            this.btnSettings.Location = new Point(412, 257);
            this.btnSettings.Name = "btnSettings";
            this.btnSettings.Size = new Size(75, 23);
            this.btnSettings.TabIndex = 28;
            this.btnSettings.Text = "Settings";
            this.btnSettings.UseVisualStyleBackColor = true;
            this.btnSettings.Click += new EventHandler(this.btnSettings_Click);
            // 
            // lblVersionNumber
            // 
            this.lblVersionNumber.Location = new Point(392, 284);
            this.lblVersionNumber.Name = "lblVersionNumber";
            this.lblVersionNumber.Size = new Size(99, 16);
            this.lblVersionNumber.TabIndex = 10;
            this.lblVersionNumber.Text = "v2.0.0";
            this.lblVersionNumber.TextAlign = ContentAlignment.MiddleRight;
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.BackColor = Color.Transparent;
            this.label16.Location = new Point(172, 287);
            this.label16.Name = "label16";
            this.label16.Size = new Size(119, 13);
            this.label16.TabIndex = 9;
            this.label16.Text = "To continue, click Next.";
            // 
            // label2
            // 
            this.label2.BackColor = Color.Transparent;
            this.label2.Location = new Point(172, 63);
            this.label2.Name = "label2";
            this.label2.Size = new Size(311, 31);
            this.label2.TabIndex = 2;
            this.label2.Text = "This wizard helps you scan and score plain-paper test forms from Contoso Aware.";
            // 
            // label1
            // 
            this.label1.BackColor = Color.Transparent;
            this.label1.Font = new Font("Tahoma", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new Point(171, 9);
            this.label1.Name = "label1";
            this.label1.Size = new Size(321, 46);
            this.label1.TabIndex = 0;
            this.label1.Text = "Welcome to the Contoso Aware Scanning Wizard";
            // 
            // wpSettings
            // 
            this.wpSettings.BackColor = Color.White;
            this.wpSettings.BackgroundImage = Properties.Resources.wizbg;
            this.wpSettings.BackgroundImageLayout = ImageLayout.Stretch;
            this.wpSettings.Controls.Add(this.gbProxySettings);
            this.wpSettings.Controls.Add(this.lnkProxyServer);
            this.wpSettings.Controls.Add(this.label40);
            this.wpSettings.Controls.Add(this.label39);
            this.wpSettings.Controls.Add(this.label33);
            this.wpSettings.Controls.Add(this.label9);
            this.wpSettings.Controls.Add(this.txtServerUrl);
            this.wpSettings.Controls.Add(this.label15);
            this.wpSettings.Dock = DockStyle.Fill;
            this.wpSettings.IsFinishPage = false;
            this.wpSettings.Location = new Point(0, 0);
            this.wpSettings.Name = "wpSettings";
            this.wpSettings.Size = new Size(495, 310);
            this.wpSettings.TabIndex = 9;
            // 
            // gbProxySettings
            // 
            this.gbProxySettings.BackColor = Color.Transparent;
            this.gbProxySettings.Controls.Add(this.label46);
            this.gbProxySettings.Controls.Add(this.label45);
            this.gbProxySettings.Controls.Add(this.label44);
            this.gbProxySettings.Controls.Add(this.label43);
            this.gbProxySettings.Controls.Add(this.label42);
            this.gbProxySettings.Controls.Add(this.txtProxyDomain);
            this.gbProxySettings.Controls.Add(this.txtProxyPassword);
            this.gbProxySettings.Controls.Add(this.txtProxyUsername);
            this.gbProxySettings.Controls.Add(this.txtProxyPort);
            this.gbProxySettings.Controls.Add(this.txtProxyAddress);
            this.gbProxySettings.Controls.Add(this.label41);
            this.gbProxySettings.Controls.Add(this.lnkHideProxySettings);
            this.gbProxySettings.Location = new Point(175, 119);
            this.gbProxySettings.Name = "gbProxySettings";
            this.gbProxySettings.Size = new Size(305, 177);
            this.gbProxySettings.TabIndex = 17;
            this.gbProxySettings.TabStop = false;
            this.gbProxySettings.Text = "Proxy Settings";
            this.gbProxySettings.Visible = false;
            // 
            // label46
            // 
            this.label46.AutoSize = true;
            this.label46.Location = new Point(7, 110);
            this.label46.Name = "label46";
            this.label46.Size = new Size(46, 13);
            this.label46.TabIndex = 11;
            this.label46.Text = "Domain:";
            // 
            // label45
            // 
            this.label45.AutoSize = true;
            this.label45.Location = new Point(155, 66);
            this.label45.Name = "label45";
            this.label45.Size = new Size(57, 13);
            this.label45.TabIndex = 10;
            this.label45.Text = "Password:";
            // 
            // label44
            // 
            this.label44.AutoSize = true;
            this.label44.Location = new Point(7, 66);
            this.label44.Name = "label44";
            this.label44.Size = new Size(59, 13);
            this.label44.TabIndex = 9;
            this.label44.Text = "Username:";
            // 
            // label43
            // 
            this.label43.AutoSize = true;
            this.label43.Location = new Point(242, 24);
            this.label43.Name = "label43";
            this.label43.Size = new Size(31, 13);
            this.label43.TabIndex = 8;
            this.label43.Text = "Port:";
            // 
            // label42
            // 
            this.label42.AutoSize = true;
            this.label42.Location = new Point(7, 24);
            this.label42.Name = "label42";
            this.label42.Size = new Size(50, 13);
            this.label42.TabIndex = 7;
            this.label42.Text = "Address:";
            // 
            // txtProxyDomain
            // 
            this.txtProxyDomain.Location = new Point(10, 125);
            this.txtProxyDomain.Name = "txtProxyDomain";
            this.txtProxyDomain.Size = new Size(288, 21);
            this.txtProxyDomain.TabIndex = 6;
            // 
            // txtProxyPassword
            // 
            this.txtProxyPassword.Location = new Point(156, 81);
            this.txtProxyPassword.Name = "txtProxyPassword";
            this.txtProxyPassword.Size = new Size(142, 21);
            this.txtProxyPassword.TabIndex = 5;
            // 
            // txtProxyUsername
            // 
            this.txtProxyUsername.Location = new Point(9, 81);
            this.txtProxyUsername.Name = "txtProxyUsername";
            this.txtProxyUsername.Size = new Size(142, 21);
            this.txtProxyUsername.TabIndex = 4;
            // 
            // txtProxyPort
            // 
            this.txtProxyPort.Location = new Point(244, 38);
            this.txtProxyPort.Name = "txtProxyPort";
            this.txtProxyPort.Size = new Size(54, 21);
            this.txtProxyPort.TabIndex = 3;
            // 
            // txtProxyAddress
            // 
            this.txtProxyAddress.Location = new Point(9, 38);
            this.txtProxyAddress.Name = "txtProxyAddress";
            this.txtProxyAddress.Size = new Size(229, 21);
            this.txtProxyAddress.TabIndex = 2;
            // 
            // label41
            // 
            this.label41.AutoSize = true;
            this.label41.Location = new Point(55, 154);
            this.label41.Name = "label41";
            this.label41.Size = new Size(119, 13);
            this.label41.TabIndex = 1;
            this.label41.Text = "to use default settings.";
            // 
            // lnkHideProxySettings
            // 
            this.lnkHideProxySettings.AutoSize = true;
            this.lnkHideProxySettings.Location = new Point(6, 154);
            this.lnkHideProxySettings.Name = "lnkHideProxySettings";
            this.lnkHideProxySettings.Size = new Size(53, 13);
            this.lnkHideProxySettings.TabIndex = 7;
            this.lnkHideProxySettings.TabStop = true;
            this.lnkHideProxySettings.Text = "Click here";
            this.lnkHideProxySettings.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lnkHideProxySettings_LinkClicked);
            // 
            // lnkProxyServer
            // 
            this.lnkProxyServer.AutoSize = true;
            this.lnkProxyServer.BackColor = Color.Transparent;
            this.lnkProxyServer.ForeColor = Color.Gray;
            this.lnkProxyServer.LinkColor = Color.Blue;
            this.lnkProxyServer.Location = new Point(249, 283);
            this.lnkProxyServer.Name = "lnkProxyServer";
            this.lnkProxyServer.Size = new Size(55, 13);
            this.lnkProxyServer.TabIndex = 13;
            this.lnkProxyServer.TabStop = true;
            this.lnkProxyServer.Text = "click here.";
            this.lnkProxyServer.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lnkProxyServer_LinkClicked);
            // 
            // label40
            // 
            this.label40.BackColor = Color.Transparent;
            this.label40.ForeColor = Color.Black;
            this.label40.Location = new Point(175, 257);
            this.label40.Name = "label40";
            this.label40.Size = new Size(305, 51);
            this.label40.TabIndex = 16;
            this.label40.Text = "Plain Paper Scanner uses the same settings as Internet Explorer to connect to the Internet.  If you need to override these settings, ";
            // 
            // label39
            // 
            this.label39.AutoSize = true;
            this.label39.BackColor = Color.Transparent;
            this.label39.Location = new Point(172, 61);
            this.label39.Name = "label39";
            this.label39.Size = new Size(101, 13);
            this.label39.TabIndex = 15;
            this.label39.Text = "Fabrikam URL:";
            // 
            // label33
            // 
            this.label33.BackColor = Color.Transparent;
            this.label33.ForeColor = Color.Gray;
            this.label33.Location = new Point(225, 100);
            this.label33.Name = "label33";
            this.label33.Size = new Size(258, 16);
            this.label33.TabIndex = 14;
            this.label33.Text = "(Ex.  https://district.fabrikam.example)";
            this.label33.TextAlign = ContentAlignment.TopRight;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.BackColor = Color.Transparent;
            this.label9.Font = new Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label9.Location = new Point(172, 45);
            this.label9.Name = "label9";
            this.label9.Size = new Size(176, 13);
            this.label9.TabIndex = 11;
            this.label9.Text = "Where is your server located?";
            // 
            // txtServerUrl
            // 
            this.txtServerUrl.Location = new Point(175, 78);
            this.txtServerUrl.Name = "txtServerUrl";
            this.txtServerUrl.Size = new Size(305, 21);
            this.txtServerUrl.TabIndex = 0;
            // 
            // label15
            // 
            this.label15.BackColor = Color.Transparent;
            this.label15.Font = new Font("Tahoma", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label15.Location = new Point(171, 9);
            this.label15.Name = "label15";
            this.label15.Size = new Size(321, 29);
            this.label15.TabIndex = 1;
            this.label15.Text = "Plain Paper Scanner Settings";
            // 
            // frmWizard
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(495, 358);
            this.Controls.Add(this.wizard1);
            this.DoubleBuffered = true;
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmWizard";
            this.Text = "Contoso Aware Plain Paper Scanner";
            this.Load += new EventHandler(this.frmWizard_Load);
            this.wizard1.ResumeLayout(false);
            this.wpScanType.ResumeLayout(false);
            this.wpScanType.PerformLayout();
            this.wpLogin.ResumeLayout(false);
            this.wpLogin.PerformLayout();
            this.wpScanInstructions.ResumeLayout(false);
            this.wpScanInstructions.PerformLayout();
            this.wpScanning.ResumeLayout(false);
            this.wpScanning.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox7)).EndInit();
            this.wpScanningComplete.ResumeLayout(false);
            this.wpScanningComplete.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.wpUpload.ResumeLayout(false);
            this.wpUpload.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.wpClose.ResumeLayout(false);
            this.wpCheck.ResumeLayout(false);
            this.wpCheck.PerformLayout();
            this.pnlUpdateFound.ResumeLayout(false);
            this.pnlUpdateFound.PerformLayout();
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.imgUpdateIcon)).EndInit();
            this.wpIntro.ResumeLayout(false);
            this.wpIntro.PerformLayout();
            this.wpSettings.ResumeLayout(false);
            this.wpSettings.PerformLayout();
            this.gbProxySettings.ResumeLayout(false);
            this.gbProxySettings.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// All of these controls are created in InitializeComponent. Only wpScanning and wizard1
        /// are public.
        /// </summary>
        private WizardPage wpSettings;
        private GroupBox gbProxySettings;
        private Label label46;
        private Label label45;
        private Label label44;
        private Label label43;
        private Label label42;
        private TextBox txtProxyDomain;
        private TextBox txtProxyPassword;
        private TextBox txtProxyUsername;
        private TextBox txtProxyPort;
        private TextBox txtProxyAddress;
        private Label label41;
        private LinkLabel lnkHideProxySettings;
        private LinkLabel lnkProxyServer;
        private Label label40;
        private Label label39;
        private Label label33;
        private Label label9;
        private TextBox txtServerUrl;
        private Label label15;
        private WizardPage wpIntro;
        private Button btnSettings;
        private Label lblVersionNumber;
        private Label label16;
        private Label label2;
        private Label label1;
        private WizardPage wpCheck;
        private Label lblUpdateStatus;
        private LinkLabel lnkDownloadUpdate;
        private Panel pnlUpdateFound;
        private Panel panel1;
        private PictureBox imgUpdateIcon;
        private Label lblUpdateDescription;
        private WizardPage wpLogin;
        private Label label32;
        private Label label7;
        private Label label8;
        private Label label29;
        private TextBox txtPassword;
        private Label lblLoginError;
        private TextBox txtUsername;
        private Label label17;
        private WizardPage wpScanInstructions;
        private Label lblSelectScannerTitle;
        private Label lblSelectedScanner;
        private Label label27;
        private Label label26;
        private Label label25;
        private Label label24;
        private Label label23;
        private Label label22;
        private Label label18;
        private Label label4;
        private Label label3;
        public WizardPage wpScanning;
        private PictureBox pictureBox7;
        private Label label31;
        private WizardPage wpScanningComplete;
        private Label lblScanningErrorsFound;
        private GroupBox groupBox1;
        private Label label34;
        private Label lblIncorrectlyScanned;
        private Label lblTotalScanned;
        private Label lblPossibleErrorsScanned;
        private Label lblCorrectlyScanned;
        private Label label35;
        private Label label30;
        private Label label14;
        private Button btnResponseEditor;
        private Label label36;
        private Label label38;
        private Label label37;
        private WizardPage wpUpload;
        private GroupBox groupBox3;
        private Label lblFilesCount;
        private Label lblStatus;
        private ProgressBar pbUpload;
        private Label label28;
        private Label label19;
        private Label label5;
        private WizardPage wpClose;
        private Label label21;
        private Label label20;
        private Label label6;
        public Wizard wizard1;
        private WizardPage wpScanType;
        private Label label47;
        private Label label48;
        private Label label49;
        private LinkLabel linkLabel1;
        private Button btnWIA;
        private Button btnTIFF;
        private Button btnTWAIN;
        private Label label50;
        private Label label12;
        private Label label13;
        private Label label11;
        private Label label10;
    }
}
