using System;

namespace DormeVik.OMR.Barcode
{
    /// <summary>
    /// Summary description for BarcodeChecksum.
    /// </summary>
    internal class BarcodeChecksum
    {
        /// <summary>
        /// Width of the CRC remainder; each reduction step reads a window one bit wider (11 bits)
        /// than this.
        /// </summary>
        protected const int ChecksumLength = 10;
        protected const uint Polynomial = 0x0633;
        private static string[] m_checksumtable;
        
        internal BarcodeChecksum()
        {
        }

        /// <summary>
        /// Long division of the bit string by the polynomial: every '1' outside the last 10
        /// positions is cleared by XOR, leaving the remainder in those 10 positions. Input must
        /// hold only '0'/'1' and at least 11 characters, or Substring throws.
        /// </summary>
        internal char[] CalculateCRC10(char[] randomizedData)
        {
            string BarcodeString = new string(randomizedData);
            int bitIndex = 0;

            // Loop through the BarcodePack and flip all ones to zero
            while (bitIndex < (randomizedData.Length - ChecksumLength))
            {
                //If the bit is a zero, skip it...
                if (BarcodeString[bitIndex] == '0')
                {
                    bitIndex++;
                    continue;
                }
                // An 11 bit window for the polynomial encodeing
                string BinaryWindow = BarcodeString.Substring(bitIndex, ChecksumLength + 1);
                // The 11-bit window as an index, 0 to 0x7FF, matching the table size.
                int TableIndex = Convert.ToInt32(BinaryWindow, 2);

                //Table lookup the equivalent polynomial encode value
                string Value = ChecksumTable[TableIndex];
                //Replace the current data with the table's looked up value
                string BarcodeBegin = BarcodeString.Substring(0, bitIndex);
                string BarcodeEnd = BarcodeString.Substring(bitIndex + ChecksumLength + 1, BarcodeString.Length - (bitIndex + ChecksumLength + 1));
                // The string length never changes, because each table entry is exactly 11
                // characters wide.
                BarcodeString = BarcodeBegin + Value + BarcodeEnd;
                bitIndex++;
            }

            string result = BarcodeString.Substring(BarcodeString.Length - ChecksumLength, ChecksumLength);
            return result.ToCharArray();
        }
        

        private static string[] ChecksumTable
        {
            get
            {
                if (m_checksumtable == null)
                    CalculateChecksumTable();
                return m_checksumtable;
            }
        }

        /// <summary>
        /// Entry n is n XOR the polynomial, padded to 11 binary digits; since the window's leading
        /// bit is set when looked up, that XOR clears it.
        /// </summary>
        private static void CalculateChecksumTable()
        {
            // 0x800 = 2048 entries, one for each 11-bit window value.
            string[] table = new string[0x800];
            for (uint index = 0; index < table.Length; index++)
            {
                uint xorvalue = index ^ Polynomial;
                table[index] = Convert.ToString(xorvalue, 2).PadLeft(11, '0');
            }
            m_checksumtable = table;
        }
    }

    
}
