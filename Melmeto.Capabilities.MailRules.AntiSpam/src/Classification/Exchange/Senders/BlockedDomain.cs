/*
 * A blocked-domain record stored under its own property name; a new record counts as valid only
 * when SmtpAddress.IsValidDomain accepts its text.
 */
using Melmeto.Messaging;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Senders
{
	public class BlockedDomain : DataRecord
	{
		public override string PropertyName
		{
			get { return "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.SenderFilter.BlockedDomain.Address"; }
		}

		/// <summary>
		/// Sub classes should override this method to perform validation when a new record is created
		/// </summary>
		protected override bool CheckValid()
		{
			return SmtpAddress.IsValidDomain(Record);
		}
	}
}
