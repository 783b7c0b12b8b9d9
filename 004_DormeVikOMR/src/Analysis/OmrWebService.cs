/*
 * Talks to an OMR server over HTTP. Every request is built by NewWebRequest, which prefixes the
 * path with Url and "/OMR" and attaches the Username/Password credentials, an SOMachineName header
 * and the optional WebProxy, so those fields need setting before any call. GET calls read the
 * whole reply as text through GetUrl, and the XML ones parse it into an XmlDocument or an
 * OmrTemplate. POST calls pass through the PostUrl overloads to the one that writes a byte body;
 * they carry the batch of analysed documents and image attachments.
 */
namespace DormeVik.OMR.Analysis
{
    using System;
    using System.IO;
    using System.Net;
    using System.Xml;
    using System.Text;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Collections.Generic;

    public class OmrWebService
    {
        #region Fields
        public string Url = "http://localhost";
        public string Username = "admin";
        public string Password = "a";
        public System.Net.WebProxy WebProxy { get; set; }
        /// <summary>
        /// Sent on every request as the SOMachineName header.
        /// </summary>
        public string MachineName = "";
        #endregion

        #region Constructors
        public OmrWebService()
            : base()
        {
        }
        #endregion

        #region Properties
        public Settings Settings { get; set; }
        #endregion

