/*
 * Describes recipient changes for the original message. It covers whether to replace recipients
 * (redirect to one address, or update the domain), whether to add To, CC and BCC addresses, and a
 * read-receipt suppression flag for each of those two changes. All values live in defined
 * properties keyed by PropertyNames. Only the redirect address and the domain have validators. One
 * shared method decides whether a field is required from the parent's delivery option, the
 * ModifyRecipients flag and the selected ModifyOption.
 */
namespace Melmeto.Capabilities.MailRules.AutoResponders
{
    using Melmeto.Connectors.MailRules;
    using Melmeto.Connectors.MailRules.Transport;
    using Melmeto.PolicyProcessingEngine;
    using Melmeto.Capabilities.MailRules.AutoResponders.Templates;

    public class OriginalMessageRecipientOptions : ChildOption<OriginalMessageOptions>, ISupportCachedProperties
    {
        public static class PropertyNames
        {
            public const string ModifyRecipients = "OriginalMessageRecipientOptions.ModifyRecipients";
            public const string ModifyOption = "OriginalMessageRecipientOptions.ModifyOption";
            public const string AddRecipients = "OriginalMessageRecipientOptions.AddRecipients";
            public const string RedirectAddress = "OriginalMessageRecipientOptions.RedirectAddress";
            public const string Domain = "OriginalMessageRecipientOptions.Domain";
            /// <summary>
            /// This key's text differs from the member name; changing it changes the key under
            /// which the To property is registered and looked up.
            /// </summary>
            public const string To = "OriginalMessageRecipientOptions.AdditionalTo";
            public const string CC = "OriginalMessageRecipientOptions.CC";
            public const string BCC = "OriginalMessageRecipientOptions.BCC";
            public const string SuppressModifyRecipientsReadReceipt = "OriginalMessageRecipientOptions.SuppressModifyRecipientsReadReceipt";
            public const string SuppressAddRecipientsReadReceipt = "OriginalMessageRecipientOptions.SuppressAddRecipientsReadReceipt";
        }

        public OriginalMessageRecipientOptions() { }

        /// <summary>
        /// Binds this option set to the owning OriginalMessageOptions, which the validator reads.
        /// </summary>
        public OriginalMessageRecipientOptions(OriginalMessageOptions parent)
            : base(parent)
        {
        }

        /// <summary>
        /// Validation for redirect property
        /// </summary>
        /// <param name="property"></param>
        /// <returns></returns>
        private ValidationResult ValidateModifyRecipientProperty(ModifyRecipientOption modifyRecipientOption, PPEProperty property)
        {
            // Fields are valid by default. A field is checked only when the message is delivered,
            // recipient modification is on, and the selected ModifyOption matches the option this
            // field was registered for.
            Validity validity = Validity.Valid;

            if (Parent.DeliveryOption == OriginalMessageDeliveryOption.Deliver && ModifyRecipients && ModifyOption == modifyRecipientOption)
            {
                // Example: with Deliver, ModifyRecipients true and ModifyOption UpdateDomain, an
                // empty Domain is invalid, while an empty RedirectAddress stays valid because it
                // is tied to RedirectToAddress.
                validity = string.IsNullOrEmpty((string)property.Value) ? Validity.Invalid : Validity.Valid;
            }

            return property.CreateValidationResult(validity);
        }

        protected override void DefineProperties()
        {
            DefineProperty(PropertyNames.ModifyRecipients, typeof (bool), false);
            // RedirectToAddress is the default choice, so when modification is switched on without
            // changing the option, the redirect address is the required field.
            DefineProperty(PropertyNames.ModifyOption, typeof(ModifyRecipientOption), ModifyRecipientOption.RedirectToAddress);
            DefineProperty(PropertyNames.AddRecipients, typeof (bool), false);
            // The lambda fixes which ModifyOption makes this field required; the Domain line below
            // does the same for UpdateDomain.
            DefineProperty(PropertyNames.RedirectAddress, typeof(string), string.Empty, property => ValidateModifyRecipientProperty(ModifyRecipientOption.RedirectToAddress, property));
            DefineProperty(PropertyNames.Domain, typeof(string), string.Empty, property => ValidateModifyRecipientProperty(ModifyRecipientOption.UpdateDomain, property));
            // To, CC and BCC have no validator, so empty values are accepted even when
            // AddRecipients is true.
            DefineProperty(PropertyNames.To, typeof(string), string.Empty);
            DefineProperty(PropertyNames.CC, typeof(string), string.Empty);
            DefineProperty(PropertyNames.BCC, typeof(string), string.Empty);
            DefineProperty(PropertyNames.SuppressAddRecipientsReadReceipt, typeof (bool), false);
            DefineProperty(PropertyNames.SuppressModifyRecipientsReadReceipt, typeof(bool), false);
        }

        public bool ModifyRecipients
        {
            get { return (bool)Properties[PropertyNames.ModifyRecipients].Value; }
            set { Properties[PropertyNames.ModifyRecipients].Value = value; }
        }

        public ModifyRecipientOption ModifyOption
        {
            get { return (ModifyRecipientOption)Properties[PropertyNames.ModifyOption].Value; }
            set { Properties[PropertyNames.ModifyOption].Value = value; }
        }

        public bool AddRecipients
        {
            get { return (bool)Properties[PropertyNames.AddRecipients].Value; }
            set { Properties[PropertyNames.AddRecipients].Value = value; }
        }

        public string RedirectAddress
        {
            get { return (string)Properties[PropertyNames.RedirectAddress].Value; }
            set { Properties[PropertyNames.RedirectAddress].Value = value; }
        }

        public string Domain
        {
            get { return (string)Properties[PropertyNames.Domain].Value; }
            set { Properties[PropertyNames.Domain].Value = value; }
        }

        public string To
        {
            get { return (string)Properties[PropertyNames.To].Value; }
            set { Properties[PropertyNames.To].Value = value; }
        }

        public string CC
        {
            get { return (string)Properties[PropertyNames.CC].Value; }
            set { Properties[PropertyNames.CC].Value = value; }
        }

        public string BCC
        {
            get { return (string)Properties[PropertyNames.BCC].Value; }
            set { Properties[PropertyNames.BCC].Value = value; }
        }

        public bool SuppressModifyRecipientsReadReceipt
        {
            get { return (bool)Properties[PropertyNames.SuppressModifyRecipientsReadReceipt].Value; }
            set { Properties[PropertyNames.SuppressModifyRecipientsReadReceipt].Value = value; }
        }

        public bool SuppressAddRecipientsReadReceipt
        {
            get { return (bool)Properties[PropertyNames.SuppressAddRecipientsReadReceipt].Value; }
            set { Properties[PropertyNames.SuppressAddRecipientsReadReceipt].Value = value; }
        }

        /// <summary>
        /// Request available cached properties
        /// </summary>
        /// <param name="categorizer"></param>
        public void RequestCachedProperties(Categorizer categorizer)
        {
            // Forwards the categorizer to CachedPropertiesHelper, typed on
            // OriginalMessageTemplate, with this recipient option set as the target.
            CachedPropertiesHelper.RequestCachedProperties<OriginalMessageTemplate>(categorizer, this);
        }
    }
}
