/*
 * Record lists for IP allow and block list providers, each read with its matching Get cmdlet and
 * requiring the Exchange PowerShell snap-in. Load and save are each bracketed by BeginUpdate and
 * EndUpdate on the owner's capability settings, so Owner must be set before either runs.
 */
using System.Collections.Generic;

using Melmeto.PolicyProcessingEngine;
using Melmeto.Messaging.Transport.E2007;
using System.Xml.Serialization;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPListProviders
{
	public abstract class IPListProviderRecordList : PPEPSObjectCollection<IPListProviderRecord>
	{
		[XmlIgnore]
		public IPListProviderFilter Owner
		{
			get;
			set;
		}
		#region IPPEStateObject Members

		public override IEnumerable<string> RequiredSnapIns
		{
			get { return new string[] { MessageHelper.GetExchangePowerShellName() }; }
		}

		#endregion

		#region IPPEStateObjectEvents Members

		public override void Preload()
		{
			Owner.CapabilitySettings.BeginUpdate();
		}

		public override void Presave()
		{
			Owner.CapabilitySettings.BeginUpdate();
		}

		public override void Postload()
		{
			Owner.CapabilitySettings.EndUpdate();
		}

		public override void Postsave()
		{
			Owner.CapabilitySettings.EndUpdate();
		}

		#endregion
	}

	public class IPAllowListProviderRecordList : IPListProviderRecordList
	{
		public override PPEPSCmd GetCmdlet
		{
			get { return new PPEPSCmd( "Get-IPAllowListProvider" ); }
		}

		protected override IPListProviderRecord CreateNewElement( Dictionary<string, object> properties )
		{
			// The properties are not consulted; the new record is given this list as its argument,
			// and the block list does the same with its own record type.
			return new IPAllowListProviderRecord( this );
		}
	}

	public class IPBlockListProviderRecordList : IPListProviderRecordList
	{
		public override PPEPSCmd GetCmdlet
		{
			get { return new PPEPSCmd( "Get-IPBlockListProvider" ); }
		}

		protected override IPListProviderRecord CreateNewElement( Dictionary<string, object> properties )
		{
			return new IPBlockListProviderRecord( this );
		}
	}
}
