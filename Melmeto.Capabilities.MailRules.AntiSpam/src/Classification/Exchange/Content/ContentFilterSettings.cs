/*
 * Content-filter general settings: it extends the shared GeneralSettings with one extra
 * PowerShell-mapped flag, OutlookEmailPostmarkValidationEnabled, which defaults to true.
 * ContentFilter stores an instance as its general settings and lists this parameter, along with
 * the inherited enable flags, in its set command.
 */
using System;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Content
{
    public class ContentFilterSettings : GeneralSettings
    {
        #region Property names

        public static class ExtraPSPropertyNames
        {
            public const string OutlookEmailPostmarkValidationEnabled = "OutlookEmailPostmarkValidationEnabled";
        }

        public static class ExtraPropertyNames
        {
            public const string OutlookEmailPostmarkValidationEnabled = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Content.GeneralSettings.OutlookEmailPostmarkValidationEnabled";
        }

        #endregion

        /// <summary>
        /// Base properties are defined first, then the extra flag is added to the same table with a
        /// default of true.
        /// </summary>
        protected override void DefineProperties()
        {
            base.DefineProperties();
            DefinePSProperty(ExtraPropertyNames.OutlookEmailPostmarkValidationEnabled, ExtraPSPropertyNames.OutlookEmailPostmarkValidationEnabled, typeof(Boolean), true);
        }

        public bool OutlookEmailPostmarkValidationEnabled
        {
            get { return (bool)Properties[ExtraPropertyNames.OutlookEmailPostmarkValidationEnabled].Value; }
            set { Properties[ExtraPropertyNames.OutlookEmailPostmarkValidationEnabled].Value = value; }
        }
    }
}
