#region Using Directives

using Melmeto.Common;

#endregion

namespace Melmeto.Connectors.MailRules.Disclaimers
{
	/// <summary>
	/// Specifies possible actions that can be performed by a disclaimer
	/// </summary>
	public enum MessageAction
	{
		/// <summary>
		/// Each description is the text shown for its action. DoNotDisclaim is zero, so it is the
		/// default value.
		/// </summary>
		[EnumDescription( "Don't add disclaimer" )]
		DoNotDisclaim,
		[EnumDescription( "Add disclaimer to body of message" )]
		AddDisclaimer,
		[EnumDescription( "Add plain text version of the disclaimer as an attachment" )]
		AddDisclaimerAsAttachment,
		[EnumDescription( "Add original email as an attachment to the message below" )]
		AddOriginalMessageAsAttachment
	}
}
