/*
 * Groups how the original message is treated when an auto-response fires: one delivery option plus
 * three child option objects for sender, recipients and content. Each child is created with this
 * instance as its parent. The children's validators read this instance's DeliveryOption, so
 * changing it changes which child fields are required. The parent links are set again after
 * deserialisation.
 */
namespace Melmeto.Capabilities.MailRules.AutoResponders
{
    using Melmeto.Connectors.MailRules;
    using Melmeto.Connectors.MailRules.Transport;
    using Melmeto.PolicyProcessingEngine;
    using Melmeto.Capabilities.MailRules.AutoResponders.Templates;

    public class OriginalMessageOptions : PPEObject, ISupportCachedProperties
    {
        public static class PropertyNames
        {
            public const string DeliveryOption = "OriginalMessageOptions.DeliveryOption";
            public const string SenderOption = "OriginalMessageOptions.SenderOption";
            public const string RecipientOption = "OriginalMessageOptions.RecipientOption";
            public const string ContentOption = "OriginalMessageOptions.ContentOption";
        }


        public OriginalMessageOptions()
        {
        }

        protected override void DefineProperties()
        {
            // Deliver is the default, and it is the only delivery option under which the
            // children's validators can mark a field invalid.
            DefineProperty(PropertyNames.DeliveryOption, typeof(OriginalMessageDeliveryOption), OriginalMessageDeliveryOption.Deliver);
            // Each child's default is a new object bound to this instance. The children are held
            // as property values, not as separate fields.
            DefineProperty(PropertyNames.SenderOption, typeof (OriginalMessageSenderOptions), new OriginalMessageSenderOptions(this));
            DefineProperty(PropertyNames.RecipientOption, typeof(OriginalMessageRecipientOptions), new OriginalMessageRecipientOptions(this));
            DefineProperty(PropertyNames.ContentOption, typeof(OriginalMessageContentOptions), new OriginalMessageContentOptions(this));
        }

        public OriginalMessageDeliveryOption DeliveryOption
        {
            get { return (OriginalMessageDeliveryOption)Properties[PropertyNames.DeliveryOption].Value; }
            set { Properties[PropertyNames.DeliveryOption].Value = value; }
        }

        public OriginalMessageSenderOptions SenderOption
        {
            get { return (OriginalMessageSenderOptions)Properties[PropertyNames.SenderOption].Value; }
            set { Properties[PropertyNames.SenderOption].Value = value; }
        }

        public OriginalMessageRecipientOptions RecipientOption
        {
            get { return (OriginalMessageRecipientOptions)Properties[PropertyNames.RecipientOption].Value; }
            set { Properties[PropertyNames.RecipientOption].Value = value; }
        }

        public OriginalMessageContentOptions ContentOption
        {
            get { return (OriginalMessageContentOptions)Properties[PropertyNames.ContentOption].Value; }
            set { Properties[PropertyNames.ContentOption].Value = value; }
        }

        public override void OnDeserialize()
        {
        	base.OnDeserialize();

			// Parent is reassigned on each child after base deserialisation, because the child
			// validators dereference Parent.DeliveryOption.
			SenderOption.Parent = this;
			RecipientOption.Parent = this;
			ContentOption.Parent = this;
        }

    	#region ISupportCachedProperties Members

        public void RequestCachedProperties(Categorizer categorizer)
        {
            // Delegates to CachedPropertiesHelper with OriginalMessageTemplate as the type
            // argument and this instance as the target, as the child option classes also do.
            CachedPropertiesHelper.RequestCachedProperties<OriginalMessageTemplate>(categorizer, this);
        }

        #endregion
    }
}
