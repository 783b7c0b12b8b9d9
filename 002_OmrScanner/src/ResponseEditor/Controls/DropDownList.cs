/*
 * Single-choice editor that shows the bubble labels in a combo box. The answer is stored under the
 * empty-string key as the chosen bubble's Value. Typing or picking text re-validates, re-saves and
 * refreshes the thumbnail.
 */
using DormeVik.OMR.Analysis;
using System;
using System.Windows.Forms;
using System.Xml;
using System.Drawing;

namespace OmrScanner.ResponseEditor.Controls
{
    public class DropDownList : ControlBase
    {
        public DropDownList(XmlElement questionElement, OmrAnalysisElement responseElement, Page pageIcon)
            : base(questionElement, responseElement, pageIcon)
        {
            PopulateDropDownList();
            LoadResponse();
            // Loading selects an item before the handlers below are attached, so the initial
            // selection does not trigger a save.
            UpdateColor();

            switch(responseElement.State)
            {
                case OmrElementState.LightlyBubbled:
                case OmrElementState.MultipleBubblesFound:
                    this.cb.BackColor = Color.FromArgb(255, 255, 255, 96);
                    break;
            }

            this.cb.TextChanged += new EventHandler(cb_TextChanged);
            // Opening the list also runs the handler, so the current text is validated and saved
            // again.
            this.cb.DropDown += new EventHandler(cb_TextChanged);
        }

        private void PopulateDropDownList()
        {
            cb = new ComboBox();
            cb.Left = 35;
            cb.Width = 100;
            XmlNodeList options = this.Question.SelectNodes(".//Bubble");

            foreach (XmlElement option in options)
            {
                this.cb.Items.Add(option.GetAttribute("Label"));
            }

            this.Controls.Add(cb);
        }

        private void UpdateColor()
        {
            bool isValid = this.IsValid();
            this.cb.BackColor = isValid ? Color.White : Color.LightPink;
        }

        private void cb_TextChanged(object sender, EventArgs e)
        {
            this.UpdateColor();
            this.SaveResponse();
        }

        protected override void LoadResponse()
        {
            if (this.Element.Responses.Count == 0)
                return;

            XmlNodeList options = this.Question.SelectNodes(".//Bubble");

            foreach (XmlElement option in options)
            {
                // The stored Value is matched to its bubble, and the item with that bubble's Label
                // is selected. For example, a response "B" with a bubble Value="B" Label="Beta"
                // selects "Beta".
                if (this.Element.Responses[""] == option.GetAttribute("Value"))
                {
                    foreach (string lbl in this.cb.Items)
                    {
                        if (lbl == option.GetAttribute("Label"))
                        {
                            this.cb.SelectedItem = lbl;
                        }
                    }
                }
            }
        }

        protected override void SaveResponse()
        {
            this.Element.Responses.Clear();

            if (this.IsValid())
            {
                XmlNodeList options = this.Question.SelectNodes(".//Bubble");

                foreach (XmlElement option in options)
                {
                    // Every bubble whose Label equals the chosen text is checked for a match.
                    if(option.GetAttribute("Label") == this.cb.Text)
                        this.Element.Responses.Add("", option.GetAttribute("Value"));
                }

                this.ResetResultStates(true);
            }
            else
            {
                this.ResetResultStates(false); 
                // An invalid entry still leaves an empty-string response under the empty key.
                this.Element.Responses.Add("", "");
            }

            this.PageIcon.UpdateThumbnail();
        }

        protected override bool IsValid()
        {
            // The match is exact and case-sensitive, so "beta" is invalid when the item is "Beta".
            foreach (string item in this.cb.Items)
            {
                if(item == this.cb.Text)
                    return true;
            }

            return false;
        }

        protected ComboBox cb { get; set; }
    }
}
