using System.Collections.Generic;

namespace DormeVik.OMR.Analysis
{
    /// <summary>
    /// Summary description for OmrGrader.
    /// </summary>
    internal class OmrGrader
    {
        /// <summary>
        /// A bubble counts as filled when its ThresholdValue is below this.
        /// </summary>
        public const byte DefaultGradingThreshold = 80;
        public byte GradingThreshold = DefaultGradingThreshold;
        /// <summary>
        /// A single filled bubble whose grayscale is at or above this is marked as lightly bubbled.
        /// </summary>
        public byte LightBubbleThreshold = 192;
        internal OmrAnalysisDocument OmrResponse { get; set; }
        /// <summary>
        /// Groups each element's bubbles by GroupName, with null becoming "". Results that are not
        /// bubbles are ignored.
        /// </summary>
        internal void Grade()
        {
            foreach (OmrAnalysisElement element in OmrResponse.Elements)
            {
                Dictionary<string, OmrAnalysisElementResults> groupedResults = new Dictionary<string, OmrAnalysisElementResults>();

                foreach (OmrAnalysisElementResult result in element.Results)
                {
                    // Why is this pulled out of the results?  
                    // Because all the results should contain bubbles - so significant to pull out, yet the Templates don't appear to be using groups...
                    if (result is BubbleResult)
                    {
                        BubbleResult bubbleResult = (BubbleResult)result;
                        string groupName = bubbleResult.GroupName ?? "";
                        if (!groupedResults.ContainsKey(groupName))
                        {
                            groupedResults.Add(groupName, new OmrAnalysisElementResults());
                        }
                        groupedResults[groupName].Add(bubbleResult);
                    }
                }

                foreach (string key in groupedResults.Keys)
                {
                    ProcessBubbleGroup(element, key, groupedResults[key]);
                }
            }
        }

        private void ProcessBubbleGroup(OmrAnalysisElement element, string key, OmrAnalysisElementResults bubbles)
        {
            OmrAnalysisElementResults bubbled = new OmrAnalysisElementResults();
            // Create a sub-collection of all the bubbles that are bubbled in this group
            foreach (BubbleResult bubble in bubbles)
            {
                // Strictly below the threshold; a value of exactly 80 counts as unfilled.
                if (bubble.ThresholdValue < GradingThreshold)
                {
                    bubbled.Add(bubble);
                }
            }

            string value;
            OmrElementState state;

            // With no filled bubbles the state is Blank and the value is the empty string.
            if (bubbled.Count == 0)
            {
                // Determine the response - there are no bubbles - so it is a blank
                state = OmrElementState.Blank;
                value = "";
            }
            else if (bubbled.Count == 1)
            {
                BubbleResult bubble = (BubbleResult)bubbled[0];
                if (bubble.GrayscaleValue < LightBubbleThreshold)
                {
                    state = OmrElementState.Processed;
                }
                else
                {
                    state = OmrElementState.LightlyBubbled;
                }
                value = bubble.Value;
            }
            else
            {
                // Determine the response - and there are multiple bubbles for this value...
                // Choose the darkest one...
                state = OmrElementState.MultipleBubblesFound;
                BubbleResult darkestBubble = (BubbleResult)bubbled[0];
                foreach (BubbleResult bubble in bubbled)
                {
                    // Strict comparison, so the first of several equally dark bubbles wins.
                    if (bubble.GrayscaleValue < darkestBubble.GrayscaleValue)
                    {
                        darkestBubble = bubble;
                    }
                }
                value = darkestBubble.Value;
            }

            // Indexer assignment overwrites any earlier result for this group.
            element.Responses[key] = value;
            element.States[key] = state;

        }
    }
}
