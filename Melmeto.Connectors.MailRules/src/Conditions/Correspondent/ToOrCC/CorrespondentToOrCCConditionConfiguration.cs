/*
 * Configures a condition that a correspondent appears in the To field, the Cc field, or either,
 * storing an AddressType flag value and an entity name. ToString and ToMiniMarkup choose their
 * wording by comparing that value with exactly CC or exactly TO, and fall back to "To or Cc" for
 * anything else. The mini-markup wraps the field wording in an anchor named by BuildContextId with
 * the AddressType property name. ShowEditor maps that anchor name back through GetContextId to
 * decide whether to open the field chooser.
 */
using System.Windows.Forms;
using Melmeto.Connectors.MailRules.Conditions.People.InsideOutside.UI;
using Melmeto.Messaging;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Common.UI;

namespace Melmeto.Connectors.MailRules.Conditions.Correspondent.ToOrCC
{
	#region Configuration
	public class CorrespondentToOrCCConditionConfiguration : MailRulesConditionConfiguration, ICorrespondentConditionConfiguration
	{
		#region Property Names
		public struct PropertyNames
		{
			public static readonly string AddressType = "Connectors.MailRules.Conditions.Recipient.ToOrCc.AddressType";
			public static readonly string EntityName = "Connectors.MailRules.Conditions.Recipient.ToOrCc.EntityName";
		}
		#endregion

		#region DefineProperties
		protected override void DefineProperties()
		{
			base.DefineProperties();
			// Both flags are set by default, so a new condition covers a correspondent in either
			// field; no validator is passed.
			DefineProperty( PropertyNames.AddressType, typeof(AddressType), AddressType.TO|AddressType.CC , null );
			DefineProperty( PropertyNames.EntityName, typeof (string), string.Empty);
		}
		#endregion

		protected override int Depth
		{
			get { return 1; }
		}

		#region Properties

		#region AddressType
		public AddressType AddressType
		{
			get
			{
				return (AddressType)Properties[PropertyNames.AddressType].Value;
			}
			set
			{
				Properties[PropertyNames.AddressType].Value = value;
			}
		}
		#endregion

		#region EntityName
		public string EntityName
		{
			get
			{
				return (string)Properties[PropertyNames.EntityName].Value;
			}
			set
			{
				Properties[PropertyNames.EntityName].Value = value;
			}
		}
		#endregion
		#endregion

		#region ToString
		public override string ToString()
		{
			// Exact equality is used, so the combined TO|CC value, or any other combination,
			// reaches the final "To or Cc" wording.
			if( this.AddressType == AddressType.CC )
				return string.Format( "Correspondent {0} is in the Cc field of the message" , this.EntityName );
			else if( this.AddressType == AddressType.TO )
				return string.Format( "Correspondent {0} is in the To field of the message" , this.EntityName );

			return string.Format( "Correspondent {0} is in the To or Cc field of the message" , this.EntityName );
		}

		public override string ToMiniMarkup()
		{
			if ( this.AddressType == AddressType.CC )
				return string.Format( "Correspondent {0} is in the <a Name=\"{1}\">Cc field</a> of the message" , this.EntityName , this.BuildContextId(EntityName, PropertyNames.AddressType));
			else if( this.AddressType == AddressType.TO )
				return string.Format("Correspondent {0} is in the <a Name=\"{1}\">To field</a> of the message", this.EntityName, this.BuildContextId(EntityName, PropertyNames.AddressType));

			return string.Format( "Correspondent {0} is in the <a Name=\"{1}\">To or Cc field</a> of the message" , this.EntityName , this.BuildContextId(EntityName, PropertyNames.AddressType));
		}
		#endregion

		#region ShowEditor
		public override System.Windows.Forms.DialogResult ShowEditor( string id )
		{
			// Only the key for the AddressType property opens a dialog; any other key falls
			// through to DialogResult.None.
			string key = GetContextId(id);

			if (key == PropertyNames.AddressType)
			{
                using (EditLocationForm form = new EditLocationForm())
                {
                    // The three option values match the three cases ToString distinguishes, and
                    // the current AddressType is preselected below.
                    form.AddOption(string.Format("Correspondent {0} is in the To or Cc field of the message", this.EntityName), AddressType.TO | AddressType.CC);
                    form.AddOption(string.Format("Correspondent {0} is in the To field of the message", this.EntityName), AddressType.TO);
                    form.AddOption(string.Format("Correspondent {0} is in the Cc field of the message", this.EntityName), AddressType.CC);
                    form.Text = "To or Cc field";
                    form.lblSenderLocation.Text = "Recipient type";

                    form.SelectedItem = AddressType;
                    form.StartPosition = FormStartPosition.CenterParent;

                    using (new WaitCursor())
                    {
                        // On OK the chosen flags replace AddressType; on cancel the stored value
                        // is left unchanged.
                        if (form.ShowDialog() == DialogResult.OK)
                        {
                            AddressType = (AddressType) form.SelectedItem;
                            return DialogResult.OK;
                        }

                        return DialogResult.Cancel;
                    }
                }
			}

			return DialogResult.None;
		}
		#endregion
	}
	#endregion
}
