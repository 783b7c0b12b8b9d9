/*
 * Exercises the OMR library directly, without the wizard. A template is rendered to a PDF, and
 * pdftotext and pdftoppm turn it back into text and a page image. Images go through Read, which
 * runs the image processor and then the verifier on the same document. TemplateCache sits between
 * the processor and the template store and records the barcode it was asked for, so a test can
 * tell whether any barcode was read. Other tests drive OmrScanner through its events, check
 * barcode bit allocation, and run the installer's Commit against a shell script found on PATH.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using DormeVik.OMR;
using DormeVik.OMR.Analysis;
using DormeVik.OMR.Printing;
using Xunit;

namespace OmrScanner.Tests
{
    /// <summary>
    /// The library's own jobs: printing answer sheets and reading a scanned sheet with the
    /// caller's template cache; and the installer's custom action.
    /// </summary>
    [Collection("Windows")]
    public class LibraryTests
    {
        /// <summary>
        /// Answers every request with the same template file from the repository's stub data,
        /// whatever barcode is passed, so any sheet printed from that template can be read back.
        /// </summary>
        private class TemplateCache : IOmrTemplateCache
        {
            /// <summary>
            /// Last barcode passed to GetTemplate; it stays null when the processor never asks,
            /// which the unreadable-page test reads as no barcode found.
            /// </summary>
            public string AskedFor;

            public OmrTemplate GetTemplate(string hexBarcode)
            {
                AskedFor = hexBarcode;
                XmlDocument template = new XmlDocument();
                // Each call loads into a new XmlDocument, so changes one test makes to its
                // template, such as Render or an appended comment, do not reach another caller.
                template.Load(Path.Combine(Repo.Root, "stubs", "aware-server", "data", "templates", "735D51B85E6C20CD645E5820391464ED.xml"));
                return new OmrTemplate(template);
            }
        }

        private static string Run(string program, string arguments)
        {
            // Standard output is redirected so Run can return it, and redirection needs
            // UseShellExecute set to false.
            ProcessStartInfo start = new ProcessStartInfo(program, arguments) { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process process = Process.Start(start))
            {
                // Reading to the end before WaitForExit stops a child with a lot of output from
                // blocking on a full pipe while this thread waits for it to exit.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                // A failing external tool fails the test here, rather than leaving a missing file
                // for a later step to trip over.
                Assert.Equal(0, process.ExitCode);
                return output;
            }
        }

        private static OmrAnalysisDocument Read(Bitmap sheet, TemplateCache cache)
        {
            // The same document goes through the processor and then the verifier, and callers
            // assert on its State only after both steps.
            OmrAnalysisDocument document = new OmrImageProcessor(cache, Settings.DefaultSettings, "Test Scanner").ProcessImage(sheet);
            new OmrVerifier().Verify(document);
            return document;
        }

        [Fact]
        public void Printed_sheet_shows_its_header_and_its_barcode_reads_back()
        {
            // The null argument only sets AskedFor; the cache returns its one template regardless.
            OmrTemplate template = new TemplateCache().GetTemplate(null);
            template.Settings = Settings.DefaultSettings;
            template.Title = "Unit 4 Quiz";
            template.Fields.AddKey("Student");
            template.Fields.AddKey("Period");
            template.Render();
            template.Elements[0].XmlElement.AppendChild(template.XmlTemplate.CreateComment("checked"));

            // The document pairs the template with this student's header values and a barcode with
            // ServiceId 9; the report collects documents for printing.
            OmrDocument document = new OmrDocument { Template = template };
            document.Fields.Add("Student", "Cam Diaz");
            document.Fields.Add("Period", "3");
            document.Barcode.ServiceId = 9;
            OmrDocumentReport report = new OmrDocumentReport();
            report.OmrDocuments.Add(document);

            string folder = Repo.TempFolder();
            string pdf = Path.Combine(folder, "sheets.pdf");
            report.SaveToStream();
            using (FileStream file = File.Create(pdf))
                report.SaveToStream().CopyTo(file);

            // -layout keeps the page's layout so each header label stays beside its value, and "-"
            // writes the text to standard output for Run to return.
            string text = Run("pdftotext", "-layout \"" + pdf + "\" -");
            Assert.Contains("Unit 4 Quiz", text);
            Assert.Contains("Student: Cam Diaz", text);
            Assert.Contains("Period: 3", text);

            // Renders at 150 dpi in grayscale to PNG files named from the "page" prefix, so the
            // first page lands in page-1.png.
            Run("pdftoppm", "-r 150 -gray -png \"" + pdf + "\" \"" + Path.Combine(folder, "page") + "\"");
            TemplateCache cache = new TemplateCache();
            OmrAnalysisDocument read = Read(new Bitmap(Path.Combine(folder, "page-1.png")), cache);
            // The barcode printed on the sheet must be the one the processor decodes and hands to
            // the cache.
            Assert.Equal(document.Barcode.ToHexString(), cache.AskedFor);
            // A freshly printed sheet has no marks, so it reads as Blank.
            Assert.Equal(OmrDocumentState.Blank, read.State);
        }

        [Fact]
        public void Scanned_sheet_is_read_and_graded_the_right_way_up_or_upside_down()
        {
            Bitmap upsideDown = new Bitmap(Repo.Data("sheet1.png"));
            // RotateFlip turns the bitmap in place, so upsideDown is a second, rotated copy loaded
            // from the same file.
            upsideDown.RotateFlip(RotateFlipType.Rotate180FlipNone);

            // Both orientations must give identical results, and a fresh cache on each pass keeps
            // one pass's AskedFor from satisfying the other.
            foreach (Bitmap sheet in new[] { new Bitmap(Repo.Data("sheet1.png")), upsideDown })
            {
                TemplateCache cache = new TemplateCache();
                OmrAnalysisDocument document = Read(sheet, cache);

                Assert.Equal("00000000000080000000", cache.AskedFor);
                Assert.Equal(OmrDocumentState.Processed, document.State);
                // Responses is keyed by group name: q1's "B" group holds "B", and q2, which has no
                // group, is keyed by the empty string.
                Assert.Equal("B", document.Elements.FindById("q1").Responses["B"]);
                Assert.Equal("C", document.Elements.FindById("q2").Responses[""]);
                // q3 holds one response per digit place; ResponsesToString joins them, giving
                // "47." for this sheet.
                Assert.Equal("47.", new OmrVerifier().ResponsesToString(document.Elements.FindById("q3").Responses));
                Assert.Single(document.Elements.FindById("q4").Results);
            }

            // The joined digits are read with a point before the decimals, whatever the culture.
            CultureInfo culture = CultureInfo.CurrentCulture;
            // de-DE uses a comma as its decimal separator, so a culture-sensitive parse of "4.5"
            // would not give 4.5 here.
            try
            {
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                Assert.Equal(4.5, new OmrVerifier().ResponsesToDouble("4.5"));
            }
            finally
            {
                // Restoring in finally stops a failed assertion from leaving the German culture on
                // this thread for later tests.
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void Scanner_reads_each_page_with_the_settings_it_was_given_before_the_scan()
        {
            // The image source is given sheet1.png directly, so the scan needs no device.
            DormeVik.OMR.Analysis.OmrScanner scanner = new DormeVik.OMR.Analysis.OmrScanner(new DormeVik.OMR.Imaging.TIFFImageSource(Repo.Data("sheet1.png")), new OmrWebService());
            // Settings are assigned before Initialize and Scan, and the 900-pixel width checked
            // below must reflect this resolution.
            scanner.Settings = new Settings { ScanningResolution = 120 };
            Bitmap processed = null;
            bool completed = false;
            // Handlers are attached before Scan so that no event raised during the scan is missed;
            // processed keeps the last page's bitmap.
            scanner.OmrDocumentProcessed += (s, e) => processed = e.ProcessedBitmap;
            scanner.ScanningCompleted += (s, e) => completed = true;

            Assert.True(scanner.Initialize());
            scanner.Scan(IntPtr.Zero);
            // Blocks until ScanningCompleted has been raised, and the width check below reads the
            // bitmap captured by then.
            Ui.WaitFor(() => completed);

            Assert.Equal(900, processed.Width);
        }

        [Fact]
        public void Barcode_field_extended_later_takes_bits_that_no_other_field_holds()
        {
            DormeVik.OMR.Barcode.Barcode barcode = new DormeVik.OMR.Barcode.Barcode();
            barcode.Fields.AddBits("PageNumber", 2);
            barcode.Fields.Add("Form", 3);

            // Collects every bit index of every field; if AddBits had given PageNumber an index
            // another field already holds, the distinct count would fall below the expected 16.
            int[] bits = barcode.Fields.Values.SelectMany(f => f.BitIndexes).ToArray();
            Assert.Equal(16, bits.Distinct().Count());
        }

        [Fact]
        public void Sheet_with_blank_answers_needs_review_and_a_page_without_a_barcode_is_unreadable()
        {
            // sheet2 has a blank answer and an invalid one, so the document is flagged for review
            // rather than failing: q2 is Blank and q3 InvalidResponse.
            OmrAnalysisDocument ben = Read(new Bitmap(Repo.Data("sheet2.png")), new TemplateCache());
            Assert.Equal(OmrDocumentState.PossibleErrorsFound, ben.State);
            Assert.Equal(OmrElementState.Blank, ben.Elements.FindById("q2").State);
            Assert.Equal(OmrElementState.InvalidResponse, ben.Elements.FindById("q3").State);

            TemplateCache cache = new TemplateCache();
            // An empty 850 by 1100 bitmap holds no sheet: it is Unreadable, and the cache is never
            // consulted because there is no barcode to look up.
            Assert.Equal(OmrDocumentState.Unreadable, Read(new Bitmap(850, 1100), cache).State);
            Assert.Null(cache.AskedFor);

            // A page cut down to its guides has no corners to correct from.
            Bitmap cropped = new Bitmap(Repo.Data("sheet1.png")).Clone(new Rectangle(75, 75, 1125, 1500), System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            // The crop, 1125 by 1500 pixels taken 75 pixels in from sheet1's top-left corner, also
            // fails before any barcode lookup, as AskedFor stays null.
            cache = new TemplateCache();
            Assert.Equal(OmrDocumentState.Unreadable, Read(cropped, cache).State);
            Assert.Null(cache.AskedFor);
        }

        [Fact]
        public void Installer_commit_registers_wiaaut_when_the_file_is_there()
        {
            string folder = Repo.TempFolder();
            string log = Path.Combine(folder, "regsvr32.log");
            string regsvr32 = Path.Combine(folder, "regsvr32.exe");
            // The shell script named regsvr32.exe appends its arguments to regsvr32.log, so the
            // log records each call the installer makes.
            File.WriteAllText(regsvr32, "#!/bin/sh\necho \"$@\" >> \"" + log + "\"\n");
            // The execute bit lets the process start run the script.
            Run("chmod", "+x \"" + regsvr32 + "\"");
            string path = Environment.GetEnvironmentVariable("PATH");
            string directory = Environment.CurrentDirectory;
            try
            {
                // Prepending the folder with a ':' separator puts the script ahead of any other
                // regsvr32 on PATH, and the current directory becomes the folder where wiaaut.dll
                // is created below.
                Environment.SetEnvironmentVariable("PATH", folder + ":" + path);
                Environment.CurrentDirectory = folder;
                IDictionary state = new Hashtable();
                ScannerInstaller installer = new ScannerInstaller();

                // Install runs first with the same state dictionary that Commit then receives, in
                // the order an installer calls them.
                installer.Install(state);
                installer.Commit(state);
                // With no wiaaut.dll in the folder, Commit makes no regsvr32 call, so the log is
                // never created.
                Assert.False(File.Exists(log));

                File.WriteAllText(Path.Combine(folder, "wiaaut.dll"), "");
                installer.Commit(state);
                // Once an empty wiaaut.dll exists, Commit calls regsvr32 once with "/s
                // wiaaut.dll", and echo adds the trailing newline.
                Assert.Equal("/s wiaaut.dll\n", File.ReadAllText(log));
            }
            finally
            {
                // Both settings are process-wide, so they are put back even when an assertion
                // fails.
                Environment.CurrentDirectory = directory;
                Environment.SetEnvironmentVariable("PATH", path);
            }
        }
    }
}
