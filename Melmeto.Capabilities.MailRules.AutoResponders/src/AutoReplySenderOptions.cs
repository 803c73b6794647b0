/*
 * Sets who an auto-reply appears to come from and where replies to it go. Each of the two choices
 * is a mode plus an address string. An address is required only while auto-reply is enabled and
 * its mode is SpecifiedAddress. By default the sender is OriginalMessageRecipient and reply-to is
 * IsSender, so neither address is needed.
 */
using System;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Connectors.MailRules.Transport;
using Melmeto.Connectors.MailRules;

namespace Melmeto.Capabilities.MailRules.AutoResponders
{
#if AUTORESPONDER_OLD_ENUMS // older copy (no Unknown, values from 0); the current AutoReplySenderOption is in AutoResponderCapabilityEnums.cs
    /// <summary>
    /// OriginalMessageRecipient is the default, and SpecifiedAddress makes Sender required while
    /// auto-reply is on.
    /// </summary>
    public enum AutoReplySenderOption
    {
        OriginalMessageRecipient,
        SpecifiedAddress
    }
#endif

    public class AutoReplySenderOptions : ChildOption<AutoReplyOptions>, ISupportCachedProperties
    {
        public AutoReplySenderOptions()
            : base()
        {
        }

        public AutoReplySenderOptions(AutoReplyOptions parent)
            : base(parent)
        {
        }

        /// <summary>
        /// Reads Parent.Enabled and this object's SenderOption. For example, auto-reply on with
        /// SpecifiedAddress and a null Sender gives Invalid. The same null Sender under
        /// OriginalMessageRecipient gives Valid.
        /// </summary>
        private ValidationResult ValidateSender(PPEProperty property)
        {
            Validity validity = Validity.Valid;

            if (Parent.Enabled && (SenderOption == AutoReplySenderOption.SpecifiedAddress))
            {
                validity = string.IsNullOrEmpty((String)property.Value) ? Validity.Invalid : Validity.Valid;
            }

            return property.CreateValidationResult(validity);
        }

        /// <summary>
        /// Applies the same rule to ReplyTo, keyed on SpecifiedAddress. The type is written fully
        /// qualified because the ReplyToOption property has the same name as its type.
        /// </summary>
        private ValidationResult ValidateReplyTo(PPEProperty property)
        {
            Validity validity = Validity.Valid;

            if (Parent.Enabled && (ReplyToOption == Melmeto.Capabilities.MailRules.AutoResponders.ReplyToOption.SpecifiedAddress))
            {
                validity = string.IsNullOrEmpty((String)property.Value) ? Validity.Invalid : Validity.Valid;
            }

            return property.CreateValidationResult(validity);
        }

        protected override void DefineProperties()
        {
            DefineProperty(
                PropertyNames.SenderOption,
                typeof(AutoReplySenderOption),
                AutoReplySenderOption.OriginalMessageRecipient);

            DefineProperty(
                PropertyNames.Sender,
                typeof(String),
                string.Empty,
                new Validator(ValidateSender));

            // Defaults to IsSender, so ReplyTo is not checked until this mode becomes
            // SpecifiedAddress.
            DefineProperty(
                PropertyNames.ReplyToOption,
                typeof(Melmeto.Capabilities.MailRules.AutoResponders.ReplyToOption),
                ReplyToOption.IsSender);

            DefineProperty(
                PropertyNames.ReplyTo,
                typeof(String),
                string.Empty,
                new Validator(ValidateReplyTo));
        }

        public AutoReplySenderOption SenderOption
        {
            get { return (AutoReplySenderOption)Properties[PropertyNames.SenderOption].Value; }
            set { Properties[PropertyNames.SenderOption].Value = value; }
        }

        public String Sender
        {
            get { return (String)Properties[PropertyNames.Sender].Value; }
            set { Properties[PropertyNames.Sender].Value = value; }
        }

        public Melmeto.Capabilities.MailRules.AutoResponders.ReplyToOption ReplyToOption
        {
            get { return (Melmeto.Capabilities.MailRules.AutoResponders.ReplyToOption)Properties[PropertyNames.ReplyToOption].Value; }
            set { Properties[PropertyNames.ReplyToOption].Value = value; }
        }

        public String ReplyTo
        {
            get { return (String)Properties[PropertyNames.ReplyTo].Value; }
            set { Properties[PropertyNames.ReplyTo].Value = value; }
        }

        public void RequestCachedProperties(Categorizer categorizer)
        {
            CachedPropertiesHelper.RequestCachedProperties<Melmeto.Capabilities.MailRules.AutoResponders.Templates.AutoResponseTemplate>(categorizer, this);
        }

        public static class PropertyNames
        {
            public const string SenderOption = "AutoReplySenderOptions.SenderOption";
            public const string Sender = "AutoReplySenderOptions.Sender";
            public const string ReplyToOption = "AutoReplySenderOptions.ReplyToOption";
            public const string ReplyTo = "AutoReplySenderOptions.ReplyTo";
        }
    }
}
