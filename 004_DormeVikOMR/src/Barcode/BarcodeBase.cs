using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;

namespace DormeVik.OMR.Barcode
{
    /// <summary>
    /// Holds an 80-bit barcode as '0' and '1' characters, with named fields mapped to bit
    /// positions.
    /// </summary>
    public class BarcodeBase
    {
        BarcodeFields m_fields;

        public BarcodeFields Fields 
        {
            get
            {
                if (m_fields == null)
                    m_fields = new BarcodeFields();

                return m_fields;
            } 
            set
            {
                m_fields = value;
            }
        }

        /// <summary>
        /// RandomVectorReverse must stay the inverse permutation of this table, so the two must
        /// always change together.
        /// </summary>
        internal static int[] RandomVector =
            new int[] {
                27, 28, 55, 3,  40, 47, 8,  77, 29, 44,
                68, 37, 46, 11, 34, 31, 57, 49, 2,  54,
                59, 74, 1,  33, 70, 65, 23, 32, 76, 20,
                10, 36, 52, 30, 21, 39, 58, 53, 35, 22,
                64, 69, 71, 50, 79, 7,  61, 42, 15, 0,
                78, 18, 13, 43, 73, 25, 17, 14, 9,  60,
                16, 56, 4,  5,  41, 45, 67, 19, 66, 75,
                62, 6,  24, 51, 72, 63, 12, 38, 26, 48 };

        internal static int[] RandomVectorReverse =
            new int[] {
                49, 22, 18, 3,  62, 63, 71, 45, 6,  58,
                30, 13, 76, 52, 57, 48, 60, 56, 51, 67,
                29, 34, 39, 26, 72, 55, 78, 0,  1,  8,
                33, 15, 27, 23, 14, 38, 31, 11, 77, 35,
                4,  64, 47, 53, 9,  65, 12, 5,  79, 17,
                43, 73, 32, 37, 19, 2,  61, 16, 36, 20,
                59, 46, 70, 75, 40, 25, 68, 66, 10, 41,
                24, 42, 74, 54, 21, 69, 28, 7,  50, 44 };

        /// <summary>
        /// The raw data that makes up an OMR Barcode. Not hex digits.
        /// </summary>
        char[] m_data = "".PadRight(80, '0').ToCharArray();

        /// <summary>
        /// The raw data that makes up an OMR Barcode. Not hex digits.
        /// </summary>
        public char[] Data
        {
            get
            {
                return m_data;
            }
            set
            {
                m_data = value;
            }
        }

        /// <summary>
        /// Expects at least 20 hex digits: two 10-digit halves of 40 bits each.
        /// </summary>
        public void LoadDataHexString(string dataHexString)
        {
            long high = Convert.ToInt64(dataHexString.Substring(0, 10), 16);
            long low = Convert.ToInt64(dataHexString.Substring(10, 10), 16);

            string dataStr = Convert.ToString(high, 2).PadLeft(40, '0')
                           + Convert.ToString(low, 2).PadLeft(40, '0');

            Data = dataStr.ToCharArray();
        }

        /// <summary>
        /// Data must be 80 binary characters; each 40-bit half becomes 10 hex digits.
        /// </summary>
        public string ToHexString()
        {
            string dataStr = new string(Data);
            string high = dataStr.Substring(0, 40);
            string low = dataStr.Substring(40, 40);

            long hexHigh = Convert.ToInt64(high, 2);
            long hexLow = Convert.ToInt64(low, 2);

            return hexHigh.ToString("X").PadLeft(10, '0')
                 + hexLow.ToString("X").PadLeft(10, '0');
        }

        public void Read(Bitmap inputBitmap)
        {
            BarcodePreprocessor preprocessor = new BarcodePreprocessor();
            byte[] luminances = preprocessor.GetVerticalAverage(inputBitmap);
            
            BarcodeRawReader rawReader = new BarcodeRawReader();
            BarcodeDecoder decoder = new BarcodeDecoder();

            char[] rawData = null;
            char[] decodedData = null;

            // Data stays null until decoding finishes.
            Data = null;
            
            // Tries each reading method in declared order and stops at the first that decodes.
            foreach (BarcodeReadingMethod method in Enum.GetValues(typeof(BarcodeReadingMethod)))
            {
                rawData = rawReader.Read(luminances, method);

                if (rawData == null)
                    continue;

                decodedData = decoder.Decode(rawData);

                if (decodedData != null)
                    break;
            }

            BarcodeRandomizer rand = new BarcodeRandomizer();
            this.Data = rand.Unrandomize(decodedData);
        }

        /// <summary>
        /// Takes the range of bits to which the field with the specified name corresponds and returns the uint
        /// </summary>
        /// <param name="fieldName">The name of the field</param>
        /// <returns>A uint</returns>
        protected uint GetValue(string fieldName)
        {
            List<int> bitIndexes = this.Fields[fieldName].BitIndexes;
            // Reversed so the highest-index bit comes first in the binary string, then restored so
            // the shared list stays in order.
            bitIndexes.Reverse();

            System.Text.StringBuilder bitMask = new StringBuilder();

            foreach (int index in bitIndexes)
            {
                bitMask.Append(Data[index]);
            }

            bitIndexes.Reverse();

            return Convert.ToUInt32(bitMask.ToString(), 2);
        }

        /// <summary>
        /// Sets the int data into the BarcodeData bits
        /// </summary>
        /// <param name="value">The int value</param>
        protected void SetValue(string fieldName, long value)
        {
            BarcodeField field = Fields[fieldName];
            List<int> bitIndexes = field.BitIndexes;
            
            //We don't want to be writting values which are too big to fit into this field
            if (value >= Math.Pow(2, bitIndexes.Count))
                throw new Exception("Data cannot fit in this field");

            //Convert value to binary string, fix to correct dimension
            string bitMask = Convert.ToString(value, 2).PadLeft(field.BitIndexes.Count, '0');
            bitMask = bitMask.Substring(bitMask.Length - bitIndexes.Count, bitIndexes.Count);
         
            //Loop through the char array and set each bit
            for (int i = 0; i < bitIndexes.Count; i++)
            {
                // Bit i of the value goes to the field's i-th index, starting at the least
                // significant bit.
                char thisBit = bitMask[bitMask.Length - i - 1];
                Data[bitIndexes[i]] = thisBit;
            }
        }
    }
}
