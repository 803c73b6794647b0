/*
 * Holds the two Sender ID action settings, one for a spoofed sender domain and one for a failed
 * check, as string properties of a policy object. DefineProperties registers each property under a
 * long lookup key and a PowerShell name. The typed properties read and write through the same
 * Properties bag, using the lookup key. Every assigned value is passed through ValidateAction,
 * which marks the two destructive choices as informational. Both cmdlet accessors return null.
 */
using System;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.Pipeline;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.SenderId
{
    /// <summary>
    /// Configurable actions to take in various conditions
    /// </summary>
    public class SpoofedActionSettings : PPEPSObject
    {
        /// <summary>
        /// A list of PowerShell policy properties for this object.
        /// Needs to be implemented if other objects need to get or set this objects properties.
        /// </summary>
        public static class PSPropertyNames
        {
            /// <summary>
            /// Action to take when the message is marked as a spoofed message (stamp, reject or delete)
            /// </summary>
            public const string SpoofedDomainAction = "SpoofedDomainAction";

            /// <summary>
            /// Action to take when the message fails the check (stamp, reject or delete)
            /// </summary>
            public const string FailedTestAction = "TempErrorAction";
        }

        /// <summary>
        /// A list of property names.
        /// Needs to be implemented, when the object properties need to be looked up
        /// by the user interface, without using strongly typed functions (for example by the Setting manager)
        /// </summary>
        public static class PropertyNames
        {
            /// <summary>
            /// Action to take when the message is marked as a spoofed message (stamp, reject or delete)
            /// </summary>
            public const string SpoofedDomainAction = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.SenderId.ActionSettings.SpoofedDomainAction";

            /// <summary>
            /// Action to take when the message fails the check (stamp, reject or delete)
            /// </summary>
            public const string FailedTestAction = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.SenderId.ActionSettings.FailedTestAction";
        }

        /// <summary>
        /// Configure all the properties that belong to this object.
        /// This function is called once by the PPEPSObject construction process.
        /// </summary>
        protected override void DefineProperties()
        {
            // Both actions are registered the same way: the UI lookup key, the PowerShell name,
            // the string type, StampStatus, and ValidateAction as the check run on their values.
            // These keys must equal the ones used by the accessors below and by the editor panel's
            // PropertyControlMap.
            DefinePSProperty(PropertyNames.SpoofedDomainAction, PSPropertyNames.SpoofedDomainAction, typeof(string), "StampStatus", null, ValidateAction);
            DefinePSProperty(PropertyNames.FailedTestAction, PSPropertyNames.FailedTestAction, typeof(string), "StampStatus", null, ValidateAction);
        }

        /// <summary>
        /// The cmdlet to get the objects configuration
        /// </summary>
        public override PPEPSCmd GetCmdlet
        {
            // No get cmdlet is supplied for this object, and SetCmdlet likewise returns null.
            get { return null; }
        }

        /// <summary>
        /// The cmdlet to set the objects configuration 
        /// </summary>
        public override PPEPSCmd SetCmdlet
        {
            get { return null; }
        }

        /// <summary>
        /// Action to take when the message is marked as a spoofed message (stamp reject or delete)
        /// </summary>
        public string SpoofedDomainAction
        {
            // Returns the stored value as text. The editor panel compares it against StampStatus,
            // Reject and Delete, and shows any other value as stamping.
            get { return Properties[PropertyNames.SpoofedDomainAction].Value.ToString(); }
            set { Properties[PropertyNames.SpoofedDomainAction].Value = value; }
        }

        /// <summary>
        /// Action to take when the message fails the check (stamp reject or delete)
        /// </summary>
        public string FailedTestAction
        {
            get { return Properties[PropertyNames.FailedTestAction].Value.ToString(); }
            set { Properties[PropertyNames.FailedTestAction].Value = value; }
        }

        /// <summary>
        /// Grades an action value. StampStatus is Valid, and so is any unrecognised value,
        /// including null, which Convert.ToString turns into an empty string. Reject and Delete
        /// come back Informational. For example, setting FailedTestAction to "Delete" yields
        /// Informational, and "Quarantine" yields Valid.
        /// </summary>
        private ValidationResult ValidateAction(PPEProperty property)
        {
            // Matching is exact and case-sensitive, so "reject" falls through to Valid.
            switch (Convert.ToString(property.Value))
            {
                case "StampStatus":
                    break;
                case "Reject":
                case "Delete":
                    return property.CreateValidationResult(Validity.Information);
            }
            return property.CreateValidationResult(Validity.Valid);
        }
    }
}
