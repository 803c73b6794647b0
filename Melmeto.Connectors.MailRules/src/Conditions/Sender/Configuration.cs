/*
 * Builds the plain and markup summaries of the parent sender condition, which holds its child
 * conditions in Condition.Conditions. Each summary asks every child configuration, cast to
 * MailRulesConditionConfiguration, for its own text. It then joins the pieces with a word chosen
 * by the Logic property. The three Show...Option overrides set the base class's bifurcation,
 * all-users and expand-groups flags to false for this condition.
 */
using System;
using System.Text;
using Melmeto.Connectors.MailRules.Conditions.People;
using Melmeto.DirectoryServices;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Connectors.MailRules.Conditions.People.Groups;
using Melmeto.Connectors.MailRules.Conditions.People.Users;
using Melmeto.Connectors.MailRules.Conditions.People.Manager;
using Melmeto.Connectors.MailRules.Conditions.People.Container;
using Melmeto.Connectors.MailRules.Conditions.People.Contact;
using Melmeto.Connectors.MailRules.Conditions.People.InsideOutside;

namespace Melmeto.Connectors.MailRules.Conditions.Sender
{
    /// <summary>Defines the SenderCondition configurator
    /// </summary>
    public class Configuration : Melmeto.Connectors.MailRules.Conditions.People.Configuration
    {
        protected override bool ShowBifurcationOption
        {
            get { return false; }
        }
        protected override bool ShowAllUsersOption
        {
            get { return false; }
        }
        protected override bool ShowExpandGroupsOption
        {
            get { return false; }
        }
        public override string ToString()
        {
            // With no child conditions there is nothing to join, so a fixed placeholder sentence
            // is returned.
            if (Condition.Conditions.Count == 0)
            {
                return "The Sender is someone";
            }
            else
            {
                StringBuilder summary;
                summary = new StringBuilder();
                string joiner;
                if (Logic == Logic.All)
                {
                    // Yields " and " with one space on each side, so children A, B and C read "A
                    // and B and C".
                    joiner = string.Format("{0}and{0}", " ", Environment.NewLine);
                }
                else if (Logic == Logic.Any)
                {
                    joiner = string.Format("{0}or{0}", " ", Environment.NewLine);
                }
                else
                {
                    // Any Logic value other than All or Any joins the children with a plain comma.
                    joiner = ", ";
                }
                for (int i = 0; i < Condition.Conditions.Count; i++)
                {
                    // The cast throws InvalidCastException if a child's configuration is not a
                    // MailRulesConditionConfiguration.
                    summary.Append(((MailRulesConditionConfiguration)(Condition.Conditions[i].Configuration)).ToString());
                    // The joiner goes only between items, so N children get N-1 joiners and
                    // nothing trails the last one.
                    if (i < Condition.Conditions.Count-1)
                    {
                        summary.Append(joiner);
                    }
                }
                return summary.ToString();
            }
        }

        public override string ToMiniMarkup()
        {
            if (Condition.Conditions.Count == 0)
            {
                // The anchor's Name is the literal "Conditions", which ties the linked word to the
                // child-condition list.
                return String.Format(@"The sender is <a Name=""{0}"">someone</a>", "Conditions");
            }
            else
            {
                StringBuilder summary;
                summary = new StringBuilder();
                string joiner;
                if (Logic == Logic.All)
                {
                    // Markup joiners end in a line break, giving " and<br/>", so each child after
                    // the first starts on a new line.
                    joiner = string.Format("{0}and{1}", " ", "<br/>");
                }
                else if (Logic == Logic.Any)
                {
                    joiner = string.Format("{0}or{1}", " ", "<br/>");
                }
                else
                {
                    joiner = ", ";
                }
                for (int i = 0; i < Condition.Conditions.Count; i++)
                {
                    // Children's markup is appended as is, because each child already returns
                    // markup of its own.
                    summary.Append(((MailRulesConditionConfiguration)(Condition.Conditions[i].Configuration)).ToMiniMarkup());
                    if (i < Condition.Conditions.Count - 1)
                    {
                        summary.Append(joiner);
                    }
                }
                return summary.ToString();
            }
        }
     }
}
