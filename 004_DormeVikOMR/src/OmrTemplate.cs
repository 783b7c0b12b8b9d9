/*
 * Loads a template from XML, turning each element under the root into a layout element, and lays
 * those elements out onto pages. Render sizes the header from the field count, hands the elements
 * to the layout engine and writes the resulting positions and page numbers back into the XML.
 * Afterwards the XmlTemplate document reflects the layout. Settings has no default and must be
 * assigned before Render.
 */
using System;
using DormeVik.OMR.Layout;
using System.Xml;

namespace DormeVik.OMR
{
    public class OmrTemplate
    {

        public OmrTemplate(XmlDocument doc)
        {
            XmlTemplate = doc;
            // Every element under the root is a template element; comments and text are passed
            // over.
            foreach (XmlElement xmlElement in doc.DocumentElement.SelectNodes("*"))
            {
                Elements.Add(new OmrElement(xmlElement));
            }
        }

        private string m_title = String.Empty;
        public string Title
        {
            get
            {
                return m_title;
            }
            set
            {
                m_title = value;
            }
        }

        public void Render()
        {
            // The header holds three fields per line, so its height is the number of lines,
            // rounded up, times the line height. For example, 7 fields give ceil(2.33) = 3 lines,
            // which is 0.75 inches at 0.25 each. This writes into the Settings object itself, so
            // every holder of that instance sees the new height.
            Settings.HeaderHeight = (float)Math.Ceiling(Fields.Count / 3f) * Settings.HeaderLineHeight;
            Layout.Layout layout = new Layout.Layout();
            layout.Settings = Settings;
            foreach (ILayoutObject element in this.Elements)
            {
                layout.LayoutObjects.Add(element);
            }
            layout.Render();
            // Only X, Y and PageNumber are written back; the Width and Height attributes stay as
            // loaded.
            foreach (OmrElement element in this.Elements)
            {
                element.XmlElement.SetX(element.X);
                element.XmlElement.SetY(element.Y);
                element.XmlElement.SetPageNumber(element.PageNumber);

            }
        }

        private XmlDocument m_xmltemplate;
        public XmlDocument XmlTemplate
        {
            get { return m_xmltemplate; }
            set { m_xmltemplate = value; }
        }

        /// <summary>
        /// Read from the root's MD5 attribute, which the report uses as its key for reusing
        /// rendered templates.
        /// </summary>
        public string MD5Hash
        {
            get
            {
                return XmlTemplate.DocumentElement.GetAttribute("MD5");
            }
        }

        private HeaderFields m_fields;
        public HeaderFields Fields
        {
            get
            {
                if (m_fields == null)
                {
                    m_fields = new HeaderFields();

                }
                return m_fields;
            }
            set { m_fields = value; }
        }

        private OmrElements m_elements;
        public OmrElements Elements
        {
            get
            {
                if (m_elements == null)
                {
                    m_elements = new OmrElements();

                }
                return m_elements;
            }
            set { m_elements = value; }
        }


        private Settings m_settings;
        public Settings Settings
        {
            get { return m_settings; }
            set { m_settings = value; }
        }
    }
}