        #region Public Methods
        /// <summary>
        /// Request failures from GetUrl are thrown to the caller, because the call sits outside the
        /// try; only a reply that is not valid XML turns into null.
        /// </summary>
        public XmlDocument GetStatus()
        {
            XmlDocument document = new XmlDocument();
            string path = "/Status";
            string xmlString = this.GetUrl(path);
            try
            {
                document.LoadXml(xmlString);
                return document;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Same pattern as GetStatus: parse failures give null, request failures throw.
        /// </summary>
        public XmlDocument GetScannerProfiles()
        {
            XmlDocument document = new XmlDocument();
            string path = "/ScannerProfile";
            string xmlString = this.GetUrl(path);
            try
            {
                document.LoadXml(xmlString);
                return document;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the raw reply text without parsing it.
        /// </summary>
        public string GetLogin()
        {
            string path = "/Login";
            return this.GetUrl(path);
        }

        /// <summary>
        /// Replaces the "[Barcode]" placeholder, so "0A1F" requests "/Document/0A1F". An
        /// unparseable reply throws, and a root element without TemplateHash gives an empty string,
        /// as XmlElement.GetAttribute returns for a missing attribute.
        /// </summary>
        internal string GetTemplateHash(string hexBarcode)
        {
            string path = "/Document/[Barcode]";
            path = path.Replace("[Barcode]", hexBarcode);
            XmlDocument document = new XmlDocument();
            document.LoadXml(this.GetUrl(path));
            return document.DocumentElement.GetAttribute("TemplateHash");
        }

        /// <summary>
        /// Unlike GetStatus, request and parse errors are not caught here and reach the caller.
        /// </summary>
        public OmrTemplate GetTemplate(string hexBarcode)
        {
            string path = "/Template/[Barcode]";
            path = path.Replace("[Barcode]", hexBarcode);
            string xmlString = this.GetUrl(path);
            XmlDocument document = new XmlDocument();
            document.LoadXml(xmlString);
            return new OmrTemplate(document);
        }

        /// <summary>
        /// Only Processed, Blank and PossibleErrorsFound documents are written under the
        /// &lt;OmrResponses /&gt; root; missing, deleted and unreadable ones are left out of the
        /// post.
        /// </summary>
        public Dictionary<string, OmrDocumentState> PostOmrDocumentResponses(OmrAnalysisDocuments responses)
        {
            string path = "/Result";
            Dictionary<string, OmrDocumentState> fileLocationMapping = new Dictionary<string, OmrDocumentState>();
            XmlDocument document = new XmlDocument();
            document.LoadXml("<OmrResponses />");
            foreach (OmrAnalysisDocument response in responses)
            {
                switch (response.State)
                {
                    case OmrDocumentState.NotFound:
                    case OmrDocumentState.Deleted:
                    case OmrDocumentState.Unreadable:
                        break;
                    case OmrDocumentState.Processed:
                    case OmrDocumentState.Blank:
                    case OmrDocumentState.PossibleErrorsFound:
                        response.AddToXmlDocument(document);
                        break;
                }
            }

            string xmlResponses = document.OuterXml;
            this.PostUrl(path, "text/xml", xmlResponses);
            return fileLocationMapping;
        }

        public string PostOmrImageAttachment(string hexBarcode, string attachmentLocation, Bitmap image)
        {
            // The capacity is only a first allocation; the stream grows if the JPEG needs more
            // room.
            MemoryStream bitstream = new MemoryStream(image.Height * image.Width * 2);
            image.Save(bitstream, ImageFormat.Jpeg);
            bitstream.Flush();
            // MemoryStream.ToArray still returns the written bytes after Close, so closing first
            // does not lose the image.
            bitstream.Close();
            return this.PostOmrDocumentAttachment(hexBarcode, attachmentLocation, "image/jpg", bitstream.ToArray());
        }

        /// <summary>
        /// The path is built the same way as for templates, and attachmentLocation travels in the
        /// SOAttachmentLocation header rather than in the body.
        /// </summary>
        internal string PostOmrDocumentAttachment(string hexBarcode, string attachmentLocation, string contentType, byte[] data)
        {
            string path = "/Attachment/[Barcode]";
            path = path.Replace("[Barcode]", hexBarcode);
            Dictionary<string, string> headerInfo = new Dictionary<string, string>();
            headerInfo.Add("SOAttachmentLocation", attachmentLocation);
            return this.PostUrl(path, contentType, data, headerInfo);
        }

        internal Dictionary<OmrDocumentState, int> PostOmrDocumentResults(OmrAnalysisDocuments results)
        {
            Dictionary<OmrDocumentState, int> responses = new Dictionary<OmrDocumentState, int>();
            return responses;
        }

        /// <summary>
        /// Example: path "/Status" becomes Url followed by "/OMR/Status".
        /// </summary>
        private string GetFullPath(string path)
        {
            return this.Url + "/OMR" + path;
        }

        /// <summary>
        /// Reads the whole response body as one string; a WebException from GetResponse is not
        /// caught and reaches the caller.
        /// </summary>
        private string GetUrl(string path)
        {
            string result = "";
            WebResponse response;
            WebRequest request;
            request = this.NewWebRequest(path);
            response = request.GetResponse();
            using (System.IO.StreamReader reader = new System.IO.StreamReader((response.GetResponseStream())))
            {
                result = reader.ReadToEnd();
                reader.Close();
            }

            return result;
        }

        private string PostUrl(string path, string contentType, string data)
        {
            return PostUrl(path, contentType, data, null);
        }

        /// <summary>
        /// ASCIIEncoding turns each character outside 7-bit ASCII into '?', so text sent through
        /// the string overloads arrives unchanged only if it is ASCII.
        /// </summary>
        private string PostUrl(string path, string contentType, string data, Dictionary<string, string> headerInfo)
        {
            ASCIIEncoding encoding = new ASCIIEncoding();
            return this.PostUrl(path, contentType, encoding.GetBytes(data), headerInfo);
        }

        private string PostUrl(string path, string contentType, byte[] data)
        {
            return this.PostUrl(path, contentType, data, null);
        }

        /// <summary>
        /// Custom headers go on first. ContentLength must be set before GetRequestStream, and the
        /// body is closed before GetResponse so the request is complete when the reply is read.
        /// </summary>
        private string PostUrl(string path, string contentType, byte[] data, Dictionary<string, string> headerInfo)
        {
            string result = "";
            WebResponse response;

            HttpWebRequest request = this.NewWebRequest(path);
            if (headerInfo != null)
            {
                foreach (string key in headerInfo.Keys)
                {
                    request.Headers.Add(key, headerInfo[key]);
                }
            }

            request.Method = "POST";
            request.ContentType = contentType;
            request.ContentLength = data.Length;
            Stream body = request.GetRequestStream();
            body.Write(data, 0, data.Length);
            body.Close();
            response = request.GetResponse();
            using (System.IO.StreamReader reader = new System.IO.StreamReader((response.GetResponseStream())))
            {
                result = reader.ReadToEnd();
                reader.Close();
            }

            return result;
        }

        /// <summary>
        /// Public so callers can build requests with the same address, credentials, machine-name
        /// header and proxy. Without a WebProxy, the request keeps the proxy it was created with.
        /// </summary>
        public HttpWebRequest NewWebRequest(string path)
        {
            string fullPath = this.GetFullPath(path);
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(fullPath);
            request.Credentials = new NetworkCredential(Username, Password);
            request.Headers.Add("SOMachineName", MachineName);

            if (this.WebProxy != null)
            {
                request.Proxy = this.WebProxy;
            }

            return request;
        }
        #endregion
    }
}
