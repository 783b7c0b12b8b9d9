using System;
using System.Drawing;
using System.Threading;
using DormeVik.OMR.Barcode;
using DormeVik.OMR.Imaging;
using System.Drawing.Imaging;

namespace DormeVik.OMR.Analysis
{
    /// <summary>
    /// 
    /// </summary>
    public class OmrScanner
    {
        /// <summary>
        /// The current processing
        /// </summary>
        private int CurrentProcessing;

        /// <summary>
        /// Gets the image source.
        /// </summary>
        /// <value>The image source.</value>
        public ImageSource ImageSource
        {
            get { return m_imagesource; }
        }

        /// <summary>
        /// The m_imagesource
        /// </summary>
        protected ImageSource m_imagesource;

        /// <summary>
        /// Gets or sets the web service.
        /// </summary>
        /// <value>The web service.</value>
        public OmrWebService WebService { get; set; }

        /// <summary>
        /// Gets or sets the username.
        /// </summary>
        /// <value>The username.</value>
        public string Username { get; set; }

        /// <summary>
        /// Gets or sets the password.
        /// </summary>
        /// <value>The password.</value>
        public string Password { get; set; }

        /// <summary>
        /// Gets or sets the web service URL.
        /// </summary>
        /// <value>The web service URL.</value>
        public string WebServiceUrl { get; set; }

        /// <summary>
        /// Gets or sets the scanner profiles path.
        /// </summary>
        /// <value>The scanner profiles path.</value>
        public string ScannerProfilesPath { get; set; }

        /// <summary>
        /// Gets or sets the proxy address.
        /// </summary>
        /// <value>The proxy address.</value>
        public string ProxyAddress { get; set; }

        /// <summary>
        /// Gets or sets the proxy port.
        /// </summary>
        /// <value>The proxy port.</value>
        public string ProxyPort { get; set; }

        /// <summary>
        /// Gets or sets the proxy username.
        /// </summary>
        /// <value>The proxy username.</value>
        public string ProxyUsername { get; set; }

        /// <summary>
        /// Gets or sets the proxy password.
        /// </summary>
        /// <value>The proxy password.</value>
        public string ProxyPassword { get; set; }

