/*
 * Computes a 15-bit parity word P by XOR-ing six 15-bit chunks read from the first 90 '0'/'1'
 * characters of the input, and returns it as a 15-character zero-padded binary string.
 */
using System;

namespace DormeVik.OMR.Barcode
{
    /// <summary>
    /// Summary description for BarcodeParity.
    /// </summary>
    public class BarcodeParity
    {
        private ushort[] m_binarydata;

        public BarcodeParity()
        {
        }

        protected ushort[] BinaryData
        {
            get { return m_binarydata; }
            set { m_binarydata = value; }
        }

        protected ushort CalculateP()
        {
            ushort result = 0;
            foreach (ushort u in BinaryData)
            {
                result ^= u;
            }
            return result;
        }

        public ushort CalculateQ()
        {
            return 0;
        }

        internal char[] CalculateP(char[] input)
        {
            string barcode = new string(input);
            BinaryData = new ushort[6];
            for (int index = 0; index < 6; index++)
            {
                // Chunk i covers characters 15i to 15i+14, so chunk 2 is characters 30..44; a
                // character other than 0 or 1 makes the conversion throw.
                string chunk = barcode.Substring(index * 15, 15);
                BinaryData[index] = Convert.ToUInt16(chunk, 2);
            }
            ushort result = CalculateP();
            return Convert.ToString(result, 2).PadLeft(15, '0').ToCharArray();
        }

        internal char[] CalculateQ(char[] p){return "".PadLeft(15,'0').ToCharArray();}
    }
}
