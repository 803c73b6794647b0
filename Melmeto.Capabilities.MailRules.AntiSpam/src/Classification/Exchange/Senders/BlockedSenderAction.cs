namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Senders
{
	/// <summary>
	/// This class defines the possible actions to take when 
	/// a matching sender is encountered.
	/// </summary>
	public static class BlockedSenderAction
	{
		/// <summary>
		/// Rejects the message.
		/// </summary>
		public static readonly string Reject = "Reject";

		/// <summary>
		/// Stamps the message status.
		/// </summary>
		public static readonly string StampStatus = "StampStatus";
	}
}
