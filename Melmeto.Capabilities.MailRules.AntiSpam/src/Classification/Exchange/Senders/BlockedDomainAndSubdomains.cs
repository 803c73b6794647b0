/*
 * A record that blocks a domain together with its subdomains; it counts as valid only when
 * SmtpDomainWithSubdomains.TryParse accepts the record text, and the parsed value is then
 * discarded.
 */
using Melmeto.Messaging;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Senders
{
	public class BlockedDomainAndSubdomains : DataRecord
	{
		public override string PropertyName
		{
			get { return "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.SenderFilter.BlockedDomainAndSubdomains.Address"; }
		}

		/// <summary>
		/// Sub classes should override this method to perform validation when a new record is created
		/// </summary>
		protected override bool CheckValid()
		{
			SmtpDomainWithSubdomains result;
			return SmtpDomainWithSubdomains.TryParse(Record, out result);
		}
	}
}
