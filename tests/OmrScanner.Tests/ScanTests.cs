/*
 * Drives the full wizard through scanning with each kind of image source: a TIFF file, a folder of
 * files, TWAIN and WIA. Each test starts its own AwareServer and then checks the result counts,
 * the response editor and what reaches the server. LoggedIn saves a login so the wizard goes
 * straight to the scan pages. SetFeeders uses environment variables to choose which folders the
 * TWAIN and WIA sources feed from. Dialogs answers each dialog that opens with the given function
 * and records the messages shown, and uploads are read back from the server's files with
 * UploadedResponse and Answer.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;

using DormeVik.OMR.Analysis;
using DormeVik.OMR.Imaging;
using OmrScanner.ResponseEditor.Controls;
using Xunit;

namespace OmrScanner.Tests
{
    /// <summary>
    /// Scanning with each image source, the counts, the response editor and the upload, against
    /// the Aware stand-in.
    /// </summary>
    [Collection("Windows")]
    public class ScanTests
    {
        /// <summary>
        /// Barcodes as the template cache receives them: Ann's is read from sheet1.png and Ben's
        /// from sheet2.png, and uploads carry them in each OmrResponse's Barcode attribute.
        /// </summary>
        private const string Ann = "00000000000080000000";
        private const string Ben = "00000020000000000000";

        /// <summary>
        /// Starts the wizard with a saved login, as on a second start, up to the page after login.
        /// </summary>
        private static WizardDriver LoggedIn(AwareServer server, ImageSource preset = null)
        {
            // With the password saved, one Next from the intro reaches the page after login
            // without any typing.
            SavedConfiguration.Save(server.Url, "teacher", "abcd efgh ijkl mnop");
            WizardDriver w = new WizardDriver(preset);
            w.ClickNext();
            // A preset source skips the scan-type page and lands on the instructions.
            w.WaitForPage(preset == null ? "wpScanType" : "wpScanInstructions");
            return w;
        }

        /// <summary>
        /// Next on the instructions page starts the scan; a scan that yields nothing or is refused
        /// stays on wpScanInstructions, which such callers pass as page.
        /// </summary>
        private static void Scan(WizardDriver w, string page = "wpScanningComplete")
        {
            w.ClickNext();
            w.WaitForPage(page);
        }

        private static void AssertCounts(WizardDriver w, int correct, int warnings, int unreadable, int total)
        {
            // Joining both sides into one string makes a failed assertion show all four counts
            // together: correct, possible errors, incorrect, total.
            Assert.Equal(string.Join(" ", correct, warnings, unreadable, total),
                string.Join(" ", w.Text("lblCorrectlyScanned"), w.Text("lblPossibleErrorsScanned"), w.Text("lblIncorrectlyScanned"), w.Text("lblTotalScanned")));
        }

        private static XmlElement UploadedResponse(AwareServer server, string barcode)
        {
            XmlDocument result = new XmlDocument();
            // Single fails the test if the server holds no result file or more than one, so tests
            // with several batches read the files themselves.
            result.Load(server.Uploaded("result-*.xml").Single());
            // Returns the response whose Barcode attribute matches, or null if there is none.
            return (XmlElement)result.SelectSingleNode("/OmrResponses/OmrResponse[@Barcode='" + barcode + "']");
        }

        private static string Answer(XmlElement response, string question, string group = "")
        {
            // The default group "" selects a response with an empty GroupName, as for q2, which
            // has no groups.
            return ((XmlElement)response.SelectSingleNode("Question[@QuestionId='" + question + "']/Response[@GroupName='" + group + "']")).GetAttribute("Value");
        }

        private static void SetFeeders(string twain, string wia, string twainSource = null)
        {
            // A null folder removes the variable, and the tests expect that source's button to be
            // disabled then; TWAIN_SOURCE_NAME is set only by the refusal test.
            Environment.SetEnvironmentVariable("TWAIN_FEEDER_FOLDER", twain);
            Environment.SetEnvironmentVariable("WIA_FEEDER_FOLDER", wia);
            Environment.SetEnvironmentVariable("TWAIN_SOURCE_NAME", twainSource);
        }

        /// <summary>
        /// The user picks the file in the open dialog, and answers Yes to any question.
        /// </summary>
        private static DialogResult PickFileAndSayYes(Form form, string file)
        {
            // Any dialog other than the file dialog, recognised by its title, gets Yes.
            if (form.Text != "Select the TIFF file with the test forms")
                return DialogResult.Yes;

            // The file name goes into the last control whose type is exactly ComboBox, not a
            // subclass; Open is then clicked and OK returned.
            Ui.Find<ComboBox>(form).Last(c => c.GetType() == typeof(ComboBox)).Text = file;
            Ui.Find<Button>(form).First(b => b.Text == "Open").PerformClick();
            return DialogResult.OK;
        }

        private class ChosenFolder : DormeVik.Imaging.Base.FileImporter
        {
            private readonly string m_folder;

            public ChosenFolder(string folder)
            {
                m_folder = folder;
            }

            /// <summary>
            /// Stands for the user choosing the folder in the folder dialog.
            /// </summary>
            public override bool Initialize()
            {
                // Setting Path and returning true skips the folder dialog, so the import reads
                // m_folder at once.
                Path = m_folder;
                return true;
            }
        }

        [Fact]
        public void Scan_type_buttons_follow_each_sources_availability_and_a_choice_moves_on()
        {
            using (AwareServer server = new AwareServer())
            {
                // Only the TWAIN folder is set, and it is empty, so TWAIN is available and WIA is
                // not.
                SetFeeders(Repo.TempFolder(), null);
                Ui.Run(() =>
                {
                    WizardDriver w = LoggedIn(server);
                    Assert.True(w.Control<Button>("btnTWAIN").Enabled);
                    Assert.False(w.Control<Button>("btnWIA").Enabled);
                    Assert.True(w.Control<Button>("btnTIFF").Enabled);

                    // Choosing a source moves straight on and sets the form's ImageSource.
                    w.Click("btnTWAIN");

                    Assert.Equal("wpScanInstructions", w.Page);
                    Assert.IsType<TWAINScanner>(w.Form.ImageSource);

                    // Back passes over the scan-type page, as Next does once a source is chosen.
                    w.ClickBack();
                    Assert.Equal("wpLogin", w.Page);
                    w.Form.Close();
                });
            }
        }

        [Fact]
        public void Tiff_file_is_picked_at_each_scan_and_each_page_is_read_counted_and_uploaded()
        {
            using (AwareServer server = new AwareServer())
            {
                Ui.Run(() =>
                {
                    // Closed before a file is picked, the wizard closes as with any other source.
                    LoggedIn(server, new TIFFScanner()).Form.Close();

                    // The preset TIFF source turns the instructions step into an import step.
                    WizardDriver w = LoggedIn(server, new TIFFScanner());
                    Assert.Equal("Step 2: Import File", w.Text("label18"));

                    // The file dialog gets sheets.tif, which holds Ann's and Ben's pages, and
                    // every other question is answered Yes.
                    using (Dialogs dialogs = new Dialogs(f => PickFileAndSayYes(f, Repo.Data("sheets.tif"))))
                    {
                        Scan(w);
                        // Answering Yes to the unsupported-scanner question lets the scan go on,
                        // as the counts below show both pages read.
                        Assert.StartsWith("The scanner used is not supported", dialogs.Messages.Last());
                    }
                    // Ann's sheet reads cleanly; Ben's has possible errors.
                    AssertCounts(w, 1, 1, 0, 2);

                    // Next on the results page uploads the batch and ends on wpClose.
                    w.ClickNext();
                    w.WaitForPage("wpClose");
                    Assert.Equal("Done", w.Text("lblStatus"));

                    XmlElement ann = UploadedResponse(server, Ann);
                    Assert.Equal("B", Answer(ann, "q1", "B"));
                    Assert.Equal("C", Answer(ann, "q2"));
                    // q3 arrives as one response per group: X1 holds 4 and X0 holds 7, the 47 the
                    // verifier joins.
                    Assert.Equal("4", Answer(ann, "q3", "X1"));
                    Assert.Equal("7", Answer(ann, "q3", "X0"));
                    Assert.Equal("A", Answer(UploadedResponse(server, Ben), "q1", "A"));
                    // One q4 image is uploaded per sheet, and one of them is named with Ann's
                    // barcode.
                    Assert.Equal(2, server.Uploaded("attachment-*-q4.jpg").Length);
                    Assert.Single(server.Uploaded("attachment-*-" + Ann + "-q4.jpg"));

                    // A second batch asks for its own file: here one page, Ben's sheet alone.
                    w.ClickBack();
                    Assert.Equal("wpScanInstructions", w.Page);
                    // sheet2.png is saved as a one-page TIFF for the second batch.
                    string second = Path.Combine(Repo.TempFolder(), "ben.tif");
                    using (Bitmap ben = new Bitmap(Repo.Data("sheet2.png")))
                        ben.Save(second, System.Drawing.Imaging.ImageFormat.Tiff);
                    using (new Dialogs(f => PickFileAndSayYes(f, second)))
                        Scan(w);
                    AssertCounts(w, 0, 1, 0, 1);
                    w.ClickNext();
                    w.WaitForPage("wpClose");
                    XmlDocument result = new XmlDocument();
                    result.Load(server.Uploaded("result-*.xml").Last());
                    Assert.Equal(Ben, ((XmlElement)result.SelectSingleNode("/OmrResponses/OmrResponse")).GetAttribute("Barcode"));
                    // The second result file holds only Ben, so the first batch is not sent again.
                    Assert.Single(result.SelectNodes("/OmrResponses/OmrResponse"));

                    // No file picked: nothing is scanned, and the wizard says so.
                    w.ClickBack();
                    // Cancel closes the file dialog without a file; the test waits for two
                    // messages and checks the second.
                    using (Dialogs dialogs = new Dialogs(f => DialogResult.Cancel))
                    {
                        Scan(w, "wpScanInstructions");
                        Ui.WaitFor(() => dialogs.Messages.Count == 2);
                        Assert.StartsWith("No test forms were scanned.", dialogs.Messages[1]);
                    }
                    w.Form.Close();
                });
            }
        }

        [Fact]
        public void Folder_of_png_files_is_read_a_page_without_a_sheet_is_unreadable_and_a_failed_upload_keeps_the_batch()
        {
            using (AwareServer server = new AwareServer())
            {
                // The folder holds sheet1.png and a blank white 850 by 1100 page.
                string folder = Repo.TempFolder("sheet1.png");
                using (Bitmap white = new Bitmap(850, 1100))
                {
                    using (Graphics g = Graphics.FromImage(white))
                        g.Clear(Color.White);
                    white.Save(Path.Combine(folder, "white.png"));
                }

                Ui.Run(() =>
                {
                    WizardDriver w = LoggedIn(server, new ChosenFolder(folder));
                    using (new Dialogs(f => DialogResult.Yes))
                        Scan(w);
                    // sheet1 counts as correct and the white page as unreadable.
                    AssertCounts(w, 1, 0, 1, 2);

                    // An upload that can't reach the server says so and keeps the batch.
                    server.Dispose();
                    using (Dialogs dialogs = new Dialogs())
                    {
                        // Next on the results page tries the upload against the disposed server.
                        w.ClickNext();
                        Ui.WaitFor(() => dialogs.Messages.Count == 1);
                        Assert.StartsWith("Please make sure your connection information is correct.", dialogs.Messages[0]);
                    }
                    Assert.Equal("wpUpload", w.Page);
                    Assert.Equal("Upload failed", w.Text("lblStatus"));
                    Assert.True(w.Wizard.BackEnabled);
                    // The form's private DocumentResponses still holds both documents after the
                    // failure.
                    Assert.Equal(2, Ui.Field<OmrAnalysisDocuments>(w.Form, "DocumentResponses").Count);
                    w.Form.Close();
                });
            }
        }

        [Fact]
        public void Twain_scanner_applies_its_profile_and_reads_every_page_then_Finish_closes()
        {
            using (AwareServer server = new AwareServer())
            {
                // Both sheets go into the TWAIN feeder folder; WIA stays unavailable.
                SetFeeders(Repo.TempFolder("sheet1.png", "sheet2.png"), null);
                Ui.Run(() =>
                {
                    WizardDriver w = LoggedIn(server);
                    w.Click("btnTWAIN");
                    using (Dialogs dialogs = new Dialogs())
                    {
                        Scan(w);
                        // No dialog appears at all: this source's name is accepted, unlike "Other
                        // Scanner" in the refusal test.
                        Assert.Empty(dialogs.Messages);
                    }

                    TWAINScanner twain = (TWAINScanner)w.Form.ImageSource;
                    // The source name, resolution 150 on both the scanner object and its inner
                    // m_twain, and disabled compression are all checked after the scan has run.
                    Assert.Equal("TWAIN Stand-in Scanner", twain.SourceName);
                    Assert.Equal(150, twain.Resolution);
                    Assert.Equal(150f, twain.m_twain.Resolution);
                    Assert.True(twain.DisableCompression);
                    AssertCounts(w, 1, 1, 0, 2);

                    w.ClickNext();
                    w.WaitForPage("wpClose");
                    // On wpClose, Next acts as Finish and disposes the form.
                    w.ClickNext();
                    Assert.True(w.Form.IsDisposed);
                });
            }
        }

        [Fact]
        public void Scan_returns_to_the_instructions_when_nothing_is_scanned_or_an_unknown_scanner_is_refused()
        {
            using (AwareServer server = new AwareServer())
            {
                string feeder = Repo.TempFolder();
                // The feeder starts empty, and the source is named "Other Scanner".
                SetFeeders(feeder, null, "Other Scanner");
                Ui.Run(() =>
                {
                    WizardDriver w = LoggedIn(server);
                    w.Click("btnTWAIN");
                    // Every question is answered No, unlike the TIFF test's Yes.
                    using (Dialogs dialogs = new Dialogs(f => DialogResult.No))
                    {
                        Scan(w, "wpScanInstructions");
                        Ui.WaitFor(() => dialogs.Messages.Count == 1);
                        Assert.StartsWith("No test forms were scanned.", dialogs.Messages[0]);

                        // With a sheet in the feeder the scan finds a page, but the scanner is
                        // refused, and No returns the wizard to the instructions.
                        File.Copy(Repo.Data("sheet1.png"), Path.Combine(feeder, "sheet1.png"));
                        Scan(w, "wpScanInstructions");
                        Ui.WaitFor(() => dialogs.Messages.Count == 2);
                        Assert.StartsWith("The scanner used is not supported", dialogs.Messages[1]);
                    }
                    // Neither attempt leaves a document behind.
                    Assert.Empty(Ui.Field<OmrAnalysisDocuments>(w.Form, "DocumentResponses"));
                    w.Form.Close();
                });
            }
        }

        [Fact]
        public void Wia_scanner_applies_its_profile_and_transfers_until_the_feeder_is_empty()
        {
            using (AwareServer server = new AwareServer())
            {
                // Only WIA is fed here, so the TWAIN button is disabled.
                SetFeeders(null, Repo.TempFolder("sheet1.png", "sheet2.png"));
                Ui.Run(() =>
                {
                    WizardDriver w = LoggedIn(server);
                    Assert.False(w.Control<Button>("btnTWAIN").Enabled);
                    w.Click("btnWIA");
                    using (Dialogs dialogs = new Dialogs())
                    {
                        Scan(w);
                        Assert.Empty(dialogs.Messages);
                    }

                    WIAScannerVista wia = (WIAScannerVista)w.Form.ImageSource;
                    Assert.Equal("WIA Stand-in Scanner", wia.SourceName);
                    Assert.Equal(150, wia.HorizontalResolution);
                    // WIAItem is non-public, so reflection reads it to check the resolution and
                    // brightness set on the device item itself, not only on the wrapper.
                    WIA.Item item = (WIA.Item)typeof(WIAScannerVista).GetProperty("WIAItem", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(wia);
                    Assert.Equal(150, item.Properties.Cast<WIA.Property>().Single(p => p.Name == "Horizontal Resolution").get_Value());
                    Assert.Equal(10, item.Properties.Cast<WIA.Property>().Single(p => p.Name == "Brightness").get_Value());
                    AssertCounts(w, 1, 1, 0, 2);
                    w.Form.Close();
                });
            }
        }

        [Fact]
        public void Response_editor_shows_each_sheet_and_its_corrections_are_uploaded()
        {
            using (AwareServer server = new AwareServer())
            {
                SetFeeders(Repo.TempFolder("sheet1.png", "sheet2.png"), null);
                Ui.Run(() =>
                {
                    WizardDriver w = LoggedIn(server);
                    w.Click("btnTWAIN");
                    Scan(w);

                    OmrAnalysisDocument ben = null;
                    int thumbnails = 0;
                    // The editor opens as a dialog, so the handler makes its edits while it is
                    // open and returns OK to keep them.
                    using (new Dialogs(editor =>
                    {
                        // There is one page control per scanned sheet; thumbnails is checked after
                        // the dialog closes.
                        ResponseEditor.Page[] pages = Ui.Find<ResponseEditor.Page>(editor).ToArray();
                        thumbnails = pages.Length;
                        ResponseEditor.Page page = pages.Single(p => p.Document.Barcode == Ben);
                        ben = page.Document;
                        // OnClick is protected on Control, so it is invoked by reflection to
                        // select Ben's page as a click would.
                        typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(page, new object[] { EventArgs.Empty });

                        // Ben's q1 shows A checked, the answer read from the sheet.
                        Assert.Equal("A", Ui.Find<CheckBox>(editor).Single(c => c.Checked).Text);
                        // q2, blank on Ben's sheet, is set to B through the combo box inside the
                        // editor's DropDownList.
                        Ui.Find<ComboBox>(Ui.Find<DropDownList>(editor).Single()).Single().Text = "B";
                        // Fixing q2 alone leaves Ben's document flagged, because q3 is still
                        // invalid.
                        Assert.Equal(OmrDocumentState.PossibleErrorsFound, ben.State);
                        System.Windows.Forms.TextBox number = Ui.Find<System.Windows.Forms.TextBox>(Ui.Find<ResponseEditor.Controls.TextBox>(editor).Single()).Single();
                        // The number box first gets a seven-digit value and then -12.5, and the
                        // upload below shows that -12.5 is the value kept.
                        number.Text = "3000000";
                        number.Text = "-12.5";
                        return DialogResult.OK;
                    }))
                    {
                        w.Click("btnResponseEditor");
                    }

                    Assert.Equal(2, thumbnails);
                    // After OK, the corrections leave Ben's sheet Processed.
                    Assert.Equal(OmrDocumentState.Processed, ben.State);
                    w.ClickNext();
                    w.WaitForPage("wpClose");
                    XmlElement uploaded = UploadedResponse(server, Ben);
                    Assert.Equal("B", Answer(uploaded, "q2"));
                    // -12.5 is uploaded split by group: the sign in X+-, then 1, 2 and 5 in X1, X0
                    // and X-1.
                    Assert.Equal("-", Answer(uploaded, "q3", "X+-"));
                    Assert.Equal("1", Answer(uploaded, "q3", "X1"));
                    Assert.Equal("2", Answer(uploaded, "q3", "X0"));
                    Assert.Equal("5", Answer(uploaded, "q3", "X-1"));
                    w.Form.Close();
                });
            }
        }
    }
}
