/*
 * Describes sender changes for the original message. It covers whether to change the sender,
 * either to a specified address or by updating the domain, and how the reply-to is set. Values are
 * stored as defined properties under the PropertyNames keys. The sender address, sender domain and
 * reply-to each have a validator that reads the parent's delivery option and this object's Enabled
 * flag, so each field becomes required only in its matching mode.
 */
namespace Melmeto.Capabilities.MailRules.AutoResponders
{
    using Melmeto.PolicyProcessingEngine;
    using Melmeto.Connectors.MailRules.Transport;
    using Melmeto.Connectors.MailRules;
    using Melmeto.Capabilities.MailRules.AutoResponders.Templates;
    
    public class OriginalMessageSenderOptions : ChildOption<OriginalMessageOptions>, ISupportCachedProperties
    {
        public static class PropertyNames
        {
            public const string ModifySenderOption = "OriginalMessageSenderOptions.ModifySenderOption";
            public const string Enabled = "OriginalMessageSenderOptions.ModifyRecipients";
            public const string SenderAddress = "OriginalMessageSenderOptions.SenderAddress";
            public const string SenderDomain = "OriginalMessageSenderOptions.SenderDomain";
            public const string ReplyToOption = "OriginalMessageSenderOptions.ReplyToOption";
            public const string ReplyTo = "OriginalMessageSenderOptions.ReplyTo";
        }

        public OriginalMessageSenderOptions()
        {
        }

        public OriginalMessageSenderOptions(OriginalMessageOptions parent)
            : base(parent)
        {
        }

        /// <summary>
        /// Validation for sender properties
        /// </summary>
        /// <param name="property"></param>
        /// <returns></returns>
        private ValidationResult ValidateSenderProperty(ModifySenderOption modifyOption, PPEProperty property)
        {
            Validity validity = Validity.Valid;
            // Example: with Deliver, Enabled true and ModifySenderOption UpdateDomain, an empty
            // SenderDomain is invalid and an empty SenderAddress is valid. With Enabled false,
            // both are valid whatever they hold.
            if (Parent.DeliveryOption == OriginalMessageDeliveryOption.Deliver && Enabled && ModifySenderOption == modifyOption)
            {
                validity = string.IsNullOrEmpty((string)property.Value) ? Validity.Invalid : Validity.Valid;
            }
            return property.CreateValidationResult(validity);
        }

        /// <summary>
        /// Validation for replyTo properties
        /// </summary>
        /// <param name="property"></param>
        /// <returns></returns>
        private ValidationResult ValidateReplyTo(PPEProperty property)
        {
            Validity validity = Validity.Valid;
            // The reply-to check ignores ModifySenderOption. It depends only on delivery, Enabled,
            // and ReplyToOption being SpecifiedAddress, so an empty ReplyTo is accepted while
            // ReplyToOption is IsSender.
            if (Parent.DeliveryOption == OriginalMessageDeliveryOption.Deliver && Enabled && ReplyToOption == ReplyToOption.SpecifiedAddress)
            {
                validity = string.IsNullOrEmpty((string)property.Value) ? Validity.Invalid : Validity.Valid;
            }
            return property.CreateValidationResult(validity);
        }

        protected override void DefineProperties()
        {
            // The defaults are a specified-address sender change, switched off, with reply-to
            // following the sender. A fresh instance therefore validates even with every string
            // empty.
            DefineProperty(PropertyNames.ModifySenderOption, typeof(ModifySenderOption), ModifySenderOption.SpecifiedAddress);
            DefineProperty(PropertyNames.Enabled, typeof(bool), false);
            DefineProperty(PropertyNames.ReplyToOption, typeof(ReplyToOption), ReplyToOption.IsSender);
            // Each sender string is bound, through its lambda, to the ModifySenderOption value
            // that makes it required.
            DefineProperty(PropertyNames.SenderAddress, typeof(string), string.Empty,
                property => ValidateSenderProperty(ModifySenderOption.SpecifiedAddress, property));
            DefineProperty(PropertyNames.SenderDomain, typeof(string), string.Empty,
                property => ValidateSenderProperty(ModifySenderOption.UpdateDomain, property));
            // ReplyTo takes the method group directly because its rule depends on ReplyToOption
            // rather than on a per-field mode.
            DefineProperty(PropertyNames.ReplyTo, typeof(string), string.Empty, ValidateReplyTo);
        }

        public ModifySenderOption ModifySenderOption
        {
            get { return (ModifySenderOption)Properties[PropertyNames.ModifySenderOption].Value; }
            set { Properties[PropertyNames.ModifySenderOption].Value = value; }
        }

        public bool Enabled
        {
            get { return (bool)Properties[PropertyNames.Enabled].Value; }
            set { Properties[PropertyNames.Enabled].Value = value; }
        }

        public string SenderAddress
        {
            get { return (string)Properties[PropertyNames.SenderAddress].Value; }
            set { Properties[PropertyNames.SenderAddress].Value = value; }
        }

        public string SenderDomain
        {
            get { return (string)Properties[PropertyNames.SenderDomain].Value; }
            set { Properties[PropertyNames.SenderDomain].Value = value; }
        }

        public ReplyToOption ReplyToOption
        {
            get { return (ReplyToOption)Properties[PropertyNames.ReplyToOption].Value; }
            set { Properties[PropertyNames.ReplyToOption].Value = value; }
        }

        public string ReplyTo
        {
            get { return (string)Properties[PropertyNames.ReplyTo].Value; }
            set { Properties[PropertyNames.ReplyTo].Value = value; }
        }

        #region ISupportCachedProperties Members

        public void RequestCachedProperties(Categorizer categorizer)
        {
            // Delegates to CachedPropertiesHelper typed on OriginalMessageTemplate, passing this
            // sender option set as the target.
            CachedPropertiesHelper.RequestCachedProperties<OriginalMessageTemplate>(categorizer, this);
        }

        #endregion
    }
}
