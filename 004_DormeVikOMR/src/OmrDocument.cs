/*
 * Bundles one answer document's template, its header values and its barcode. Fields and Barcode
 * are created on first read, so their getters return an object even after null is assigned.
 * Template has no default and must be set before the document is rendered.
 */
using DormeVik.OMR.Barcode;

namespace DormeVik.OMR
{
    public class OmrDocument
    {
        private OmrTemplate m_template;
        private HeaderFields m_fields;
        private Barcode.Barcode m_barcode;

        public OmrTemplate Template
        {
            get { return m_template; }
            set { m_template = value; }
        }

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

        public Barcode.Barcode Barcode
        {
            get
            {
                if (m_barcode == null)
                {
                    m_barcode = new Barcode.Barcode();
                }
                return m_barcode;
            }
            set { m_barcode = value; }
        }
    }
}
