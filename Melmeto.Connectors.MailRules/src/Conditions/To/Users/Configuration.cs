/*
 * Describes a nested user-or-group recipient condition as plain text and mini markup, labelled
 * with ToHelper's To, Cc or To/Cc choice. Distribution groups are allowed in its list. Clicks on
 * the label anchor open the shared recipient-type editor, and other anchors go to the base editor.
 */
using System;
using System.Text;
using System.Windows.Forms;
using Melmeto.DirectoryServices.UI;
using Melmeto.DirectoryServices;

namespace Melmeto.Connectors.MailRules.Conditions.To.Users
{
	public class Configuration : People.Users.Configuration
	{
		#region PROPERTIES

		protected override Boolean AllowGroups { get { return true; } }

		#endregion

		#region PUBLIC METHODS

		public override String ToMiniMarkup() {
            StringBuilder message = new StringBuilder();
            if (Users.IsEmptySet)
            {
                message.Append(String.Format("The message is <a Name=\"{0}\">{1}</a> a <a Name=\"{2}\">user or distribution group</a>",
                    ToHelper.EditId, ToHelper.GetLabel(this), PropertyNames.Users));
            }
            else
            {
                // With entries, the Users anchor is left open so the listed names, passed through
                // ReplaceMarkup, become its link text; the Append after them closes it.
                message.Append(String.Format("The message is <a Name=\"{0}\">{1}</a> a user or distribution group in the following list: <a Name=\"{2}\">",
                    ToHelper.EditId, ToHelper.GetLabel(this), PropertyNames.Users));
                message.Append(ReplaceMarkup(LocalDirectoryEntryPresentation.SetToString(Users)));
                message.Append("</a>");
            }
            return message.ToString();
		}

		public override String ToString() {
            StringBuilder message = new StringBuilder();
            if (Users.IsEmptySet)
            {
                message.Append(String.Format("The message is {0} a user or group", ToHelper.GetLabel(this)));
            }
            else
            {
                // Plain text lists the same entries in single quotes, without the ReplaceMarkup
                // step used for markup.
                message.Append(String.Format("The message is {0} a user or group in the following list: '", ToHelper.GetLabel(this)));
                message.Append(LocalDirectoryEntryPresentation.SetToString(Users));
                message.Append("'");
            }
            return message.ToString();
		}

		public override DialogResult ShowEditor( String id ) {
			if(id == ToHelper.EditId) {
				return ToHelper.ShowEditor( this );
			}
			return base.ShowEditor( id );
		}

		#endregion
	}
}
