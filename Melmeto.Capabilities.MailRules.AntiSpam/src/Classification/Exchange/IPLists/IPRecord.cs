/*
 * Defines the abstract IP list entry: an address or range text with an optional expiry, a comment
 * and an identity, kept as named properties that map to shell parameters. Each setter brackets its
 * write with BeginUpdate and EndUpdate on the settings of the filter that owns the record's list,
 * reached through Owner.Owner. The bracket is skipped while either link is unset. Records are only
 * added or removed through the shell, never read or set one by one. Equality, hashing and ordering
 * all follow the IPRange text.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Melmeto.Capabilities.MailRules.AntiSpam.Resources;
using Melmeto.Console;
using Melmeto.Console.Elements;
using Melmeto.DirectoryServices;
using Melmeto.Messaging.Transport.E2007;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.Pipeline;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPLists
{
	[Serializable]
	[XmlInclude(typeof(IPAddressRecord))]
	[XmlInclude(typeof(IPMaskRangeRecord))]
	[XmlInclude(typeof(IPRangeRecord))]
	public abstract class IPRecord : PPEPSObject, IComparable, IComparable<IPRecord>
	{
		#region Property names

		/// <summary>
		/// Keys into Properties; the shell parameter name that each key maps to is in
		/// PSPropertyNames.
		/// </summary>
		public static class PropertyNames
		{
			public const string IPRange = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPLists.IPRecord.IPRange";
			public const string ExpirationEnabled = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPLists.IPRecord.ExpirationEnabled";
			public const string Expiration = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPLists.IPRecord.Expiration";
			public const string Comment = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPLists.IPRecord.Comment";
			public const string Identity = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPLists.IPRecord.Identity";
			public const string Confirm = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPLists.IPRecord.Confirm";
		}

		#endregion

		#region PSProperty names

		public static class PSPropertyNames
		{
			public const string Expiration = "Expiration";
			public const string Comment = "Comment";
			public const string IPRange = "IPRange";
			public const string Identity = "Identity";
			public const string Confirm = "Confirm";
		}

		#endregion

		#region Properties

		public string AddCmdletName { get; set; }
		public string RemoveCmdletName { get; set; }

		/// <summary>
		/// Built fresh on each read so it follows the current ExpirationEnabled; with expiry off,
		/// the record is added without an Expiration parameter, so the stored expiry value is not
		/// sent.
		/// </summary>
		public override PPEPSCmd AddCmdlet
		{
			get {
				if (ExpirationEnabled)
					return new PPEPSCmd(AddCmdletName, PSPropertyNames.IPRange, PSPropertyNames.Expiration, PSPropertyNames.Comment);
				else
					return new PPEPSCmd(AddCmdletName, PSPropertyNames.IPRange, PSPropertyNames.Comment);
			}
		}

		public override PPEPSCmd RemoveCmdlet
		{
			get { return new PPEPSCmd(RemoveCmdletName, PSPropertyNames.Identity, PSPropertyNames.Confirm); }
		}

		public override PPEPSCmd SetCmdlet
		{
			get { return null; }
		}

		public override PPEPSCmd GetCmdlet
		{
			get { return null; }
		}

		/// <summary>
		/// Hashes only IPRange, to match Equals, which holds when the IPRange texts compare equal;
		/// null or empty text hashes to 0.
		/// </summary>
		public override int GetHashCode()
		{
			if (String.IsNullOrEmpty(IPRange))
				return 0;
			return IPRange.GetHashCode();
		}

		public override bool Equals(object obj)
		{
			return CompareTo(obj) == 0;
		}

		/// <summary>
		/// Not serialized; the owning filter sets it again in OnDeserialize and OnPSLoaded.
		/// </summary>
		[XmlIgnore]
		public IPList Owner { get; set; }

		public string Identity
		{
			get { return Properties[PropertyNames.Identity].Value.ToString(); }
			set
			{
				try
				{
					// The owner chain runs from record to IPList to filter; without both links the
					// value is stored with no update bracket.
					if (Owner != null && Owner.Owner != null)
						Owner.Owner.CapabilitySettings.BeginUpdate();

					Properties[PropertyNames.Identity].Value = value;
				}
				finally
				{
					if (Owner != null && Owner.Owner != null)
						Owner.Owner.CapabilitySettings.EndUpdate();
				}
			}
		}

		public virtual string IPRange
		{
			get { return Properties[PropertyNames.IPRange].Value.ToString(); }
			set
			{
				try
				{
					if (Owner != null && Owner.Owner != null)
						Owner.Owner.CapabilitySettings.BeginUpdate();

					Properties[PropertyNames.IPRange].Value = value;
				}
				finally
				{
					if (Owner != null && Owner.Owner != null)
						Owner.Owner.CapabilitySettings.EndUpdate();
				}
			}
		}

		public override IEnumerable<string> RequiredSnapIns
		{
			get { return new string[] { MessageHelper.GetExchangePowerShellName() }; }
		}

		public bool ExpirationEnabled
		{
			get { return (bool)(Properties[PropertyNames.ExpirationEnabled].Value); }
			set
			{
				try
				{
					if (Owner != null && Owner.Owner != null)
						Owner.Owner.CapabilitySettings.BeginUpdate();

					Properties[PropertyNames.ExpirationEnabled].Value = value;
				}
				finally
				{
					if (Owner != null && Owner.Owner != null)
						Owner.Owner.CapabilitySettings.EndUpdate();
				}
			}
		}
		public DateTime Expiration
		{
			get { return (DateTime)(Properties[PropertyNames.Expiration].Value); }
			set
			{
				try
				{
					if (Owner != null && Owner.Owner != null)
						Owner.Owner.CapabilitySettings.BeginUpdate();

					Properties[PropertyNames.Expiration].Value = value;
				}
				finally
				{
					if (Owner != null && Owner.Owner != null)
						Owner.Owner.CapabilitySettings.EndUpdate();
				}
			}
		}

		/// <summary>
		/// Example: an enabled expiry shows as the short date, a space, then the long time, both in
		/// the current culture.
		/// </summary>
		public string ExpirationInfo
		{
			get
			{
				if (!ExpirationEnabled)
					return "Never";
				else
					return String.Format("{0} {1}", Expiration.ToShortDateString(), Expiration.ToLongTimeString());
			}
		}

		public string Comment
		{
			get { return (string)(Properties[PropertyNames.Comment].Value); }
			set
			{
				try
				{
					if (Owner != null && Owner.Owner != null)
						Owner.Owner.CapabilitySettings.BeginUpdate();

					Properties[PropertyNames.Comment].Value = value;
				}
				finally
				{
					if (Owner != null && Owner.Owner != null)
						Owner.Owner.CapabilitySettings.EndUpdate();
				}
			}
		}

		public string Status
		{
			get
			{
				// Compares local DateTime.Now with the stored expiry, so an entry is already
				// expired at the exact expiry instant; with expiry disabled it is always Active.
				if (ExpirationEnabled && DateTime.Now >= Expiration)
					return "Expired";
				return "Active";
			}
		}

		#endregion

		#region Methods

		#region Definition

		protected override void DefineProperties()
		{
			DefineProperty(PropertyNames.ExpirationEnabled, typeof(bool), false);
			// DateTime.MaxValue is the default, so a new record's expiry lies beyond any reachable
			// date until one is set.
			DefinePSProperty(PropertyNames.Expiration, PSPropertyNames.Expiration, typeof(DateTime), DateTime.MaxValue);
			// ValidateAddress is attached to IPRange here, so each record subclass decides which
			// address formats it accepts.
			DefinePSProperty(
				PropertyNames.IPRange,
				PSPropertyNames.IPRange,
				typeof(string),
				string.Empty,
				null,
				ValidateAddress);
			DefinePSProperty(PropertyNames.Identity, PSPropertyNames.Identity, typeof(string), string.Empty);
			DefinePSProperty(PropertyNames.Comment, PSPropertyNames.Comment, typeof(string), string.Empty);
			DefinePSProperty(PropertyNames.Confirm, PSPropertyNames.Confirm, typeof(bool), false);
		}

		protected abstract ValidationResult ValidateAddress(PPEProperty property);

		#endregion
		#region IComparable

		public int CompareTo(object obj)
		{
			return CompareTo(obj as IPRecord);
		}

		public int CompareTo(IPRecord other)
		{
			if (other == null)
				return 1;
			return String.Compare(IPRange, other.IPRange);
		}

		#endregion
		#region ICloneable

		/// <summary>
		/// Copies the command names and the Owner link onto the clone explicitly. The copy then
		/// builds the same add and remove commands and brackets its setters against the same
		/// settings.
		/// </summary>
		public override object Clone()
		{
			IPRecord cloned = (IPRecord)base.Clone();

			cloned.AddCmdletName = AddCmdletName;
			cloned.RemoveCmdletName = RemoveCmdletName;
			cloned.Owner = Owner;

			return cloned;
		}

		#endregion

		#endregion
	}
}
