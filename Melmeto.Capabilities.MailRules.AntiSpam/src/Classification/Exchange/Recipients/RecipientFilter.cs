/*
 * Defines the recipient-filtering classification provider. It registers a blocked-recipient
 * settings object in the inherited property bag, exposes it through a typed accessor, and adds one
 * editor panel after the inherited panels. Values are read with Get-RecipientFilterConfig and
 * written with Set-RecipientFilterConfig, limited to the listed parameters. SelectScenario writes
 * scenario defaults into the inherited general settings and into the blocked-recipient settings.
 * The accessor reads the entry that DefineProperties registers, so both must use the same key
 * constant.
 */
using System.Collections.Generic;
using System.Drawing;
using Melmeto.Console.Elements;
using Melmeto.Messaging.Transport.E2007;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Recipients.UI;
using Melmeto.Capabilities.MailRules.AntiSpam.Resources;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Recipients
{
    public class RecipientFilter : ClassificationProvider
    {
        public static class PropertyNames
        {
            public const string BlockedRecipientSettings =
                "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.RecipientFilter.BlockedRecipientSettings";
        }

        #region Public Properties

        public BlockedRecipientSettings BlockedRecipients
        {
            get
            {
                // The cast throws InvalidCastException if the value stored under this key is not a
                // BlockedRecipientSettings.
                return (BlockedRecipientSettings)Properties[PropertyNames.BlockedRecipientSettings].Value;
            }
            set
            {
                Properties[PropertyNames.BlockedRecipientSettings].Value = value;
            }
        }

        public override string Title
        {
            get { return "Recipient Filtering"; }
        }

        public override Icon Icon
        {
            get { return Icons.Filter; }
        }

        public override IList<PagePanel<ClassificationProvider>> ConfigurationPanels
        {
            get
            {
                // Builds a new list on each read, copying the inherited panels and appending a
                // freshly created BlockedRecipientEditorPanel at the end.
                return new List<PagePanel<ClassificationProvider>>(base.ConfigurationPanels)
                           {
                               new BlockedRecipientEditorPanel()
                           };
            }
        }

        public override PPEPSCmd GetCmdlet
        {
            get { return new PPEPSCmd("Get-RecipientFilterConfig"); }
        }

        public override PPEPSCmd SetCmdlet
        {
            get
            {
                // Only these parameter names are named for the set call. Enabled,
                // InternalMailEnabled and ExternalMailEnabled match the PowerShell names in
                // RecipientFilterSettings.
                return new PPEPSCmd("Set-RecipientFilterConfig",
                                    "Enabled",
                                    "InternalMailEnabled", 
                                    "ExternalMailEnabled",
                                    "BlockedRecipients",
                                    "BlockListEnabled",
                                    "RecipientValidationEnabled");
            }
        }

        public override IEnumerable<string> RequiredSnapIns
        {
            get
            {
                return new[] { MessageHelper.GetExchangePowerShellName() };
            }
        }

        #endregion

        #region Constructors

        public RecipientFilter()
        {

        }

        public RecipientFilter(Configuration configuration)
            : base(configuration)
        {
        }

        #endregion

        #region Overrides

        protected override void DefineProperties()
        {
            base.DefineProperties();

            // The default is a fresh instance, so the accessor returns an object rather than null
            // until something replaces it.
            DefineProperty(PropertyNames.BlockedRecipientSettings,
                typeof(BlockedRecipientSettings),
                new BlockedRecipientSettings());
        }

        public override void Initialize()
        {
        }

        internal override void SelectScenario(ScenarioType scenario)
        {
            // Cases are matched by exact value. Deployed blocks recipients missing from the
            // directory, and the evaluation-style cases allow them. Any ScenarioType not listed
            // leaves every setting as it was.
            switch (scenario)
            {
                case ScenarioType.Deployed:
                    GeneralSettings.Enabled = true;
                    GeneralSettings.ExternalMailEnabled = true;
                    GeneralSettings.InternalMailEnabled = false;

                    BlockedRecipients.BlockRecipientsOutsideAD = true;
                    BlockedRecipients.BlockListEnabled = true;

                    break;

                case ScenarioType.Evaluation:
                case ScenarioType.Quarantine:
                // This label matches only the exact combined value of the two flags.
                case ScenarioType.Evaluation | ScenarioType.PrependSubject:
                case ScenarioType.ToJunkFolder:

                    GeneralSettings.Enabled = true;
                    GeneralSettings.ExternalMailEnabled = true;
                    GeneralSettings.InternalMailEnabled = false;

                    BlockedRecipients.BlockRecipientsOutsideAD = false;
                    BlockedRecipients.BlockListEnabled = true;

                    break;
            }
        }

        #endregion
    }
}
