/*
 * Editor for questions that take no answer: it loads and saves nothing and always reports valid,
 * so it shows only the number label the base class may add.
 */
using DormeVik.OMR.Analysis;
using System.Windows.Forms;
using System.Xml;

namespace OmrScanner.ResponseEditor.Controls
{
    public class Blank : ControlBase
    {
        public Blank(XmlElement questionElement, OmrAnalysisElement responseElement, Page pageIcon)
            : base(questionElement, responseElement, pageIcon)
        {
            
        }

        protected override void LoadResponse()
        {
        }

        protected override void SaveResponse()
        {
        }

        protected override bool IsValid()
        {
            return true;
        }
    }
}
