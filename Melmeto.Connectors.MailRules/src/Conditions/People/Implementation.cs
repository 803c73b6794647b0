/*
 * Combines the child conditions of a people condition under the configured And or Or logic, for
 * submitted and routed messages alike. Each child is evaluated in order with its own summary, and
 * those summaries are joined into this condition's summary.
 */
using System.Linq;
using System.Text;

using Melmeto.Common;
using Melmeto.Connectors.MailRules.Transport;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Messaging;


namespace Melmeto.Connectors.MailRules.Conditions.People
{
    public abstract class Implementation : DirectoryCondition
    {
        /// <summary>
        /// Defines no properties and does not call the base method.
        /// </summary>
        protected override void DefineProperties()
        {
        }

        public override bool DoSubmittedEvaluation(PipelineSubmittedMessage message, SubmittedMessageEventArgs args, ref string summary)
        {
            StringBuilder sb = new StringBuilder();
            // The starting value decides the result for an empty child list: And gives true and Or
            // gives false.
            bool found = (Configuration.Logic == Melmeto.PolicyProcessingEngine.Logic.And);

            foreach (MailRulesConditionImplementation condition in ConditionImplementations)
            {
                string conditionSummary = string.Empty;
                bool subFlag = condition.DoSubmittedEvaluation(message, args, ref conditionSummary);

                sb.Append(string.Format("{0}. ", conditionSummary));

                // Evaluation stops at the first child that settles the result, which is a match
                // under Or or a miss under And. For example, with Or and children [false, true,
                // false], two summaries are joined, the third child never runs, and the method
                // returns true.
                if (subFlag && Configuration.Logic == Melmeto.PolicyProcessingEngine.Logic.Or)
                {
                    found = true;
                    break;
                }

                if (!subFlag && Configuration.Logic == Melmeto.PolicyProcessingEngine.Logic.And)
                {
                    found = false;
                    break;
                }
            }

            // The summary covers only the children that ran, each followed by ". ".
            summary = sb.ToString();
            return found;
        }

        public override bool DoRoutedEvaluation(PipelineRoutedMessage message, RoutedMessageEventArgs args, ref string summary)
        {
            StringBuilder sb = new StringBuilder();
            bool found = (Configuration.Logic == Melmeto.PolicyProcessingEngine.Logic.And);

            foreach (MailRulesConditionImplementation condition in ConditionImplementations)
            {
                string conditionSummary = string.Empty;
                bool subFlag = condition.DoRoutedEvaluation(message, args, ref conditionSummary);

                sb.Append(string.Format("{0}. ", conditionSummary));

                if (subFlag && Configuration.Logic == Melmeto.PolicyProcessingEngine.Logic.Or)
                {
                    found = true;
                    break;
                }

                if (!subFlag && Configuration.Logic == Melmeto.PolicyProcessingEngine.Logic.And)
                {
                    found = false;
                    break;
                }
            }

            summary = sb.ToString();
            return found;
        }

        /// <summary>
        /// Reads the base configuration as this namespace's Configuration type; the as cast returns
        /// null if it is some other type.
        /// </summary>
        private Configuration Configuration
        {
            get
            {
                return base.Configuration as Configuration;
            }
        }
    }
}
