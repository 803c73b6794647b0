/*
 * Holds the switches shared by classification settings: whether a filter is on, and which mail
 * directions it watches. Each value is stored in the Properties collection under a long PPE name,
 * which DefinePSProperty pairs with a short PowerShell name. The typed accessors read and write
 * through the PPE names, and subclasses such as AutoWhiteListSettings extend DefineProperties with
 * their own values.
 */
using Melmeto.PolicyProcessingEngine;
using System.Xml.Serialization;
using Melmeto.Console;
using Melmeto.Connectors.MailRules.Transport;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.AutoWhiteList;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Content;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification
{
    /// <summary>
    /// XmlInclude lets XmlSerializer write and read these derived types wherever a member is
    /// declared as GeneralSettings.
    /// </summary>
    [XmlInclude(typeof(ContentFilterSettings))]
    [XmlInclude(typeof(AutoWhiteListSettings))]
    public class GeneralSettings : PPEPSObject
    {
        /// <summary>
        /// Short names exposed for PowerShell; each pairs with the PPE name of the same member in
        /// PropertyNames.
        /// </summary>
        public static class PSPropertyNames
        {
            public const string Enabled = "Enabled";
            public const string ExternalMailEnabled = "ExternalMailEnabled";
            public const string InternalMailEnabled = "InternalMailEnabled";
        }

        #region PPE Property Names

        public static class PropertyNames
        {
            public const string Enabled = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.GeneralSettings.Enabled";
            public const string ExternalMailEnabled = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.GeneralSettings.ExternalMailEnabled";
            public const string InternalMailEnabled = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.GeneralSettings.InternalMailEnabled";
        }

        #endregion

        #region PPO Overrides

        /// <summary>
        /// Defaults are enabled, external mail watched and internal mail not watched. Subclasses
        /// call this first, so these keys exist before the accessors cast their values to bool.
        /// </summary>
        protected override void DefineProperties()
        {
            DefinePSProperty(PropertyNames.Enabled, PSPropertyNames.Enabled, typeof(bool), true);
            DefinePSProperty(PropertyNames.ExternalMailEnabled, PSPropertyNames.ExternalMailEnabled, typeof(bool), true);
            DefinePSProperty(PropertyNames.InternalMailEnabled, PSPropertyNames.InternalMailEnabled, typeof(bool), false);
        }

        #endregion

        #region Properties

        public bool Enabled
        {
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

        /// <summary>
        /// No cmdlet is supplied for reading or writing these settings.
        /// </summary>
        public override PPEPSCmd GetCmdlet
        {
            get { return null; }
        }

        public override PPEPSCmd SetCmdlet
        {
            get { return null; }
        }

        #endregion
    }
}
