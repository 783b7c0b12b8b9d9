/*
 * Abstract panel shared by the response editors. It holds the question XML, the analysis element
 * being edited and the page icon whose thumbnail subclasses refresh after saving. Subclasses add
 * their input controls after this constructor runs, then implement loading, saving and validity
 * against Element.
 */
using DormeVik.OMR.Analysis;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;

namespace OmrScanner.ResponseEditor.Controls
{
    public abstract class ControlBase : Panel
    {
        internal int QuestionNumber
        {
            get;
            set;
        }

        protected XmlElement Question
        {
            get;
            set;
        }

        protected OmrAnalysisElement Element
        {
            get;
            set;
        }

        public Page PageIcon
        {
            get;
            set;
        }

        protected abstract void LoadResponse();

        protected abstract void SaveResponse();

        protected abstract bool IsValid();

        public ControlBase(XmlElement questionElement, OmrAnalysisElement responseElement, Page pageIcon)
        {
            this.Question = questionElement;
            this.Element = responseElement;
            this.PageIcon = pageIcon;
            // With a Number attribute, the panel starts one 25-high row tall with a "N." label at
            // the left. Without one it starts at height 0, and subclasses may set their own
            // height.
            this.Width = 140;

            if (questionElement.HasAttribute("Number"))
            {
                // Int32.Parse throws a FormatException when Number is not an integer.
                this.QuestionNumber = Int32.Parse(questionElement.GetAttribute("Number"));
                this.Height = 25;
                this.PopulateLabel();
            }
            else
            {
                this.Height = 0;
            }
        }

        private void PopulateLabel()
        {
            Label label = new Label();
            label.Text = this.QuestionNumber + ".";
            label.AutoSize = true;
            label.Top = 5;
            label.Left = 5;
            this.Controls.Add(label);
        }

        protected void ResetResultStates(bool valid)
        {
            // A new dictionary with the same keys is built instead of changing States while its
            // keys are being enumerated. For example, keys A and B both become Processed when
            // valid and Blank otherwise.
            Dictionary<string, OmrElementState> newResults = new Dictionary<string, OmrElementState>();
            OmrElementState newState = valid ? OmrElementState.Processed : OmrElementState.Blank;

            foreach (string key in this.Element.States.Keys)
            {
                newResults.Add(key, newState);
            }

            this.Element.States = newResults;
        }
    }
}
