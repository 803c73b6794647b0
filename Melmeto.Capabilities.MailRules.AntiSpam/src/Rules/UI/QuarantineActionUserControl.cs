/*
 * Binds the quarantine action settings to a panel. The mailbox line is rebuilt as link markup from
 * QuarantineAddress, and the reason box writes each edit straight into QuarantineReason.
 * Initialize builds the controls and hooks a content-changed event, so the mailbox line also
 * refreshes when the settings change outside this panel; LoadUI and UIFromConfiguration rebuild it
 * too. Clicking the link climbs the control tree to the hosting view and asks the snap-in to turn
 * to the instance reached through three levels of Owner.
 */
using Melmeto.Common.UI.DotNetBar;
using Melmeto.Console;
using Melmeto.PolicyProcessingEngine;
using System;
using System.Windows.Forms;
using Melmeto.ManagementConsole;
using Melmeto.Console.Elements;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.UI
{
    public partial class QuarantineActionUserControl : Melmeto.Console.Elements.PagePanel<AntiSpamActionSettings>
    {
        public QuarantineActionUserControl()
        {
        }

        public override void Initialize()
        {
            // The controls are null until this runs, so it has to come before they are added to
            // PropertyControlMap.
            InitializeComponent();

            this.PropertyControlMap.Add(QuarantineActionSettings.PropertyNames.QuarantineAddress, this.lblQuarantineInfo);
            this.PropertyControlMap.Add(QuarantineActionSettings.PropertyNames.QuarantineReason, this.quarantineReasonEditor);

            // Rebuilds the mailbox line whenever this object reports a content change, even when
            // the change was made outside this panel.
            if (this.ActionSettings.ContentFilter != null)
                this.ActionSettings.ContentFilter.ActionSettings.PPEObjectContentChanged += new PPEObject.PPEObjectContentChangedEventHandler(ActionSettings_PPEObjectContentChanged);
        }

        public override void UIFromConfiguration(UpdateHint hint)
        {
            base.UIFromConfiguration(hint);
            
            SetLabelText();
            // Setting Text raises TextChanged, which writes this same value back into
            // QuarantineReason.
            quarantineReasonEditor.Text = this.ActionSettings.QuarantineReason;
        }

        public override Melmeto.PolicyProcessingEngine.PPEObject PanelOwner
        {
            // Same object as ActionSettings: Owner cast to QuarantineActionSettings, which is null
            // when Owner is of another type.
            get { return this.ActionSettings; }
        }

        public override void LoadUI()
        {
            base.LoadUI();

            SetLabelText();
        }

        private void ActionSettings_PPEObjectContentChanged(object sender, EventArgs args)
        {
            SetLabelText();
        }

        private void mailboxLabel_MarkupLinkClick(object sender, MarkupLinkClickEventArgs e)
        {
            // Both markup variants from SetLabelText use the href 'TurnTo', so either one reaches
            // this branch; other hrefs are ignored.
            if (e.HRef == "TurnTo")
            {
                Melmeto.ManagementConsole.View rootView = FindRootView();
                // With no hosting sheet found, the click does nothing.
                if (rootView != null)
                {
                    ((MMCSnapIn)rootView.SnapIn).TurnTo(this.Owner.Owner.Owner.Configuration.Feature.Parent.Instance, 
                                                        this.Owner.Owner.Owner.Configuration.Feature.Parent.Instance);
                }
            }
        }

        private void quarantineReasonEditor_TextChanged(object sender, EventArgs e)
        {
            // No load guard here, so every text change, including one set by UIFromConfiguration,
            // is written immediately.
            this.ActionSettings.QuarantineReason = quarantineReasonEditor.Text;
        }

        private void SetLabelText()
        {
            // Null and empty are treated alike: both show the red prompt with a link instead of an
            // address.
            if (String.IsNullOrEmpty(this.ActionSettings.QuarantineAddress))
            {
                mailboxLabel.Text = "<font color='Red'>No quarantine mailbox has been specified. Click</font> <a href='TurnTo'>here</a> <font color='Red'>to specify a quarantine mailbox.</font>";
            }
            else
            {
                mailboxLabel.Text = String.Format("<a href='TurnTo'>{0}</a>",
                    this.ActionSettings.QuarantineAddress);
            }
        }

        private Melmeto.ManagementConsole.View FindRootView()
        {
            Melmeto.ManagementConsole.View rootView = null;
            // Walks up the parent chain and stops at the first ISheet that has a View; returns
            // null if there is none, for example before the panel is parented.
            Control parent = this.Parent;
            while (parent != null)
            {
                ISheet sheet = parent as ISheet;
                if (sheet != null && sheet.View != null)
                {
                    rootView = sheet.View;
                    break;
                }

                parent = parent.Parent;
            }
            return rootView;
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.ActionSettings != null && this.ActionSettings.ContentFilter != null)
            {
                this.ActionSettings.ContentFilter.ActionSettings.PPEObjectContentChanged -= new PPEObject.PPEObjectContentChangedEventHandler(ActionSettings_PPEObjectContentChanged);
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
