/*
 * Multi-choice response editor with one checkbox per Bubble element of the question. Checkbox text
 * is the bubble Label, while responses are keyed by the bubble Value, so every load and save maps
 * between the two through the question XML. Each click rewrites the responses from the ticked
 * boxes, resets the per-bubble states and refreshes the page thumbnail.
 */
using DormeVik.OMR.Analysis;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using System.Drawing;

namespace OmrScanner.ResponseEditor.Controls
{
    public class CheckboxList : ControlBase
    {
        public CheckboxList(XmlElement questionElement, OmrAnalysisElement responseElement, Page pageIcon)
            : base(questionElement, responseElement, pageIcon)
        {
            // Checkboxes must exist before LoadResponse ticks them, and UpdateColor runs after
            // loading so the colour matches the loaded ticks.
            PopulateCheckboxes();
            LoadResponse();
            UpdateColor();

            switch (responseElement.State)
            {
                case OmrElementState.LightlyBubbled:
                case OmrElementState.MultipleBubblesFound:
                    // This tint replaces the colour UpdateColor just set. Controls[0] is the first
                    // control added: the number label when the question has a Number, otherwise
                    // the first checkbox.
                    this.Controls[0].BackColor = Color.FromArgb(255, 255, 255, 96);
                    break;
            }

            foreach (CheckBox cb in this.Checkboxes)
            {
                cb.Click += new EventHandler(cb_Click);
            }
        }

        protected void PopulateCheckboxes()
        {
            this.Checkboxes = new List<CheckBox>();
            XmlNodeList options = this.Question.SelectNodes(".//Bubble");
            // Left 35 leaves room for the number label. Each box sits 25 below the previous one,
            // so four bubbles give a height of 100, and zero bubbles give 0.
            int left = 35;
            int top = 0;

            foreach (XmlElement option in options)
            {
                string label = option.GetAttribute("Label");
                CheckBox cb = new CheckBox();
                cb.Left = left;
                cb.Width = 100;
                cb.Top = top;
                cb.Text = label;
                this.Controls.Add(cb);
                this.Checkboxes.Add(cb);
                top += 25;
            }

            // This replaces the height the base constructor set.
            this.Height = top;
        }

        private void cb_Click(object sender, EventArgs e)
        {
            this.UpdateColor();
            this.SaveResponse();
        }

        private void UpdateColor()
        {
            bool isValid = this.IsValid();
            this.Controls[0].BackColor = isValid ? Color.White : Color.LightPink;
        }

        protected override void LoadResponse()
        {
            if (this.Element.Responses.Count == 0)
                return;

            XmlNodeList options = this.Question.SelectNodes(".//Bubble");

            foreach (string key in this.Element.Responses.Keys)
            {
                if (this.Element.Responses[key] != "")
                {
                    string label = "";

                    foreach (XmlElement option in options)
                    {
                        string optionLabel = option.GetAttribute("Label");
                        string optionValue = option.GetAttribute("Value");

                        if (key == optionValue)
                        {
                            // If no bubble has this Value, label stays empty and only a checkbox
                            // with empty text would be ticked.
                            label = optionLabel;
                            break;
                        }
                    }

                    foreach (CheckBox cb in this.Checkboxes)
                    {
                        if(cb.Text == label)
                            cb.Checked = true;
                    }
                }
            }
        }

        protected override void SaveResponse()
        {
            // Responses are rebuilt from scratch, each ticked label adding its Value as both key
            // and value. If several bubbles share a label, one ticked box adds all of their
            // Values.
            this.Element.Responses.Clear();
            XmlNodeList options = this.Question.SelectNodes(".//Bubble");

            foreach (CheckBox cb in this.Checkboxes)
            {
                if (cb.Checked)
                {
                    foreach (XmlElement option in options)
                    {
                        string optionLabel = option.GetAttribute("Label");
                        string optionValue = option.GetAttribute("Value");
                        if (optionLabel == cb.Text)
                            this.Element.Responses.Add(optionValue, optionValue);
                    }
                }
            }

            if (this.IsValid())
            {
                ResetResultStates(true);
            }
            else
            {
                // With nothing ticked, every per-bubble state and the element's own state become
                // Blank.
                ResetResultStates(false);
                Element.State = OmrElementState.Blank;
            }
        
            PageIcon.UpdateThumbnail();
        }

        protected override bool IsValid()
        {
            // The question counts as answered when at least one box is ticked.
            foreach (CheckBox cb in this.Checkboxes)
            {
                if (cb.Checked)
                    return true;
            }

            return false;
        }

        List<CheckBox> Checkboxes { get; set; }
    }
}
