/*
 * Holds the settings for the message-changing action in a property bag, one entry per value, each
 * defined with a default and most with a validator. ModificationType is a flag set that decides
 * which other values matter. Every validator first checks the flag bits that would use its value
 * and reports Valid when they are absent, so unused fields may stay empty. When the bits are
 * present, the validators require a spam confidence rating from 0 to 9, an acceptable header name,
 * and non-empty header and subject texts. The validators read the typed properties of this whole
 * object, so each result depends on its current flags.
 */
using System;
using Melmeto.PolicyProcessingEngine;
using System.Xml.Serialization;
using Melmeto.Messaging.Mime;
using Melmeto.Common;
using Melmeto.Common.Extensions;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules
{
    public class ModifyMessageActionSettings : AntiSpamActionSettings
    {
        /// <summary>
        /// Keys into the base property bag; each is used both when its property is defined and in
        /// that property's accessor.
        /// </summary>
        public class PropertyNames
        {
            public PropertyNames() : base() { }

            public static String ModificationType = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.ModifyMessageActionSettings.ModificationType";
            public static String SCLRating = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.ModifyMessageActionSettings.SCLRating";
            public static String HeaderName = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.ModifyMessageActionSettings.HeaderName";
            public static String HeaderValue = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.ModifyMessageActionSettings.HeaderValue";
            public static String AppendHeader = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.ModifyMessageActionSettings.AppendHeader";
            public static String PrependSubject = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.ModifyMessageActionSettings.PrependSubject";
            public static String AppendSubject = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.ModifyMessageActionSettings.AppendSubject";
            public static String ReplaceSubject = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.ModifyMessageActionSettings.ReplaceSubject";
        }

        public ModifyMessageActionSettings()
        {
        }

        protected override void DefineProperties()
        {
            // The enum type is named by its full path because the ModificationType property of
            // this class hides the type name here. The defaults are no modifications, rating 0,
            // empty texts and AppendHeader true, so a new object changes nothing until flag bits
            // are set.
            base.DefineProperty(PropertyNames.ModificationType, typeof(ModificationType), Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.ModificationType.None);
            base.DefineProperty(PropertyNames.SCLRating, typeof(Int32), 0, new Validator(ValidateSCL));
            base.DefineProperty(PropertyNames.HeaderName, typeof(String), String.Empty, new Validator(ValidateHeaderName));
            base.DefineProperty(PropertyNames.HeaderValue, typeof(String), String.Empty, new Validator(ValidateHeaderValue));
            base.DefineProperty(PropertyNames.AppendHeader, typeof(Boolean), true);
            base.DefineProperty(PropertyNames.PrependSubject, typeof(String), String.Empty, new Validator(ValidatePrependSubject));
            base.DefineProperty(PropertyNames.AppendSubject, typeof(String), String.Empty, new Validator(ValidateAppendSubject));
            base.DefineProperty(PropertyNames.ReplaceSubject, typeof(String), String.Empty, new Validator(ValidateReplaceSubject));
        }

        public ModificationType ModificationType
        {
            get { return (ModificationType)base.Properties[PropertyNames.ModificationType].Value; }
            set { base.Properties[PropertyNames.ModificationType].Value = value; }
        }

        public Int32 SCLRating
        {
            get { return (Int32)base.Properties[PropertyNames.SCLRating].Value; }
            set { base.Properties[PropertyNames.SCLRating].Value = value; }
        }

        public String HeaderName
        {
            get { return (String)base.Properties[PropertyNames.HeaderName].Value; }
            set { base.Properties[PropertyNames.HeaderName].Value = value; }
        }

        public String HeaderValue
        {
            get { return (String)base.Properties[PropertyNames.HeaderValue].Value; }
            set { base.Properties[PropertyNames.HeaderValue].Value = value; }
        }

        public Boolean AppendHeader
        {
            get { return (Boolean)base.Properties[PropertyNames.AppendHeader].Value; }
            set { base.Properties[PropertyNames.AppendHeader].Value = value; }
        }

        public String PrependSubject
        {
            get { return (String)base.Properties[PropertyNames.PrependSubject].Value; }
            set { base.Properties[PropertyNames.PrependSubject].Value = value; }
        }

        public String AppendSubject
        {
            get { return (String)base.Properties[PropertyNames.AppendSubject].Value; }
            set { base.Properties[PropertyNames.AppendSubject].Value = value; }
        }

        public String ReplaceSubject
        {
            get { return (String)base.Properties[PropertyNames.ReplaceSubject].Value; }
            set { base.Properties[PropertyNames.ReplaceSubject].Value = value; }
        }

        public ValidationResult ValidateSCL(PPEProperty property)
        {
            if((ModificationType & ModificationType.SetSCL) == ModificationType.SetSCL)
            {
                // Accepts 0 through 9 inclusive. With SetSCL set, -1 or 10 is Invalid; without
                // SetSCL any number passes.
                if(SCLRating < 0 || SCLRating> 9)
                {
                    return property.CreateValidationResult(Validity.Invalid);
                }
            }
            return property.CreateValidationResult(Validity.Valid);
        }

        public ValidationResult ValidateHeaderName(PPEProperty property)
        {
            // Header name checks apply only when AddHeader is set.
            if ((ModificationType & ModificationType.AddHeader) != ModificationType.AddHeader)
            {
                return property.CreateValidationResult(Validity.Valid);
            }

            // The name must be non-empty, unchanged by ToASCII, free of spaces, and start with a
            // letter; failing any of these falls through to Invalid.
            if ((ModificationType & ModificationType.AddHeader) == ModificationType.AddHeader &&
               !String.IsNullOrEmpty(HeaderName) &&
                HeaderName.Length > 0 &&
                HeaderName.ToASCII().Equals(HeaderName) &&
                !HeaderName.Contains(" ") &&
                Char.IsLetter(HeaderName[0]))
            {
                // This flag turns true when the name is to be refused. That happens for any
                // character outside '!' to '~', the printable range without space, and for a name
                // that equals, ignoring case, the description of a HeaderId value. The name is
                // Valid only if the flag stays false. Example: "X-Spam-Tag" passes when no
                // HeaderId description equals it, while "Subject" is refused if some HeaderId
                // value carries that description.
                Boolean isValid = false;
                foreach (Char c in HeaderName)
                {
                    if (c < '!' || c > '~')
                    {
                        isValid = true;
                        break;
                    }
                }
                if (!isValid)
                {
                    foreach (Enum e in Enum.GetValues(typeof(HeaderId)))
                    {
                        if (HeaderName.Equals(EnumDescriptionAttribute.GetDescription(e), StringComparison.OrdinalIgnoreCase))
                        {
                            isValid = true;
                            break;
                        }
                    }
                }
                if (!isValid)
                {
                    return property.CreateValidationResult(Validity.Valid);
                }
            }
            return property.CreateValidationResult(Validity.Invalid);
        }

        public ValidationResult ValidateHeaderValue(PPEProperty property)
        {
            // A header value is required only when a header will be added.
            if ((ModificationType & ModificationType.AddHeader) == ModificationType.AddHeader && String.IsNullOrEmpty(HeaderValue))
            {
                return property.CreateValidationResult(Validity.Invalid);
            }
            return property.CreateValidationResult(Validity.Valid);
        }

        public ValidationResult ValidatePrependSubject(PPEProperty property)
        {
            // Requires prepend text only when all three bits that make ApplyAction prepend are
            // set, mirroring its nested checks.
            if ((ModificationType & ModificationType.AlterSubject) == ModificationType.AlterSubject &&
                (ModificationType & ModificationType.ModifySubject) == ModificationType.ModifySubject &&
                (ModificationType & ModificationType.PrependTextToSubject) == ModificationType.PrependTextToSubject &&
                String.IsNullOrEmpty(PrependSubject))
            {
                return property.CreateValidationResult(Validity.Invalid);
            }
            return property.CreateValidationResult(Validity.Valid);
        }

        public ValidationResult ValidateAppendSubject(PPEProperty property)
        {
            // Same rule for append text, with the AppendTextToSubject bit in place of the prepend
            // bit.
            if ((ModificationType & ModificationType.AlterSubject) == ModificationType.AlterSubject &&
                (ModificationType & ModificationType.ModifySubject) == ModificationType.ModifySubject &&
                (ModificationType & ModificationType.AppendTextToSubject) == ModificationType.AppendTextToSubject &&
                String.IsNullOrEmpty(AppendSubject))
            {
                return property.CreateValidationResult(Validity.Invalid);
            }
            return property.CreateValidationResult(Validity.Valid);
        }

        public ValidationResult ValidateReplaceSubject(PPEProperty property)
        {
            // Replacement text is required only when both AlterSubject and ReplaceSubject are set,
            // the same pair ApplyAction needs before it writes the subject.
            if ((ModificationType & ModificationType.AlterSubject) == ModificationType.AlterSubject &&
                (ModificationType & ModificationType.ReplaceSubject) == ModificationType.ReplaceSubject &&
                String.IsNullOrEmpty(ReplaceSubject))
            {
                return property.CreateValidationResult(Validity.Invalid);
            }
            return property.CreateValidationResult(Validity.Valid);
        }
    }
}
