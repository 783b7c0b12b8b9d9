/*
 * Turns a row of column averages into a string of '0' for dark and '1' for light, returning the
 * first 120 characters or null when fewer come out. Read sets one threshold halfway between the
 * darkest and lightest average. It then runs either a fixed run-length reader or a blob reader
 * that absorbs short runs and rounds run lengths to bit counts. Both readers ignore columns before
 * the first dark one and then jump past it. DataBlocks is cleared on every Read and filled only by
 * the blob reader, and ApplyScannerCurve can remap the averages through the profile's correction
 * curve beforehand.
 */
using System;
using System.Text;
using System.Collections.Generic;

namespace DormeVik.OMR.Barcode
{
    /// <summary>
    /// Summary description for BarcodeRawReader.
    /// </summary>
    internal class BarcodeRawReader
    {
        #region Thresholds

        /// <summary>
        /// Blob reader minimums: light runs under 3 columns and dark runs under 4 count as noise.
        /// </summary>
        public const int BitLengthThresholdWhite = 3;
        public const int BitLengthThresholdBlack = 4;
        /// <summary>
        /// In the run-length reader a run is cut every 6 columns, giving one character per 6; a
        /// 16-column run splits into 6, 6 and a remaining 4, so it gives three characters with a
        /// threshold of 3.
        /// </summary>
        public const int MaxBitLength = 6;

        #endregion
        public BarcodeRawReader()
        {
            DataBlocks = new List<DataBlock>();
            ThresholdCalculator = new ThresholdCalculator();
        }

        private ThresholdCalculator ThresholdCalculator { get; set; }

        internal char[] Read(byte[] verticalAverage, BarcodeReadingMethod method)
        {
            DataBlocks.Clear();

            byte min, max;

            #region Find the overall range

            FindRange(verticalAverage, out max, out min);

            #endregion

            // So now we take the average now from this range
            byte threshold = (byte)((min + max) / 2);

            // Averages from 40 to 220 give a threshold of 130; Default then needs runs longer than
            // 3 columns and BitThreshold2 runs longer than 2.
            switch (method)
            {
                case BarcodeReadingMethod.Blob:
                    return ReadAlternate(verticalAverage, threshold);
                case BarcodeReadingMethod.BitThreshold2:
                    return Read(verticalAverage, threshold, 2);
                case BarcodeReadingMethod.Default:
                default:
                    return Read(verticalAverage, threshold, 3);
                    
            }
        }

        private char[] Read(byte[] verticalAverage, byte threshold, int BitLengthThreshold)
        {

            StringBuilder sb = new StringBuilder();
            bool isStarted = false;
            int length = 0;
            char prevChar = 'x';
            #region Get the block bit sequence

            for (int i = 0; i < verticalAverage.Length; i++)
            {
                byte average = verticalAverage[i];
                // An average equal to the threshold reads as light.
                char value = (average < threshold ? '0' : '1');

                if (!isStarted)
                {
                    // Everything before the first dark column is skipped; with the jump and the
                    // loop's increment, reading resumes 14 columns after that column here and 16
                    // columns after it in the blob reader.
                    if (value == '0')
                    {
                        isStarted = true;
                        // The blocks can be up to 15 width...so jump forward a bit
                        i += 13;
                    }
                }
                else
                {
                    // Skip all the ones tht are less than a black bubble width
                    if (prevChar != value || length >= MaxBitLength)
                    {
                        // The comparison is strict: with a threshold of 3, a 13-column dark run
                        // emits 2 characters and its last column is dropped.
                        if (length > BitLengthThreshold)
                        {
                            sb.Append(prevChar);
                        }
                        length = 0;
                    }
                    length++;
                }

                prevChar = value;
            }

            #endregion

            string s = sb.ToString();
            return s.Length >= 120 ? s.Substring(0, 120).ToCharArray() : null ;
        }

