using Melmeto.Common;

namespace Melmeto.Messaging.TemplateIntegration
{
	/// <summary>
	/// A message will have one type of message action.
	/// </summary>
	public enum MessageAction
	{
		/// <summary>
		/// The message will not have any disclaimer
		/// </summary>
		[EnumDescription("Don't add disclaimer")]
		DoNotDisclaim = 0,

		/// <summary>
		/// Add disclaimer to the body of the message
		/// </summary>
		[EnumDescription("Add disclaimer to body of message")]
		AddDisclaimer = 1,

		/// <summary>
		/// Add the plain text version of the disclaimer as an attachment
		/// </summary>
		[EnumDescription("Add plain text version of the disclaimer as an attachment")]
		AddDisclaimerAsAttachment = 2,

		/// <summary>
		/// The original message is being added as an attachment
		/// </summary>
		[EnumDescription("Add original email as an attachment to the message below")]
		AddOriginalMessageAsAttachment = 3,
	}
}
