namespace Melmeto.Connectors.MailRules.Conditions.People.UI
{
    partial class SenderConditionForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.conditionSelector = new Melmeto.PolicyProcessingEngine.UI.ConditionSelector();
            this.cbBifurcate = new Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX();
            this.cbExpandGroups = new Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX();
            this.cbAllRecipients = new Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX();
            this.SuspendLayout();
            // 
            // conditionSelector
            // 
            this.conditionSelector.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.conditionSelector.BackColor = System.Drawing.Color.Transparent;
            this.conditionSelector.Conditions = null;
            this.conditionSelector.Location = new System.Drawing.Point(8, 8);
            this.conditionSelector.Name = "conditionSelector";
            this.conditionSelector.Resources = null;
            this.conditionSelector.Size = new System.Drawing.Size(460, 447);
            this.conditionSelector.TabIndex = 2;
            this.conditionSelector.BeforeRemoveCondition += new System.EventHandler<Melmeto.PolicyProcessingEngine.UI.ConditionEventArgs>(this.conditionSelector_BeforeRemoveCondition);
            this.conditionSelector.AfterAddCondition += new System.EventHandler<Melmeto.PolicyProcessingEngine.UI.ConditionEventArgs>(this.conditionSelector_AfterAddCondition);
            this.conditionSelector.BeforeAddCondition += new System.EventHandler<Melmeto.PolicyProcessingEngine.UI.ConditionEventArgs>(this.conditionSelector_BeforeAddCondition);
            this.conditionSelector.AfterRemoveCondition += new System.EventHandler<Melmeto.PolicyProcessingEngine.UI.ConditionEventArgs>(this.conditionSelector_AfterRemoveCondition);
            // 
            // cbBifurcate
            // 
            this.cbBifurcate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cbBifurcate.AntiAlias = false;
            this.cbBifurcate.AutoSize = true;
            this.cbBifurcate.FocusCuesEnabled = false;
            this.cbBifurcate.Location = new System.Drawing.Point(31, 493);
            this.cbBifurcate.Name = "cbBifurcate";
            this.cbBifurcate.Size = new System.Drawing.Size(284, 15);
            this.cbBifurcate.TabIndex = 3;
            this.cbBifurcate.Text = "Split message when some recipients meet a condition";
            this.cbBifurcate.TextColor = System.Drawing.SystemColors.WindowText;
            // 
            // cbExpandGroups
            // 
            this.cbExpandGroups.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cbExpandGroups.AntiAlias = false;
            this.cbExpandGroups.AutoSize = true;
            this.cbExpandGroups.FocusCuesEnabled = false;
            this.cbExpandGroups.Location = new System.Drawing.Point(31, 474);
            this.cbExpandGroups.Name = "cbExpandGroups";
            this.cbExpandGroups.Size = new System.Drawing.Size(284, 15);
            this.cbExpandGroups.TabIndex = 3;
            this.cbExpandGroups.Text = "Expand Distribution Lists before checking condition(s)";
            this.cbExpandGroups.TextColor = System.Drawing.SystemColors.WindowText;
            // 
            // cbAllRecipients
            // 
            this.cbAllRecipients.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cbAllRecipients.AntiAlias = false;
            this.cbAllRecipients.FocusCuesEnabled = false;
            this.cbAllRecipients.Location = new System.Drawing.Point(31, 455);
            this.cbAllRecipients.Name = "cbAllRecipients";
            this.cbAllRecipients.Size = new System.Drawing.Size(311, 23);
            this.cbAllRecipients.TabIndex = 3;
            this.cbAllRecipients.Text = "Only Apply Policy when all recipients meet the condition(s)";
            this.cbAllRecipients.TextColor = System.Drawing.SystemColors.WindowText;
            // 
            // SenderConditionForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cbBifurcate);
            this.Controls.Add(this.cbExpandGroups);
            this.Controls.Add(this.cbAllRecipients);
            this.Controls.Add(this.conditionSelector);
            this.Name = "SenderConditionForm";
            this.Size = new System.Drawing.Size(484, 514);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Melmeto.PolicyProcessingEngine.UI.ConditionSelector conditionSelector;
        public Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX cbBifurcate;
        public Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX cbAllRecipients;
        public Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX cbExpandGroups;
    }
}
