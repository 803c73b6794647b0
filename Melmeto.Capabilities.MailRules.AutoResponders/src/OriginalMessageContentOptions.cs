/*
 * Holds the subject-rewrite setting for the original message: an enabled flag and a replacement
 * subject, both stored as defined properties under the PropertyNames keys. The validator reads the
 * parent's delivery option, so the subject is required only while the original message is
 * delivered and this option is enabled.
 */
namespace Melmeto.Capabilities.MailRules.AutoResponders
{
    using Melmeto.Connectors.MailRules;
    using Melmeto.Connectors.MailRules.Transport;
    using Melmeto.PolicyProcessingEngine;
    using Melmeto.Capabilities.MailRules.AutoResponders.Templates;

    public class OriginalMessageContentOptions : ChildOption<OriginalMessageOptions>, ISupportCachedProperties
    {
        public static class PropertyNames
        {
            public const string Enabled = "OriginalMessageContentOptions.Enabled";
            public const string Subject = "OriginalMessageContentOptions.Subject";
        }

        public OriginalMessageContentOptions()
        {
        }

        /// <summary>
        /// Links this object to the owning OriginalMessageOptions, whose DeliveryOption the
        /// validator reads.
        /// </summary>
        public OriginalMessageContentOptions(OriginalMessageOptions parent)
            : base(parent)
        {
        }

        /// <summary>
        /// Validation for Subject properties
        /// </summary>
        /// <param name="property"></param>
        /// <returns></returns>
        private ValidationResult ValidateSubject(PPEProperty property)
        {
            Validity validity = Validity.Valid;
            // An empty or null subject is invalid only when all three conditions hold. For
            // example, Deliver with Enabled true and Subject "" gives invalid; any other delivery
            // option, or Enabled false, gives valid.
            if (Parent.DeliveryOption == OriginalMessageDeliveryOption.Deliver && Enabled && string.IsNullOrEmpty((string)property.Value))
            {
                validity = Validity.Invalid;
            }
            return property.CreateValidationResult(validity);
        }

        protected override void DefineProperties()
        {
            DefineProperty(PropertyNames.Enabled, typeof (bool), false);
            // Registering ValidateSubject here attaches validation to Subject only; Enabled has no
            // validator.
            DefineProperty(PropertyNames.Subject, typeof(string), string.Empty, ValidateSubject);
            
        }

        public bool Enabled
        {
            get { return (bool)Properties[PropertyNames.Enabled].Value; }
            set { Properties[PropertyNames.Enabled].Value = value; }
        }

        public string Subject
        {
            get { return (string)Properties[PropertyNames.Subject].Value; }
            set { Properties[PropertyNames.Subject].Value = value; }
        }

        public void RequestCachedProperties(Categorizer categorizer)
        {
            CachedPropertiesHelper.RequestCachedProperties<OriginalMessageTemplate>(categorizer, this);
        }

    }
}