        private char[] ReadAlternate(byte[] verticalAverage, byte threshold)
        {
            StringBuilder sb = new StringBuilder();
            bool isStarted = false;
            int length = 0;
            char prevChar = 'x';
            #region Get the block bit sequence

            for (int i = 0; i < verticalAverage.Length; i++)
            {
                byte average = verticalAverage[i];
                char value = (average < threshold ? '0' : '1');

                if (!isStarted)
                {
                    if (value == '0')
                    {
                        isStarted = true;
                        // The blocks can be up to 15 width...so jump forward a bit
                        i += 15;
                    }
                }
                else
                {
                    // Skip all the ones tht are less than a black bubble width
                    if (prevChar != value)
                    {
                        DataBlock block = new DataBlock(prevChar, length);
                        block.LastIndex = i;
                        
                        // A run below its minimum takes the opposite value so the merge below
                        // folds it into its neighbours: dark 10, light 2, dark 9 becomes one dark
                        // run of 21.
                        int minSize = prevChar == '0' ? BitLengthThresholdBlack : BitLengthThresholdWhite;

                        if (length < minSize)
                        {
                            if (prevChar == '0')
                                block.Value = '1';
                            else
                                block.Value = '0';
                        }
                        DataBlocks.Add(block);
                        length = 0;
                    }
                    length++;
                }

                prevChar = value;
            }
            DataBlocks.Add(new DataBlock(prevChar, length));
            #endregion

            #region Simplify the data blocks and clean the data

            List<DataBlock> simplifiedDataBlocks = new List<DataBlock>();
            length = 0;
            // DataBlocks always holds at least the block added just above, so index 0 exists.
            prevChar = DataBlocks[0].Value;
            foreach (DataBlock block in DataBlocks)
            {
                char value = block.Value;
                if (prevChar != value)
                {
                    DataBlock simplifiedBlock = new DataBlock(prevChar, length);
                    simplifiedDataBlocks.Add(simplifiedBlock);
                    length = 0;
                }
                length += (int)block.Length;

                prevChar = value;
            }
            simplifiedDataBlocks.Add(new DataBlock(prevChar, length));

            #region Now round the block lengths the the closest multiple of 1.5

            foreach (DataBlock block in simplifiedDataBlocks)
            {
                #region Padding
                // Dark runs lose 1.5 columns and light runs gain 1.5 before the division by 6.
                if (block.Value == '0')
                    block.Length = block.Length - 1.5;
                else
                    block.Length = block.Length + 1.5;

                #endregion
                // Examples: a 13-column dark run gives 11.5 / 6 + 0.01, about 1.93, so 2
                // characters; a 4-column dark run gives about 0.43, which rounds to 0 and is
                // raised to 1, so every run adds at least one character.
                int count = (int)Math.Round((block.Length / 6) + 0.01, MidpointRounding.AwayFromZero);
                if (count == 0)
                    count = 1;
                for (int i = 0; i < count; i++)
                {
                    sb.Append(block.Value);   
                }
                
            }
            #endregion

            #endregion

            string s = sb.ToString();
            return s.Length >= 120 ? s.Substring(0, 120).ToCharArray() : null;        
        }

        private void FindRange(byte[] verticalAverage, out byte max, out byte min)
        {
            max = 0;
            min = 255;
            for (int i = 0; i < verticalAverage.Length; i++)
            {
                byte value = verticalAverage[i];
                if (value > max)
                    max = value;
                if (value < min)
                    min = value;
            }
        }

        /// <summary>
        /// Remaps each average in place through the general table of a new CorrectionCurve, so
        /// without a selected profile the values stay unchanged.
        /// </summary>
        internal void ApplyScannerCurve(byte[] rawData)
        {
            Analysis.CorrectionCurve correctionCurve = new Analysis.CorrectionCurve();
            for (int i = 0; i < rawData.Length; i++)
            {
                int origVal = rawData[i];
                rawData[i] = correctionCurve.CurveAdjustment[origVal];
            }
        }

        public List<DataBlock> DataBlocks;
        internal class DataBlock
        {
            internal DataBlock(char value, int length)
            {
                Value = value;
                Length = length;
            }
            internal char Value { get; set; }            
            /// <summary>
            /// A double so the 1.5-column padding can be applied.
            /// </summary>
            internal double Length { get; set; }
            internal int LastIndex { get; set; }
        }
    }
}
