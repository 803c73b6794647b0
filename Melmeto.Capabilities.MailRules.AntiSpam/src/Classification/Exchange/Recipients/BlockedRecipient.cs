/*
 * A single blocked recipient value, tied to its settings property by the fixed name that
 * PropertyName returns.
 */
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Recipients
{
	public class BlockedRecipient : DataRecord
	{
		#region Properties

		public override string PropertyName
		{
			get
			{
				return "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.RecipientFilter.BlockedRecipientsSettings.BlockedRecipients.Recipient";
			}
		}

		#endregion
	}
}
