/*
 * IP allow and block lists read through Exchange cmdlets, where each entry's IP range text decides
 * which record type is made. The two concrete lists differ only in their Get cmdlet and in the add
 * and remove cmdlet names stamped on each record. As with the provider lists, load and save are
 * bracketed by BeginUpdate and EndUpdate on the owner's capability settings.
 */
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Net.Sockets;

using Melmeto.PolicyProcessingEngine;
using Melmeto.Messaging.Transport.E2007;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPLists
{
	public abstract class IPList : PPEPSObjectCollection<IPRecord>
	{
		#region Methods

		protected abstract void InitializeIPRecord( IPRecord record );

		protected override IPRecord CreateNewElement( Dictionary<string, object> properties )
		{
			IPRecord record = null;

			// Without an IPRange key, no record is made and null is returned.
			if ( properties.ContainsKey( "IPRange" ) )
			{
				IPRange range = IPRange.Parse( properties[ "IPRange" ].ToString() );
				// A single address and a CIDR range both become an IPAddressRecord, a netmask
				// range becomes an IPMaskRangeRecord, and a low-high range becomes an
				// IPRangeRecord; any other format throws NotSupportedException.
				if ( range.RangeFormat == IPRange.Format.SingleAddress )
				{
					record = CreateIPAddressRecord();
				}
				else if ( range.RangeFormat == IPRange.Format.Netmask )
				{
					record = CreateIPMaskRangeRecord();
				}
				else if ( range.RangeFormat == IPRange.Format.LoHi )
				{
					record = CreateIPRangeRecord();
				}
				else if ( range.RangeFormat == IPRange.Format.CIDR )
				{
					record = CreateIPAddressRecord();
				}
				else
				{
					throw new System.NotSupportedException();
				}
				InitializeIPRecord( record );
			}

			return record;
		}

		#endregion

		[XmlIgnore]
		public ClassificationProvider Owner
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

		/// <summary>
		/// Owner is dereferenced here, so it must be set before loading.
		/// </summary>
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

		/// <summary>
		/// Each factory sets Owner to this list and stamps the list's cmdlet names, so records made
		/// directly carry the same names as those made while loading.
		/// </summary>
		public IPAddressRecord CreateIPAddressRecord()
		{
			IPAddressRecord record = new IPAddressRecord();
			record.Owner = this;
			InitializeIPRecord( record );
			return record;
		}
		public IPRangeRecord CreateIPRangeRecord()
		{
			IPRangeRecord record = new IPRangeRecord();
			record.Owner = this;
			InitializeIPRecord( record );
			return record;
		}
		public IPMaskRangeRecord CreateIPMaskRangeRecord()
		{
			IPMaskRangeRecord record = new IPMaskRangeRecord();
			record.Owner = this;
			InitializeIPRecord( record );
			return record;
		}
	}

	public class IPAllowList : IPList
	{
		protected override void InitializeIPRecord( IPRecord record )
		{
			record.RemoveCmdletName = "Remove-IPAllowListEntry";
			record.AddCmdletName = "Add-IPAllowListEntry";
		}

		public override PPEPSCmd GetCmdlet
		{
			get { return new PPEPSCmd( "Get-IPAllowListEntry" ); }
		}
	}

	public class IPBlockList : IPList
	{
		protected override void InitializeIPRecord( IPRecord record )
		{
			record.RemoveCmdletName = "Remove-IPBlockListEntry";
			record.AddCmdletName = "Add-IPBlockListEntry";
		}

		public override PPEPSCmd GetCmdlet
		{
			get { return new PPEPSCmd( "Get-IPBlockListEntry" ); }
		}
	}
}
