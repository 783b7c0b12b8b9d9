/*
 * Assigns states to analysed OMR documents and their elements from the per-key states already
 * stored on each element. Verify(document) calls Verify(element) on every element first, so
 * element states are settled before the document tally reads them. Elements whose responses hold
 * an "X0" key are also joined into a number through ResponsesToString and ResponsesToDouble. If
 * that text fails to parse, the element is marked InvalidResponse.
 */
namespace DormeVik.OMR.Analysis
{
    using System;
    using System.Globalization;
    using System.Text;
    using System.Collections.Generic;

    public class OmrVerifier
    {
        public OmrVerifier()
            : base()
        {
        }

        #region Public Methods
        public void Verify(OmrAnalysisDocument document)
        {
            // Documents already marked missing, deleted or unreadable keep that state; only the
            // other states are recomputed.
            switch (document.State)
            {
                case OmrDocumentState.NotFound:
                case OmrDocumentState.Deleted:
                case OmrDocumentState.Unreadable:
                    return;
            }

            // A document with no elements at all counts as not found rather than blank.
            if (document.Elements.Count == 0)
            {
                document.State = OmrDocumentState.NotFound;
                return;
            }

            int blanks = 0;
            int targetBlanks = 0;
            int multiples = 0;
            int invalidResponses = 0;
            int lightlybubbled = 0;
            foreach (OmrAnalysisElement element in document.Elements)
            {
                this.Verify(element);
                switch (element.State)
                {
                    case OmrElementState.Blank:
                        blanks++;
                        break;
                    case OmrElementState.MultipleBubblesFound:
                        multiples++;
                        break;
                    // An InvalidResponse element counts both as invalid and as a blank, so it can
                    // help make the whole document Blank.
                    case OmrElementState.InvalidResponse:
                        invalidResponses++;
                        blanks++;
                        break;
                    case OmrElementState.LightlyBubbled:
                        lightlybubbled++;
                        break;
                }

                // targetBlanks counts the elements that contain bubbles, which is the number of
                // blanks needed for the whole document to count as blank.
                if (element.Results.ContainsBubbles)
                    targetBlanks++;
            }

            // With 3 elements of which 2 hold bubbles and both are blank, blanks 2 equals
            // targetBlanks 2 and the document is Blank. Elements without bubbles are Processed, so
            // a document made only of such elements also reaches 0 == 0 and is marked Blank.
            if (blanks == targetBlanks)
            {
                document.State = OmrDocumentState.Blank;
            }
            else if (multiples <= 0 && blanks <= 0 && invalidResponses <= 0 && lightlybubbled <= 0)
            {
                document.State = OmrDocumentState.Processed;
            }
            else
            {
                // Reached when some element is multiple, blank, invalid or lightly bubbled but not
                // every bubble element is blank.
                document.State = OmrDocumentState.PossibleErrorsFound;
            }
        }

        /// <summary>
        /// Elements without bubbles are Processed outright. Otherwise the element starts as Blank
        /// and its per-key states are merged into one.
        /// </summary>
        public void Verify(OmrAnalysisElement element)
        {
            if (!element.Results.ContainsBubbles)
            {
                element.State = OmrElementState.Processed;
                return;
            }

            element.State = OmrElementState.Blank;
            List<OmrElementState> states = new List<OmrElementState>();
            foreach (string key in element.States.Keys)
            {
                states.Add(element.States[key]);
            }

            // A single state is taken as is, even Blank or InvalidResponse; with no states at all,
            // the element stays Blank.
            if (states.Count == 1)
            {
                element.State = states[0];
            }
            else
            {
                // The result does not depend on order: MultipleBubblesFound if any, else
                // LightlyBubbled if any, else Processed if any, else Blank; Blank and
                // InvalidResponse entries are ignored. Example: Processed, LightlyBubbled,
                // Processed gives LightlyBubbled, since the last Processed only replaces Blank.
                foreach (OmrElementState state in states)
                {
                    if (state == OmrElementState.Processed)
                    {
                        if (element.State == OmrElementState.Blank)
                        {
                            element.State = OmrElementState.Processed;
                            continue;
                        }
                    }
                    else if (state == OmrElementState.MultipleBubblesFound)
                    {
                        element.State = OmrElementState.MultipleBubblesFound;
                        break;
                    }
                    else if (state == OmrElementState.LightlyBubbled)
                    {
                        element.State = OmrElementState.LightlyBubbled;
                        continue;
                    }
                }
            }

            // Only responses with an "X0" key are parsed as a number; a failure overrides any
            // state set above with InvalidResponse.
            if (element.Responses.ContainsKey("X0"))
            {
                OmrVerifier verifier = new OmrVerifier();
                string response = verifier.ResponsesToString(element.Responses);
                Double? doubleresponse = verifier.ResponsesToDouble(response);
                if (!doubleresponse.HasValue)
                    element.State = OmrElementState.InvalidResponse;
            }
        }

        /// <summary>
        /// Parses with the invariant number format, as ResponsesToString puts a point before the
        /// decimals whatever the culture; null means the text is not a number.
        /// </summary>
        public Double? ResponsesToDouble(string result)
        {
            double value;
            // Float accepts surrounding white space, a leading sign, a decimal point and an
            // exponent, and AllowThousands accepts commas, so "-42.5" gives -42.5 and "3." gives
            // 3.
            if (Double.TryParse(result, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out value))
            {
                return value;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Joins the responses in the dictionary's enumeration order, takes the "X+-" value as a
        /// sign prefix and puts a point after the "X0" value. Example: "X+-"="-", "X1"="4",
        /// "X0"="2", "X-1"="5" gives "42.5" and then "-42.5".
        /// </summary>
        public string ResponsesToString(Dictionary<string, string> responses)
        {
            StringBuilder stringOfResponses = new StringBuilder();
            string sign = "";
            foreach (string key in responses.Keys)
            {
                string response = responses[key];
                if (key == "X+-")
                {
                    sign = response;
                    continue;
                }
                else
                {
                    if (response == "")
                        response = " ";

                    // Put an empty space instead of "null", so that the user will know the
                    // bubble response used to be empty.
                    stringOfResponses.Append(response);
                }

                if (key == "X0")
                    stringOfResponses.Append(".");
            }

            // Trim removes only the outer spaces left by empty responses, and the sign is added
            // afterwards. An inner space stays, so "1", "" and "2" before "X0" give "1 2.", which
            // ResponsesToDouble rejects.
            return sign + stringOfResponses.ToString().Trim();
        }
        #endregion
    }
}