        /// <summary>
        /// Gets or sets the settings.
        /// </summary>
        /// <value>The settings.</value>
        public Settings Settings { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is initialized.
        /// </summary>
        /// <value><c>true</c> if this instance is initialized; otherwise, <c>false</c>.</value>
        private bool IsInitialized { get; set; }

        /// <summary>
        /// Initializes the scanner API and imaging API
        /// </summary>
        /// <returns>'True' if successful; otherwise, 'false'.</returns>
        public bool Initialize()
        {
            if (!IsInitialized)
            {
                // Initialize the physical scanner
                if (!ImageSource.Initialize())
                {
                    return false;
                }

                // For scanned images
                ImageSource.BitmapAcquired += new BitmapAcquiredEventHandler(ImageSource_BitmapAcquired);
                ImageSource.ScanningCompleted += new ScanningCompletedEventHandler(ImageSource_ScanningCompleted);
                IsInitialized = true;
            }

            return true;
        }
        
        /// <summary>
        /// Occurs when an OMR document has been processed.
        /// </summary>
        public event OmrDocumentProcessed OmrDocumentProcessed;

        /// <summary>
        /// Occurs when [scanning completed].
        /// </summary>
        public event ScanningCompleted ScanningCompleted;

        /// <summary>
        /// Initializes a new instance of the <see cref="OmrScanner"/> class.
        /// </summary>
        /// <param name="imageSource">The image source.</param>
        /// <param name="webService">The web service.</param>
        public OmrScanner(ImageSource imageSource, OmrWebService webService)
        {
            m_imagesource = imageSource;
            WebService = webService;
            // Sets the culture only on the constructing thread; the worker threads below set it
            // for themselves.
            Thread.CurrentThread.CurrentCulture =System.Globalization.CultureInfo.InvariantCulture;
        }

        /// <summary>
        /// Begins scanning with the specified window.
        /// </summary>
        /// <param name="handle">The handle.</param>
        public void Scan(IntPtr handle)
        {
            CurrentProcessing = 0;

            // Pass settings to the web service
            WebService.Settings = Settings;

            // Pass settings to the image source
            ImageSource.Settings = Settings;

            // The image processor takes the settings and the source's name as they are now
            _omrImageProcessor = new OmrImageProcessor(this);

            // With multi-threaded scanning, the scan runs on a new thread, and the window handle
            // is replaced with IntPtr.Zero.
            if (ImageSource.UseMultiThreadedScanning)
            {
                Thread newThread = new Thread(InternalScan);
                newThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
                newThread.Start();
            }
            else
            {
                ImageSource.Scan(handle);
            }
        }

        /// <summary>
        /// Internals the scan.
        /// </summary>
        private void InternalScan()
        {
            ImageSource.Scan(IntPtr.Zero);
        }

        /// <summary>
        /// Images the source_ bitmap acquired.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="BitmapAcquiredEventArgs"/> instance containing the event data.</param>
        protected void ImageSource_BitmapAcquired(object sender, BitmapAcquiredEventArgs e)
        {
            // The counter is raised before the worker starts, so ScanningCompleted cannot see zero
            // while a page is still waiting to start.
            lock (this)
            {
                CurrentProcessing++;
            }

            // Move processing off to background thread
            Thread thread = new Thread(ProcessImage);
            thread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
            thread.Start(e.Bitmap);
        }

        /// <summary>
        /// Images the source_ scanning completed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected void ImageSource_ScanningCompleted(object sender, EventArgs e)
        {
            // Blocks the calling thread until every page worker has finished, so ScanningCompleted
            // is raised after the last OmrDocumentProcessed.
            while (CurrentProcessing > 0)
            {
                Thread.Sleep(100);
            }

            if (ScanningCompleted != null)
            {
                ScanningCompleted(this, null);
            }
        }

        /// <summary>
        /// Tests the distortion correction.
        /// </summary>
        public void TestDistortionCorrection()
        {
            Bitmap inputBitmap = new Bitmap(@"C:\distortiontest.jpg");

            // Preprocess
            ImagePreprocessor preprocessor = new ImagePreprocessor();
            preprocessor.Settings = Settings;
            preprocessor.InputBitmap = inputBitmap;
            preprocessor.ResizeAndConvertToGrayscale();

            // Correct
            OmrImageCorrection correction = new OmrImageCorrection();
            correction.Settings = Settings;
            correction.InputBitmap = preprocessor.OutputBitmap;
            correction.CorrectDistortion();

            // Write out the image
            correction.OutputBitmap.Save(@"C:\distortionoutput.jpg", ImageFormat.Jpeg);
            correction.OutputBitmap.Dispose();
            preprocessor.OutputBitmap.Dispose();
            preprocessor.InputBitmap.Dispose();
            inputBitmap.Dispose();
        }

        /// <summary>
        /// Processes the image.
        /// </summary>
        /// <param name="input">The input.</param>
        protected void ProcessImage(object input)
        {
            // ProcessImage turns its failures into Unreadable documents, so the counter below is
            // still lowered; an exception from an event handler would skip it and leave
            // ScanningCompleted waiting forever.
            OmrAnalysisDocument analysisDocument = _omrImageProcessor.ProcessImage(input as Bitmap);

            // Raise event with processed document
            if (OmrDocumentProcessed != null)
            {
                OmrDocumentProcessedEventArgs eArgs = new OmrDocumentProcessedEventArgs();
                eArgs.State = analysisDocument.State;
                eArgs.OmrResult = analysisDocument;
                eArgs.OriginalBitmap = analysisDocument.InputBitmap;
                eArgs.ProcessedBitmap = analysisDocument.OutputBitmap;
                OmrDocumentProcessed(this, eArgs);
            }

            lock (this)
            {
                CurrentProcessing--;
            }
        }

        private OmrImageProcessor _omrImageProcessor;
    }
}
