/*
 * Configures a condition on whether a message is signed, encrypted, either, or neither, stored as
 * a SecurityType value that defaults to Encrypted. ToString and ToMiniMarkup share
 * SecurityTypeToString. The mini-markup wraps the phrase in an anchor named "SignedOrEncrypted",
 * the same literal id ShowEditor checks before opening the option dialog.
 */
using Melmeto.Common;
using Melmeto.Common.UI;
using Melmeto.Connectors.MailRules.Conditions.SignedEncrypted.UI;
using Melmeto.Connectors.MailRules.Transport;
using Melmeto.Messaging;
using Melmeto.PolicyProcessingEngine;

using EPPEValidationResult = Melmeto.PolicyProcessingEngine.ValidationResult;
using DialogResult = System.Windows.Forms.DialogResult;


namespace Melmeto.Connectors.MailRules.Conditions.SignedEncrypted
{
	#region Configuration
	public class Configuration : MailRulesConditionConfiguration
	{
		#region Security Types
		public enum SecurityType
		{
			None = 0,
			Encrypted = 1,
			Signed = 2,
			/// <summary>
			/// Combines both bits, giving the value 3.
			/// </summary>
			SignedOrEncrypted = Signed | Encrypted
		}
		#endregion

		public struct PropertyNames
		{
			public static string MessageSecurityType = "Connectors.MailRules.Conditions.MessageSecurityType";
		}

		#region Properties

		#region MessageSecurityType
		public SecurityType MessageSecurityType
		{
			get
			{
				return (SecurityType)Properties[ PropertyNames.MessageSecurityType ].Value;
			}
			set
			{
				Properties[ PropertyNames.MessageSecurityType ].Value = value;
			}
		}
		#endregion
		#endregion
		#region SecurityTypeToString
		private string SecurityTypeToString()
		{
			// Checks the exact values 0, 1 and 2; 3 or any other value reads as "signed or
			// encrypted".
			if( MessageSecurityType == SecurityType.None )
				return "not signed or encrypted";
			else if( MessageSecurityType == SecurityType.Encrypted )
				return "encrypted";
			else if( MessageSecurityType == SecurityType.Signed )
				return "signed";

			return "signed or encrypted";
		}
		#endregion

		#region ToString
		public override string ToString()
		{
			return string.Format( "The message is {0}" , SecurityTypeToString() );
		}
		#endregion
		#region ToMiniMarkup
		public override string ToMiniMarkup()
		{
			return string.Format( "The message is <a Name=\"SignedOrEncrypted\">{0}</a>" , SecurityTypeToString() );
		}
		#endregion

		#region ShowEditor
		public override System.Windows.Forms.DialogResult ShowEditor( string id )
		{
			if( id == "SignedOrEncrypted" )
			{
				using( SelectOption editor = new SelectOption() )
				{
					editor.SelectedType = MessageSecurityType;
					DialogResult result = editor.ShowDialog();
					// The dialog's own result is returned, and only OK writes the chosen type
					// back; ids other than "SignedOrEncrypted" return Ignore.
					if( result == DialogResult.OK )
						MessageSecurityType = editor.SelectedType;
					return result;
				}
			}

			return DialogResult.Ignore;
		}
		#endregion

		#region DefineProperties
		protected override void DefineProperties()
		{
			base.DefineProperties();
			// No validator is passed for this property.
			DefineProperty( PropertyNames.MessageSecurityType , typeof( SecurityType ) , SecurityType.Encrypted , null );
		}
		#endregion
	}
	#endregion
}
