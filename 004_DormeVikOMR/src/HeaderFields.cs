/*
 * Keeps header entries in insertion order, with helpers that create an entry, append it and return
 * it in one call for further setup.
 */
using System;
using System.Collections.Generic;

namespace DormeVik.OMR
{
    public class HeaderFields : List<HeaderField>
    {
        public HeaderField AddKey(string key)
        {
            return Add(key, String.Empty);
        }

        public HeaderField Add(string key, string value)
        {
            HeaderField field = new HeaderField(key, value);
            Add(field);
            return field;
        }

        public HeaderField AddKey(string key, string displayKey)
        {
            HeaderField field = new HeaderField(key, displayKey, "");
            Add(field);
            return field;
        }

        /// <summary>
        /// Searches linearly using ordinal, case-sensitive string equality and returns the first
        /// match, or -1 when the key is absent. A later duplicate key is therefore never found.
        /// </summary>
        public int IndexOf(string key)
        {
            for (int i = 0; i < Count; i++)
            {
                if (this[i].Key == key) return i;
            }
            return -1;
        }
    }
}
