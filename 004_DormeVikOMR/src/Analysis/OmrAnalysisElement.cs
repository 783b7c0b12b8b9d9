/*
 * Models one question's analysis: raw readings go in Results and, keyed by bubble group name, the
 * chosen answer goes in Responses and its outcome in States. OmrGrader fills the two dictionaries
 * by grouping the BubbleResult entries by GroupName, storing a null name under "", and writing one
 * entry per group. The three collections are created on first read, so reading them never returns
 * null unless States or Results is set to null.
 */
using System.Collections.Generic;

namespace DormeVik.OMR.Analysis
{
    /// <summary>
    /// Summary description for OmrAnalysisElement.
    /// </summary>
    public class OmrAnalysisElement
    {
        private Dictionary<string, string> m_responses;
        private Dictionary<string, OmrElementState> m_states;
        private OmrAnalysisElementResults m_results;
        #region Properties
        public string Id { get; set; }        
        public OmrElementState State { get; set; }
        public string Value { get; set; }
        public Dictionary<string, string> Responses
        {
            get
            {
                if (m_responses == null)
                {
                    m_responses = new Dictionary<string, string>();
                }
                return m_responses;
            }
        }
        public Dictionary<string, OmrElementState> States
        {
            get
            {
                if (m_states == null)
                {
                    m_states = new Dictionary<string, OmrElementState>();
                }
                return m_states;
            }
            set { m_states = value; }
        }
        public OmrAnalysisElementResults Results
        {
            get
            {
                if (m_results == null)
                {
                    m_results = new OmrAnalysisElementResults();                    
                }
                return m_results;
            }
            set { m_results = value; }
        }
        #endregion
    }
    /// <summary>
    /// Summary description for OmrAnalysisElementResult.
    /// </summary>
    public class OmrAnalysisElementResult
    {
    }
    /// <summary>
    /// Summary description for OmrAnalysisElementResults.
    /// </summary>
    public class OmrAnalysisElementResults : List<OmrAnalysisElementResult>
    {
        public bool ContainsBubbles
        {
            get
            {
                // Stops at the first BubbleResult; an empty list gives false.
                foreach (OmrAnalysisElementResult result in this)
                    if (result is BubbleResult)
                        return true;
                return false;
            }
        }
    }
    /// <summary>
    /// Summary description for OmrAnalysisElements.
    /// </summary>
    public class OmrAnalysisElements : List<OmrAnalysisElement>
    {
        public OmrAnalysisElement FindById(string id)
        {
            foreach (OmrAnalysisElement element in this)
            {
                // Uses ordinal string equality and returns the first match, so a duplicate Id
                // hides later elements; when nothing matches the result is null.
                if (element.Id == id)
                    return element;
            }
            return null;
        }
    }
}
