/*
 * Describes the To group-membership condition, using the label from ToHelper.GetLabel. An empty
 * Groups set gives a generic sentence. Otherwise Logic chooses ALL or ANY, and the groups are
 * listed via LocalDirectoryEntryPresentation.SetToString, escaped with ReplaceMarkup and linked in
 * markup, quoted in plain text. ShowEditor routes ToHelper.EditId to ToHelper's editor and other
 * ids to the base editor.
 */
using System.Text;
using System.Windows.Forms;
using Melmeto.Connectors.MailRules.Conditions.People.Groups;
using Melmeto.DirectoryServices.UI;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.MailRules.Conditions.To.Groups
{
    public class Configuration : People.Groups.Configuration
    {
        public override string ToMiniMarkup()
        {
            var builder = new StringBuilder();
            // Both branches leave the groups anchor open, and the single closing tag appended
            // after the if-else ends it, so in the empty case the link covers Active Directory
            // Group.
            if (Groups.IsEmptySet)
            {
                builder.Append
                    (
                        string.Format
                        (
                            "The message is <a Name=\"{0}\">{1}</a> a member of an <a Name=\"{2}\">Active Directory Group",
                            ToHelper.EditId,
                            ToHelper.GetLabel(this),
                            Configuration.PropertyNames.Groups
                        )
                    );
            }
            else
            {
                // Only Logic And gives ALL; every other value gives ANY.
                if (Logic == Logic.And)
                    builder.Append
                        (
                            string.Format
                            (
                                "The message is <a Name=\"{0}\">{1}</a> a member of ALL of the following groups: <a Name=\"{2}\">",
                                ToHelper.EditId,
                                ToHelper.GetLabel(this),
                                Configuration.PropertyNames.Groups
                            )
                        );
                else 
                    builder.Append
                        (
                            string.Format
                            (
                                "The message is <a Name=\"{0}\">{1}</a> a member of ANY of the following groups: <a Name=\"{2}\">", 
                                ToHelper.EditId, 
                                ToHelper.GetLabel(this),
                                Configuration.PropertyNames.Groups
                            )
                        );

                // The set is turned into one string first, and that string is passed through
                // ReplaceMarkup before it enters the anchor.
                builder.Append(ConditionConfiguration.ReplaceMarkup(LocalDirectoryEntryPresentation.SetToString(Groups)));
            }
            // This closes whichever groups anchor the branch above opened.
            builder.Append("</a>");

            return builder.ToString();
        }

        public override string ToString()
        {
            var builder = new StringBuilder();
            if (Groups.IsEmptySet)
            {
                builder.Append(string.Format("The message is {0} a member of an Active Directory Group", ToHelper.GetLabel(this)));
            }
            else
            {
                if (Logic == Logic.And)
                    builder.Append(string.Format("The message is {0} a member of ALL of the following groups: '", ToHelper.GetLabel(this)));
                else
                    builder.Append(string.Format("The message is {0} a member of ANY of the following groups: '", ToHelper.GetLabel(this)));

                // Plain text uses the same set string unescaped, inside single quotes.
                builder.Append(LocalDirectoryEntryPresentation.SetToString(Groups));
                builder.Append("'");
            }

            return builder.ToString();
        }

        public override DialogResult ShowEditor(string id)
        {
            // The label link takes precedence over the base editor.
            if (id == ToHelper.EditId)
                return ToHelper.ShowEditor(this);

            return base.ShowEditor(id);
        }
    }
}
