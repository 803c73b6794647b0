/*
 * Builds the recipient condition's summary by joining the descriptions of the nested conditions in
 * Condition.Conditions, in list order. The separator is chosen by Logic, and notes about message
 * splitting and group expansion are appended at the end. ToString and ToMiniMarkup take the same
 * steps, one breaking lines with Environment.NewLine and the other with br tags. All three option
 * flags answer true for recipients.
 */
using System;
using System.Text;
using Melmeto.Connectors.MailRules.Conditions.People;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.MailRules.Conditions.Recipient
{
    /// <summary>
    /// A policy condition to test whether any recipients recipients meet an Active Directory attribute condition.
    /// </summary>
    public class Configuration : People.Configuration
    {
        #region Properties

        protected override bool ShowBifurcationOption { get { return true; } }
        protected override bool ShowAllUsersOption { get { return true; } }
        protected override bool ShowExpandGroupsOption { get { return true; } }

        public override string ToString()
        {
            // With no nested conditions, a fixed sentence is returned and neither the split note
            // nor the group note is added.
            if (Condition.Conditions.Count == 0)
            {
                return "The recipient is someone";
            }

            string separator;
            var result = new StringBuilder();

            // And and Or put the word and a line break between items; any other Logic value uses a
            // comma. For example, conditions A and B under Or give "A or", a newline, then "B".
            if (Logic == Logic.And)
            {
                separator = " and" + Environment.NewLine;
            }
            else if (Logic == Logic.Or)
            {
                separator = " or" + Environment.NewLine;

            }
            else
            {
                separator = ", ";
            }

            for (int index = 0; index < Condition.Conditions.Count; index++)
            {
                // Each nested condition's own ToString supplies its sentence, so the wording lives
                // in the child configurations.
                result.Append((Condition.Conditions[index].Configuration as MailRulesConditionConfiguration).ToString());

                // The separator goes only between items, never after the last one.
                if (index < Condition.Conditions.Count - 1)
                {
                    result.Append(separator);
                }
            }

            // The split note appears only when Bifurcate is set.
            if (Bifurcate)
            {
                result.Append(Environment.NewLine + "Messages will be split when some but not all recipients meet a condition.");                
            }

            // Exactly one of the two group sentences is appended, so any non-empty result ends
            // with a group note.
            if (ExpandGroups)
            {
                result.Append(Environment.NewLine + "Where messages are sent to distribution groups, conditions will operate on the members of the list, not the list itself.");
            }
            else
            {
                result.Append(Environment.NewLine + "Where messages are sent to distribution groups, conditions will operate on the list, not its members.");
            }

            return result.ToString();
        }

        public override string ToMiniMarkup()
        {
            if (Condition.Conditions.Count == 0)
            {
                // The link name is the literal "Conditions", so a click on "someone" reports that
                // name.
                return string.Format("The recipient is <a Name=\"{0}\">someone</a>", "Conditions");
            }

            string separator;
            var result = new StringBuilder();

            if (Logic == Logic.And)
            {
                separator = " and<br/>";
            }
            else if (Logic == Logic.Or)
            {
                separator = " or<br/>";
            }
            else
            {
                separator = ", ";
            }

            for (int index = 0; index < Condition.Conditions.Count; index++)
            {
                // Children contribute their markup versions, so any links they contain carry into
                // the combined text.
                result.Append((Condition.Conditions[index].Configuration as MailRulesConditionConfiguration).ToMiniMarkup());

                if (index < Condition.Conditions.Count - 1)
                {
                    result.Append(separator);
                }
            }

            // The same Bifurcate and ExpandGroups rules as ToString apply, with br tags in place
            // of newlines.
            if (Bifurcate)
            {
                result.Append("<br/>Messages will be split when some but not all recipients meet a condition.");
            }

            if (ExpandGroups)
            {
                result.Append("<br/>Where messages are sent to distribution groups, conditions will operate on the members of the list, not the list itself.");
            }
            else
            {
                result.Append("<br/>Where messages are sent to distribution groups, conditions will operate on the list, not its members.");
            }

            return result.ToString();
        }
        #endregion
    }
}
