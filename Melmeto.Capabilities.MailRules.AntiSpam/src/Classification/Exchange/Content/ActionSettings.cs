/*
 * Holds the content filter's action settings: whether mail at a spam-score level is deleted,
 * rejected or quarantined, at which levels, the quarantine mailbox and the rejection text. Each
 * value lives in the inherited Properties table under a long internal key and is mapped to a
 * PowerShell parameter name. The typed accessors only cast or convert what the table holds. The
 * validators attached in DefineProperties read the current values of other properties, so the
 * three thresholds are checked against each other. The mailbox check also looks at sibling
 * features through the owning ContentFilter, and without an Owner it checks only the address
 * format.
 */
using System;
using System.Xml.Serialization;
using Melmeto.Common;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules;
using Melmeto.Capabilities.MailRules.AntiSpam.Features;
using Melmeto.Messaging;
using Melmeto.ManagementConsole;
using Melmeto.Messaging.Transport.E2007;
using Microsoft.Exchange.Data.Transport.Email;
using System.Net.Mail;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Content
{
    public class ActionSettings : PPEPSObject
    {
        /// <summary>
        /// Used both as the default in DefineProperties and when ContentFilter.SelectScenario
        /// resets the rejection text.
        /// </summary>
        public static string DefaultRejectionResponse
        {
            get { return "Message rejected as spam by Content Filtering"; }
        }

        #region Property names

        /// <summary>
        /// Parameter names sent to PowerShell; ContentFilter.SetCmdlet lists each of these, so they
        /// are written by its set command.
        /// </summary>
        public static class PSPropertyNames
        {
            public const string QuarantineMailbox = "QuarantineMailbox";
            public const string RejectionResponse = "RejectionResponse";
            public const string SCLDeleteEnabled = "SCLDeleteEnabled";
            public const string SCLDeleteThreshold = "SCLDeleteThreshold";
            public const string SCLQuarantineEnabled = "SCLQuarantineEnabled";
            public const string SCLQuarantineThreshold = "SCLQuarantineThreshold";
            public const string SCLRejectEnabled = "SCLRejectEnabled";
            public const string SCLRejectThreshold = "SCLRejectThreshold";
        }

        /// <summary>
        /// Internal keys into the Properties table, fully qualified so they stay distinct from the
        /// keys of other settings objects.
        /// </summary>
        public static class PropertyNames
        {
            public const string QuarantineMailbox = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Content.ActionSettings.QuarantineMailbox";
            public const string RejectionResponse = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Content.ActionSettings.RejectionResponse";
            public const string SCLDeleteEnabled = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Content.ActionSettings.SCLDeleteEnabled";
            public const string SCLDeleteThreshold = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Content.ActionSettings.SCLDeleteThreshold";
            public const string SCLQuarantineEnabled = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Content.ActionSettings.SCLQuarantineEnabled";
            public const string SCLQuarantineThreshold = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Content.ActionSettings.SCLQuarantineThreshold";
            public const string SCLRejectEnabled = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Content.ActionSettings.SCLRejectEnabled";
            public const string SCLRejectThreshold = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Content.ActionSettings.SCLRejectThreshold";
        }

        #endregion

        /// <summary>
        /// Defaults are all three actions off, delete and quarantine at 9, reject at 7, an empty
        /// mailbox and the default rejection text. With these defaults every threshold validator
        /// returns early, because its action is disabled.
        /// </summary>
        protected override void DefineProperties()
        {
            DefinePSProperty(PropertyNames.QuarantineMailbox, PSPropertyNames.QuarantineMailbox, typeof(string), string.Empty, null, ValidateQuarantineMailbox);
            DefinePSProperty(PropertyNames.RejectionResponse, PSPropertyNames.RejectionResponse, typeof(string), DefaultRejectionResponse, null, ValidateRejectionResponse);
            DefinePSProperty(PropertyNames.SCLDeleteEnabled, PSPropertyNames.SCLDeleteEnabled, typeof(Boolean), false);
            DefinePSProperty(PropertyNames.SCLDeleteThreshold, PSPropertyNames.SCLDeleteThreshold, typeof(Int32), 9, null, ValidateDeleteThreshold);
            DefinePSProperty(PropertyNames.SCLQuarantineEnabled, PSPropertyNames.SCLQuarantineEnabled, typeof(Boolean), false);
            DefinePSProperty(PropertyNames.SCLQuarantineThreshold, PSPropertyNames.SCLQuarantineThreshold, typeof(Int32), 9, null, ValidateQuarantineThreshold);
            DefinePSProperty(PropertyNames.SCLRejectEnabled, PSPropertyNames.SCLRejectEnabled, typeof(Boolean), false);
            DefinePSProperty(PropertyNames.SCLRejectThreshold, PSPropertyNames.SCLRejectThreshold, typeof(Int32), 7, null, ValidateRejectThreshold);
        }

        /// <summary>
        /// Null here; these values are read and written through the owning ContentFilter's
        /// get-contentfilterconfig and set-contentfilterconfig commands.
        /// </summary>
        public override PPEPSCmd GetCmdlet
        {
            get { return null; }
        }

        public override PPEPSCmd SetCmdlet
        {
            get { return null; }
        }

        /// <summary>
        /// Back-reference used by ValidateQuarantineMailbox. It is left out of XML, so
        /// ContentFilter sets it in DefineProperties and again in OnDeserialize.
        /// </summary>
        [XmlIgnore]
        public ContentFilter Owner { get; set; }

        public string QuarantineMailbox
        {
            // Convert.ToString turns a null value into an empty string, so this getter returns
            // empty rather than null.
            get { return Convert.ToString(Properties[PropertyNames.QuarantineMailbox].Value); }
            set { Properties[PropertyNames.QuarantineMailbox].Value = value; }
        }

        public string RejectionResponse
        {
            get { return Convert.ToString(Properties[PropertyNames.RejectionResponse].Value); }
            set { Properties[PropertyNames.RejectionResponse].Value = value; }
        }

        public bool SCLDeleteEnabled
        {
            get { return (bool)Properties[PropertyNames.SCLDeleteEnabled].Value; }
            set { Properties[PropertyNames.SCLDeleteEnabled].Value = value; }
        }

        public int SCLDeleteThreshold
        {
            get { return (int)Properties[PropertyNames.SCLDeleteThreshold].Value; }
            set { Properties[PropertyNames.SCLDeleteThreshold].Value = value; }
        }

        public bool SCLQuarantineEnabled
        {
            get { return (bool)Properties[PropertyNames.SCLQuarantineEnabled].Value; }
            set { Properties[PropertyNames.SCLQuarantineEnabled].Value = value; }
        }

        public int SCLQuarantineThreshold
        {
            get { return (int)Properties[PropertyNames.SCLQuarantineThreshold].Value; }
            set { Properties[PropertyNames.SCLQuarantineThreshold].Value = value; }
        }

        public bool SCLRejectEnabled
        {
            get { return (bool)Properties[PropertyNames.SCLRejectEnabled].Value; }
            set { Properties[PropertyNames.SCLRejectEnabled].Value = value; }
        }

        public int SCLRejectThreshold
        {
            get { return (int)Properties[PropertyNames.SCLRejectThreshold].Value; }
            set { Properties[PropertyNames.SCLRejectThreshold].Value = value; }
        }

        /// <summary>
        /// A mailbox is required when the parent Connector's Settings capability selects the
        /// Quarantine scenario, or when any provider in the Rules feature has a Quarantine action.
        /// If it is required but empty or not a valid SMTP address, the result is NotValid.
        /// Otherwise an empty value or a valid address gives ValidWithWarning, and any other text
        /// gives NotValid.
        /// </summary>
        private ValidationResult ValidateQuarantineMailbox(PPEProperty property)
        {
            if (Owner != null)
            {
                // Walks from the owner up to the Connector and takes the first capability whose
                // Settings is of the scenario Settings type.
                var capability = (Owner.Configuration.Feature.Parent as Connector).Capabilities.Find(c => c.Settings is Settings);
                var settings = (Settings)capability.Settings;
                if (settings.ScenarioType == ScenarioType.Quarantine)
                {
                    if (string.IsNullOrEmpty(QuarantineMailbox) || !SmtpAddress.IsValidSmtpAddress(QuarantineMailbox))
                    {
                        return property.CreateValidationResult(Validity.Invalid);
                    }
                }
                // Scans every provider's action list; the inner break stops at the first
                // Quarantine action and the outer check then ends the scan.
                bool isQuarantineActionEnabled = false;
                var rulesFeature = (Owner.Configuration.Feature.Parent as Connector).Features.Find(f => f.Configuration is Rules.Configuration);
                var rulesConfiguration = rulesFeature.Configuration as Rules.Configuration;
                foreach (var provider in rulesConfiguration.Providers)
                {
                    foreach (var action in provider.ActionsList)
                    {
                        if (action.ActionType == AntiSpamActionType.Quarantine)
                        {
                            isQuarantineActionEnabled = true;
                            break;
                        }
                    }
                    if (isQuarantineActionEnabled)
                    {
                        break;
                    }
                }
                if (isQuarantineActionEnabled)
                {
                    if (string.IsNullOrEmpty(QuarantineMailbox) || !SmtpAddress.IsValidSmtpAddress(QuarantineMailbox))
                    {
                        return property.CreateValidationResult(Validity.Invalid);
                    }
                }
            }
            // When no quarantine is required, an empty mailbox is accepted.
            if (string.IsNullOrEmpty(QuarantineMailbox))
            {
                return property.CreateValidationResult(Validity.Warn);
            }
            if (SmtpAddress.IsValidSmtpAddress(QuarantineMailbox))
            {
                return property.CreateValidationResult(Validity.Warn);
            }
            return property.CreateValidationResult(Validity.Invalid);
        }

        /// <summary>
        /// Checked only when rejection is on. The text must be non-empty and at most 240
        /// characters, so 241 characters gives NotValid. When rejection is off, any text passes.
        /// </summary>
        private ValidationResult ValidateRejectionResponse(PPEProperty property)
        {
            if (!this.SCLRejectEnabled) { return property.CreateValidationResult(Validity.Warn); }

            if (!String.IsNullOrEmpty(RejectionResponse) && RejectionResponse.Length <= 240)
            {
                return property.CreateValidationResult(Validity.Warn);
            }

            return property.CreateValidationResult(Validity.Invalid); ;
        }

        /// <summary>
        /// When deletion is on, the delete threshold must lie in 0 to 9. It is not compared with
        /// the other thresholds here, because the reject and quarantine validators compare
        /// themselves against it.
        /// </summary>
        private ValidationResult ValidateDeleteThreshold(PPEProperty property)
        {
            if (!this.SCLDeleteEnabled) { return property.CreateValidationResult(Validity.Warn); }

            if (SCLDeleteThreshold < 0 || SCLDeleteThreshold > 9)
            {
                return property.CreateValidationResult(Validity.Invalid);
            }

            return property.CreateValidationResult(Validity.Warn); ;
        }

        /// <summary>
        /// Keeps the enabled thresholds in the order quarantine &lt; reject &lt; delete. For
        /// example, delete 9, reject 7 and quarantine 5 pass. Reject 9 with delete enabled at 9
        /// fails, because reject must be strictly below delete. Reject 5 with quarantine enabled at
        /// 5 fails, because reject must be strictly above quarantine.
        /// </summary>
        private ValidationResult ValidateRejectThreshold(PPEProperty property)
        {
            if (!this.SCLRejectEnabled) { return property.CreateValidationResult(Validity.Warn); }

            if (SCLRejectThreshold < 0 || SCLRejectThreshold > 9)
            {
                return property.CreateValidationResult(Validity.Invalid);
            }
            else if (SCLDeleteEnabled && SCLRejectThreshold >= SCLDeleteThreshold)
            {
                return property.CreateValidationResult(Validity.Invalid);
            }
            else if (SCLQuarantineEnabled && SCLRejectThreshold <= SCLQuarantineThreshold)
            {
                return property.CreateValidationResult(Validity.Invalid);
            }

            return property.CreateValidationResult(Validity.Warn); ;
        }

        /// <summary>
        /// When reject or delete is enabled, the quarantine threshold must sit strictly below it.
        /// Quarantine 7 against reject 7 fails, while quarantine 6 passes. Disabled actions are
        /// skipped in the comparison.
        /// </summary>
        private ValidationResult ValidateQuarantineThreshold(PPEProperty property)
        {
            if (!this.SCLQuarantineEnabled) { return property.CreateValidationResult(Validity.Warn); }
            if (SCLQuarantineThreshold < 0 || SCLQuarantineThreshold > 9)
            {
                return property.CreateValidationResult(Validity.Invalid);
            }
            else if (SCLRejectEnabled && SCLQuarantineThreshold >= SCLRejectThreshold)
            {
                return property.CreateValidationResult(Validity.Invalid);
            }
            else if (SCLDeleteEnabled && SCLQuarantineThreshold >= SCLDeleteThreshold)
            {
                return property.CreateValidationResult(Validity.Invalid);
            }

            return property.CreateValidationResult(Validity.Warn); ;
        }
    }
}
