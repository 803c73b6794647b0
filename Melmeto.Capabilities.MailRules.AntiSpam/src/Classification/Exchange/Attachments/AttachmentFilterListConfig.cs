/*
 * Holds the attachment filter's Action, RejectResponse and AdminMessage as PowerShell-backed
 * properties. Their parameter names match those listed in AttachmentFilter.SetCmdlet. Action
 * defaults to "Strip" and the two messages have fixed default texts. Each message has a validator
 * that checks it only when the current Action makes that message relevant. The Get and Set
 * commands are both null, so this object defines no command of its own.
 */
using System;
using Melmeto.Common.Extensions;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Attachments
{
    public class AttachmentFilterListConfig : PPEPSObject
    {
        public static class PSPropertyNames
        {
            public const string Action = "Action";
            public const string RejectResponse = "RejectResponse";
            public const string AdminMessage = "AdminMessage";
        }

        public static class PropertyNames
        {
            public const string Action = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Attachments.AttachmentFilterListConfig.Action";
            public const string RejectResponse = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Attachments.AttachmentFilterListConfig.RejectResponse";
            public const string AdminMessage = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Attachments.AttachmentFilterListConfig.AdminMessage";
        }

        /// <summary>
        /// Also serves as the initial value of RejectResponse in DefineProperties.
        /// </summary>
        public static string DefaultRejectResponse
        {
            get { return "Message rejected due to unacceptable attachments"; }
        }

        public static string DefaultAdminMessage
        {
            get { return "This attachment was removed."; }
        }

        #region PPEObject Overriden

        protected override void DefineProperties()
        {
            // Action is stored as a plain string. The validators compare it exactly against
            // "Strip" and "Reject", so any other spelling or letter case skips both checks.
            DefinePSProperty(
                    PropertyNames.Action,
                    PSPropertyNames.Action,
                    typeof(string),
                    "Strip");

            DefinePSProperty(
                   PropertyNames.RejectResponse,
                   PSPropertyNames.RejectResponse,
                   typeof(string),
                   DefaultRejectResponse,
                   null,
                   ValidateRejectMessage);

            DefinePSProperty(
                  PropertyNames.AdminMessage,
                  PSPropertyNames.AdminMessage,
                  typeof(string),
                  DefaultAdminMessage,
                  null,
                  ValidateAdminMessage);
        }


        #endregion
        
        #region Properties

        public string AttachmentRemovalAction
        {
            // ToString is used instead of a cast, so the action text comes from whatever object is
            // stored.
            get { return Properties[PropertyNames.Action].Value.ToString(); }
            set { Properties[PropertyNames.Action].Value = value; }
        }

        public string RejectResponse
        {
            get { return (string)Properties[PropertyNames.RejectResponse].Value; }
            set { Properties[PropertyNames.RejectResponse].Value = value; }
        }

        public string AdminMessage
        {
            get { return (string)Properties[PropertyNames.AdminMessage].Value; }
            set { Properties[PropertyNames.AdminMessage].Value = value; }
        }

        public override PPEPSCmd GetCmdlet
        {
            get { return null; }
        }

        public override PPEPSCmd SetCmdlet
        {
            get { return null; }
        }
 
        #endregion

        /// <summary>
        /// This checks the stored RejectResponse through the property getter, not the passed
        /// property. A value is valid only when Action is exactly "Reject" and the response is
        /// non-empty, at most 240 characters and unchanged by ToASCII. For example, under Reject a
        /// 241-character response is Invalid, while under Strip even an empty response is Valid.
        /// </summary>
        private ValidationResult ValidateRejectMessage(PPEProperty property)
        {
            // reject response should only be validated if the AttachmentRemovalAction is set to reject
            if (AttachmentRemovalAction != "Reject")
                return property.CreateValidationResult(Validity.Valid);

            if (!string.IsNullOrEmpty(RejectResponse) &&
                RejectResponse.Length <= 240 &&
                RejectResponse.ToASCII().Equals(RejectResponse))
            {
                return property.CreateValidationResult(Validity.Valid);
            }

            return property.CreateValidationResult(Validity.Invalid);
        }

        private ValidationResult ValidateAdminMessage(PPEProperty property)
        {
            // admin message should only be validated if the AttachmentRemovalAction is set to strip
            if(AttachmentRemovalAction != "Strip")
                return property.CreateValidationResult(Validity.Valid);

            // These are the same rules as the reject check, applied to AdminMessage when Action is
            // exactly "Strip". Under the default Strip action, clearing the admin message makes it
            // Invalid.
            if (!string.IsNullOrEmpty(AdminMessage) &&
                AdminMessage.Length <= 240 &&
                AdminMessage.ToASCII().Equals(AdminMessage))
            {
                return property.CreateValidationResult(Validity.Valid);
            }

            return property.CreateValidationResult(Validity.Invalid);
        }
    }
}
