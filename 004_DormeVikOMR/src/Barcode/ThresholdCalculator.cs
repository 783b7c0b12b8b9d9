namespace DormeVik.OMR.Barcode
{
    /// <summary>
    /// Summary description for ThresholdCalculator.
    /// </summary>
    internal class ThresholdCalculator
    {
        // Threshold Constants
        private const int MinimumDifference = 10;

        private const int ReadBefore = 3;
        private const int ReadAfter = 3;

        /// <summary>
        /// Local threshold from a window of 7 samples around the index, moved inward at either
        /// edge. The array needs at least 7 entries.
        /// </summary>
        internal byte CalculateThreshold(int index, byte[] array)
        {
            int startIndex, endIndex;
            GetIndexes(index, array.Length, out startIndex, out endIndex);
            byte max = 0;
            byte min = 255;
            for (int i = startIndex; i <= endIndex; i++)
            {
                byte barcodeLight = array[i];
                if (barcodeLight > max)
                    max = barcodeLight;
                if (barcodeLight < min)
                    min = barcodeLight;
            }

            #region Try to apply some intelligence to the calculated average

            int diff = max - min;
            // A flat window, spread under 10, is treated as one block. For example, min 40 and max
            // 45 give 50, so every sample reads as dark; near white the threshold stops at 255.
            if (diff < MinimumDifference) // Then we are basically within a single block - the average will be okay
                return (byte)System.Math.Min(min + MinimumDifference, 255); // So for example, if there is no difference in either, artificially make both black.
            else
                return (byte)((max + min) / 2);

            #endregion
        }

        private void GetIndexes(int i, int length, out int startIndex, out int endIndex)
        {
            startIndex = i - ReadBefore;
            endIndex = i + ReadAfter;

            // At the left edge the window is 0 to 6.
            if (startIndex < 0)
            {
                startIndex = 0;
                endIndex = ReadBefore + ReadAfter;
            }
            else if (endIndex >= length)
            {
                // At the right edge the window is the last 7 samples.
                endIndex = length - 1;
                startIndex = endIndex - ReadBefore - ReadAfter;
            }
        }
    }
}
