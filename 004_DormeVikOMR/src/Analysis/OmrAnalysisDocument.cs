/*
 * Holds one scanned page's barcode, page number, bitmaps, template, state and analysed elements,
 * and writes its answers as XML. ToXmlDocument builds an OmrResponse root with one Question per
 * element and one Response per group. ToInnerXml keeps only those Question nodes, and
 * AddToXmlDocument wraps them in a new OmrResponse node, carrying Barcode and PageNumber, that it
 * appends to the caller's document.
 */
using System.Xml;
using System.Drawing;
using System.Collections.Generic;

namespace DormeVik.OMR.Analysis
{
    /// <summary>
    /// Summary description for OmrAnalysisDocument.
    /// </summary>
    public class OmrAnalysisDocument
    {
        #region Properties
        public string Barcode { get; set; }
        public int PageNumber { get; set; }
        public Bitmap InputBitmap { get; set; }
        public Bitmap OutputBitmap { get; set; }        
        private OmrAnalysisElements m_elements;
        public OmrTemplate Template { get; set; }
        public OmrDocumentState State { get; set; }
        #endregion

        #region Elements
        public OmrAnalysisElements Elements
        {
            get
            {
                // Created on first read, so Elements never returns null unless it is set to null.
                if (m_elements == null)
                {
                    m_elements = new OmrAnalysisElements();
                }
                return m_elements;
            }
            set { m_elements = value; }
        }

        public void AddToXmlDocument(XmlDocument document)
        {
            XmlElement resultNode = document.CreateElement("OmrResponse");
            // Barcode must not be null; it is left-padded with zeros to 20 characters, so "1234"
            // becomes sixteen zeros followed by 1234, and longer values stay as they are.
            resultNode.SetAttribute("Barcode", Barcode.PadLeft(20, '0'));
            resultNode.SetAttribute("PageNumber", PageNumber.ToString());
            resultNode.InnerXml = ToInnerXml();
            // The target document must already have a root element to append to.
            document.DocumentElement.AppendChild(resultNode);
        }

        public XmlDocument ToXmlDocument()
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml("<OmrResponse />");

            // Barcode attribute
            document.DocumentElement.SetAttribute("Barcode", Barcode.PadLeft(20, '0'));
            
            // For each element
            foreach (OmrAnalysisElement element in Elements)
            {
                XmlElement questionNode = document.CreateElement("Question");
                document.DocumentElement.AppendChild(questionNode);
                questionNode.SetAttribute("QuestionId", element.Id);
                if (element.Value != null)
                    questionNode.SetAttribute("Value", element.Value);
                // Create a node for each response
                foreach (string key in element.Responses.Keys)
                {
                    XmlElement responseNode = document.CreateElement("Response");
                    responseNode.SetAttribute("GroupName", key);
                    responseNode.SetAttribute("Value", element.Responses[key]);
                    questionNode.AppendChild(responseNode);
                }
            }

            return document;
        }

        public string ToInnerXml()
        {
            // Builds a full document on each call, then discards the root and its Barcode
            // attribute and keeps only the Question nodes.
            return ToXmlDocument().DocumentElement.InnerXml;    
        }
        #endregion

    }

    /// <summary>
    /// Summary description for OmrAnalysisDocuments.
    /// </summary>
    public class OmrAnalysisDocuments : List<OmrAnalysisDocument>
    {
    }
}
