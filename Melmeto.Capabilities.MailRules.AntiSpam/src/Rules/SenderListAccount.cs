/*
 * Holds one sender-list entry as two defined properties, Address and AddressType, and validates
 * the text according to the type. IsMemberOf decides whether an incoming sender matches the entry,
 * by exact address, exact domain, or domain plus any subdomain. The Sync properties read and write
 * matching exemption records in the content, sender-ID and Commtouch filter lists that the owning
 * SenderListRulesProvider locates. Each write is wrapped in BeginUpdate and EndUpdate on the
 * capability's Settings. Owner must be set, through the three-argument constructor or Clone,
 * before any Sync property or CapabilitySettings is used.
 */
using System;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Commtouch;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Content;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.SenderId;
using Melmeto.Common;
using Melmeto.Messaging;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules
{
    /// <summary>
    /// Represents an account that the rule should affect.
    /// </summary>
    public class SenderListAccount : PPEObject, IComparable, IComparable<SenderListAccount>
    {
        #region Properties..

        /// <summary> 
        /// Contains constant string values which are the names of the associated properties.
        /// </summary>
        public static class PropertyNames
        {           
            /// <summary>
            /// Keys into Properties; DefineProperties and the Address and AddressType accessors all
            /// go through these same names.
            /// </summary>
            public static readonly string Address    = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.SenderAccount.Address";
            public static readonly string AddressType = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.SenderAccount.AddressType";
        }

        /// <summary>
        /// Owning object for this address
        /// </summary>
        private SenderListRulesProvider Owner { get; set; }

        /// <summary>
        /// Walks the capabilities of the connector that owns the provider's feature and returns the
        /// first Settings object found, or null when no capability has one.
        /// </summary>
        private Settings CapabilitySettings
        {
            get
            {
                foreach (var capability in (Owner.Configuration.Feature.Parent as Connector).Capabilities)
                {
                    if (capability.Settings is Settings)
                        return capability.Settings as Settings;
                }
                return null;
            }
        }
        #endregion Properties...

        #region Constructors...

        /// <summary>
        /// Initializes a new instance of the <see cref="SenderListAccount"/> class.
        /// </summary>
        public SenderListAccount()
        {
        }

        /// <summary>
        /// Overloaded constructor. Initializes a new instance of the <see cref="SenderListAccount"/> class.
        /// </summary>
        /// <param name="owner" type="Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.SenderListRulesProvider">
        ///     <para>
        ///         rules object.
        ///     </para>
        /// </param>
        /// <param name="address" type="System.String">
        ///     <para>
        ///         A string that contains an address.
        ///     </para>
        /// </param>
        /// <param name="addressType" type="Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.AddressType">
        ///     <para>
        ///         An address type.
        ///     </para>
        /// </param>
        public SenderListAccount(SenderListRulesProvider owner, string address, AddressType addressType)
        {
            Address = address;
            AddressType = addressType;
            // The parameterless constructor leaves Owner null, so only this constructor or Clone
            // gives an entry a provider for its Sync properties.
            Owner = owner;
        }

        #endregion Constructors...

        #region Methods...

        /// <summary>
        /// Defines properties of a given account
        /// </summary>
        protected override void DefineProperties()
        {
            // Address starts empty and is checked by ValidateProperty on change; AddressType has
            // no validator.
            DefineProperty(PropertyNames.Address, typeof(string), string.Empty, ValidateProperty);
            DefineProperty(PropertyNames.AddressType, typeof(AddressType), default(AddressType));
        }

        /// <summary>
        /// Clones the object.
        /// </summary>
        public override object Clone()
        {
            var clone = base.Clone() as SenderListAccount;
            // Owner is not a defined property, so it is assigned here to keep the clone tied to
            // the same provider and its filter lists.
            clone.Owner = Owner;
            return clone;
        }

        /// <summary>
        /// Validates the email address or domain an account contains
        /// depending on the address type.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <returns></returns>
        private ValidationResult ValidateProperty(PPEProperty property)
        {
            // Validity depends on the type as well as the text: 'example.com' passes as Domain or
            // DomainWithSubdomains but fails as EmailAddress, because there it must parse as an
            // SMTP address.
            switch (AddressType)
            {
                case AddressType.EmailAddress:
                    if (SmtpAddress.IsValidSmtpAddress(Address))
                        return property.CreateValidationResult(Validity.Valid);
                    break;
                case AddressType.Domain:
                case AddressType.DomainWithSubdomains:
                    if (SmtpAddress.IsValidDomain(Address))
                        return property.CreateValidationResult(Validity.Valid);
                    break;
            }

            // Any type without a case, and any text failing its check, is reported as invalid.
            return property.CreateValidationResult(Validity.Invalid);
        }

        #endregion Methods...

        #region Properties...

        /// <summary>
        /// A property that represents the address
        /// </summary>
        public string Address
        {
            get { return (string)Properties[PropertyNames.Address].Value; }
            // Stored trimmed, so ' example.com ' is kept as 'example.com'; later comparisons
            // therefore ignore surrounding spaces in the input.
            set { Properties[PropertyNames.Address].Value = value.Trim(); }
        }

        /// <summary>
        /// A property that represents the address type
        /// </summary>
        public AddressType AddressType
        {
            get { return (AddressType)Properties[PropertyNames.AddressType].Value; }
            set { Properties[PropertyNames.AddressType].Value = value; }
        }

        /// <summary>
        /// Gets the display name for the address type.
        /// </summary>
        /// <value>The type of the display name for address.</value>
        public string AddressTypeDisplayName
        {
            // Text comes from the EnumDescription attribute on the current AddressType value.
            get { return EnumDescriptionAttribute.GetDescription(AddressType); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [synchronize content filter].
        /// </summary>
        /// <value><c>true</c> if [synchronize content filter]; otherwise, <c>false</c>.</value>
        public bool SyncContentFilter
        {
            get
            {
                // Only EmailAddress and Domain entries map to a content-filter list, and
                // DomainWithSubdomains always reads false; true means a record with the same text,
                // compared ignoring case, exists.
                switch (AddressType)
                {
                    case AddressType.EmailAddress:
                        return Owner.GetRecord<BypassedSender>(Owner.ContentFilterProvider.BypassSettings.BypassedSenders, Address) != null;
                    case AddressType.Domain:
                        return Owner.GetRecord<BypassedSenderDomain>(Owner.ContentFilterProvider.BypassSettings.BypassedSenderDomains, Address) != null;
                    default:
                        return false;
                }
            }
            set
            {
                try
                {
                    // BeginUpdate and EndUpdate are paired through finally, so the update is
                    // closed even when a list change throws.
                    CapabilitySettings.BeginUpdate();

                    // Adding replaces any duplicate that differs only in case, and removing an
                    // absent record does nothing; DomainWithSubdomains entries change no list.
                    if (value)
                    {
                        switch (AddressType)
                        {
                            case AddressType.EmailAddress:
                                Owner.AddRecord<BypassedSender>(Owner.ContentFilterProvider.BypassSettings.BypassedSenders, Address);
                                break;
                            case AddressType.Domain:
                                Owner.AddRecord<BypassedSenderDomain>(Owner.ContentFilterProvider.BypassSettings.BypassedSenderDomains, Address);
                                break;
                        }
                    }
                    else
                    {
                        switch (AddressType)
                        {
                            case AddressType.EmailAddress:
                                Owner.RemoveRecord<BypassedSender>(Owner.ContentFilterProvider.BypassSettings.BypassedSenders, Address);
                                break;
                            case AddressType.Domain:
                                Owner.RemoveRecord<BypassedSenderDomain>(Owner.ContentFilterProvider.BypassSettings.BypassedSenderDomains, Address);
                                break;
                        }
                    }
                }
                finally
                {
                    CapabilitySettings.EndUpdate();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [synchronize sender identifier settings].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [synchronize sender identifier settings]; otherwise, <c>false</c>.
        /// </value>
        public bool? SyncSenderId
        {
            get
            {
                if ((AddressType == AddressType.EmailAddress))
                {
                    // Null marks the setting as not applicable to single addresses.
                    return null;
                }
                // Both Domain and DomainWithSubdomains entries are looked up in BlockedDomains.
                return Owner.GetRecord<ExcludedSenderDomain>(Owner.SenderIdFilterProvider.BypassedAddressesSettings.BlockedDomains, Address) != null;
            }
            set
            {
                try
                {
                    CapabilitySettings.BeginUpdate();

                    // Only plain Domain entries are written; the early return still runs the
                    // finally block, so BeginUpdate and EndUpdate stay paired.
                    if (AddressType != AddressType.Domain)
                        return;

                    // Null and false both remove the domain from BlockedDomains.
                    if ((value.HasValue && value.HasValue && value.Value))
                    {
                        Owner.AddRecord<ExcludedSenderDomain>(Owner.SenderIdFilterProvider.BypassedAddressesSettings.BlockedDomains, Address);
                    }
                    else
                    {
                        Owner.RemoveRecord<ExcludedSenderDomain>(Owner.SenderIdFilterProvider.BypassedAddressesSettings.BlockedDomains, Address);
                    }
                }
                finally
                {
                    CapabilitySettings.EndUpdate();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [synchronize commtouch filter].
        /// </summary>
        /// <value><c>true</c> if [synchronize commtouch filter]; otherwise, <c>false</c>.</value>
        public bool SyncCommtouch
        {
            get
            {
                // Uses the same mapping as the content filter: addresses are looked up in
                // SenderList, plain domains in SenderDomains, and any other type reads false.
                switch (AddressType)
                {
                    case AddressType.EmailAddress:
                        return Owner.GetRecord<CommtouchBypassedSender>(Owner.CommtouchFilterProvider.CommtouchExclusionSettings.SenderList, Address) != null;
                    case AddressType.Domain:
                        return Owner.GetRecord<CommtouchBypassedSenderDomain>(Owner.CommtouchFilterProvider.CommtouchExclusionSettings.SenderDomains, Address) != null;
                    default:
                        return false;
                }
            }
            set
            {
                try
                {
                    CapabilitySettings.BeginUpdate();

                    // Writes follow the same type mapping, so DomainWithSubdomains entries leave
                    // both Commtouch lists unchanged.
                    if (value)
                    {
                        switch (AddressType)
                        {
                            case AddressType.EmailAddress:
                                Owner.AddRecord<CommtouchBypassedSender>(Owner.CommtouchFilterProvider.CommtouchExclusionSettings.SenderList, Address);
                                break;
                            case AddressType.Domain:
                                Owner.AddRecord<CommtouchBypassedSenderDomain>(Owner.CommtouchFilterProvider.CommtouchExclusionSettings.SenderDomains, Address);
                                break;
                        }
                    }
                    else
                    {
                        switch (AddressType)
                        {
                            case AddressType.EmailAddress:
                                Owner.RemoveRecord<CommtouchBypassedSender>(Owner.CommtouchFilterProvider.CommtouchExclusionSettings.SenderList, Address);
                                break;
                            case AddressType.Domain:
                                Owner.RemoveRecord<CommtouchBypassedSenderDomain>(Owner.CommtouchFilterProvider.CommtouchExclusionSettings.SenderDomains, Address);
                                break;
                        }
                    }
                }
                finally
                {
                    CapabilitySettings.EndUpdate();
                }
            }
        }

        /// <summary>
        /// Determines whether [is member of] [the specified sender address].
        /// </summary>
        /// <param name="senderAddress">The sender address.</param>
        /// <returns><c>true</c> if the address is covered by this account, <c>false</c> otherwise</returns>
        public bool IsMemberOf(string senderAddress)
        {
            // An empty sender or an empty entry address never matches.
            if (!string.IsNullOrEmpty(senderAddress) && !string.IsNullOrEmpty(Address))
            {
                switch (AddressType)
                {
                    case AddressType.Domain:
                        if (SmtpAddress.IsValidSmtpAddress(senderAddress))
                        {
                            var sourceSender = SmtpAddress.Parse(senderAddress);
                              if (!string.IsNullOrEmpty(sourceSender.Domain))
                                  return Address.Equals(sourceSender.Domain, StringComparison.OrdinalIgnoreCase);
                        }

                        SmtpDomain domain;
                        if (SmtpDomain.TryParse(senderAddress,out domain) && domain != null)
                        {
                            if (!string.IsNullOrEmpty(domain.Domain))
                            {
                                return Address.Equals(domain.Domain, StringComparison.OrdinalIgnoreCase);
                            }
                        }
                        break;
                    case AddressType.DomainWithSubdomains:
                        if (SmtpAddress.IsValidSmtpAddress(senderAddress))
                        {
                            var sourceSender = SmtpAddress.Parse(senderAddress);
                              if (!string.IsNullOrEmpty(sourceSender.Domain))
                                  return IsSameOrSubdomain(sourceSender.Domain);
                        }

                        SmtpDomain domainWithSubdomains;
                        if (SmtpDomain.TryParse(senderAddress, out domainWithSubdomains) && domainWithSubdomains != null)
                        {
                            if (!string.IsNullOrEmpty(domainWithSubdomains.Domain))
                                return IsSameOrSubdomain(domainWithSubdomains.Domain);
                        }
                        break;
                    default:
                        return Address.Equals(senderAddress, StringComparison.OrdinalIgnoreCase);
                }
            }
            // Also reached when neither parse yields a non-empty domain.
            return false;
        }

        /// <summary>
        /// Determines whether the given domain is this account's domain or one of its subdomains.
        /// </summary>
        private bool IsSameOrSubdomain(string domain)
        {
            // The leading dot keeps 'badexample.com' from matching entry 'example.com', while
            // 'mail.example.com' matches.
            return domain.Equals(Address, StringComparison.OrdinalIgnoreCase)
                || domain.EndsWith("." + Address, StringComparison.OrdinalIgnoreCase);
        }

        public int CompareTo(object obj)
        {
            // Arguments that are not SenderListAccount become null and compare as -1.
            return CompareTo(obj as SenderListAccount); 
        }

        public int CompareTo(SenderListAccount other)
        {
            if (other == null)
                return -1;

            // Zero requires both the address, ignoring case, and the type to agree: 'Example.com'
            // as Domain equals 'example.com' as Domain but not 'example.com' as
            // DomainWithSubdomains.
            if (other.Address.Equals(Address, StringComparison.OrdinalIgnoreCase)
                && other.AddressType == AddressType)
                return 0;

            var result = string.Compare(Address, other.Address, StringComparison.OrdinalIgnoreCase);
            return result != 0 ? result : AddressType.CompareTo(other.AddressType);
        }

        #endregion Properties...

    }
}
