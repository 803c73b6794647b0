/*
 * Describes the recipient attribute condition, using the label from ToHelper.GetLabel. With an
 * empty Filter both texts fall back to a generic phrase; otherwise they name the condition by
 * Name. ShowEditor routes ToHelper.EditId to ToHelper's editor and other ids to the base editor.
 */
using System.Windows.Forms;
using Melmeto.Connectors.MailRules.Conditions.People.Attributes;

namespace Melmeto.Connectors.MailRules.Conditions.To.Attributes
{
	public class Configuration : People.Attributes.Configuration
	{
		public override string ToMiniMarkup()
		{
            // A zero-length Filter selects the generic wording, and the anchor is still named by
            // the Filter property key.
            if (Filter.Length == 0)
                return string.Format
                    (
                        "The message is <a Name=\"{0}\">{1}</a> a recipient with a combination of <a Name=\"{2}\">Active Directory Attribute Values</a>",
                        ToHelper.EditId,
                        ToHelper.GetLabel(this),
                        Configuration.PropertyNames.Filter
                    );
            
            // Name passes through ConditionConfiguration.ReplaceMarkup before it goes inside the
            // anchor, whereas ToString inserts it unchanged within quotes.
            return string.Format
                (
                    "The message is <a Name=\"{0}\">{1}</a> a recipient meeting the Active Directory Attribute Condition <a Name=\"{2}\">{3}</a>",
                    ToHelper.EditId,
                    ToHelper.GetLabel(this),
                    Configuration.PropertyNames.Filter,
                    PolicyProcessingEngine.ConditionConfiguration.ReplaceMarkup(Name)
                );
		}

		public override string ToString()
		{
            // Plain text makes the same choice on Filter length as the markup, without anchors.
            if (Filter.Length == 0)
                return string.Format
                    (
                        "The message is {0} a recipient with a combination of Active Directory Attribute Values",
                        ToHelper.GetLabel(this)
                    );
            
            return string.Format
                (
                    "The message is {0} a recipient meeting the Active Directory Attribute Condition '{1}'",
                    ToHelper.GetLabel(this),
                    Name
                );
		}

        public override DialogResult ShowEditor(string id)
        {
            if (id == ToHelper.EditId)
                return ToHelper.ShowEditor(this);

            return base.ShowEditor(id);
        }
	}
}
