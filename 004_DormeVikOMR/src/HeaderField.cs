/*
 * Holds one header entry as a key, a value and an optional display label. The label falls back to
 * the key until it is given a value, so an empty label and an unset one behave differently.
 */
using System;

namespace DormeVik.OMR
{
    public class HeaderField
    {

        public HeaderField()
        {
            Key = String.Empty;
            Value = String.Empty;
        }

        public HeaderField(string key)
        {
            Key = key;
            Value = String.Empty;
        }

        public HeaderField(string key, string value)
        {
            Key = key;
            Value = value;
        }

        public HeaderField(string key, string displayKey, string value)
        {
            Key = key;
            DisplayKey = displayKey;
            Value = value;
        }

        public String Key { get; set; }
        public String Value { get; set; }

        /// <summary>
        /// Null means unset, and the getter then returns Key. Assigning null restores that
        /// fallback, while assigning an empty string suppresses the label.
        /// </summary>
        private string m_displaykey;
        public String DisplayKey
        {
            get
            {
                if (m_displaykey == null)
                {
                    return Key;
                }
                return m_displaykey;
            }
            set
            {
                m_displaykey = value;
            }
        }
    }
}
