/*
 * Holds the recipient filter's three general switches as PowerShell-backed properties. Each is
 * defined with a console key, the matching PowerShell parameter name and a default, and the typed
 * accessors read and write through those keys. The defaults are enabled, external mail on and
 * internal mail off, the same values the filters' scenario code sets.
 */
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Recipients
{
    public class RecipientFilterSettings : PPEPSObject
    {
        public static class PropertyNames
        {
            public const string Enabled = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.RecipientFilter.GeneralSettings.Enabled";
            public const string ExternalMailEnabled = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.RecipientFilter.GeneralSettings.ExternalMailEnabled";
            public const string InternalMailEnabled = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.RecipientFilter.GeneralSettings.InternalMailEnabled";
            
        }

        public static class PSPropertyNames
        {
            public const string Enabled = "Enabled";
            public const string ExternalMailEnabled = "ExternalMailEnabled";
            public const string InternalMailEnabled = "InternalMailEnabled";

        }

        /// <summary>
        /// Both cmdlet properties return null, so this object names no cmdlet of its own.
        /// </summary>
        public override PPEPSCmd SetCmdlet
        {
            get { return null; }
        }

        public override PPEPSCmd GetCmdlet
        {
            get { return null; }
        }

        protected override void DefineProperties()
        {
            // Each call pairs a console key with its PowerShell name and a default. The accessors
            // below read by the same key constants, so the two must stay in step.
            DefinePSProperty(PropertyNames.Enabled, PSPropertyNames.Enabled, typeof (bool), true);
            DefinePSProperty(PropertyNames.ExternalMailEnabled, PSPropertyNames.ExternalMailEnabled, typeof (bool), true);
            DefinePSProperty(PropertyNames.InternalMailEnabled, PSPropertyNames.InternalMailEnabled, typeof (bool), false);
        }

        public bool Enabled
        {
            // Unboxes to bool, so a stored null or a value of another type throws on read.
            get { return (bool)Properties[PropertyNames.Enabled].Value; }
            set { Properties[PropertyNames.Enabled].Value = value; }
        }

        public bool ExternalMailEnabled
        {
            get { return (bool)Properties[PropertyNames.ExternalMailEnabled].Value; }
            set { Properties[PropertyNames.ExternalMailEnabled].Value = value; }
        }

        public bool InternalMailEnabled
        {
            get { return (bool)Properties[PropertyNames.InternalMailEnabled].Value; }
            set { Properties[PropertyNames.InternalMailEnabled].Value = value; }
        }
    }
}
