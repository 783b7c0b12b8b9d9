/*
 * Assigns named barcode fields to bit positions taken from BarcodeBase.RandomVector. Configurable
 * fields draw positions from the front of the vector and base fields from the back. Each request
 * continues after the bits already held by fields of that kind, so the order of Add and AddBits
 * calls fixes every field's positions. A field's Length is its count of positions, and the
 * collection's Length sums them over all fields.
 */
using System;
using System.Collections.Generic;

namespace DormeVik.OMR.Barcode
{
    /// <summary>
    /// Summary description for BarcodeField.
    /// </summary>
    public class BarcodeField
    {
        private List<int> m_bitindexes;
        private bool m_isbasefield = false;

        public BarcodeField()
        {
        }

        public List<int> BitIndexes
        {
            get
            {
                if (m_bitindexes == null)
                {
                    m_bitindexes = new List<int>();
                }
                return m_bitindexes;
            }
            set {m_bitindexes = value;}
        }

        public int Length
        {
            get { return BitIndexes.Count; }
        }

        public bool IsBaseField
        {
            get { return m_isbasefield; }
            set { m_isbasefield = value; }
        }
    }

    public class BarcodeFields : Dictionary<string,BarcodeField>
    {
        public void Add(string fieldName, int bits)
        {
            Add(fieldName, bits, false);
        }

        public void Add(string fieldName, int bits, bool isBaseField)
        {
            // A repeated name throws before anything changes.
            if (ContainsKey(fieldName))
                throw new Exception("Key already exists in collection");
            this[fieldName] = new BarcodeField();
            this[fieldName].IsBaseField = isBaseField;
            AddBits(fieldName, bits, isBaseField);
        }

        /// <summary>
        /// The bits are drawn from the same end of the vector as the field's own.
        /// </summary>
        public void AddBits(string fieldName, int bits)
        {
            // For an unknown name this passes false, and the overload below then throws.
            AddBits(fieldName, bits, ContainsKey(fieldName) && this[fieldName].IsBaseField);
        }

        public void AddBits(string fieldName, int bits, bool isBaseField)
        {
            if (!ContainsKey(fieldName))
                throw new Exception("Key doesn't exists in collection");

            BarcodeField barcodeField = this[fieldName];

            List<int> indexes = null;
            // The flag passed in, not the field's own IsBaseField, picks which end of the vector
            // supplies the bits.
            if (isBaseField)
                indexes = GetNextBaseFieldBitIndexes(bits);
            else
                indexes = GetNextConfigurableFieldBitIndexes(bits);

            foreach (int index in indexes)
            {
                barcodeField.BitIndexes.Add(index);
            }
        }

        private List<int> GetNextBaseFieldBitIndexes(int bits)
        {
            List<int> indexes = new List<int>();
            // Read before the new bits are added, so they follow the existing base bits: with 5
            // base bits assigned and a vector of length N, 3 more use RandomVector[N-6], [N-7] and
            // [N-8].
            int baseFieldLength = BaseFieldsLength;
            int biggestIndex = BarcodeBase.RandomVector.Length - 1;
            for (int i = 0; i < bits; i++)
            {
                indexes.Add(BarcodeBase.RandomVector[biggestIndex - baseFieldLength - i]);
            }
            return indexes;
        }

        private List<int> GetNextConfigurableFieldBitIndexes(int bits)
        {
            List<int> indexes = new List<int>();
            // With 12 configurable bits already assigned, 3 more use RandomVector[12], [13] and
            // [14].
            int length = ConfigurableFieldsLength;
            for (int i = 0; i < bits; i++)
            {
                indexes.Add(BarcodeBase.RandomVector[i + length]);
            }
            return indexes;
        }

        /// <summary>
        /// Recomputed on each read by summing every field's positions.
        /// </summary>
        public int Length
        {
            get
            {
                int count = 0;
                foreach (BarcodeField barcodeField in Values)
                {
                    count += barcodeField.Length;
                }
                return count;
            }
        }

        private int BaseFieldsLength
        {
            get
            {
                int count = 0;
                foreach (BarcodeField barcodeField in Values)
                {
                    if (barcodeField.IsBaseField)
                        count += barcodeField.Length;
                }
                return count;
            }
        }

        private int ConfigurableFieldsLength
        {
            get
            {
                int count = 0;
                foreach (BarcodeField barcodeField in Values)
                {
                    if (!barcodeField.IsBaseField)
                        count += barcodeField.Length;
                }
                return count;
            }
        }
    }
}
