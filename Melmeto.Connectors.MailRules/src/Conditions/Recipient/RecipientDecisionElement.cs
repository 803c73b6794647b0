/*
 * Records the outcome of a recipient condition test for the test-run diagram. It collects event
 * texts in Events and joins them into ResultText. It also carries whether the recipients were
 * split into another message instance, and that instance's number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.PipelineElements;

namespace Melmeto.Connectors.MailRules.Conditions.Recipient
{
    /// <summary>
    /// Decision element for Recipient conditions
    /// </summary>
    public class RecipientDecisionElement : DecisionElement
    {
        /// <summary>
        /// Created once per element and exposed by reference through Events, so callers add entries
        /// directly and it is never null.
        /// </summary>
        private List<string> _events = new List<string>();

        /// <summary>
        /// Construct an instance of RecipientDecisionElement
        /// </summary>
        /// <param name="implementation">Condition implementation</param>
        /// <param name="exception">States if this decision element used as exception</param>
        public RecipientDecisionElement(ConditionImplementation implementation, bool exception)
            :base(implementation, false, exception)
        {
        }

        /// <summary>
        /// Indicates whether the condition and subsequent actions were bifurcated
        /// </summary>
        public bool Bifurcated
        {
            get;
            set;
        }

        /// <summary>
        /// The instance this condition was bifurcated to
        /// </summary>
        public long BifurcationInstance
        {
            get;
            set;
        }

        /// <summary>
        /// Recipient event events
        /// </summary>
        public List<string> Events
        {
            get
            {
                return _events;
            }
        }

        public override string ResultText
        {
            get
            {
                StringBuilder events = new StringBuilder();

                // Joins entries with a blank line between them and none after the last. For
                // example, ["A", "B"] gives "A", two newlines, then "B"; an empty list gives an
                // empty string.
                for (int i = Events.Count, j = 0; j < i; j ++)
                {
                    if (j < i - 1)
                    {
                        events.Append(string.Format("{0}{1}{1}", Events[j], Environment.NewLine));
                    }
                    else
                    {
                        events.Append(Events[j]);
                    }
                }

                return events.ToString();
            }
        }
    }
}
