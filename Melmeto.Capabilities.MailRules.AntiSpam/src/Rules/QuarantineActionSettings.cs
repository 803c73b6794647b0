/*
 * Holds the quarantine address and reason for the quarantine action. The reason lives in this
 * object's property bag. The address is read from, and written to, the action settings of the
 * anti-spam content filter. That filter is found by walking from the owning rules provider up to
 * its connector and through the connector's features. Both values are checked by validators.
 */
using System;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Content;
using System.Xml.Serialization;
using Melmeto.PolicyProcessingEngine.Feature;
using Melmeto.Messaging;
using Melmeto.Common.Extensions;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules
{
    public class QuarantineActionSettings : AntiSpamActionSettings
    {
        public class PropertyNames
        {
            public PropertyNames() : base() { }

            public static String QuarantineAddress = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.QuarantineActionSettings.QuarantineAddress";
            public static String QuarantineReason = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.QuarantineActionSettings.QuarantineReason";
        }

        public QuarantineActionSettings()
        {
        }

        protected override void DefineProperties()
        {
            base.DefineProperty(PropertyNames.QuarantineAddress, typeof(String), String.Empty, new Validator(ValidateAddress));
            base.DefineProperty(PropertyNames.QuarantineReason, typeof(String), String.Empty, new Validator(ValidateReason));
        }

        [XmlIgnore()]
        public ContentFilter ContentFilter
        {
            get
            {
                // Searches only the first feature whose configuration is a classification
                // configuration and returns the first ContentFilter among its providers. The
                // search stops after that feature's providers, and the result is null when no
                // filter is found.
                foreach (Feature f in (Owner.Owner.Configuration.Feature.Parent as Melmeto.PolicyProcessingEngine.Connector).Features)
                {
                    if (f.Configuration is Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Configuration)
                    {
                        foreach (Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.ClassificationProvider classificationProvider in (f.Configuration as Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Configuration).AllProviders)
                        {
                            if (classificationProvider is ContentFilter)
                                return (ContentFilter)classificationProvider;
                        }
                        break;
                    };
                };
                return null;
            }
        }

        [XmlIgnore()]
        public String QuarantineAddress
        {
            // The getter reads from the content filter rather than the property bag, so it
            // reflects the filter's current mailbox; without a filter it reads the property bag.
            get
            {
                ContentFilter filter = ContentFilter;
                return filter != null ? filter.ActionSettings.QuarantineMailbox : (String)base.Properties[PropertyNames.QuarantineAddress].Value;
            }
            set
            {
                ContentFilter filter = ContentFilter;
                if (filter != null)
                    filter.ActionSettings.QuarantineMailbox = value;
                // The setter writes to the filter, when there is one, and to this object's
                // property, keeping the stored value in step with the filter.
                base.Properties[PropertyNames.QuarantineAddress].Value = value;
            }
        }

        public String QuarantineReason
        {
            get { return (String)base.Properties[PropertyNames.QuarantineReason].Value; }
            set { base.Properties[PropertyNames.QuarantineReason].Value = value; }
        }

        public ValidationResult ValidateAddress(PPEProperty property)
        {
            // Checks the value read through the content filter with
            // SmtpAddress.IsValidSmtpAddress.
            if (!SmtpAddress.IsValidSmtpAddress(QuarantineAddress))
            {
                return property.CreateValidationResult(Validity.Invalid);
            }
            return property.CreateValidationResult(Validity.Valid);
        }

        public ValidationResult ValidateReason(PPEProperty property)
        {
            // A reason is Valid only when it is non-empty and equal, ignoring case, to its ToASCII
            // form.
            if (!String.IsNullOrEmpty(QuarantineReason) &&
                QuarantineReason.ToASCII().Equals(QuarantineReason,StringComparison.OrdinalIgnoreCase))
            {
                return property.CreateValidationResult(Validity.Valid);
            }
            return property.CreateValidationResult(Validity.Invalid);
        }
    }
}
