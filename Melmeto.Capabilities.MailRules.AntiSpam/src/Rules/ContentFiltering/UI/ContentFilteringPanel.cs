/*
 * Settings tab for the content filtering rule; it shows and edits the owning provider's SCL
 * threshold and what happens after the rule's actions run. UIFromConfiguration copies the owner's
 * NextRuleAction and SCLThreshold into the controls, and ConfigurationFromUI copies them back. The
 * radio-style check boxes and the threshold editor also write to the owner as soon as they change.
 * The loading flag keeps the check box handlers from writing while values are being loaded.
 * Initialize must run before either method, since it creates the controls.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Melmeto.Common.Imaging.Icons;
using Melmeto.Console;
using Melmeto.Console.Elements;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.UI;
using Melmeto.Capabilities.MailRules.AntiSpam.Resources;
using Melmeto.Common.UI;
using Melmeto.Common.UI.DotNetBar;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.ContentFiltering.UI
{
    public partial class ContentFilteringPanel : PagePanel<RulesProvider>
    {
        /// <summary>
        /// True while the panel itself is setting control values, so the CheckedChanged handlers
        /// return early.
        /// </summary>
        private bool loading;

        /// <summary>
        /// Constructor
        /// </summary>
        public ContentFilteringPanel()
        {
        }

        private ContentFilteringRulesProvider TypedOwner
        {
            // Null when Owner is not a ContentFilteringRulesProvider; every member below
            // dereferences it.
            get { return this.Owner as ContentFilteringRulesProvider; }
        }

        /// <summary>
        /// Caption Tab of Content Filtering Panel.
        /// </summary>
        public override string TabCaption
        {
            get { return "Settings"; }
        }

        /// <summary>
        /// Icon of the Content Filtering panel
        /// </summary>
        public override System.Drawing.Icon Icon
        {
            get { return (System.Drawing.Icon)(new IconHolder(new IconHolder(typeof(Melmeto.Capabilities.MailRules.AntiSpam.Resources.Icons), "Settings"))); }
        }

        /// <summary>
        /// Panel owner
        /// </summary>
        public override PPEObject PanelOwner
        {
            get { return Owner; }
        }

        /// <summary>
        /// Initialize the components and properties for ContentFilteringPanel
        /// Required by interface IMelmetoConsolePanelChild do be invoked by Parent container.
        /// </summary>
        public override void Initialize()
        {
            // Creates the controls, so it has to come before the icon and map assignments below.
            InitializeComponent();

            lblContentFiltering.Image = IconLibrary.ToSmallBitmap(Icons.ContentFilter);
            lblAction.Image = IconLibrary.ToSmallBitmap(Icons.Action);
            lblNextRuleAction.Image = IconLibrary.ToSmallBitmap(Icons.NextPolicyAction);

            biAdd.Image = IconLibrary.ToSmallBitmap(Icons.Add);
            biEdit.Image = IconLibrary.ToSmallBitmap(Icons.Edit);
            biDelete.Image = IconLibrary.ToSmallBitmap(Icons.Delete);

            // Points the shared action picker at the first action property before handing it this
            // panel.
            actionPicker.AntiSpamActionPropertyIndex = 0;
            actionPicker.InitalizeChild(this);

            // Registers the threshold editor under the same property key the provider defines.
            PropertyControlMap.Add(ContentFilteringRulesProvider.PropertyNames.SCLThreshold, sclThresholdEditor);

        }

        /// <summary>
        /// Called when the TabPage is loaded and displayed
        /// </summary>
        public override void UIFromConfiguration(UpdateHint hint)
        {
            // The action picker loads itself before the flag is raised; only the check boxes below
            // are guarded.
            actionPicker.UIFromConfiguration(hint);

            loading = true;

            // One box ends up checked only when NextRuleAction is one of these two values; any
            // other value leaves both unchecked.
            cbMoveToNextRule.Checked = TypedOwner.NextRuleAction == NextRuleAction.MoveToTheNextRule;
            cbProcessNoMoreRules.Checked = TypedOwner.NextRuleAction == NextRuleAction.ProcessNoMoreRules;

            // The editor's ValueChanged handler does not check loading, so this assignment also
            // writes the value back to the owner.
            sclThresholdEditor.Value = TypedOwner.SCLThreshold;

            loading = false;
        }

        public override void ConfigurationFromUI()
        {
            base.ConfigurationFromUI();

            // Anything other than move to the next rule, including both boxes clear, saves
            // ProcessNoMoreRules.
            if (cbMoveToNextRule.Checked)
            {
                TypedOwner.NextRuleAction = NextRuleAction.MoveToTheNextRule;
            }
            else
            {
                TypedOwner.NextRuleAction = NextRuleAction.ProcessNoMoreRules;
            }

            // The designer limits the editor to 0..9, so thresholds saved from here fall in that
            // range.
            TypedOwner.SCLThreshold = sclThresholdEditor.Value;

        }

        private void cbMoveToNextRule_CheckedChanged(object sender, EventArgs e)
        {
            if (loading || !cbMoveToNextRule.Checked)
                return;

            // The flag is raised around the write so any change events it triggers are ignored.
            loading = true;
            TypedOwner.NextRuleAction = NextRuleAction.MoveToTheNextRule;
            loading = false;
        }

        private void cbProcessNoMoreRules_CheckedChanged(object sender, EventArgs e)
        {
            if (loading || !cbProcessNoMoreRules.Checked)
                return;

            loading = true;
            TypedOwner.NextRuleAction = NextRuleAction.ProcessNoMoreRules;
            loading = false;
        }

        private void sclThresholdEditor_ValueChanged(object sender, EventArgs e)
        {
            // Writes straight to the owner on every change, without waiting for
            // ConfigurationFromUI.
            TypedOwner.SCLThreshold = sclThresholdEditor.Value;

        }
    }
}
