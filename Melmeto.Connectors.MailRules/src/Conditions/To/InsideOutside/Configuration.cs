/*
 * Renders the inside/outside-organization recipient condition as plain text and as mini markup,
 * taking its To, Cc or To/Cc label from ToHelper. Clicks on that label's anchor go to the shared
 * recipient-type editor, while other anchors, such as Location, go to the base editor.
 */
using System;
using System.Windows.Forms;

namespace Melmeto.Connectors.MailRules.Conditions.To.InsideOutside
{
	public class Configuration : People.InsideOutside.Configuration
	{
		#region METHODS

		public override string ToMiniMarkup() {
			if ( Location == People.InsideOutside.Location.Inside ) {
				// The first anchor carries ToHelper.EditId, which ShowEditor below matches to open
				// the recipient-type dialog.
				return String.Format( "The message is <a Name=\"{0}\">{1}</a> someone <a Name=\"{2}\">inside</a> your organization",
					ToHelper.EditId, ToHelper.GetLabel(this), PropertyNames.Location );
			}
			return String.Format( "The message is <a Name=\"{0}\">{1}</a> someone <a Name=\"{2}\">outside</a> your organization",
				ToHelper.EditId, ToHelper.GetLabel(this), PropertyNames.Location );
		}

		public override String ToString() {
			if ( Location == People.InsideOutside.Location.Inside ) {
				return String.Format( "The message is {0} someone inside your organization", ToHelper.GetLabel(this) );
			}
			return String.Format( "The message is {0} someone outside your organization", ToHelper.GetLabel(this) );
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
