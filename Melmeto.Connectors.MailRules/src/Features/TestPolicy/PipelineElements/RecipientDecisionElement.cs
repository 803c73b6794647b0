/*
 * Decision element for a recipient-level condition, always built with success false. The outcome
 * is told through an event list that callers append to, plus a bifurcation flag and instance id
 * set after construction.
 */
using System.Collections.Generic;
using System.Text;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.PipelineElements;

namespace Melmeto.Connectors.MailRules.Features.TestPolicy.PipelineElements
{
    public class RecipientDecisionElement : DecisionElement
    {
        private List<string> _events = new List<string>();

        public RecipientDecisionElement(ConditionImplementation implementation, 
            bool exception) : base(implementation, false, exception)
        {
        }

        public bool Bifurcated { get; set; }

        public long BifurcationInstance { get; set; }

        public List<string> Events
        {
            get { return _events; }
        }

        /// <summary>
        /// Joins the events with a blank line between them and none after the last. For example,
        /// events A and B give A, NewLine, NewLine, B. No events give an empty string.
        /// </summary>
        public override string ResultText
        {
            get
            {
                StringBuilder sb = new StringBuilder();

                int eventsCount = Events.Count;
                for (int i = 0; i < eventsCount; i++)
                {
                    if (i < eventsCount - 1)
                    {
                        sb.Append(string.Format("{0}{1}{1}", Events[i], System.Environment.NewLine));
                    }
                    else
                    {
                        sb.Append(Events[i]);
                    }
                }

                return sb.ToString();
            }
        }
    }
}
