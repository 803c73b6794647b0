/*
 * Holds the blocking action of sender reputation as a PPEPSObject. DefineProperties registers a
 * reputation threshold, an on/off switch and a blocking period, each under a fully qualified key
 * and a short name, with a default. The typed accessors unbox the stored objects. The two
 * validators read the current values through those accessors rather than through the property they
 * are given.
 */
using Melmeto.Common.UI;
using Melmeto.PolicyProcessingEngine;

using Melmeto.ManagementConsole;

using Melmeto.Diagnostics;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.SenderReputation
    {
    public class SenderReputationActionSettings : PPEPSObject
        {

        #region PPEPSObject Override

        public override PPEPSCmd SetCmdlet
            {
            get
                {
                return null;
                }
            }

        public override PPEPSCmd GetCmdlet
            {
            get
                {
                return null;
                }
            }

        protected override void DefineProperties()
            {
            // The default of 7 lies inside the 0 to 9 range that ValidateSrlBlockThreshold
            // accepts.
            DefinePSProperty(PropertyNames.SrlBlockThreshold, PSPropertyNames.SrlBlockThreshold,
                typeof(int), 7, validator: ValidateSrlBlockThreshold);
            // The switch has no validator, so either value is accepted; its default is true.
            DefinePSProperty(PropertyNames.SenderBlockingEnabled, PSPropertyNames.SenderBlockingEnabled,
                typeof(bool), true);
            // The default of 24 lies inside the 0 to 48 range of ValidateSenderBlockingPeriod.
            DefinePSProperty(PropertyNames.SenderBlockingPeriod, PSPropertyNames.SenderBlockingPeriod,
                typeof(int), 24, validator: ValidateSenderBlockingPeriod);
            }

        #endregion 

        #region Public Accessors

        public int SrlBlockThreshold
            {
            get
                {
                // The cast requires the stored object to be a boxed int, so any other type throws
                // here; the same holds for the other two accessors with their own types.
                return (int) Properties[PropertyNames.SrlBlockThreshold].Value;
                }
            set { Properties[PropertyNames.SrlBlockThreshold].Value = value; }
            }

        public bool SenderBlockingEnabled
            {
            get
                {
                return (bool) Properties[PropertyNames.SenderBlockingEnabled].Value;
                }
            set { Properties[PropertyNames.SenderBlockingEnabled].Value = value;}
            }

        public int SenderBlockingPeriod
            {
            get
                {
                return (int) Properties[PropertyNames.SenderBlockingPeriod].Value;
                }
            set { Properties[PropertyNames.SenderBlockingPeriod].Value = value; }
            }
        #endregion

        #region validation

        /// <summary>
        /// Ensures that the SRLBlockThreshold is between 0 and 9
        /// </summary>
        /// <param name="property"></param>
        /// <returns></returns>
        private ValidationResult ValidateSrlBlockThreshold(PPEProperty property)
            {
            // Reads the stored threshold through the accessor. Both ends are inclusive, so 0 and 9
            // pass while -1 and 10 fail.
            bool valid = SrlBlockThreshold >= 0 && SrlBlockThreshold <= 9;
                
            return valid
                ? property.CreateValidationResult(Validity.Valid)
                : property.CreateValidationResult(Validity.Invalid);
            }

        private ValidationResult ValidateSenderBlockingPeriod(PPEProperty property)
            {
            // Both ends are inclusive, so a period of 0 and one of 48 both pass while 49 fails.
            bool valid = SenderBlockingPeriod >= 0 && SenderBlockingPeriod <= 48;

            
            return valid
                ? property.CreateValidationResult(Validity.Valid)
                : property.CreateValidationResult(Validity.Invalid);
            }
        #endregion
        #region Property Names

        //public for powershell purposes
        public static class PSPropertyNames
            {
            /// <summary>
            /// Short names matching the accessor names; each one is paired with the key of the same
            /// name below in DefineProperties.
            /// </summary>
            public const string SrlBlockThreshold =
                "SrlBlockThreshold";
            public const string SenderBlockingEnabled =
                "SenderBlockingEnabled";
            public const string SenderBlockingPeriod =
                "SenderBlockingPeriod";
            }
        /// <summary>
        /// Fully qualified keys used to look up each value in Properties; DefineProperties and the
        /// accessors must use the same constant for a value to be found.
        /// </summary>
        public static class PropertyNames
            {
            public const string SrlBlockThreshold =
                "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.SenderReputation." +
                "SenderReputationActionSettings.SrlBlockThreshold";
            public const string SenderBlockingEnabled =
                "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.SenderReputation." +
                "SenderReputationActionSettings.SenderBlockingEnabled";
            public const string SenderBlockingPeriod =
                "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.SenderReputation." +
                "SenderReputationActionSettings.SenderBlockingPeriod";
            
            }       
        #endregion 
        }
    }
