/*
 * Lets a list of template elements be filtered by page or searched by their Id attribute.
 */
using System.Collections.Generic;

namespace DormeVik.OMR
{
    public class OmrElements : List<OmrElement>
    {
        /// <summary>
        /// Returns a new list holding the same element objects; a page with no elements gives an
        /// empty list.
        /// </summary>
        public OmrElements GetElementsForPage(int pageNumber)
        {
            OmrElements elems = new OmrElements();
            foreach (OmrElement elem in this)
            {
                if (elem.PageNumber == pageNumber) elems.Add(elem);
            }
            return elems;
        }

        /// <summary>
        /// Returns the first element whose Id attribute exactly equals id, or null. Elements
        /// without the attribute are skipped, and each element's XmlElement must be non-null.
        /// </summary>
        public OmrElement FindById(string id)
        {
            foreach (OmrElement elem in this)
            {
                if (elem.XmlElement.HasAttribute("Id"))
                {
                    string foundId = elem.XmlElement.GetAttribute("Id");
                    if (foundId == id) return elem;
                }
            }
            return null;
        }
    }
}
