/*
 * Supplies the subject-specific pieces of a text-pattern condition to the
 * MailRulesTextPatternConditionConfiguration base. It names the list and logic property keys and
 * turns off the ignore-case, remove-trigger and words-and-phrases flags. It also provides the
 * summary sentences for an empty pattern list and for a filled one. The filled-list wording
 * depends on the Logic setting.
 */
using System.Collections.Generic;
using Melmeto.PolicyProcessingEngine;
using System.Security.Permissions;

namespace Melmeto.Connectors.MailRules.Conditions.Subject.Pattern
{
    /// <summary>Configuration for the Subject/Pattern Condition
    /// </summary>
    public class Configuration : MailRulesTextPatternConditionConfiguration
    {

        #region Nested Types

        /// <summary>
        /// Property keys for the pattern list and its logic; the strings act as identifiers, and
        /// the list key is reused as an anchor Name.
        /// </summary>
        public struct PropertyNames
        {
            public static readonly string List = "Connectors.MailRules.Conditions.Subject.Pattern.List";
            public static readonly string Logic = "Connectors.MailRules.Conditions.Subject.Pattern.Logic";
        }

        #endregion

        #region Fields and Properties

        /// <summary>
        /// Returned to the base class as the key under which the pattern list is stored.
        /// </summary>
        protected override string ListPropertyName
        {
            get
            {
                return PropertyNames.List;
            }
        }

        /// <summary>
        /// This flag and the two that follow return false, turning off those base-class options for
        /// subject patterns.
        /// </summary>
        protected override bool CanIgnoreCase
        {
            get
            {
                return false;
            }
        }

        protected override bool CanRemoveTrigger
        {
            get
            {
                return false;
            }
        }

        protected override bool CanMatchWordsAndPhrases
        {
            get
            {
                return false;
            }
        }

        protected override string LogicPropertyName
        {
            get
            {
                return PropertyNames.Logic;
            }
        }

        protected override string EmptyToStringPreamble
        {
            get
            {
                return "The Subject contains some text patterns";
            }
        }

        protected override string EmptyToMiniMarkupPreamble
        {
            get
            {
                // The anchor Name is the list property key, which ties the linked words "text
                // patterns" to the pattern list.
                return string.Format(@"The Subject matches one or more <a Name=""{0}"">text patterns</a>", ListPropertyName);
            }
        }

        protected override string NotEmptyToStringPreamble
        {
            get
            {
                // Logic.All gives the ALL wording; every other Logic value reads as ANY.
                if (Logic == Logic.All)
                {
                    return "The Subject matches ALL of the following patterns: ";
                }
                else
                {
                    return "The Subject matches ANY of the following patterns: ";
                }
            }
        }

        protected override string NotEmptyToMiniMarkupPreamble
        {
            get
            {
                // Same text as the plain preamble; this markup preamble carries no anchor.
                if (Logic == Logic.All)
                {
                    return "The Subject matches ALL of the following patterns: ";
                }
                else
                {
                    return "The Subject matches ANY of the following patterns: ";
                }
            }
        }

        /// <summary>
        /// Fixed wording for the All logic choice; the Any wording follows.
        /// </summary>
        protected override string LogicalAllText
        {
            get { return "The Subject matches all patterns"; }
        }

        protected override string LogicalAnyText
        {
            get { return "The Subject matches any pattern"; }
        }

        #endregion
    }
}
