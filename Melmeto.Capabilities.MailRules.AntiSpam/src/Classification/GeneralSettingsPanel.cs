/*
 * Shows the Enabled and mail direction checkboxes for a classification provider's GeneralSettings
 * and copies values between those boxes and the settings. UIFromConfiguration fills the boxes,
 * ConfigurationFromUI writes all three back, and the change handlers write single values as the
 * user clicks. Changing Enabled also notifies the owning provider through OnEnabledChanged. The
 * direction controls are shown only when SupportMailDirection is true at the time Initialize runs.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Melmeto.Console;
using Melmeto.Console.Elements;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Common.UI;
using Melmeto.Capabilities.MailRules.AntiSpam.Resources;
namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification
{
    public partial class GeneralSettingsPanel : PagePanel<ClassificationProvider>
    {
        public GeneralSettingsPanel()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Read from the owner on every access, so it always reflects the provider's current
        /// settings object.
        /// </summary>
        private GeneralSettings GeneralSettings
        {
            get { return this.Owner.GeneralSettings; }
        }

        /// <summary>
        /// Must be set before Initialize runs, because Initialize copies it to the controls'
        /// Visible flags only once.
        /// </summary>
        public bool SupportMailDirection
        {
            get;
            set;
        }

        public override void Initialize()
        {
            base.Initialize();

            // Maps each PPE property name to the checkbox that edits it.
            this.PropertyControlMap.Add(GeneralSettings.PropertyNames.ExternalMailEnabled, this.cbEnableExternalMailFlow);
            this.PropertyControlMap.Add(GeneralSettings.PropertyNames.InternalMailEnabled, this.cbEnableInternalMailFlow);

            this.messageDirectionLabel.Visible = this.cbEnableExternalMailFlow.Visible = this.cbEnableInternalMailFlow.Visible = this.SupportMailDirection;

            this.generalLabel.Image = IconLibrary.ToSmallBitmap(Icons.Settings);
            this.messageDirectionLabel.Image = IconLibrary.ToSmallBitmap(Icons.MailDirection);
        }

        public override PPEObject PanelOwner
        {
            get
            {
                return this.GeneralSettings;
            }
        }

        public override string TabCaption
        {
            get
            {
                return "General";
            }
        }

        public override System.Drawing.Icon Icon
        {
            get
            {
                return (System.Drawing.Icon)(new Melmeto.Common.Imaging.Icons.IconHolder(new Melmeto.Common.Imaging.Icons.IconHolder(typeof(Resources.Icons), "Settings")));
            }
        }

        public override void UIFromConfiguration(UpdateHint hint)
        {
            base.UIFromConfiguration(hint);

            // isLoading stops cbEnabled_CheckedChanged from treating these programmatic changes as
            // user edits and firing OnEnabledChanged. The direction handlers do not check it, so
            // during loading they write back the value just read, which leaves that value
            // unchanged.
            this.isLoading = true;

            this.cbEnabled.Checked = this.GeneralSettings.Enabled;
            this.cbEnableExternalMailFlow.Checked = this.GeneralSettings.ExternalMailEnabled;
            this.cbEnableInternalMailFlow.Checked = this.GeneralSettings.InternalMailEnabled;

            this.isLoading = false;
        }

        public override void ConfigurationFromUI()
        {
            base.ConfigurationFromUI();

            this.GeneralSettings.Enabled = this.cbEnabled.Checked;
            this.GeneralSettings.ExternalMailEnabled = this.cbEnableExternalMailFlow.Checked;
            this.GeneralSettings.InternalMailEnabled = this.cbEnableInternalMailFlow.Checked;
        }
        bool isLoading = false;

        private void cbEnabled_CheckedChanged(object sender, EventArgs e)
        {
            if (!this.isLoading)
            {
                this.EnabledEditorChanged();
            }
        }

        /// <summary>
        /// Writes to the settings immediately on every change, including changes made while
        /// loading.
        /// </summary>
        private void cbEnableExternalMailFlow_CheckedChanged(object sender, EventArgs e)
        {
            this.GeneralSettings.ExternalMailEnabled = this.cbEnableExternalMailFlow.Checked;
        }

        private void cbEnableInternalMailFlow_CheckedChanged(object sender, EventArgs e)
        {
            this.GeneralSettings.InternalMailEnabled = this.cbEnableInternalMailFlow.Checked;
        }

        /// <summary>
        /// Virtual, so derived panels can change what an Enabled edit does. The settings value is
        /// updated before the owner is notified, so listeners see the new value.
        /// </summary>
        protected virtual void EnabledEditorChanged()
        {
            this.GeneralSettings.Enabled = this.cbEnabled.Checked;

            this.Owner.OnEnabledChanged(EventArgs.Empty);
        }
    }
}
