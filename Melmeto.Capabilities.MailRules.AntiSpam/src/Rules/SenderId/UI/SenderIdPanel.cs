/*
 * The Sender ID rule's console pages. SenderIdPanel sets what happens after the rule has acted
 * (move to the next rule or process no more). The three SPF pages each pick the action for one
 * Sender ID result; they edit the provider's ActionsList slots 0 (fail), 1 (soft fail) and
 * 2 (neutral), the order SenderIdRulesProvider reads them in.
 */
using System;
using System.Windows.Forms;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.UI;
using Melmeto.Common.Imaging.Icons;
using Melmeto.Console;
using Melmeto.Console.Elements;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.SenderId.UI
{
    /// <summary>
    /// Settings page for the rule's NextRuleAction; the choice is written to Owner as soon as a
    /// button is checked and again in ConfigurationFromUI.
    /// </summary>
    public class SenderIdPanel : PagePanel<RulesProvider>
    {
        private RadioButton rbMoveToNextRule;
        private RadioButton rbProcessNoMoreRules;
        /// <summary>
        /// Set while UIFromConfiguration updates the buttons, so the CheckedChanged handler does
        /// not write back the value being read.
        /// </summary>
        private bool loading;

        public override string TabCaption
        {
            get { return "Settings"; }
        }

        public override System.Drawing.Icon Icon
        {
            get { return (System.Drawing.Icon)(new IconHolder(new IconHolder(typeof(Melmeto.Capabilities.MailRules.AntiSpam.Resources.Icons), "Settings"))); }
        }

        public override PPEObject PanelOwner
        {
            get { return Owner; }
        }

        public override void Initialize()
        {
            Label lblNextRuleAction = new Label { Text = "After an action has been applied:", AutoSize = true, Dock = DockStyle.Top };
            rbMoveToNextRule = new RadioButton { Text = "Move to the next rule", AutoSize = true, Dock = DockStyle.Top };
            rbProcessNoMoreRules = new RadioButton { Text = "Process no more rules", AutoSize = true, Dock = DockStyle.Top };
            // With Dock Top the control added last docks topmost, so adding in reverse shows the
            // label first, then Move to the next rule, then Process no more rules.
            Controls.Add(rbProcessNoMoreRules);
            Controls.Add(rbMoveToNextRule);
            Controls.Add(lblNextRuleAction);

            rbMoveToNextRule.CheckedChanged += new EventHandler(NextRuleAction_CheckedChanged);
            rbProcessNoMoreRules.CheckedChanged += new EventHandler(NextRuleAction_CheckedChanged);
        }

        public override void UIFromConfiguration(UpdateHint hint)
        {
            loading = true;
            // A value matching neither button leaves both unchecked.
            rbMoveToNextRule.Checked = Owner.NextRuleAction == NextRuleAction.MoveToTheNextRule;
            rbProcessNoMoreRules.Checked = Owner.NextRuleAction == NextRuleAction.ProcessNoMoreRules;
            loading = false;
        }

        public override void ConfigurationFromUI()
        {
            base.ConfigurationFromUI();
            // When neither button is checked this stores ProcessNoMoreRules.
            Owner.NextRuleAction = rbMoveToNextRule.Checked ? NextRuleAction.MoveToTheNextRule : NextRuleAction.ProcessNoMoreRules;
        }

        private void NextRuleAction_CheckedChanged(object sender, EventArgs e)
        {
            // Switching buttons raises CheckedChanged on both the one being cleared and the one
            // being checked; only the checked one writes, so Owner is set once per switch.
            if (loading || !((RadioButton)sender).Checked)
                return;
            // The sender tells which button was checked, so one handler serves both.
            Owner.NextRuleAction = sender == rbMoveToNextRule ? NextRuleAction.MoveToTheNextRule : NextRuleAction.ProcessNoMoreRules;
        }
    }

    /// <summary>
    /// Shared page for one Sender ID result: a description label above an action picker that edits
    /// the ActionsList entry at ActionIndex.
    /// </summary>
    public abstract class SPFResultPanel : PagePanel<RulesProvider>
    {
        private ActionPickerUserControl actionPicker;

        protected abstract int ActionIndex { get; }

        protected abstract string ResultDescription { get; }

        public override System.Drawing.Icon Icon
        {
            get { return (System.Drawing.Icon)(new IconHolder(new IconHolder(typeof(Melmeto.Capabilities.MailRules.AntiSpam.Resources.Icons), "Action"))); }
        }

        public override PPEObject PanelOwner
        {
            get { return Owner; }
        }

        public override void Initialize()
        {
            // The label is added after the Fill picker so it docks at the top and the picker takes
            // the remaining space.
            actionPicker = new ActionPickerUserControl { Dock = DockStyle.Fill };
            Controls.Add(actionPicker);
            Controls.Add(new Label { Text = ResultDescription, AutoSize = true, Dock = DockStyle.Top });

            // Deliver is taken off the picker's choices on every SPF result page.
            actionPicker.ExcludedActions = AntiSpamActionType.Deliver;
            // Each subclass's index selects the ActionsList slot the picker reads and writes.
            actionPicker.AntiSpamActionPropertyIndex = ActionIndex;
            actionPicker.InitalizeChild(this);
        }

        public override void UIFromConfiguration(UpdateHint hint)
        {
            // Only the picker needs refreshing; the label text is fixed.
            actionPicker.UIFromConfiguration(hint);
        }
    }

    public class SPFFailPanel : SPFResultPanel
    {
        protected override int ActionIndex { get { return 0; } }
        protected override string ResultDescription { get { return "Action to take when the Sender ID result is Fail:"; } }
        public override string TabCaption { get { return "SPF Fail"; } }
    }

    public class SPFSoftFailPanel : SPFResultPanel
    {
        protected override int ActionIndex { get { return 1; } }
        protected override string ResultDescription { get { return "Action to take when the Sender ID result is Soft Fail:"; } }
        public override string TabCaption { get { return "SPF Soft Fail"; } }
    }

    public class SPFNeutralPanel : SPFResultPanel
    {
        protected override int ActionIndex { get { return 2; } }
        protected override string ResultDescription { get { return "Action to take when the Sender ID result is Neutral:"; } }
        public override string TabCaption { get { return "SPF Neutral"; } }
    }
}
