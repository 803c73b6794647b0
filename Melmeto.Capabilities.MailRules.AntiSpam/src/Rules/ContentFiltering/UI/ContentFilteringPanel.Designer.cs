namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.ContentFiltering.UI
{
    partial class ContentFilteringPanel
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.actionPicker = new Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.UI.ActionPickerUserControl();
            this.lblAction = new Melmeto.Common.UI.IconLabel();
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.lblContentFiltering = new Melmeto.Common.UI.IconLabel();
            this.lblNextRuleAction = new Melmeto.Common.UI.IconLabel();
            this.nextRulePanel = new System.Windows.Forms.Panel();
            this.cbProcessNoMoreRules = new Melmeto.Common.UI.MelmetoCheckBoxX();
            this.cbMoveToNextRule = new Melmeto.Common.UI.MelmetoCheckBoxX();
            this.flowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.lblContentFilteringCondition = new System.Windows.Forms.Label();
            this.sclThresholdEditor = new Melmeto.Common.UI.Editors.IntegerInput();
            this.biAdd = new Melmeto.Common.UI.DotNetBar.ButtonItem();
            this.biEdit = new Melmeto.Common.UI.DotNetBar.ButtonItem();
            this.biDelete = new Melmeto.Common.UI.DotNetBar.ButtonItem();
            this.sclEditorPanel = new System.Windows.Forms.Panel();
            this.tableLayoutPanel.SuspendLayout();
            this.nextRulePanel.SuspendLayout();
            this.flowLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sclThresholdEditor)).BeginInit();
            this.sclEditorPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // actionPicker
            // 
            this.actionPicker.AutoScroll = true;
            this.actionPicker.Location = new System.Drawing.Point(20, 77);
            this.actionPicker.Margin = new System.Windows.Forms.Padding(20, 3, 3, 3);
            this.actionPicker.Name = "actionPicker";
            this.actionPicker.Size = new System.Drawing.Size(519, 80);
            this.actionPicker.TabIndex = 0;
            // 
            // lblAction
            // 
            this.lblAction.AutoSize = true;
            this.lblAction.Location = new System.Drawing.Point(3, 56);
            this.lblAction.Name = "lblAction";
            this.lblAction.Size = new System.Drawing.Size(36, 15);
            this.lblAction.TabIndex = 1;
            this.lblAction.Text = "Action:";
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.AutoSize = true;
            this.tableLayoutPanel.ColumnCount = 1;
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel.Controls.Add(this.lblContentFiltering, 0, 0);
            this.tableLayoutPanel.Controls.Add(this.actionPicker, 0, 3);
            this.tableLayoutPanel.Controls.Add(this.lblAction, 0, 2);
            this.tableLayoutPanel.Controls.Add(this.lblNextRuleAction, 0, 4);
            this.tableLayoutPanel.Controls.Add(this.nextRulePanel, 0, 5);
            this.tableLayoutPanel.Controls.Add(this.flowLayoutPanel, 0, 1);
            this.tableLayoutPanel.Location = new System.Drawing.Point(0, 2);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 6;
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.Size = new System.Drawing.Size(542, 408);
            this.tableLayoutPanel.TabIndex = 6;
            // 
            // lblContentFiltering
            // 
            this.lblContentFiltering.AutoSize = true;
            this.lblContentFiltering.Location = new System.Drawing.Point(3, 3);
            this.lblContentFiltering.Name = "lblContentFiltering";
            this.lblContentFiltering.Size = new System.Drawing.Size(86, 15);
            this.lblContentFiltering.TabIndex = 1;
            this.lblContentFiltering.Text = "Content Filtering:";
            // 
            // lblNextRuleAction
            // 
            this.lblNextRuleAction.AutoSize = true;
            this.lblNextRuleAction.Location = new System.Drawing.Point(3, 163);
            this.lblNextRuleAction.Name = "lblNextRuleAction";
            this.lblNextRuleAction.Size = new System.Drawing.Size(157, 15);
            this.lblNextRuleAction.TabIndex = 1;
            this.lblNextRuleAction.Text = "After the action has been taken:";
            // 
            // nextRulePanel
            // 
            this.nextRulePanel.Controls.Add(this.cbProcessNoMoreRules);
            this.nextRulePanel.Controls.Add(this.cbMoveToNextRule);
            this.nextRulePanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.nextRulePanel.Location = new System.Drawing.Point(20, 184);
            this.nextRulePanel.Margin = new System.Windows.Forms.Padding(20, 3, 3, 3);
            this.nextRulePanel.Name = "nextRulePanel";
            this.nextRulePanel.Size = new System.Drawing.Size(519, 221);
            this.nextRulePanel.TabIndex = 5;
            // 
            // cbProcessNoMoreRules
            // 
            this.cbProcessNoMoreRules.CheckBoxStyle = Melmeto.Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
            this.cbProcessNoMoreRules.Location = new System.Drawing.Point(0, 32);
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
            this.cbMoveToNextRule.Location = new System.Drawing.Point(0, 3);
            this.cbMoveToNextRule.Name = "cbMoveToNextRule";
            this.cbMoveToNextRule.RadioGroup = null;
            this.cbMoveToNextRule.Size = new System.Drawing.Size(153, 19);
            this.cbMoveToNextRule.TabIndex = 0;
            this.cbMoveToNextRule.Text = "Move to the next rule";
            this.cbMoveToNextRule.TextColor = System.Drawing.SystemColors.WindowText;
            this.cbMoveToNextRule.CheckedChanged += new System.EventHandler(this.cbMoveToNextRule_CheckedChanged);
            // 
            // flowLayoutPanel
            // 
            this.flowLayoutPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.flowLayoutPanel.AutoSize = true;
            this.flowLayoutPanel.Controls.Add(this.lblContentFilteringCondition);
            this.flowLayoutPanel.Controls.Add(this.sclEditorPanel);
            this.flowLayoutPanel.Location = new System.Drawing.Point(20, 24);
            this.flowLayoutPanel.Margin = new System.Windows.Forms.Padding(20, 3, 3, 3);
            this.flowLayoutPanel.Name = "flowLayoutPanel";
            this.flowLayoutPanel.Size = new System.Drawing.Size(519, 26);
            this.flowLayoutPanel.TabIndex = 6;
            // 
            // lblContentFilteringCondition
            // 
            this.lblContentFilteringCondition.AutoSize = true;
            this.lblContentFilteringCondition.Location = new System.Drawing.Point(3, 6);
            this.lblContentFilteringCondition.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
            this.lblContentFilteringCondition.Name = "lblContentFilteringCondition";
            this.lblContentFilteringCondition.Size = new System.Drawing.Size(388, 13);
            this.lblContentFilteringCondition.TabIndex = 0;
            this.lblContentFilteringCondition.Text = "Apply the action below to all messages with a SCL rating equal to or greater than:";
            // 
            // sclThresholdEditor
            // 
            this.sclThresholdEditor.AllowEmptyState = false;
            this.sclThresholdEditor.BackgroundStyle.Class = "DateTimeInputBackground";
            this.sclThresholdEditor.Location = new System.Drawing.Point(0, 0);
            this.sclThresholdEditor.MaxValue = 9;
            this.sclThresholdEditor.MinValue = 0;
            this.sclThresholdEditor.Name = "sclThresholdEditor";
            this.sclThresholdEditor.ShowUpDown = true;
            this.sclThresholdEditor.Size = new System.Drawing.Size(41, 20);
            this.sclThresholdEditor.TabIndex = 1;
            this.sclThresholdEditor.Value = 7;
            this.sclThresholdEditor.ValueChanged += new System.EventHandler(this.sclThresholdEditor_ValueChanged);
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
            // sclEditorPanel
            // 
            this.sclEditorPanel.Controls.Add(this.sclThresholdEditor);
            this.sclEditorPanel.Location = new System.Drawing.Point(397, 3);
            this.sclEditorPanel.Name = "sclEditorPanel";
            this.sclEditorPanel.Size = new System.Drawing.Size(70, 20);
            this.sclEditorPanel.TabIndex = 2;
            // 
            // ContentFilteringPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel);
            this.Name = "ContentFilteringPanel";
            this.Size = new System.Drawing.Size(545, 450);
            this.tableLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanel.PerformLayout();
            this.nextRulePanel.ResumeLayout(false);
            this.flowLayoutPanel.ResumeLayout(false);
            this.flowLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sclThresholdEditor)).EndInit();
            this.sclEditorPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.UI.ActionPickerUserControl actionPicker;
        private Melmeto.Common.UI.IconLabel lblAction;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
        private Melmeto.Common.UI.IconLabel lblContentFiltering;
        private Melmeto.Common.UI.DotNetBar.ButtonItem biAdd;
        private Melmeto.Common.UI.DotNetBar.ButtonItem biEdit;
        private Melmeto.Common.UI.DotNetBar.ButtonItem biDelete;
        private Melmeto.Common.UI.IconLabel lblNextRuleAction;
        private System.Windows.Forms.Panel nextRulePanel;
        private Melmeto.Common.UI.MelmetoCheckBoxX cbProcessNoMoreRules;
        private Melmeto.Common.UI.MelmetoCheckBoxX cbMoveToNextRule;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel;
        private System.Windows.Forms.Label lblContentFilteringCondition;
        private Melmeto.Common.UI.Editors.IntegerInput sclThresholdEditor;
        private System.Windows.Forms.Panel sclEditorPanel;
    }
}
