/*
 * Collection of blocked phrases read through PowerShell with the Exchange snap-in loaded.
 * Get-ContentFilterPhrase is run with no parameter names, and each element is built as a fresh
 * BadFilterPhrase without reading the passed properties.
 */
using Melmeto.Messaging.Transport.E2007;
using Melmeto.PolicyProcessingEngine;
using System.Collections.Generic;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Content
{
	public class BadContentFilterPhraseList : PPEPSObjectCollection<BadFilterPhrase>
	{
		protected override BadFilterPhrase CreateNewElement(Dictionary<string, object> properties)
		{
			return new BadFilterPhrase();
		}

		public override IEnumerable<string> RequiredSnapIns
		{
			get { return new string[] { MessageHelper.GetExchangePowerShellName() }; }
		}

		public override PPEPSCmd GetCmdlet
		{
			get
			{
				return new PPEPSCmd("Get-ContentFilterPhrase", null);
			}
		}
	}
}
