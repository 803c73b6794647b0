/*
 * Holds the reject mode, SMTP reply code and reply text for the reject action, each in the
 * property bag with a default. One validator serves both strings and enforces them only in
 * RejectResponse mode.
 */
using System;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Common.Extensions;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules
{
    public class RejectMessageActionSettings : AntiSpamActionSettings
    {
        public class PropertyNames
        {
            public PropertyNames() : base() { }

            public static String RejectMode = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.RejectMessageActionSettings.RejectMode";
            public static String RejectCode = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.RejectMessageActionSettings.RejectCode";
            public static String RejectResponce = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.RejectMessageActionSettings.RejectResponce";
        }

        public RejectMessageActionSettings()
        {
        }

        protected override void DefineProperties()
        {
            // The defaults, RejectResponse mode with code "550" and a fixed reply text, make a new
            // object usable as a reply rejection without any further settings.
            base.DefineProperty(PropertyNames.RejectMode, typeof(RejectMode), RejectMode.RejectResponse);
            base.DefineProperty(PropertyNames.RejectCode, typeof(String), "550", new Validator(ValidateString));
            base.DefineProperty(PropertyNames.RejectResponce, typeof(String), "######## SPAM EMAIL NOT ACCEPTED ########", new Validator(ValidateString));
        }

        public RejectMode RejectMode
        {
            get { return (RejectMode)base.Properties[PropertyNames.RejectMode].Value; }
            set { base.Properties[PropertyNames.RejectMode].Value = value; }
        }

        public String RejectCode
        {
            get { return (String)base.Properties[PropertyNames.RejectCode].Value; }
            set { base.Properties[PropertyNames.RejectCode].Value = value; }
        }

        public String RejectResponce
        {
            get { return (String)base.Properties[PropertyNames.RejectResponce].Value; }
            set { base.Properties[PropertyNames.RejectResponce].Value = value; }
        }

        /// <summary>
        /// Reads the value from the passed property, so the same method checks either string. In
        /// RejectResponse mode, a null, empty or ToASCII-changed value is Invalid. In any other
        /// mode, such as SilentDelete, every value passes, including the empty strings the short
        /// Create overload stores.
        /// </summary>
        public ValidationResult ValidateString(PPEProperty property)
        {
            if(this.RejectMode == RejectMode.RejectResponse)
            {
                String testValue = Convert.ToString(property.Value);
                if (String.IsNullOrEmpty(testValue) || !testValue.ToASCII().Equals(testValue, StringComparison.OrdinalIgnoreCase))
                {
                    return property.CreateValidationResult(Validity.Invalid);
                }
            }
            return property.CreateValidationResult(Validity.Valid);
        }
    }
}
