/*
 * Groups all auto-reply settings under one object owned by the capability configuration. It holds
 * an on/off switch, the sender, recipient, content and loop-protection children, and a delivery
 * mode. Each child is built with this object as its parent and reads Enabled back through that
 * link when it validates. Turning auto-reply on requires the parent configuration's
 * TemplateOptions.TemplateId to differ from Guid.Empty, and every change to Enabled asks those
 * template options to update. OnDeserialize restores the child links, because Parent is not
 * serialized.
 */
using System;
using Melmeto.Connectors.MailRules.Transport;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Connectors.MailRules;
using Melmeto.Capabilities.MailRules.AutoResponders.Templates;

namespace Melmeto.Capabilities.MailRules.AutoResponders
{
#if AUTORESPONDER_OLD_ENUMS // older copy (Single/Multiple); the current AutoReplyDeliveryOption is in AutoResponderCapabilityEnums.cs
    /// <summary>
    /// Stored in DeliveryOption, which defaults to Single.
    /// </summary>
    public enum AutoReplyDeliveryOption
    {
        Single,
        Multiple
    }
#endif

    public class AutoReplyOptions : ChildOption<AutoResponderCapabilityConfiguration>, ISupportCachedProperties
    {
        public AutoReplyOptions() : base() { }
        public AutoReplyOptions(AutoResponderCapabilityConfiguration parent) : base(parent) { }

        /// <summary>
        /// Validates the Enabled property against the owner's TemplateOptions, so Parent must be
        /// set. When auto-reply is off the result is always Valid. When it is on, the result is
        /// Invalid if TemplateId equals Guid.Empty and Valid otherwise.
        /// </summary>
        private ValidationResult ValidateHasTemplate(PPEProperty property)
        {
            Validity validity = Validity.Valid;

            if (Enabled)
            {
                validity = (Parent.TemplateOptions.TemplateId == Guid.Empty) ? Validity.Invalid : Validity.Valid;
            }

            return property.CreateValidationResult(validity);
        }

        protected override void DefineProperties()
        {
            // The template check is attached to Enabled itself, so switching auto-reply on is what
            // can make the object invalid.
            DefineProperty(
                PropertyNames.Enabled,
                typeof(bool),
                false,
                new Validator(ValidateHasTemplate));

            // Each child receives this object at construction, so its validators can read this
            // object's Enabled through Parent.
            DefineProperty(
                PropertyNames.SenderOption,
                typeof(AutoReplySenderOptions),
                new AutoReplySenderOptions(this));

            DefineProperty(
                PropertyNames.RecipientOption,
                typeof(AutoReplyRecipientOptions),
                new AutoReplyRecipientOptions(this));

            DefineProperty(
                PropertyNames.ContentOption,
                typeof(AutoReplyContentOptions),
                new AutoReplyContentOptions(this));

            DefineProperty(
                PropertyNames.LoopDetectionOption,
                typeof(AutoReplyLoopDetectionOptions),
                new AutoReplyLoopDetectionOptions(this));

            DefineProperty(
                PropertyNames.DeliveryOption,
                typeof(AutoReplyDeliveryOption),
                AutoReplyDeliveryOption.Single);
        }

        public bool Enabled
        {
            get { return (bool)Properties[PropertyNames.Enabled].Value; }
            // Only a real change writes the value and calls TriggerUpdate. Assigning the current
            // value again does nothing. With no Parent set, the value still changes but no update
            // is triggered.
            set 
            {
                if (value != Enabled)
                {
                    Properties[PropertyNames.Enabled].Value = value;

                    if (Parent != null)
                    {
                        Parent.TemplateOptions.TriggerUpdate();
                    }
                }
            }
        }

        public AutoReplyLoopDetectionOptions LoopDetectionOption
        {
            get { return (AutoReplyLoopDetectionOptions)Properties[PropertyNames.LoopDetectionOption].Value; }
            set { Properties[PropertyNames.LoopDetectionOption].Value = value; }
        }

        public AutoReplySenderOptions SenderOption
        {
            get { return (AutoReplySenderOptions)Properties[PropertyNames.SenderOption].Value; }
            set { Properties[PropertyNames.SenderOption].Value = value; }
        }

        public AutoReplyRecipientOptions RecipientOption
        {
            get { return (AutoReplyRecipientOptions)Properties[PropertyNames.RecipientOption].Value; }
            set { Properties[PropertyNames.RecipientOption].Value = value; }
        }

        public AutoReplyContentOptions ContentOption
        {
            get { return (AutoReplyContentOptions)Properties[PropertyNames.ContentOption].Value; }
            set { Properties[PropertyNames.ContentOption].Value = value; }
        }

        public AutoReplyDeliveryOption DeliveryOption
        {
            get { return (AutoReplyDeliveryOption)Properties[PropertyNames.DeliveryOption].Value; }
            set { Properties[PropertyNames.DeliveryOption].Value = value; }
        }

        #region INotifyDeserialization Members

        /// <summary>
        /// Parent is XmlIgnore in ChildOption, so these lines put back the owner link that each of
        /// the four children needs before its validators can read Parent.Enabled.
        /// </summary>
        public override void OnDeserialize()
        {
            base.OnDeserialize();

            SenderOption.Parent = this;
            RecipientOption.Parent = this;
            ContentOption.Parent = this;
            LoopDetectionOption.Parent = this;
        }

        #endregion

        /// <summary>
        /// Same helper call as in the child option classes, with this object as the source.
        /// </summary>
        public void RequestCachedProperties(Categorizer categorizer)
        {
            CachedPropertiesHelper.RequestCachedProperties<AutoResponseTemplate>(categorizer, this);
        }

        public static class PropertyNames
        {
            public const string Enabled = "AutoReplyOptions.Enabled";
            public const string SenderOption = "AutoReplyOptions.SenderOption";
            public const string RecipientOption = "AutoReplyOptions.RecipientOption";
            public const string ContentOption = "AutoReplyOptions.ContentOption";
            public const string LoopDetectionOption = "AutoReplyOptions.LoopDetectionOption";
            public const string DeliveryOption = "AutoReplyOptions.DeliveryOption";

        }
    }
}
