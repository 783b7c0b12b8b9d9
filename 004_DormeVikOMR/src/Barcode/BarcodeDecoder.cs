/*
 * Checks a bit string whose first 80 characters are data and whose next 10 are a checksum, and
 * returns the 80 data characters when BarcodeChecksum recomputes the same checksum. On a mismatch
 * it tries recovery in a fixed order: one chunk with P, then one chunk with Q, then each pair of
 * chunks with both. It returns the data part of the first non-null attempt, or null when none
 * succeeds.
 */
namespace DormeVik.OMR.Barcode
{
    /// <summary>
    /// Summary description for BarcodeDecoder.
    /// </summary>
    internal class BarcodeDecoder
    {
        internal char[] Decode(char[] rawData)
        {
            if (IsValid(rawData))
                return ReturnData(rawData);

            char[] result;

            result = DecodeWithP(rawData);
            if (result != null)
                return ReturnData(result);

            result = DecodeWithQ(rawData);
            if (result != null)
                return ReturnData(result);            
            
            result = DecodeWithPQ(rawData);
            if (result != null)
                return ReturnData(result);

            return null;
        }
        
        protected char[] ReturnData(char[] rawData)
        {
            // The input must hold at least 80 characters or Substring throws.
            return new string(rawData).Substring(0, 80).ToCharArray();
        }                 

        protected bool IsValid(char[] rawData)
        {
            // Needs at least 90 characters: data at 0..79 and checksum at 80..89.
            string barcode = new string(rawData);
            string data = barcode.Substring(0, 80);
            string checksum = barcode.Substring(80, 10);
            BarcodeChecksum barcodeChecksum = new BarcodeChecksum();
            char[] calculatedCrc = barcodeChecksum.CalculateCRC10(data.ToCharArray());
            string calculatedChecksum = new string(calculatedCrc);
            return (checksum == calculatedChecksum);
        }

        protected char[] DecodeWithP(char[] rawData)
        {
            // Chunks 0 to 5 are tried in order and the first non-null result wins.
            for (int chunkIndex = 0; chunkIndex < 6; chunkIndex++)
            {
                char[] result = DecodeWithP(rawData, chunkIndex);
                if (result != null)
                    return result;
            }
            return null;
        }

        protected char[] DecodeWithQ(char[] rawData)
        {
            for (int chunkIndex = 0; chunkIndex < 6; chunkIndex++)
            {
                char[] result = DecodeWithQ(rawData, chunkIndex);
                if (result != null)
                    return result;
            }
            return null;
        }

        protected char[] DecodeWithPQ(char[] rawData)
        {
            // Tries each unordered pair once with the lower index first, (0,1) through (4,5),
            // fifteen pairs in all.
            for (int chunkIndex1 = 0; chunkIndex1 < 5; chunkIndex1++)
            {
                for (int chunkIndex2 = chunkIndex1 + 1; chunkIndex2 < 6; chunkIndex2++)
                {
                    char[] result = DecodeWithPQ(rawData, chunkIndex1, chunkIndex2);
                    if (result != null)
                        return result;
                }
            }            
            return null;
        }

        protected char[] DecodeWithP(char[] rawData, int chunkIndex)
        {
            return null;
        }

        protected char[] DecodeWithQ(char[] rawData, int chunkIndex)
        {
            return null;
        }

        protected char[] DecodeWithPQ(char[] rawData, int chunkIndex1, int chunkIndex2)
        {
            return null;
        }
    }

    
}
