/*
 * Builds the sender filtering settings page, where an action picker chooses what happens to
 * blocked senders and two radio-style check boxes choose whether later rules still run. Initialize
 * must run first, because it creates the controls through InitializeComponent and attaches the
 * picker to this page. UIFromConfiguration copies the owner's NextRuleAction into the check boxes
 * while the loading flag mutes their change handlers. ConfigurationFromUI writes the choice back,
 * and the handlers also write it as soon as the user clicks.
 */
using System;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.UI;
using System.Windows.Forms;
using Melmeto.Capabilities.MailRules.AntiSpam.Resources;
using Melmeto.Common.Imaging.Icons;
using Melmeto.Common.UI;
using Melmeto.Console;
using Melmeto.Console.Elements;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.UI;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.SenderFiltering.UI
{
    public class SenderFilteringPanel : PagePanel<RulesProvider>
    {
        #region Constructor

        public SenderFilteringPanel()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Uses an as cast, so this is null when Owner is some other RulesProvider; every read and
        /// write of NextRuleAction on this page goes through it.
        /// </summary>
        private SenderFilteringRulesProvider TypedOwner
        {
            get { return Owner as SenderFilteringRulesProvider; }
        }

        public override string TabCaption
        {
            get { return "Settings"; }
        }

        public override System.Drawing.Icon Icon
        {
            get { return (System.Drawing.Icon)(new IconHolder(new IconHolder(typeof(Icons), "Settings"))); }
        }

        public override PPEObject PanelOwner
        {
            get { return Owner; }
        }

        #endregion

        #region Methods

        public override void Initialize()
        {
            // Must come before the image assignments below, because the labels and button items
            // are created here.
            InitializeComponent();
            
            lblSenderFiltering.Image = (IconLibrary.ToSmallBitmap(Icons.Settings));
            lblMissionCriticalAction.Image = IconLibrary.ToSmallBitmap(Icons.Action);
            lblNextRuleAction.Image = IconLibrary.ToSmallBitmap(Icons.NextPolicyAction);
            biAdd.Image = IconLibrary.ToSmallBitmap(Icons.Add);
            biEdit.Image = IconLibrary.ToSmallBitmap(Icons.Edit);
            biDelete.Image = IconLibrary.ToSmallBitmap(Icons.Delete);

            // The index is set before InitalizeChild, so the picker already has its action slot,
            // 0, when it is attached to this page.
            actionPicker.AntiSpamActionPropertyIndex = 0;
            actionPicker.InitalizeChild(this);
        }

        /// <summary>
        /// Refreshes the picker first, then the check boxes; a NextRuleAction other than the two
        /// compared values leaves both boxes unchecked.
        /// </summary>
        public override void UIFromConfiguration(UpdateHint hint)
        {
            actionPicker.UIFromConfiguration(hint);

            // While this is true, the CheckedChanged handlers return at once instead of writing
            // the programmatic changes back to the owner.
            loading = true;
            {
                cbMoveToNextRule.Checked = TypedOwner.NextRuleAction == NextRuleAction.MoveToTheNextRule;

                cbProcessNoMoreRules.Checked = TypedOwner.NextRuleAction == NextRuleAction.ProcessNoMoreRules;
                
            }
            loading = false;
        }

        /// <summary>
        /// Runs the base save first, then stores MoveToTheNextRule only when that box is checked;
        /// every other state, including both boxes cleared, becomes ProcessNoMoreRules.
        /// </summary>
        public override void ConfigurationFromUI()
        {
            base.ConfigurationFromUI();

            if (cbMoveToNextRule.Checked)
            {
                TypedOwner.NextRuleAction = NextRuleAction.MoveToTheNextRule;
            }
            else
            {
                TypedOwner.NextRuleAction = NextRuleAction.ProcessNoMoreRules;
            }

        }

        #endregion

        #region Events

        /// <summary>
        /// Guard shared by UIFromConfiguration and both CheckedChanged handlers so that setting a
        /// box in code does not feed back into the owner.
        /// </summary>
        private bool loading;

        /// <summary>
        /// Stores the choice at once, so the owner is current before ConfigurationFromUI runs;
        /// Checked is not read, so any change to this box stores MoveToTheNextRule.
        /// </summary>
        private void cbMoveToNextRule_CheckedChanged(object sender, EventArgs e)
        {
            if (loading)
            {
                return;
            }

            loading = true;
            TypedOwner.NextRuleAction = NextRuleAction.MoveToTheNextRule;
            loading = false;
        }

        /// <summary>
        /// Mirrors the handler above: any change to this box stores ProcessNoMoreRules.
        /// </summary>
        private void cbProcessNoMoreRules_CheckedChanged(object sender, EventArgs e)
        {
            if (loading)
            {
                return;
            }

            loading = true;
            TypedOwner.NextRuleAction = NextRuleAction.ProcessNoMoreRules;
            loading = false;
        }

        #endregion

        #region Dispose

        /// <summary>
        /// Releases the designer container only on an explicit dispose and when it exists, then
        /// lets the base class dispose the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        private System.ComponentModel.IContainer components;
        private ActionPickerUserControl actionPicker;
        private IconLabel lblMissionCriticalAction;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
        private IconLabel lblSenderFiltering;
        private Melmeto.Common.UI.DotNetBar.ButtonItem biAdd;
        private Melmeto.Common.UI.DotNetBar.ButtonItem biEdit;
        private Melmeto.Common.UI.DotNetBar.ButtonItem biDelete;
        private IconLabel lblNextRuleAction;
        private System.Windows.Forms.Panel nextRulePanel;
        /// <summary>
        /// Both boxes use radio-button style, and the designer starts with Move to the next rule
        /// checked, which is what the page shows until UIFromConfiguration runs.
        /// </summary>
        private MelmetoCheckBoxX cbProcessNoMoreRules;
        private MelmetoCheckBoxX cbMoveToNextRule;
        private System.Windows.Forms.Label lblSenderFilteringInfor;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.actionPicker = new Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.UI.ActionPickerUserControl();
            this.lblMissionCriticalAction = new Melmeto.Common.UI.IconLabel();
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.lblSenderFiltering = new Melmeto.Common.UI.IconLabel();
            this.lblNextRuleAction = new Melmeto.Common.UI.IconLabel();
            this.nextRulePanel = new System.Windows.Forms.Panel();
            this.cbProcessNoMoreRules = new Melmeto.Common.UI.MelmetoCheckBoxX();
            this.cbMoveToNextRule = new Melmeto.Common.UI.MelmetoCheckBoxX();
            this.lblSenderFilteringInfor = new System.Windows.Forms.Label();
            this.biAdd = new Melmeto.Common.UI.DotNetBar.ButtonItem();
            this.biEdit = new Melmeto.Common.UI.DotNetBar.ButtonItem();
            this.biDelete = new Melmeto.Common.UI.DotNetBar.ButtonItem();
            this.tableLayoutPanel.SuspendLayout();
            this.nextRulePanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // actionPicker
            // 
            this.actionPicker.Location = new System.Drawing.Point(20, 70);
            this.actionPicker.Margin = new System.Windows.Forms.Padding(20, 3, 3, 3);
            this.actionPicker.Name = "actionPicker";
            this.actionPicker.Size = new System.Drawing.Size(519, 80);
            this.actionPicker.TabIndex = 0;
            // 
            // lblMissionCriticalAction
            // 
            this.lblMissionCriticalAction.AutoSize = true;
            this.lblMissionCriticalAction.Location = new System.Drawing.Point(3, 49);
            this.lblMissionCriticalAction.Name = "lblMissionCriticalAction";
            this.lblMissionCriticalAction.Size = new System.Drawing.Size(78, 15);
            this.lblMissionCriticalAction.TabIndex = 1;
            this.lblMissionCriticalAction.Text = "Action to apply:";
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.AutoSize = true;
            this.tableLayoutPanel.ColumnCount = 1;
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel.Controls.Add(this.lblSenderFiltering, 0, 0);
            this.tableLayoutPanel.Controls.Add(this.actionPicker, 0, 3);
            this.tableLayoutPanel.Controls.Add(this.lblMissionCriticalAction, 0, 2);
            this.tableLayoutPanel.Controls.Add(this.lblNextRuleAction, 0, 4);
            this.tableLayoutPanel.Controls.Add(this.nextRulePanel, 0, 5);
            this.tableLayoutPanel.Controls.Add(this.lblSenderFilteringInfor, 0, 1);
            this.tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 6;
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.Size = new System.Drawing.Size(542, 378);
            this.tableLayoutPanel.TabIndex = 6;
            // 
            // lblSenderFiltering
            // 
            this.lblSenderFiltering.AutoSize = true;
            this.lblSenderFiltering.Location = new System.Drawing.Point(3, 3);
            this.lblSenderFiltering.Name = "lblSenderFiltering";
            this.lblSenderFiltering.Size = new System.Drawing.Size(83, 15);
            this.lblSenderFiltering.TabIndex = 1;
            this.lblSenderFiltering.Text = "Sender Filtering:";
            // 
            // lblNextRuleAction
            // 
            this.lblNextRuleAction.AutoSize = true;
            this.lblNextRuleAction.Location = new System.Drawing.Point(3, 156);
            this.lblNextRuleAction.Name = "lblNextRuleAction";
            this.lblNextRuleAction.Size = new System.Drawing.Size(100, 15);
            this.lblNextRuleAction.TabIndex = 1;
            this.lblNextRuleAction.Text = "After action applied:";
            // 
            // nextRulePanel
            // 
            this.nextRulePanel.Controls.Add(this.cbProcessNoMoreRules);
            this.nextRulePanel.Controls.Add(this.cbMoveToNextRule);
            this.nextRulePanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.nextRulePanel.Location = new System.Drawing.Point(20, 177);
            this.nextRulePanel.Margin = new System.Windows.Forms.Padding(20, 3, 3, 3);
            this.nextRulePanel.Name = "nextRulePanel";
            this.nextRulePanel.Size = new System.Drawing.Size(519, 198);
            this.nextRulePanel.TabIndex = 5;
            // 
            // cbProcessNoMoreRules
            // 
            this.cbProcessNoMoreRules.CheckBoxStyle = Melmeto.Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
            this.cbProcessNoMoreRules.Location = new System.Drawing.Point(3, 32);
            this.cbProcessNoMoreRules.Name = "cbProcessNoMoreRules";
            this.cbProcessNoMoreRules.RadioGroup = null;
            this.cbProcessNoMoreRules.Size = new System.Drawing.Size(153, 19);
            this.cbProcessNoMoreRules.TabIndex = 0;
            this.cbProcessNoMoreRules.TabStop = false;
            this.cbProcessNoMoreRules.Text = "Process no more rules";
            this.cbProcessNoMoreRules.TextColor = System.Drawing.SystemColors.WindowText;
            this.cbProcessNoMoreRules.CheckedChanged += new System.EventHandler(this.cbProcessNoMoreRules_CheckedChanged);
            // 
            // cbMoveToNextRule
            // 
            this.cbMoveToNextRule.CheckBoxStyle = Melmeto.Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
            this.cbMoveToNextRule.Checked = true;
            this.cbMoveToNextRule.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbMoveToNextRule.CheckValue = "Y";
            this.cbMoveToNextRule.Location = new System.Drawing.Point(3, 3);
            this.cbMoveToNextRule.Name = "cbMoveToNextRule";
            this.cbMoveToNextRule.RadioGroup = null;
            this.cbMoveToNextRule.Size = new System.Drawing.Size(153, 19);
            this.cbMoveToNextRule.TabIndex = 0;
            this.cbMoveToNextRule.Text = "Move to the next rule";
            this.cbMoveToNextRule.TextColor = System.Drawing.SystemColors.WindowText;
            this.cbMoveToNextRule.CheckedChanged += new System.EventHandler(this.cbMoveToNextRule_CheckedChanged);
            // 
            // lblSenderFilteringInfor
            // 
            this.lblSenderFilteringInfor.AutoSize = true;
            this.lblSenderFilteringInfor.Location = new System.Drawing.Point(20, 27);
            this.lblSenderFilteringInfor.Margin = new System.Windows.Forms.Padding(20, 6, 3, 6);
            this.lblSenderFilteringInfor.Name = "lblSenderFilteringInfor";
            this.lblSenderFilteringInfor.Size = new System.Drawing.Size(179, 13);
            this.lblSenderFilteringInfor.TabIndex = 6;
            this.lblSenderFilteringInfor.Text = "Apply action to the blocked senders.";
            // 
            // biAdd
            // 
            this.biAdd.ButtonStyle = Melmeto.Common.UI.DotNetBar.eButtonStyle.ImageAndText;
            this.biAdd.ImagePaddingHorizontal = 8;
            this.biAdd.Name = "biAdd";
            this.biAdd.Text = "Add";
            // 
            // biEdit
            // 
            this.biEdit.ButtonStyle = Melmeto.Common.UI.DotNetBar.eButtonStyle.ImageAndText;
            this.biEdit.ImagePaddingHorizontal = 8;
            this.biEdit.Name = "biEdit";
            this.biEdit.Text = "Edit";
            // 
            // biDelete
            // 
            this.biDelete.ButtonStyle = Melmeto.Common.UI.DotNetBar.eButtonStyle.ImageAndText;
            this.biDelete.ImagePaddingHorizontal = 8;
            this.biDelete.Name = "biDelete";
            this.biDelete.Text = "Delete";
            // 
            // SenderFilteringPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.Controls.Add(this.tableLayoutPanel);
            this.Name = "SenderFilteringPanel";
            this.Size = new System.Drawing.Size(545, 381);
            this.tableLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanel.PerformLayout();
            this.nextRulePanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

    }
}
