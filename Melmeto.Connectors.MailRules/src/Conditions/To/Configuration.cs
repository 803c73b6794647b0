/*
 * Configures the To recipient condition, a group of nested people conditions, and adds an
 * AddressType flags property. It describes the group in plain text and in mini markup. Both
 * descriptions join each nested configuration's own description with a word chosen by Logic, and
 * may append a sentence for ApplyOnlyAllUsers. ShowEditor sends ToHelper.EditId to ToHelper's
 * editor; otherwise it runs the base editor and restores AddressType if that edit is cancelled.
 */
using System.Text;
using System.Windows.Forms;
using Melmeto.Connectors.MailRules.Conditions.People;
using Melmeto.Messaging;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.MailRules.Conditions.To
{
    public class Configuration : People.Configuration
    {
        protected override void DefineProperties()
        {
            base.DefineProperties();
            // Base properties are defined first; AddressType then defaults to the combined To and
            // Cc flags.
            DefineProperty(PropertyNames.AddressType, typeof(AddressType), Messaging.AddressType.To | Messaging.AddressType.Cc);
        }

        public AddressType AddressType
        {
            get
            {
                // The stored value is cast back to AddressType, so it must hold that enum type.
                return (AddressType) Properties[PropertyNames.AddressType].Value;
            }
            set
            {
                Properties[PropertyNames.AddressType].Value = value;
            }
        }

        /// <summary>
        /// Bifurcation and group expansion are reported as hidden; the all-users option is shown.
        /// </summary>
        protected override bool ShowBifurcationOption
        {
            get 
            { 
                return false;
            }
        }

        protected override bool ShowAllUsersOption
        {
            get
            {
                return true;
            }
        }

        protected override bool ShowExpandGroupsOption
        {
            get
            {
                return false;
            }
        }

        public override string ToString()
		{
			// With no nested conditions only the generic sentence is returned, without the
			// all-users suffix.
			if (Condition.Conditions.Count == 0)
			{
				return string.Format("The message is {0} someone", ToHelper.GetLabel(this));
			}

			var builder = new StringBuilder();
			string text;

            // And joins with " and ", Or with " or ", and any other Logic with a comma; for
            // example, conditions A and B under Or give "A or B".
            if (Logic == Logic.And)
            {
                text = string.Format("{0}and{0}", " ");
            }
            else if (Logic == Logic.Or)
            {
                text = string.Format("{0}or{0}", " ");
            }
            else
            {
                text = ", ";
            }

			for (var i = 0; i < Condition.Conditions.Count; i++)
			{
                builder.Append(((MailRulesConditionConfiguration)Condition.Conditions[i].Configuration).ToString());

                // The separator goes only between items, so a single condition gets none.
                if (i < Condition.Conditions.Count - 1)
				{
					builder.Append(text);
				}
			}

            if (ApplyOnlyAllUsers)
                builder.Append(string.Format(". Policy will apply only when the message is exclusively {0} recipients that meet the condition(s)", ToHelper.GetLabel(this)));

			return builder.ToString();
		}

        public override DialogResult ShowEditor(string id)
        {
            if (id == ToHelper.EditId)
                return ToHelper.ShowEditor(this);

            //keep the address type setting when the edit is cancelled
            var addressType = AddressType;

            var dialogResult = base.ShowEditor(id);

            // Only Cancel restores AddressType; any other result from the base editor is returned
            // as OK.
            if (DialogResult.Cancel == dialogResult)
            {
                AddressType = addressType;
                return DialogResult.Cancel;
            }

            return DialogResult.OK;
        }

        public override string ToMiniMarkup()
        {
            if (Condition.Conditions.Count == 0)
            {
                // The empty markup uses a literal anchor named Conditions around the word someone.
                return string.Format("The message is <a Name=\"{0}\">{1}</a> <a Name=\"{2}\">someone</a>", ToHelper.EditId, ToHelper.GetLabel(this), "Conditions");
            }

            var builder = new StringBuilder();
            string text;

            if (Logic == Logic.And)
            {
                text = string.Format("{0}and{0}", " ");
            }
            else if (Logic == Logic.Or)
            {
                text = string.Format("{0}or{0}", " ");
            }
            else
            {
                text = ", ";
            }

            for (var i = 0; i < Condition.Conditions.Count; i++)
            {
                // Each nested configuration contributes its own mini markup instead of its plain
                // text.
                builder.Append(((MailRulesConditionConfiguration)Condition.Conditions[i].Configuration).ToMiniMarkup());

                if (i < Condition.Conditions.Count - 1)
                {
                    builder.Append(text);
                }
            }

            if (ApplyOnlyAllUsers)
                builder.Append(string.Format(". Policy will apply only when the message is exclusively {0} recipients that meet the condition(s)", ToHelper.GetLabel(this)));

            return builder.ToString();
        }

        public struct PropertyNames
		{
            public static readonly string AddressType = "Connectors.MailRules.Conditions.To.AddressType";
		}
	}
}
