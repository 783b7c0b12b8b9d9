/*
 * Turns one scanned page into a graded analysis document. It first writes scanner metadata into
 * the bitmap and turns a landscape page upright. It then resizes and converts the page to
 * grayscale and corrects its distortion. Next it reads the barcode, trying a half-turned page when
 * the first read fails, and uses the barcode's hex text to fetch the template and its page number
 * for the analyzer and grader. Any failure yields a document marked Unreadable, and in both cases
 * barcode, page number, bitmaps and template are filled in at the end.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Security;
using System.Text;
using DormeVik.OMR.Barcode;
using DormeVik.OMR.Imaging;
using System.Drawing.Imaging;
using System.Xml;

namespace DormeVik.OMR.Analysis
{

    /// <summary>
    /// 
    /// </summary>
    public class OmrImageProcessor
    {
        private readonly string _imageSourceName;
        private readonly IOmrTemplateCache _omrTemplateCache;
        private readonly Settings _settings;

        public OmrImageProcessor(OmrScanner omrScanner)
        {
            _imageSourceName = omrScanner.ImageSource.SourceName;
            // A null scanner Settings falls back to Settings.DefaultSettings; the other
            // constructor uses its settings as given.
            _settings = omrScanner.Settings ?? Settings.DefaultSettings;
            _omrTemplateCache = new OmrTemplateCache(omrScanner);
        }

        public OmrImageProcessor(IOmrTemplateCache omrTemplateCache, Settings settings, string imageSourceName)
        {
            _omrTemplateCache = omrTemplateCache;
            _settings = settings;
            _imageSourceName = imageSourceName;
        }

        /// <summary>
        /// Processes the image.
        /// </summary>
        /// <param name="inputBitmap">The input bitmap.</param>
        /// <returns></returns>
        public OmrAnalysisDocument ProcessImage(Bitmap inputBitmap)
        {
            // The analyzer starts as a fresh instance so the finally block can read its
            // OmrTemplate even when preprocessing fails; it is then null.
            Barcode.Barcode barcode = null;
            OmrImageAnalyzer omrAnalyzer = new OmrImageAnalyzer();
            Bitmap PrepedBitmap = null;
            string barcodeHex = null;
            OmrGrader grader = new OmrGrader();
            OmrAnalysisDocument analysisDocument = null;

            try
            {
                SetMetadata(inputBitmap);

                PrepedBitmap = PreProcessImage(inputBitmap);
                if (PrepedBitmap != null)
                {
                    omrAnalyzer = GetOmrAnalyzer(PrepedBitmap);
                    barcode = GetBarcode(omrAnalyzer);
                    if (barcode == null)
                    {
                        // Turns PrepedBitmap a half turn in place, then tries the same analyzer
                        // again.
                        PrepedBitmap.RotateFlip(RotateFlipType.Rotate180FlipNone);
                        barcode = GetBarcode(omrAnalyzer);
                    }
                }

                // Barcode is null here when preprocessing returned no bitmap or both reads failed;
                // the throw sends the page to the catch block.
                if (barcode == null)
                    throw new FormatException("Could not read barcode.");

                barcodeHex = barcode.ToHexString();
                omrAnalyzer.OmrTemplate = _omrTemplateCache.GetTemplate(barcodeHex);
                omrAnalyzer.PageNumber = barcode.PageNumber;
                omrAnalyzer.InputBitmap = PrepedBitmap;
                omrAnalyzer.Analyze();
                grader.OmrResponse = omrAnalyzer.OmrResult;
                grader.Grade();
                analysisDocument = grader.OmrResponse;
            }
            catch (Exception)
            {
                // Gives the finally block non-null values: an empty barcode string, a barcode with
                // page 0, and a document that is created here when grading never assigned one.
                barcodeHex = barcodeHex ?? string.Empty;

                if (barcode == null)
                {
                    barcode = new Barcode.Barcode();
                    barcode.PageNumber = 0;
                }

                analysisDocument = analysisDocument ?? new OmrAnalysisDocument();
                analysisDocument.State = OmrDocumentState.Unreadable;
            }
            finally
            {
                // Store reference to input and output bitmaps
                analysisDocument.Barcode = barcodeHex;
                // The finally block runs after the catch, so barcode and analysisDocument are set
                // by either path before this line.
                analysisDocument.PageNumber = barcode.PageNumber;
                analysisDocument.InputBitmap = inputBitmap;
                analysisDocument.OutputBitmap = PrepedBitmap;
                analysisDocument.Template = omrAnalyzer.OmrTemplate;
            }

            // All done
            return analysisDocument;
        }

        #region SetMetadata

        /// <summary>
        /// Set metadata on the bitmap
        /// </summary>
        /// <param name="bitmap"></param>
        protected void SetMetadata(Bitmap bitmap)
        {
            // these values are specified in the Exif namespace
            const int customXmlMeta = 0x9286;   // 37510

            try
            {
                string machineName = Environment.MachineName;
                string scannerName = _imageSourceName ?? "";
                // The null-conditional operator covers a process with no entry assembly, where the
                // version stays null.
                string scannerVersion = Assembly.GetEntryAssembly()?.GetName().Version.ToString();
                if ((ScannerProfiles.SelectedProfile != null) && (ScannerProfiles.SelectedProfile.XmlNode != null))
                {
                    XmlElement xmlNode = (XmlElement)ScannerProfiles.SelectedProfile.XmlNode;
                    // Pages are processed on threads of their own, and they share this node.
                    lock (xmlNode)
                    {
                        xmlNode.SetAttribute("MachineName", machineName);
                        xmlNode.SetAttribute("ScannerName", scannerName);
                        xmlNode.SetAttribute("PlainPaperScannerVersion", scannerVersion);

                        SetMetadata(bitmap, customXmlMeta, xmlNode.OuterXml);
                    }
                }
                else
                {
                    // The values are escaped, so a quote or ampersand in a name keeps the XML whole.
                    string xmlStr = $"<ScannerProfile MachineName=\"{SecurityElement.Escape(machineName)}\" ScannerName=\"{SecurityElement.Escape(scannerName)}\" PlainPaperScannerVersion=\"{SecurityElement.Escape(scannerVersion)}\"/>";
                    SetMetadata(bitmap, customXmlMeta, xmlStr);
                }
            }
            catch
            {
            }
        }

        private void SetMetadata(Bitmap bitmap, int id, string value)
        {
            try
            {
                // Builds a null-terminated ASCII value. The extra "0" makes room for the
                // terminator, which then replaces it, so "<a/>" becomes 5 bytes. Type 2 marks
                // ASCII text in GDI+ property items, and any failure leaves the bitmap without the
                // tag.
                PropertyItem pNew = Utility.NewPropertyItem();
                pNew.Id = id;
                pNew.Type = 2;
                string strCustom = value + "0";
                char[] arrBuf = strCustom.ToCharArray();
                arrBuf[arrBuf.Length - 1] = '\0';
                pNew.Value = (new ASCIIEncoding()).GetBytes(arrBuf);
                pNew.Len = arrBuf.Length;
                bitmap.SetPropertyItem(pNew);
            }
            catch
            {
            }
        }

        #endregion

        /// <summary>
        /// Pres the process image.
        /// </summary>
        /// <param name="inputBitmap">The input bitmap.</param>
        /// <returns></returns>
        protected Bitmap PreProcessImage(Bitmap inputBitmap)
        {
            // Check for the need to rotate
            if (inputBitmap.Height < inputBitmap.Width)
            {
                // Rotate90FlipNone turns the page clockwise and changes the caller's bitmap, which
                // is later stored as the document's InputBitmap.
                inputBitmap.RotateFlip(RotateFlipType.Rotate90FlipNone);
            }

            ImagePreprocessor preprocessor = new ImagePreprocessor();
            preprocessor.Settings = _settings;
            preprocessor.InputBitmap = inputBitmap;
            preprocessor.ResizeAndConvertToGrayscale();

            // A failed correction leaves no output bitmap; ProcessImage treats a null return as a
            // page it could not prepare.
            OmrImageCorrection correction = new OmrImageCorrection();
            correction.Settings = _settings;
            correction.InputBitmap = preprocessor.OutputBitmap;
            correction.CorrectDistortion();

            return correction.OutputBitmap;
        }

        /// <summary>
        /// Gets the OMR analyzer.
        /// </summary>
        /// <param name="prepedBitmap">The preped bitmap.</param>
        /// <returns></returns>
        protected OmrImageAnalyzer GetOmrAnalyzer(Bitmap prepedBitmap)
        {
            // Only Settings and the input image are set here; ProcessImage adds the template and
            // page number after the barcode is read.
            OmrImageAnalyzer omrAnalyzer = new OmrImageAnalyzer();
            omrAnalyzer.Settings = _settings;
            omrAnalyzer.InputBitmap = prepedBitmap;

            return omrAnalyzer;
        }

        /// <summary>
        /// Gets the barcode.
        /// </summary>
        /// <param name="omrAnalyzer">The omr analyzer.</param>
        /// <returns></returns>
        protected Barcode.Barcode GetBarcode(OmrImageAnalyzer omrAnalyzer)
        {
            try
            {
                // A decode error and a barcode with null Data both end as null, which ProcessImage
                // treats as an unread barcode.
                Bitmap barcodeBitmap = omrAnalyzer.ReadBarcode();

                Barcode.Barcode barcode = new Barcode.Barcode();
                barcode.Read(barcodeBitmap);

                if (barcode.Data == null)
                    barcode = null;
                
                return barcode;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
