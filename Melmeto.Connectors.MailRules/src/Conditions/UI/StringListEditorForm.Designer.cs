namespace Melmeto.Connectors.MailRules.Conditions.UI
{
    partial class StringListEditorForm
    {
        private System.ComponentModel.IContainer components;
        private Melmeto.Connectors.MailRules.Conditions.UI.StringListEditor stringListEditor;
        private Melmeto.Common.UI.DotNetBar.ButtonX btnOK;
        private Melmeto.Common.UI.DotNetBar.ButtonX btnCancel;
        private Melmeto.Common.UI.MelmetoCheckBoxX cbAll;
        private Melmeto.Common.UI.MelmetoCheckBoxX cbAny;
        private System.Windows.Forms.StatusStrip statusStrip;
        private System.Windows.Forms.ToolStripStatusLabel statusLabel;
        private Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX chkOnlyMatchWholeWordsOrPhrases;
        private Melmeto.Common.UI.MelmetoCheckBoxX cbIgnoreCase;
        private Melmeto.Common.UI.MelmetoCheckBoxX cbRemoveTrigger;
        private System.Windows.Forms.Panel pnlField;
        private System.Windows.Forms.Label lblField;
        private Melmeto.Common.UI.DotNetBar.Controls.ComboBoxEx cboField;
        private Melmeto.Common.UI.ValidityIndicator validityIndicator;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if(disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StringListEditorForm));
            this.btnOK = new Melmeto.Common.UI.DotNetBar.ButtonX();
            this.btnCancel = new Melmeto.Common.UI.DotNetBar.ButtonX();
            this.cbAll = new Melmeto.Common.UI.MelmetoCheckBoxX();
            this.cbAny = new Melmeto.Common.UI.MelmetoCheckBoxX();
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.statusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.cbIgnoreCase = new Melmeto.Common.UI.MelmetoCheckBoxX();
            this.cbRemoveTrigger = new Melmeto.Common.UI.MelmetoCheckBoxX();
            this.chkOnlyMatchWholeWordsOrPhrases = new Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX();
            this.pnlField = new System.Windows.Forms.Panel();
            this.lblField = new System.Windows.Forms.Label();
            this.cboField = new Melmeto.Common.UI.DotNetBar.Controls.ComboBoxEx();
            this.validityIndicator = new Melmeto.Common.UI.ValidityIndicator();
            this.stringListEditor = new Melmeto.Connectors.MailRules.Conditions.UI.StringListEditor();
            this.statusStrip.SuspendLayout();
            this.pnlField.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.ColorTable = Melmeto.Common.UI.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(262, 436);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 6;
            this.btnOK.Text = "OK";
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.ColorTable = Melmeto.Common.UI.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(344, 436);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 7;
            this.btnCancel.Text = "Cancel";
            // 
            // cbAll
            // 
            this.cbAll.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbAll.AntiAlias = false;
            this.cbAll.CheckBoxStyle = Melmeto.Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
            this.cbAll.Location = new System.Drawing.Point(12, 365);
            this.cbAll.Margin = new System.Windows.Forms.Padding(0);
            this.cbAll.Name = "cbAll";
            this.cbAll.RadioGroup = null;
            this.cbAll.Size = new System.Drawing.Size(210, 15);
            this.cbAll.TabIndex = 1;
            this.cbAll.TabStop = false;
            this.cbAll.Text = "Subject contains &all words/phrases";
            this.cbAll.TextColor = System.Drawing.SystemColors.WindowText;
            this.cbAll.CheckedChanged += new System.EventHandler(this.cbAll_CheckedChanged);
            // 
            // cbAny
            // 
            this.cbAny.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbAny.AntiAlias = false;
            this.cbAny.CheckBoxStyle = Melmeto.Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
            this.cbAny.Location = new System.Drawing.Point(12, 384);
            this.cbAny.Name = "cbAny";
            this.cbAny.RadioGroup = null;
            this.cbAny.Size = new System.Drawing.Size(210, 15);
            this.cbAny.TabIndex = 2;
            this.cbAny.TabStop = false;
            this.cbAny.Text = "Subject contains an&y word/phrase";
            this.cbAny.TextColor = System.Drawing.SystemColors.WindowText;
            // 
            // statusStrip
            // 
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.statusLabel});
            this.statusStrip.Location = new System.Drawing.Point(0, 467);
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.ManagerRenderMode;
            this.statusStrip.Size = new System.Drawing.Size(433, 22);
            this.statusStrip.TabIndex = 8;
            this.statusStrip.Text = "statusStrip1";
            // 
            // statusLabel
            // 
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new System.Drawing.Size(0, 17);
            // 
            // cbIgnoreCase
            // 
            this.cbIgnoreCase.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbIgnoreCase.AntiAlias = false;
            this.cbIgnoreCase.Location = new System.Drawing.Point(225, 365);
            this.cbIgnoreCase.Margin = new System.Windows.Forms.Padding(0);
            this.cbIgnoreCase.Name = "cbIgnoreCase";
            this.cbIgnoreCase.RadioGroup = null;
            this.cbIgnoreCase.Size = new System.Drawing.Size(80, 15);
            this.cbIgnoreCase.TabIndex = 3;
            this.cbIgnoreCase.Text = "&Ignore case";
            this.cbIgnoreCase.TextColor = System.Drawing.SystemColors.WindowText;
            this.cbIgnoreCase.CheckedChanged += new System.EventHandler(this.cbIgnoreCase_CheckedChanged);
            // 
            // cbRemoveTrigger
            // 
            this.cbRemoveTrigger.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbRemoveTrigger.AntiAlias = false;
            this.cbRemoveTrigger.Location = new System.Drawing.Point(225, 384);
            this.cbRemoveTrigger.Name = "cbRemoveTrigger";
            this.cbRemoveTrigger.RadioGroup = null;
            this.cbRemoveTrigger.Size = new System.Drawing.Size(161, 15);
            this.cbRemoveTrigger.TabIndex = 4;
            this.cbRemoveTrigger.Text = "&Remove trigger word/phrase";
            this.cbRemoveTrigger.TextColor = System.Drawing.SystemColors.WindowText;
            this.cbRemoveTrigger.CheckedChanged += new System.EventHandler(this.cbRemoveTrigger_CheckedChanged);
            // 
            // chkOnlyMatchWholeWordsOrPhrases
            // 
            this.chkOnlyMatchWholeWordsOrPhrases.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.chkOnlyMatchWholeWordsOrPhrases.AntiAlias = false;
            this.chkOnlyMatchWholeWordsOrPhrases.Location = new System.Drawing.Point(225, 404);
            this.chkOnlyMatchWholeWordsOrPhrases.Name = "chkOnlyMatchWholeWordsOrPhrases";
            this.chkOnlyMatchWholeWordsOrPhrases.Size = new System.Drawing.Size(194, 15);
            this.chkOnlyMatchWholeWordsOrPhrases.TabIndex = 5;
            this.chkOnlyMatchWholeWordsOrPhrases.Text = "&Only match whole words or phrases";
            this.chkOnlyMatchWholeWordsOrPhrases.TextColor = System.Drawing.SystemColors.WindowText;
            this.chkOnlyMatchWholeWordsOrPhrases.Visible = false;
            // 
            // pnlField
            // 
            this.pnlField.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.pnlField.Controls.Add(this.lblField);
            this.pnlField.Controls.Add(this.cboField);
            this.pnlField.Controls.Add(this.validityIndicator);
            this.pnlField.Location = new System.Drawing.Point(13, 332);
            this.pnlField.Name = "pnlField";
            this.pnlField.Size = new System.Drawing.Size(405, 24);
            this.pnlField.TabIndex = 9;
            // 
            // lblField
            // 
            this.lblField.AutoSize = true;
            this.lblField.Location = new System.Drawing.Point(-2, 5);
            this.lblField.Name = "lblField";
            this.lblField.Size = new System.Drawing.Size(167, 13);
            this.lblField.TabIndex = 12;
            this.lblField.Text = "Evaluate the contents of this field:";
            this.lblField.Visible = false;
            // 
            // cboField
            // 
            this.cboField.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cboField.ItemHeight = 14;
            this.cboField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboField.FormattingEnabled = true;
            this.cboField.Location = new System.Drawing.Point(171, 2);
            this.cboField.Name = "cboField";
            this.cboField.Size = new System.Drawing.Size(215, 20);
            this.cboField.TabIndex = 13;
            this.cboField.Visible = false;
            // 
            // validityIndicator
            // 
            this.validityIndicator.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.validityIndicator.BackColor = System.Drawing.Color.Transparent;
            this.validityIndicator.BodyImage = ((System.Drawing.Image)(resources.GetObject("validityIndicator.BodyImage")));
            this.validityIndicator.Cursor = System.Windows.Forms.Cursors.Hand;
            this.validityIndicator.Header = "Field to Evaluate";
            this.validityIndicator.Image = ((System.Drawing.Image)(resources.GetObject("validityIndicator.Image")));
            this.validityIndicator.Location = new System.Drawing.Point(386, 2);
            this.validityIndicator.Message = resources.GetString("validityIndicator.Message");
            this.validityIndicator.Name = "validityIndicator";
            this.validityIndicator.Partner = this.cboField;
            this.validityIndicator.Size = new System.Drawing.Size(20, 20);
            this.validityIndicator.State = Melmeto.Common.UI.ValidityIndicator.IndicatorState.Information;
            this.validityIndicator.TabIndex = 11;
            // 
            // stringListEditor
            // 
            this.stringListEditor.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.stringListEditor.Items = ((System.Collections.Generic.List<string>)(resources.GetObject("stringListEditor.Items")));
            this.stringListEditor.Location = new System.Drawing.Point(12, 12);
            this.stringListEditor.Name = "stringListEditor";
            this.stringListEditor.Size = new System.Drawing.Size(409, 304);
            this.stringListEditor.TabIndex = 0;
            this.stringListEditor.Load += new System.EventHandler(this.stringListEditor_Load);
            // 
            // StringListEditorForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(433, 489);
            this.Controls.Add(this.pnlField);
            this.Controls.Add(this.chkOnlyMatchWholeWordsOrPhrases);
            this.Controls.Add(this.cbRemoveTrigger);
            this.Controls.Add(this.cbIgnoreCase);
            this.Controls.Add(this.statusStrip);
            this.Controls.Add(this.cbAny);
            this.Controls.Add(this.cbAll);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.stringListEditor);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(449, 527);
            this.Name = "StringListEditorForm";
            this.ShowInTaskbar = false;
            this.Text = "Words or phrases";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.StringListEditorForm_FormClosing);
            this.Load += new System.EventHandler(this.StringListEditorForm_Load);
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.pnlField.ResumeLayout(false);
            this.pnlField.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
