/*
 * Holds the content settings of an auto-reply: the subject, whether to attach the original
 * message, whether to attach extra files, and the list of those files. Validation reads the owning
 * AutoReplyOptions, so Subject is required only while auto-reply is enabled. Requests for cached
 * properties are passed to the shared helper, typed to AutoResponseTemplate.
 */
using System;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Capabilities.MailRules.AutoResponders.Templates;
using Melmeto.Connectors.MailRules.Transport;
using Melmeto.Connectors.MailRules;

namespace Melmeto.Capabilities.MailRules.AutoResponders
{
    public class AutoReplyContentOptions : ChildOption<AutoReplyOptions>, ISupportCachedProperties
    {
        public AutoReplyContentOptions()
            : base()
        {
        }

        public AutoReplyContentOptions(AutoReplyOptions parent)
            : base(parent)
        {
        }

        /// <summary>
        /// Reads Parent.Enabled, so Parent must be set before validation runs. With auto-reply off,
        /// any subject is Valid. With it on, a null or empty Subject is Invalid and any other text
        /// is Valid.
        /// </summary>
        private ValidationResult ValidateSubject(PPEProperty property)
        {
            Validity validity = Validity.Valid;

            if (Parent.Enabled)
            {
                validity = string.IsNullOrEmpty((String)property.Value) ? Validity.Invalid : Validity.Valid;
            }

            return property.CreateValidationResult(validity);
        }

        protected override void DefineProperties()
        {
            DefineProperty(
                PropertyNames.Subject,
                typeof(String),
                string.Empty,
                new Validator(ValidateSubject));
            
            // Both attachment flags default to false, so by default neither the original message
            // nor extra files are selected.
            DefineProperty(
                PropertyNames.AttachOriginalMessage,
                typeof(bool),
                false);

            DefineProperty(
                PropertyNames.AttachAdditionalAttachments,
                typeof(bool),
                false);
            
            // The file list has no default value or validator, and it is defined as a list of
            // PPEFileHolder.
            DefineListProperty<PPEFileHolder>(PropertyNames.AdditionalAttachments);
        }

        public String Subject
        {
            get { return (String)Properties[PropertyNames.Subject].Value; }
            set { Properties[PropertyNames.Subject].Value = value; }
        }

        public bool AttachOriginalMessage
        {
            get { return (bool)Properties[PropertyNames.AttachOriginalMessage].Value; }
            set { Properties[PropertyNames.AttachOriginalMessage].Value = value; }
        }

        public bool AttachAdditionalAttachments
        {
            get { return (bool)Properties[PropertyNames.AttachAdditionalAttachments].Value; }
            set { Properties[PropertyNames.AttachAdditionalAttachments].Value = value; }
        }

        /// <summary>
        /// Get-only: callers change the list's contents in place and never replace the list itself.
        /// </summary>
        public PPEList<PPEFileHolder> AdditionalAttachments
        {
            get { return (PPEList<PPEFileHolder>)Properties[PropertyNames.AdditionalAttachments].Value; }
        }

        /// <summary>
        /// Passes this object to CachedPropertiesHelper, with AutoResponseTemplate as the type
        /// argument.
        /// </summary>
        public void RequestCachedProperties(Categorizer categorizer)
        {
            CachedPropertiesHelper.RequestCachedProperties<AutoResponseTemplate>(categorizer, this);
        }

        public static class PropertyNames
        {
            public const string Subject = "AutoReplyContentOptions.Subject";
            public const string AttachOriginalMessage = "AutoReplyContentOptions.AttachOriginalMessage";
            public const string AttachAdditionalAttachments = "AutoReplyContentOptions.AttachAdditionalAttachments";
            public const string AdditionalAttachments = "AutoReplyContentOptions.AdditionalAttachments";
        }
    }
}
