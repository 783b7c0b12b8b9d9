/*
 * Reads the answer marks on a page image that has already been straightened. For each template
 * element on the requested page, every Bubble child has its position turned into pixels. That
 * position is then nudged by searching inward from all four sides for the first dark pixel. The
 * curve-adjusted gray levels under the bubble mask are averaged into a gray value and a threshold
 * value, and each FreeResponse child is cut out as its own image. ReadBarcode and Analyze both
 * work on bitmap data through Lock and Unlock, so Settings and InputBitmap must be set first.
 * Analyze also needs OmrTemplate and PageNumber.
 */
namespace DormeVik.OMR.Analysis
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Xml;

    using DormeVik.OMR.Imaging;

    /// <summary>
    /// 
    /// </summary>
    public class OmrImageAnalyzer : ImageProcessorBase
    {
        /// <summary>
        /// Columns skipped at each end of a row in the top and bottom edge searches; at zero the
        /// whole bubble width is scanned.
        /// </summary>
        private const byte RegionCorrectionSearchOffset = 0;

        /// <summary>
        /// Mask bytes above 127 count as inside the bubble; only those pixels enter the sums in
        /// ProcessBubbleLocation.
        /// </summary>
        private const int MaskThreshold = 127;

        private const int DefaultBlackWeakThreshold = 192;

        private const int DefaultBlackStrongThreshold = 64;

        /// <summary>
        /// A curve-adjusted pixel at or above 224 counts as light and adds 255 to the threshold
        /// sum; a darker pixel adds nothing.
        /// </summary>
        private const int DefaultBlackProcessThreshold = 224;

        /// <summary>
        /// An edge search stops at the first curve-adjusted pixel below 192 and returns how far in
        /// it was.
        /// </summary>
        private const int DefaultBlackRegionCorrectionThreshold = 192;

        private int BlackWeakThreshold = DefaultBlackWeakThreshold;

        private int BlackStrongThreshold = DefaultBlackStrongThreshold;

        private int BlackProcessThreshold = DefaultBlackProcessThreshold;

        private int BlackRegionCorrectionThreshold = DefaultBlackRegionCorrectionThreshold;

        /// <summary>
        /// When set, each masked pixel is overwritten with 127 after it has been read. This changes
        /// the input image for any later read, including free-response clips taken afterwards in
        /// the same element.
        /// </summary>
        public static bool DebugFillCorrectedBubble = false;

        /// <summary>
        /// When set, each light pixel an edge search passes over is painted 128 in the input image.
        /// </summary>
        public static bool DebugFillBubbleSearch = false;

        public const int DebugFillCorrectedBubbleValue = 127;

        public const int DebugFillBubbleSearchValue = 128;

        /// <summary>
        /// Rows of the band along the bubble's bottom whose average is below 208 are counted and
        /// skipped before the bottom edge search.
        /// </summary>
        private const int BottomLineDetectionThreshold = 208;

        /// <summary>
        /// Initializes a new instance of the <see cref="OmrImageAnalyzer"/> class.
        /// </summary>
        public OmrImageAnalyzer()
        {
            // Analyze hands Settings to this mask before any bubble is measured.
            BubbleMask = new BubbleMask();
            Curve = new CorrectionCurve();
        }

        /// <summary>
        /// Gets or sets the state.
        /// </summary>
        /// <value>The state.</value>
        internal OmrDocumentState State { get; set; }

        /// <summary>
        /// Gets or sets the OMR result.
        /// </summary>
        /// <value>The OMR result.</value>
        internal OmrAnalysisDocument OmrResult { get; set; }

        /// <summary>
        /// Gets or sets the OMR template.
        /// </summary>
        /// <value>The OMR template.</value>
        internal OmrTemplate OmrTemplate { get; set; }

        /// <summary>
        /// Gets or sets the page number.
        /// </summary>
        /// <value>The page number.</value>
        internal int PageNumber { get; set; }

        /// <summary>
        /// Gets or sets the settings.
        /// </summary>
        /// <value>The settings.</value>
        internal Settings Settings { get; set; }

        /// <summary>
        /// Gets or sets the bubble mask.
        /// </summary>
        /// <value>The bubble mask.</value>
        internal BubbleMask BubbleMask { get; set; }

        /// <summary>
        /// Supplies two lookup tables indexed by raw pixel byte: BubbleCorrectionCurveAdjustment
        /// for the edge searches and CurveAdjustment for the bubble sums.
        /// </summary>
        internal CorrectionCurve Curve { get; set; }

        /// <summary>
        /// Reads the barcode.
        /// </summary>
        /// <returns></returns>
        internal Bitmap ReadBarcode()
        {
            // The box is in document units; multiplying by ScanningResolution gives pixels. The +3
            // and -6 trim three rows at the top and bottom, so a height of 0.5 at 200 gives 100 -
            // 6 = 94 rows, starting 3 rows below the box top.
            int x = (int)(Settings.BarcodeBox.X * Settings.ScanningResolution);
            int y = (int)(Settings.BarcodeBox.Y * Settings.ScanningResolution) + 3;
            int width = (int)(Settings.BarcodeBox.Width * Settings.ScanningResolution);
            int height = (int)(Settings.BarcodeBox.Height * Settings.ScanningResolution) - 6;

            // One byte per pixel, which matches the addressing below: columns are added to the row
            // offset with no per-pixel multiplier on either side.
            WorkingOutputBitmap = new Bitmap(width, height, PixelFormat.Format8bppIndexed);

            Lock();

            unsafe
            {
                byte* inputPixels = (byte*)InputBitmapData.Scan0;
                byte* outputPixels = (byte*)OutputBitmapData.Scan0;

                // Each row is addressed through its own bitmap's Stride, because a row in memory
                // can be longer than the image width.
                for (int row = 0; row < height; row++)
                {
                    for (int col = 0; col < width; col++)
                    {
                        // Address in OutputBitmap
                        int outputLoc = (row * OutputBitmapData.Stride) + col;

                        // Address in InputBitmap
                        int inputLoc = ((row + y) * InputBitmapData.Stride) + (col + x);

                        outputPixels[outputLoc] = inputPixels[inputLoc];
                    }
                }
            }

            Unlock();

            // Convert image to grayscale for barcode
            SetGrayscalePallete(OutputBitmap);

            return OutputBitmap;
        }

        /// <summary>
        /// Analyzes this instance.
        /// </summary>
        internal void Analyze()
        {
            // The mask needs Settings before AnalyzeBubble reads it. Lock comes before the loop
            // because every bubble reads pixels through InputBitmapData.
            BubbleMask.Settings = Settings;
            Lock();

            // Create XmlOmrAnalysis post-processing items
            OmrResult = new OmrAnalysisDocument();

            // Do analysis work here...
            OmrElements elements = this.OmrTemplate.Elements.GetElementsForPage(this.PageNumber);

            // Each Element
            foreach (OmrElement omrElement in elements)
            {
                AnalyzeOmrElement(omrElement);
            }

            // Reached only when every element finished without throwing; OmrResult is replaced on
            // each call.
            State = OmrDocumentState.Processed;

            Unlock();
        }


        /// <summary>
        /// Analyzes the OMR element.
        /// </summary>
        /// <param name="omrElement">The OMR element.</param>
        private void AnalyzeOmrElement(OmrElement omrElement)
        {
            // Create XmlOmrAnalysis post-processing items
            OmrAnalysisElement analysisElement = new OmrAnalysisElement { Id = omrElement.XmlElement.GetAttribute("Id") };

            // All Bubble children are measured before any FreeResponse child, so within an element
            // the bubble results always come first in Results. This holds whatever the children's
            // order in the XML.
            XmlNodeList bubbleNodeList = omrElement.XmlElement.SelectNodes("./Bubble");
            foreach (XmlNode bubbleNode in bubbleNodeList)
            {
                analysisElement.Results.Add(AnalyzeBubble(omrElement, bubbleNode));
            }

            XmlNodeList freeResponseNodeList = omrElement.XmlElement.SelectNodes("./FreeResponse");
            foreach (XmlNode freeResponseNode in freeResponseNodeList)
            {
                analysisElement.Results.Add(AnalyzeFreeResponse(omrElement, freeResponseNode));
            }

            OmrResult.Elements.Add(analysisElement);
        }

        /// <summary>
        /// Analyzes the bubble.
        /// </summary>
        /// <param name="omrElement">The OMR element.</param>
        /// <param name="bubbleNode">The bubble node.</param>
        /// <returns></returns>
        private BubbleResult AnalyzeBubble(OmrElement omrElement, XmlNode bubbleNode)
        {
            // Pixel positions come from adding the node's X and Y to the element's offset, then
            // scaling. For example, element X 1.0 and bubble X 0.25 at resolution 200 give 250.
            // The cast truncates toward zero.
            BubbleResult result = new BubbleResult();

            // Set up correct bubble X,Y with page offset
            double docX = omrElement.X + double.Parse(bubbleNode.Attributes["X"].Value);
            double docY = omrElement.Y + double.Parse(bubbleNode.Attributes["Y"].Value);

            // Convert to pixel point
            result.X = (int)(docX * Settings.ScanningResolution);
            result.Y = (int)(docY * Settings.ScanningResolution);

            // Value and GroupName are optional; when the attribute is absent the result keeps
            // whatever BubbleResult starts with.
            if (bubbleNode.Attributes["Value"] != null)
            {
                result.Value = bubbleNode.Attributes["Value"].Value;
            }

            if (bubbleNode.Attributes["GroupName"] != null)
            {
                result.GroupName = bubbleNode.Attributes["GroupName"].Value;
            }

            // Correct Bubble (Straighten)
            CorrectBubbleLocation(result);

            // see algorithm spec doc section "sum the mask"
            ProcessBubbleLocation(result);

            // The returned X and Y are the corrected ones, so the mask sums were taken at the
            // shifted position.
            return result;
        }

        /// <summary>
        /// Analyzes the free response.
        /// </summary>
        /// <param name="omrElement">The OMR element.</param>
        /// <param name="freeResponseNode">The free response node.</param>
        /// <returns></returns>
        private FreeResponseResult AnalyzeFreeResponse(OmrElement omrElement, XmlNode freeResponseNode)
        {
            // Only X and Y get the element offset; Width and Height are sizes and are scaled as
            // they stand.
            FreeResponseResult result = new FreeResponseResult();

            // Set up correct bubble X,Y with page offset
            double docX = omrElement.X + double.Parse(freeResponseNode.Attributes["X"].Value);
            double docY = omrElement.Y + double.Parse(freeResponseNode.Attributes["Y"].Value);
            double docWidth = double.Parse(freeResponseNode.Attributes["Width"].Value);
            double docHeight = double.Parse(freeResponseNode.Attributes["Height"].Value);

            int x = (int)(docX * Settings.ScanningResolution);
            int y = (int)(docY * Settings.ScanningResolution);
            int width = (int)(docWidth * Settings.ScanningResolution);
            int height = (int)(docHeight * Settings.ScanningResolution);
            Rectangle targetRect = new Rectangle(x, y, width, height);

            // The scaled rectangle must lie inside the working input bitmap, or Clone throws and
            // the whole Analyze call fails.
            result.Image = WorkingInputBitmap.Clone(targetRect, PixelFormat.Format8bppIndexed);

            return result;
        }

        /// <summary>
        /// Corrects the bubble location.
        /// </summary>
        /// <param name="r">The result.</param>
        private void CorrectBubbleLocation(BubbleResult r)
        {
            // Each offset counts the light rows or columns between that side of the bubble box and
            // the first dark pixel. The box then moves toward the side with the larger gap: top 3
            // and bottom 1 move Y down 2. When both searches return -1 the shift cancels.
            r.TopOffset = FindRegionEdge(Side.Top, r);
            r.BottomOffset = FindRegionEdge(Side.Bottom, r);
            r.Y = r.Y + r.TopOffset - r.BottomOffset;

            // The horizontal searches run after Y has been corrected, so they scan the vertically
            // adjusted box.
            r.LeftOffset = FindRegionEdge(Side.Left, r);
            r.RightOffset = FindRegionEdge(Side.Right, r);
            r.X = r.X + r.LeftOffset - r.RightOffset;
        }

        /// <summary>
        /// Finds the region edge.
        /// </summary>
        /// <param name="Side">The side.</param>
        /// <param name="r">The result.</param>
        /// <returns></returns>
        private unsafe int FindRegionEdge(Side Side, BubbleResult r)
        {
            // The diameter is cast to byte and the loop counters are bytes, so the search only
            // works for diameters up to 255.
            byte BubbleWidth = (byte)Settings.ScanningBubbleDiameter;
            byte BubbleHeight = (byte)Settings.ScanningBubbleDiameter;
            byte Pixel;

            byte* InputPixels = (byte*)InputBitmapData.Scan0;
            int InputStride = InputBitmapData.Stride;

            // Inside the circle boundaries...
            switch (Side)
            {
                // Scans row by row from the top, each row left to right, and returns the index of
                // the first row holding a dark pixel.
                case Side.Top:
                    for (byte Y = 0; Y < BubbleHeight; Y++)
                    {
                        for (byte X = RegionCorrectionSearchOffset; X < (BubbleWidth - RegionCorrectionSearchOffset); X++)
                        {
                            Pixel = InputPixels[(r.X + X) + ((r.Y + Y) * InputStride)];

                            // adjust for curve
                            Pixel = Curve.BubbleCorrectionCurveAdjustment[Pixel];

                            if (Pixel < BlackRegionCorrectionThreshold)
                            {
                                return Y;
                            }
                            else if (DebugFillBubbleSearch)
                            {
                                InputPixels[(r.X + X) + ((r.Y + Y) * InputStride)] = DebugFillBubbleSearchValue;
                            }
                        }
                    }
                    break;

                // First measures a band of four rows upward from the bubble's bottom row. Each row
                // is averaged over the diameter plus 16 columns, centred, so 8 extra columns sit
                // on each side. Rows darker than 208 count toward edgeOffset. The edge search then
                // starts above those rows, so a line under the bubble is not taken for its edge.
                case Side.Bottom:
                    {
                        // Bottom line offset detection

                        // Read pixels from bottom border of bubble
                        // and store average values in array
                        byte[] pixelValues = { 255, 255, 255, 255 };
                        int numRows = pixelValues.Length;
                        int lineOffset = 16;
                        int halfLineOffset = lineOffset / 2;

                        // Check rows from bottom
                        byte offRow = 0;
                        while (offRow < numRows)
                        {
                            int total = 0;

                            // Across bubble
                            for (byte offColumn = 0; offColumn < (BubbleWidth + lineOffset); offColumn++)
                            {
                                Pixel =
                                    InputPixels[
                                        ((r.X + offColumn) - halfLineOffset) + (((r.Y + (BubbleHeight - 1)) - offRow) * InputStride)];

                                // adjust for curve
                                Pixel = Curve.BubbleCorrectionCurveAdjustment[Pixel];

                                // Accumulate total
                                total += Pixel;
                            }

                            // average
                            int average = total / (BubbleWidth + lineOffset);
                            // The average of values up to 255 fits a byte.
                            pixelValues[offRow] = (byte)average;

                            offRow++;
                        }

                        // Check values for range to determine bottom line
                        byte edgeOffset = 0;
                        // Every row below 208 adds one, whether or not the dark rows are adjacent.
                        // Averages 150, 170, 230, 240 give edgeOffset 2, so the search starts at
                        // the third row up.
                        bool inGroup = false;
                        byte offRow2 = 0;
                        while (offRow2 < numRows)
                        {
                            bool inRange = pixelValues[offRow2] < BottomLineDetectionThreshold;

                            if ((!inGroup) && inRange)
                            {
                                inGroup = true;
                                edgeOffset++;
                            }
                            else if (inGroup && inRange)
                            {
                                edgeOffset++;
                            }
                            offRow2++;
                        }

                        // The edge search returns off counted from the bubble's bottom row,
                        // including the skipped rows.
                        r.BottomLineOffset = edgeOffset;

                        for (byte off = edgeOffset; off < (BubbleHeight); off++)
                        {
                            for (byte offColumn = RegionCorrectionSearchOffset; offColumn < (BubbleWidth - RegionCorrectionSearchOffset); offColumn++)
                            {
                                Pixel = InputPixels[(r.X + offColumn) + (((r.Y + (BubbleHeight - 1)) - off) * InputStride)];

                                // adjust for curve
                                Pixel = Curve.BubbleCorrectionCurveAdjustment[Pixel];

                                if (Pixel < BlackRegionCorrectionThreshold)
                                {
                                    return off;
                                }
                                else if (DebugFillBubbleSearch)
                                {
                                    InputPixels[(r.X + offColumn) + (((r.Y + (BubbleHeight - 1)) - off) * InputStride)] = DebugFillBubbleSearchValue;
                                }
                            }
                        }
                        break;
                    }

                // Scans column by column from the left, each column top to bottom, and returns the
                // index of the first column holding a dark pixel.
                case Side.Left:
                    for (byte X = 0; X < BubbleWidth; X++)
                    {
                        for (byte Y = 0; Y < BubbleHeight; Y++)
                        {
                            Pixel = InputPixels[(r.X + X) + ((r.Y + Y) * InputStride)];

                            // adjust for curve
                            Pixel = Curve.BubbleCorrectionCurveAdjustment[Pixel];

                            if (Pixel < BlackRegionCorrectionThreshold)
                            {
                                return X;
                            }
                            else if (DebugFillBubbleSearch)
                            {
                                InputPixels[(r.X + X) + ((r.Y + Y) * InputStride)] = DebugFillBubbleSearchValue;
                            }
                        }
                    }
                    break;

                // Mirrors the left search, starting at column BubbleWidth - 1 and moving left; X
                // is the distance in from the right side.
                case Side.Right:
                    for (byte X = 0; X < BubbleWidth; X++)
                    {
                        for (byte Y = 0; Y < BubbleHeight; Y++)
                        {
                            Pixel = InputPixels[((r.X + (BubbleWidth - 1)) - X) + ((r.Y + Y) * InputStride)];

                            // adjust for curve
                            Pixel = Curve.BubbleCorrectionCurveAdjustment[Pixel];

                            if (Pixel < BlackRegionCorrectionThreshold)
                            {
                                return X;
                            }
                            else if (DebugFillBubbleSearch)
                            {
                                InputPixels[((r.X + (BubbleWidth - 1)) - X) + ((r.Y + Y) * InputStride)] = DebugFillBubbleSearchValue;
                            }
                        }
                    }
                    break;
            }

            // Returned when no searched pixel is below the threshold.
            return -1;
        }

        /// <summary>
        /// Processes the bubble location.
        /// </summary>
        /// <param name="r">The result.</param>
        private unsafe void ProcessBubbleLocation(BubbleResult r)
        {
            // Flag collects 255 for each light masked pixel, so Flag / MaskedPixels is 255 times
            // the light fraction. For example, 30 light pixels out of 100 give 7650 / 100 = 76.
            int Flag = 0;
            int GrayscaleSum = 0;
            int MaskedPixels = 0;
            int MaskWidth = Settings.ScanningBubbleDiameter;
            int MaskHeight = Settings.ScanningBubbleDiameter;
            byte InputPixel, MaskPixel;

            byte* InputPixels = (byte*)InputBitmapData.Scan0;
            int InputStride = InputBitmapData.Stride;

            // The mask is a diameter-by-diameter square stored row by row, indexed as X + Y ×
            // diameter.
            byte[] mask = BubbleMask.Mask;
            List<byte> CurveAdjustment = Curve.CurveAdjustment;

            for (int X = 0; X < MaskWidth; X++)
            {
                for (int Y = 0; Y < MaskHeight; Y++)
                {
                    MaskPixel = mask[X + (Y * Settings.ScanningBubbleDiameter)];

                    if (MaskPixel > MaskThreshold)
                    {
                        // Get the input pixels for the specified location
                        InputPixel = InputPixels[(r.X + X) + ((r.Y + Y) * InputStride)];

                        // adjust for curve
                        InputPixel = CurveAdjustment[InputPixel];

                        if (InputPixel < BlackProcessThreshold)
                        {
                            Flag += 0;
                        }
                        else
                        {
                            Flag += 255;
                        }

                        GrayscaleSum += InputPixel;

                        MaskedPixels++;

                        if (DebugFillCorrectedBubble)
                        {
                            InputPixels[(r.X + X) + ((r.Y + Y) * InputStride)] = DebugFillCorrectedBubbleValue;
                        }
                    }
                }
            }
            try
            {
                // MaskedPixels counts the pixels inside the mask. If the mask has none, dividing by
                // zero is caught and rethrown as the general exception below.
                r.GrayscaleValue = (byte)(GrayscaleSum / MaskedPixels);

                //(0 == blackest && 255 == grayest)
                r.ThresholdValue = (byte)(Flag / MaskedPixels);
            }
            catch 
            {
                throw new Exception("Error calculating gray value and threshold value");
            }

        }
    }
}
