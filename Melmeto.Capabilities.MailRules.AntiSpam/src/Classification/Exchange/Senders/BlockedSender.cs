/*
 * A blocked-sender record that is known by its property name and adds no validity check of its
 * own.
 */
using Melmeto.Messaging;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Senders
{
	public class BlockedSender : DataRecord
	{
		public override string PropertyName
		{
			get { return "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.SenderFilter.BlockedSender.Address"; }
		}
	}
}
