/*
 * Base configuration for conditions that hold a list of words or phrases together with options for
 * matching them. It defines the list under a name each subclass supplies, along with logic, case,
 * trigger-removal, whole-word and field settings with defaults, and exposes them as typed
 * properties. ShowEditor copies these values into a StringListEditorForm and, only when the user
 * confirms, copies them back and raises a change notification. ToMiniMarkup and ToString render
 * the list as an English enumeration after a preamble supplied by the subclass, and use a separate
 * preamble when the list is empty.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Connectors.MailRules.Conditions.UI;
using Melmeto.Connectors.MailRules.Resources;
using Melmeto.Common.Extensions;

namespace Melmeto.Connectors.MailRules.Conditions
{
    /// <summary>
    /// A condition configuration referring to a list of words or phrases.
    /// <seealso cref="Melmeto.PolicyProcessingEngine.ConditionConfiguration"/>
    /// </summary>
    public abstract class MailRulesTextListConditionConfiguration : MailRulesConditionConfiguration
    {
        /// <summary>
        /// Keys for the settings every list condition shares; the list and logic keys are absent
        /// here because subclasses supply them.
        /// </summary>
        private struct PropertyNames
        {
            public static readonly string ModifyTrigger = "Connectors.MailRules.Conditions.ModifyTrigger";
            public static readonly string RemoveTrigger = "Connectors.MailRules.Conditions.RemoveTrigger";

            public static readonly string IgnoreCase = "Connectors.MailRules.Conditions.IgnoreCase";
            public static readonly string OnlyMatchWholeWordsOrPhrases = 
                        "Connectors.MailRules.Conditions.OnlyMatchWholeWordsOrPhrases";

            public static readonly string FieldOption = "Connectors.MailRules.Conditions.FieldOption";
        }

        protected override void DefineProperties()
        {
            base.DefineProperties();
            // Defaults: an empty list, which ValidateList reports as invalid, Or logic, case
            // ignored, trigger not removed, whole-word matching on, and the original-message field
            // option from resources.
            DefineProperty(ListPropertyName, typeof(List<String>), new List<String>(), new Validator(ValidateList));
            DefineProperty(LogicPropertyName, typeof(Logic), Logic.Or, null);
            DefineProperty(PropertyNames.IgnoreCase, typeof(bool), true);
            DefineProperty(PropertyNames.RemoveTrigger, typeof(bool), false);
            DefineProperty(PropertyNames.OnlyMatchWholeWordsOrPhrases, typeof(bool), true);
            DefineProperty(PropertyNames.FieldOption, typeof(string), Strings.fieldOptionsOriginalMessage);
        }

        /// <summary>
        /// These names are the keys under which the list and its logic are stored, so each subclass
        /// chooses its own; ListPropertyName also serves as the anchor name and as the context id
        /// that ShowEditor responds to.
        /// </summary>
        protected abstract String ListPropertyName { get; }
        protected abstract String LogicPropertyName { get; }

        protected virtual String OpenListLink
        {
            // Wraps the rendered list in an anchor named after the list property; ShowEditor opens
            // the list editor only when the context id equals that same name.
            get { return String.Format("<a Name=\"{0}\">", ListPropertyName); }
        }

        protected virtual String CloseListLink { get { return "</a>"; } }

        /// <summary>
        /// Returning false here hides field selection in the editor; subclasses can override it to
        /// show the option.
        /// </summary>
        public virtual Boolean CanSelectField
        {
            get { return false; }
        }
        
        protected abstract String EmptyToStringPreamble { get; }
        protected abstract String EmptyToMiniMarkupPreamble { get; }

        protected abstract String NotEmptyToStringPreamble { get; }
        protected abstract String NotEmptyToMiniMarkupPreamble { get; }

        /// <remarks>
        /// The True edit grid in StringListEditorControl requires names for 'and' and 'or'.
        /// </remarks>
        protected abstract String LogicalAllText { get; }

        /// <remarks>
        /// The True edit grid in StringListEditorControl requires names for 'and' and 'or'.
        /// </remarks>
        protected abstract String LogicalAnyText { get; }

        protected virtual String EditFormCaption { get { return "Words or phrases"; } }

        protected abstract Boolean CanIgnoreCase { get; }
        protected abstract Boolean CanRemoveTrigger {get;}
        protected abstract Boolean CanMatchWordsAndPhrases { get; }

        /// <summary>
        /// These typed accessors cast the stored property value, so each property must hold a value
        /// of the matching type.
        /// </summary>
        public Boolean IgnoreCase
        {
            get { return (Boolean)Properties[PropertyNames.IgnoreCase].Value; }
            set { Properties[PropertyNames.IgnoreCase].Value = value; }
        }

        public Boolean RemoveTrigger
        {
            get { return (Boolean)Properties[PropertyNames.RemoveTrigger].Value; }
            set { Properties[PropertyNames.RemoveTrigger].Value = value; }
        }

        public Boolean OnlyMatchWholeWordsOrPhrases
        {
            get { return (Boolean)Properties[PropertyNames.OnlyMatchWholeWordsOrPhrases].Value; }
            set { Properties[PropertyNames.OnlyMatchWholeWordsOrPhrases].Value = value; }
        }

        public String FieldOption
        {
            get { return (String)Properties[PropertyNames.FieldOption].Value; }
            set { Properties[PropertyNames.FieldOption].Value = value; }
        }

        /// <summary>
        /// The <see cref="Melmeto.PolicyProcessingEngine.Logic"/> that defines how the list is evaluated.
        /// </summary>
        public Melmeto.PolicyProcessingEngine.Logic Logic
        {
            get { return (Melmeto.PolicyProcessingEngine.Logic)Properties[LogicPropertyName].Value; }
            set { Properties[LogicPropertyName].Value = value; }
        }

        /// <summary>
        /// The words or phrases held by this condition.
        /// </summary>
        public List<String> List
        {
            get
            {
                // The as cast returns null if the stored value is not a List<String>.
                return Properties[ListPropertyName].Value as List<String>;
            }
        }

        /// <summary>
        /// An empty list is invalid; any list with at least one entry is valid.
        /// </summary>
        public ValidationResult ValidateList(PPEProperty property)
        {
            if (List.Count == 0)
                return property.CreateValidationResult(Validity.Invalid);

            return property.CreateValidationResult(Validity.Valid);
        }

        public override DialogResult ShowEditor(String id)
        {
            // Only the list editor is handled here; any other context id returns DialogResult.None
            // without showing a form.
            String contextId = GetContextId(id);
            if (contextId == ListPropertyName)
            {
                using (StringListEditorForm form = new StringListEditorForm())
                {
                    form.Logic = Logic;
                    form.StringListEditor.Items = List;
                    form.Text = EditFormCaption;
                    form.LogicalAllText = LogicalAllText;
                    form.LogicalAnyText = LogicalAnyText;
                    form.ShowFieldSelection = CanSelectField;
                    form.ShowIgnoreCase = CanIgnoreCase;
                    form.ShowRemoveTrigger = CanRemoveTrigger;
                    form.ShowOnlyMatchWholeWordsOrPhrases = CanMatchWordsAndPhrases;
                    form.OnlyMatchWholeWordsOrPhrases = OnlyMatchWholeWordsOrPhrases;
                    form.RemoveTrigger = RemoveTrigger;
                    form.IgnoreCase = IgnoreCase;
                    form.FieldOption = FieldOption;

                    // Settings are copied back only on OK; a cancelled dialog leaves the
                    // configuration unchanged and returns Cancel.
                    if (form.ShowDialog() == DialogResult.OK)
                    {
                        Logic = form.Logic;
                        // List has no setter, so it is emptied and refilled from the editor's
                        // items instead of being replaced.
                        List.Clear();
                        foreach (String value in form.StringListEditor.Items)
                        {
                            List.Add(value);
                        }
                        IgnoreCase = form.IgnoreCase;
                        FieldOption = form.FieldOption;
                        RemoveTrigger = form.RemoveTrigger;

                        // When the subclass cannot match whole words, the flag is forced to false
                        // no matter what the form returned.
                        if (CanMatchWordsAndPhrases) {
                            OnlyMatchWholeWordsOrPhrases = form.OnlyMatchWholeWordsOrPhrases;
                        }
                        else {
                            OnlyMatchWholeWordsOrPhrases = false;
                        }

                        // The change notification is raised only after every setting has been
                        // written back.
                        FireObjectChange();
                        return DialogResult.OK;
                    }
                    return DialogResult.Cancel;
                }
            }
            return DialogResult.None;
        }

        /// <summary>
        /// Returns the mini markup for the list, or only the preamble when the list is empty.
        /// </summary>
        public override String ToMiniMarkup()
        {
            // An empty list yields only the empty preamble, with no anchor.
            if (List.Count == 0)
                return EmptyToMiniMarkupPreamble;

            StringBuilder sb = new StringBuilder();
            sb.Append(NotEmptyToMiniMarkupPreamble);
            sb.Append(OpenListLink);

            int index = 0;
            foreach (String text in List)
            {
                // Each item passes through ReplaceMarkup before it is wrapped in single quotes.
                sb.Append(String.Format("'{0}'", ReplaceMarkup(text)));
                // The separator depends on position. With three items, index 0 gets ", ", index 1
                // (Count - 2) gets " and ", and index 2 gets nothing, which gives 'a', 'b' and
                // 'c'. A single item gets no separator because 0 is neither -1 nor less than 0.
                if (index == List.Count - 2)
                    sb.Append(" and ");
                else
                    if (index < List.Count - 1)
                        sb.Append(", ");
                index++;
            }
            sb.Append(CloseListLink);
            return sb.ToString();
        }

        /// <summary>
        /// Returns the <see cref="System.String"/> representation of the list, or only the preamble when the list is empty.
        /// </summary>
        public override String ToString()
        {
            // Produces the same enumeration as ToMiniMarkup but from the raw items, with no
            // quotes, no ReplaceMarkup and no anchor, so ['a', 'b'] gives the preamble followed by
            // a and b.
            if (List.Count == 0)
                return EmptyToStringPreamble;

            StringBuilder sb = new StringBuilder();
            sb.Append(NotEmptyToStringPreamble);

            int index = 0;
            foreach (String text in List)
            {
                sb.Append(text);
                if (index == List.Count - 2)
                    sb.Append(" and ");
                else
                    if (index < List.Count - 1)
                        sb.Append(", ");
                index++;
            }
            return sb.ToString();
        }
    }
}
