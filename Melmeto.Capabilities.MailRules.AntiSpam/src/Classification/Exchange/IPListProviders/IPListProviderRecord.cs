/*
 * Serves as the shared base for one IP list provider entry. Every field lives in the inherited
 * Properties bag under a long key, and DefineProperties pairs that key with the PowerShell
 * parameter name used by the cmdlets. When the record belongs to a list that has an owning filter,
 * each setter brackets its write with BeginUpdate and EndUpdate on that filter's
 * CapabilitySettings. Validators on Name, LookupDomain, BitmaskMatch and RejectionResponse check
 * values before saving, and the Name validator needs the owner's list to detect duplicates.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Xml.Serialization;
using Melmeto.Common.Extensions;
using Melmeto.Messaging;
using Melmeto.Messaging.Transport.E2007;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPListProviders
{
    /// <summary>
    /// XmlInclude lets XmlSerializer write and read the two concrete subclasses wherever this
    /// abstract type is declared.
    /// </summary>
    [XmlInclude(typeof(IPAllowListProviderRecord))]
    [XmlInclude(typeof(IPBlockListProviderRecord))]
    public abstract class IPListProviderRecord : PPEPSObject, IComparable, IComparable<IPListProviderRecord>
    {
        /// <summary>
        /// These are the keys into Properties; PSPropertyNames holds the matching cmdlet parameter
        /// names, and DefineProperties links each pair.
        /// </summary>
        public static class PropertyNames
        {
            public const string Name = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPListProvider.IPListProviderRecord.Name";
            public const string LookupDomain = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPListProvider.IPListProviderRecord.LookupDomain";
            public const string AnyMatch = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPListProvider.IPListProviderRecord.AnyMatch";
            public const string BitmaskMatch = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPListProvider.IPListProviderRecord.BitmaskMatch";
            public const string Enabled = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPListProvider.IPListProviderRecord.Enabled";
            public const string Priority = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPListProvider.IPListProviderRecord.Priority";
            public const string IPAddressesMatch = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPListProvider.IPListProviderRecord.IPAddressesMatch";
            public const string RejectionResponse = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPListProvider.IPListProviderRecord.RejectionResponse";
            public const string Confirm = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPListProvider.IPListProviderRecord.Confirm";
            public const string Identity = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPListProvider.IPListProviderRecord.Identity";
        }

        public static class PSPropertyNames
        {
            public const string Name = "Name";
            public const string LookupDomain = "LookupDomain";
            public const string AnyMatch = "AnyMatch";
            public const string BitmaskMatch = "BitmaskMatch";
            public const string Enabled = "Enabled";
            public const string Priority = "Priority";
            public const string IPAddressesMatch = "IPAddressesMatch";
            public const string RejectionResponse = "RejectionResponse";
            public const string Confirm = "Confirm";
            public const string Identity = "Identity";
        }

        public IPListProviderRecord()
        {            
        }

        public IPListProviderRecord(IPListProviderRecordList owner)
        {
            Owner = owner;   
        }

        /// <summary>
        /// XmlIgnore keeps the back-reference out of serialized output, so a deserialized record
        /// starts with Owner null until a list assigns it.
        /// </summary>
        [XmlIgnore]
        public IPListProviderRecordList Owner { get; set; }

        public string Name
        {
            get
            {
                // Name defaults to string.Empty, and ToString would throw if Value were ever set
                // to null.
                return Properties[PropertyNames.Name].Value.ToString();
            }
            set
            {
                // The finally block makes EndUpdate run even if the assignment throws, so every
                // BeginUpdate is paired with an EndUpdate.
                try
                {
                    // A detached record, such as one built with the parameterless constructor,
                    // skips the update bracketing and just stores the value.
                    if (Owner != null && Owner.Owner != null)
                    {
                        Owner.Owner.CapabilitySettings.BeginUpdate();
                    }

                    Properties[PropertyNames.Name].Value = value;
                }
                finally
                {
                    if (Owner != null && Owner.Owner != null)
                    {
                        Owner.Owner.CapabilitySettings.EndUpdate();
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same bracketing as Name; ValidateDomain checks the value.
        /// </summary>
        public string LookupDomain
        {
            get
            {
                return Properties[PropertyNames.LookupDomain].Value.ToString();
            }
            set
            {
                try
                {
                    if (Owner != null && Owner.Owner != null)
                    {
                        Owner.Owner.CapabilitySettings.BeginUpdate();
                    }

                    Properties[PropertyNames.LookupDomain].Value = value;
                }
                finally
                {
                    if (Owner != null && Owner.Owner != null)
                    {
                        Owner.Owner.CapabilitySettings.EndUpdate();
                    }
                }
            }
        }

        /// <summary>
        /// When true, ValidateBitmaskMatch accepts any BitmaskMatch value. It defaults to true.
        /// </summary>
        public bool AnyMatch
        {
            get
            {
                // This unboxing cast relies on the property being defined as bool with default
                // true.
                return (bool)Properties[PropertyNames.AnyMatch].Value;
            }
            set
            {
                try
                {
                    if (Owner != null && Owner.Owner != null)
                    {
                        Owner.Owner.CapabilitySettings.BeginUpdate();
                    }

                    Properties[PropertyNames.AnyMatch].Value = value;
                }
                finally
                {
                    if (Owner != null && Owner.Owner != null)
                    {
                        Owner.Owner.CapabilitySettings.EndUpdate();
                    }
                }
            }
        }

        /// <summary>
        /// Holds IP address text that ValidateBitmaskMatch checks only when AnyMatch is false.
        /// </summary>
        public string BitmaskMatch
        {
            get
            {
                return Properties[PropertyNames.BitmaskMatch].Value.ToString();
            }
            set
            {
                try
                {
                    if (Owner != null && Owner.Owner != null)
                    {
                        Owner.Owner.CapabilitySettings.BeginUpdate();
                    }

                    Properties[PropertyNames.BitmaskMatch].Value = value;
                }
                finally
                {
                    if (Owner != null && Owner.Owner != null)
                    {
                        Owner.Owner.CapabilitySettings.EndUpdate();
                    }
                }
            }
        }

        /// <summary>
        /// Identity is what the Set and Remove cmdlets use to select the provider. It defaults to
        /// empty.
        /// </summary>
        public string Identity
        {
            get
            {
                return Properties[PropertyNames.Identity].Value.ToString();
            }
            set
            {
                try
                {
                    if (Owner != null && Owner.Owner != null)
                    {
                        Owner.Owner.CapabilitySettings.BeginUpdate();
                    }

                    Properties[PropertyNames.Identity].Value = value;
                }
                finally
                {
                    if (Owner != null && Owner.Owner != null)
                    {
                        Owner.Owner.CapabilitySettings.EndUpdate();
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same bracketing as Name and defaults to true.
        /// </summary>
        public bool Enabled
        {
            get
            {
                return (bool)Properties[PropertyNames.Enabled].Value;
            }
            set
            {
                try
                {
                    if (Owner != null && Owner.Owner != null)
                    {
                        Owner.Owner.CapabilitySettings.BeginUpdate();
                    }

                    Properties[PropertyNames.Enabled].Value = value;
                }
                finally
                {
                    if (Owner != null && Owner.Owner != null)
                    {
                        Owner.Owner.CapabilitySettings.EndUpdate();
                    }
                }
            }
        }

        /// <summary>
        /// The default comes from DefineProperties and depends on how many records the owner's list
        /// holds.
        /// </summary>
        public int Priority
        {
            get
            {
                return (int)Properties[PropertyNames.Priority].Value;
            }
            set
            {
                try
                {
                    if (Owner != null && Owner.Owner != null)
                    {
                        Owner.Owner.CapabilitySettings.BeginUpdate();
                    }

                    Properties[PropertyNames.Priority].Value = value;
                }
                finally
                {
                    if (Owner != null && Owner.Owner != null)
                    {
                        Owner.Owner.CapabilitySettings.EndUpdate();
                    }
                }
            }
        }

        /// <summary>
        /// Replacing the whole collection is bracketed; edits to items inside the returned
        /// collection are not routed through this setter.
        /// </summary>
        public PPEObjectCollectionEx<IPAddressMatch> IPAddressesMatch
        {
            get
            {
                return (PPEObjectCollectionEx<IPAddressMatch>)Properties[PropertyNames.IPAddressesMatch].Value;
            }
            set
            {
                try
                {
                    if (Owner != null && Owner.Owner != null)
                    {
                        Owner.Owner.CapabilitySettings.BeginUpdate();
                    }

                    Properties[PropertyNames.IPAddressesMatch].Value = value;
                }
                finally
                {
                    if (Owner != null && Owner.Owner != null)
                    {
                        Owner.Owner.CapabilitySettings.EndUpdate();
                    }
                }
            }
        }

        /// <summary>
        /// ValidateRejectionResponse limits this text to ASCII and at most 240 characters.
        /// </summary>
        public string RejectionResponse
        {
            get
            {
                return Properties[PropertyNames.RejectionResponse].Value.ToString();
            }
            set
            {
                try
                {
                    if (Owner != null && Owner.Owner != null)
                    {
                        Owner.Owner.CapabilitySettings.BeginUpdate();
                    }

                    Properties[PropertyNames.RejectionResponse].Value = value;
                }
                finally
                {
                    if (Owner != null && Owner.Owner != null)
                    {
                        Owner.Owner.CapabilitySettings.EndUpdate();
                    }
                }
            }
        }

        /// <summary>
        /// Four fields get validators, which receive the property being checked and read the
        /// current values through the typed getters.
        /// </summary>
        protected override void DefineProperties()
        {
            DefinePSProperty(PropertyNames.Name, PSPropertyNames.Name, typeof(string), string.Empty, null, ValidateName);
            DefinePSProperty(PropertyNames.LookupDomain, PSPropertyNames.LookupDomain, typeof(string), string.Empty, null, ValidateDomain);
            DefinePSProperty(PropertyNames.AnyMatch, PSPropertyNames.AnyMatch, typeof(bool), true);
            DefinePSProperty(PropertyNames.BitmaskMatch, PSPropertyNames.BitmaskMatch, typeof(string), string.Empty, null, ValidateBitmaskMatch);
            DefinePSProperty(PropertyNames.Enabled, PSPropertyNames.Enabled, typeof(bool), true);
            // A detached record gets priority 1. With an owner whose list holds 3 records, the
            // default is 4, which places the new record after them.
            DefinePSProperty(PropertyNames.Priority, PSPropertyNames.Priority, typeof(int), Owner == null ? 1 : Owner.Owner.List.Count + 1);
            DefinePSProperty(PropertyNames.IPAddressesMatch, PSPropertyNames.IPAddressesMatch, typeof(PPEObjectCollectionEx<IPAddressMatch>), new PPEObjectCollectionEx<IPAddressMatch>());
            DefinePSProperty(PropertyNames.RejectionResponse, PSPropertyNames.RejectionResponse, typeof(string), string.Empty, null, ValidateRejectionResponse);
            DefinePSProperty(PropertyNames.Identity, PSPropertyNames.Identity, typeof(string), string.Empty);
            // Confirm defaults to false and is passed to the Remove cmdlets.
            DefinePSProperty(PropertyNames.Confirm, PSPropertyNames.Confirm, typeof(bool), false);
        }

        /// <summary>
        /// The clone gets this record's Owner, so its setters and Name validation use the same list
        /// and filter as the original.
        /// </summary>
        public override object Clone()
        {
            IPListProviderRecord clone = base.Clone() as IPListProviderRecord;
            
            clone.Owner = Owner;
            
            return clone;
        }

        public override IEnumerable<string> RequiredSnapIns
        {
            get
            {
                return new string[] { MessageHelper.GetExchangePowerShellName() };
            }
        }

        /// <summary>
        /// An empty name is always invalid. Otherwise the name must differ, ignoring case, from
        /// every other record in the owner's list, so "ListA" next to "lista" fails. The duplicate
        /// check runs only when Owner and Owner.Owner are set.
        /// </summary>
        private ValidationResult ValidateName(PPEProperty property)
        {
            if (string.IsNullOrEmpty(Name))
            {
                return property.CreateValidationResult(Validity.Invalid);
            }

            // ReferenceEquals skips this record itself, which would otherwise match its own name.
            if (Owner != null && Owner.Owner != null)
            {
                foreach (IPListProviderRecord r in Owner.Owner.List)
                {
                    if (!ReferenceEquals(r, this) && r.Name.Equals(Name, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return property.CreateValidationResult(Validity.Invalid);
                    }
                }
            }

            return property.CreateValidationResult(Validity.Valid);
        }

        private ValidationResult ValidateDomain(PPEProperty property)
        {
            // The domain must be non-empty and pass SmtpAddress.IsValidDomain.
            if (string.IsNullOrEmpty(LookupDomain) || !SmtpAddress.IsValidDomain(LookupDomain))
            {
                return property.CreateValidationResult(Validity.Invalid);
            }

            return property.CreateValidationResult(Validity.Valid);
        }

        private ValidationResult ValidateRejectionResponse(PPEProperty property)
        {
            // Text that the ASCII conversion changes is rejected, because it differs from its
            // converted form.
            if(!RejectionResponse.ToASCII().Equals(RejectionResponse))
            {
                return property.CreateValidationResult(Validity.Invalid);
            }

            // An empty response is valid. A length of 240 passes and 241 fails.
            if(!string.IsNullOrEmpty(RejectionResponse) && RejectionResponse.Length > 240)
            {
                return property.CreateValidationResult(Validity.Invalid);
            }

            return property.CreateValidationResult(Validity.Valid);
        }

        /// <summary>
        /// With AnyMatch true, the result is always Valid. With AnyMatch false, an empty bitmask
        /// passes only if IPAddressesMatch has at least one entry; otherwise the text must parse as
        /// an IP address and print back the same, ignoring case.
        /// </summary>
        private ValidationResult ValidateBitmaskMatch(PPEProperty property)
        {
            IPAddress ip = IPAddress.None;

            if (!AnyMatch)
            {
                if (string.IsNullOrEmpty(BitmaskMatch) && IPAddressesMatch.Count > 0)
                {
                    return property.CreateValidationResult(Validity.Valid);
                }

                if (!IPAddress.TryParse(BitmaskMatch, out ip) || ReferenceEquals(ip, IPAddress.None) 
                    || !ip.ToString().Equals(BitmaskMatch, StringComparison.InvariantCultureIgnoreCase))
                {
                    return property.CreateValidationResult(Validity.Invalid);
                }
            }

            return property.CreateValidationResult(Validity.Valid);
        }

        /// <summary>
        /// A null argument or a non-record argument becomes null through the as cast and yields -1.
        /// </summary>
        public int CompareTo(object obj)
        {
            return CompareTo(obj as IPListProviderRecord);
        }

        /// <summary>
        /// This returns 0 only when Name and LookupDomain both match ignoring case, and -1
        /// otherwise; it never returns a positive value.
        /// </summary>
        public int CompareTo(IPListProviderRecord other)
        {
            if (ReferenceEquals(other, null))
            {
                return -1;
            }

            if (string.Equals(Name, other.Name, StringComparison.InvariantCultureIgnoreCase)
                && string.Equals(LookupDomain, other.LookupDomain, StringComparison.InvariantCultureIgnoreCase))
            {
                return 0;
            }

            return -1;
        }
    }
}
