/*
 * Numeric response editor. It shows the element's stored text, or else a value rebuilt from its
 * digit responses. On every text change it keeps the raw text in Value and, when the text parses
 * as a decimal, also writes a sign response when negative plus seven digit responses from
 * thousands down to thousandths.
 */
using DormeVik.OMR.Analysis;
using System;
using System.Windows.Forms;
using System.Xml;
using System.Drawing;

namespace OmrScanner.ResponseEditor.Controls
{
    public class TextBox : ControlBase
    {
        public TextBox(XmlElement questionElement, OmrAnalysisElement responseElement, Page pageIcon)
            : base(questionElement, responseElement, pageIcon)
        {
            PopulateTextBox();
            LoadResponse();
            UpdateColor();

            // Only LightlyBubbled is tinted here; MultipleBubblesFound is not.
            if (responseElement.State == OmrElementState.LightlyBubbled)
                this.tb.BackColor = Color.FromArgb(255, 255, 255, 96);

            // The handler is attached after LoadResponse, so filling the box while loading does
            // not save.
            this.tb.TextChanged += new EventHandler(tb_TextChanged);
        }

        private void PopulateTextBox()
        {
            tb = new System.Windows.Forms.TextBox();
            tb.Left = 35;
            tb.Width = 100;
            this.Controls.Add(tb);
        }

        private void UpdateColor()
        {
            bool isValid = this.IsValid();
            this.tb.BackColor = isValid ? Color.White : Color.LightPink;
        }

        private void tb_TextChanged(object sender, EventArgs e)
        {
            this.UpdateColor();
            this.SaveResponse();
        }

        protected override void LoadResponse()
        {
            OmrVerifier verifier = new OmrVerifier();

            // Stored text takes priority, so an entry such as "007" comes back exactly as typed
            // instead of as 7.
            if (this.Element.Value != null)
            {
                this.tb.Text = this.Element.Value;
            }
            else
            {
                string val = verifier.ResponsesToString(this.Element.Responses);
                double? valueAsDbl = verifier.ResponsesToDouble(val);

                // When the joined responses read as a number, that number's text is shown;
                // otherwise the joined text is shown.
                if (valueAsDbl != null)
                {
                    this.tb.Text = valueAsDbl.ToString();
                }
                else
                {
                    this.tb.Text = val;
                }
            }
        }

        protected override void SaveResponse()
        {
            this.Element.Responses.Clear();
            // The raw text is kept even when invalid, so a reload shows what was typed.
            this.Element.Value = this.tb.Text;

            if (this.IsValid())
            {
                // IsValid has just parsed this text with the same current-culture rules, so this
                // parse succeeds.
                decimal value = Decimal.Parse(this.tb.Text);

                // The sign response is added only for negative values; for positive values it is
                // absent rather than set to "+".
                if (value < 0)
                    this.Element.Responses.Add("X+-", "-");

                // Example: 1234.567 gives X3=1, X2=2, X1=3, X0=4, X-1=5, X-2=6, X-3=7. Digits
                // above thousands and below thousandths are dropped, so 12345 gives X3=2. The
                // digits are those of the magnitude, the sign having its own response, and each is
                // taken before the int cast, so no size of number overflows it.
                value = Math.Abs(value);
                int thousands = (int)(Math.Floor(value / 1000) % 10);
                int hundreds = (int)(Math.Floor(value / 100) % 10);
                int tens = (int)(Math.Floor(value / 10) % 10);
                int ones = (int)(Math.Floor(value) % 10);
                int tenths = (int)(Math.Floor(value * 10) % 10);
                int hundredths = (int)(Math.Floor(value * 100) % 10);
                int thousandths = (int)(Math.Floor(value * 1000) % 10);

                this.Element.Responses.Add("X3", thousands.ToString());
                this.Element.Responses.Add("X2", hundreds.ToString());
                this.Element.Responses.Add("X1", tens.ToString());
                this.Element.Responses.Add("X0", ones.ToString());
                this.Element.Responses.Add("X-1", tenths.ToString());
                this.Element.Responses.Add("X-2", hundredths.ToString());
                this.Element.Responses.Add("X-3", thousandths.ToString());

                this.ResetResultStates(true);
            }
            else
            {
                // Invalid text leaves the digit responses empty and sets every state to Blank.
                this.ResetResultStates(false);
            }

            this.PageIcon.UpdateThumbnail();
        }

        protected override bool IsValid()
        {
            decimal value = 0;
            // Parsing follows the current culture. Empty or non-numeric text is invalid.
            return Decimal.TryParse(this.tb.Text, out value);
        }

        protected System.Windows.Forms.TextBox tb { get; set; }
    }
}
