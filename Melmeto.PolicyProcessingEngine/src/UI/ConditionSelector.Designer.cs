namespace Melmeto.PolicyProcessingEngine.UI
{
    partial class ConditionSelector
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
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lstConditions = new System.Windows.Forms.CheckedListBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.conditionsLabel = new Melmeto.Common.UI.IconLabel();
            this.parametersLabel = new Melmeto.Common.UI.IconLabel();
            this.borderPanel = new Melmeto.Common.UI.MelmetoPanel();
            this.flowLayoutPanel1 = new Melmeto.PolicyProcessingEngine.UI.ConditionBuilder();
            this.rbAnd = new Melmeto.Common.UI.MelmetoCheckBoxX();
            this.rbOr = new Melmeto.Common.UI.MelmetoCheckBoxX();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.borderPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // lstConditions
            // 
            this.lstConditions.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lstConditions.FormattingEnabled = true;
            this.lstConditions.IntegralHeight = false;
            this.lstConditions.Location = new System.Drawing.Point(23, 23);
            this.lstConditions.Name = "lstConditions";
            this.lstConditions.Size = new System.Drawing.Size(401, 122);
            this.lstConditions.TabIndex = 0;
            this.lstConditions.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.lstConditions_ItemCheck);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.lstConditions, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.parametersLabel, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.borderPanel, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this.rbAnd, 1, 4);
            this.tableLayoutPanel1.Controls.Add(this.rbOr, 1, 5);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(3, 3);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 6;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(427, 331);
            this.tableLayoutPanel1.TabIndex = 2;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel2.AutoSize = true;
            this.tableLayoutPanel2.ColumnCount = 2;
            this.tableLayoutPanel1.SetColumnSpan(this.tableLayoutPanel2, 2);
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Controls.Add(this.conditionsLabel, 0, 0);
            this.tableLayoutPanel2.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel2.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.Size = new System.Drawing.Size(427, 20);
            this.tableLayoutPanel2.TabIndex = 0;
            // 
            // conditionsLabel
            // 
            this.conditionsLabel.AutoSize = true;
            this.conditionsLabel.Location = new System.Drawing.Point(0, 0);
            this.conditionsLabel.Margin = new System.Windows.Forms.Padding(0);
            this.conditionsLabel.Name = "conditionsLabel";
            this.conditionsLabel.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.conditionsLabel.Size = new System.Drawing.Size(93, 15);
            this.conditionsLabel.TabIndex = 2;
            this.conditionsLabel.Text = "Select condition(s)";
            // 
            // parametersLabel
            // 
            this.parametersLabel.AutoSize = true;
            this.tableLayoutPanel1.SetColumnSpan(this.parametersLabel, 2);
            this.parametersLabel.Location = new System.Drawing.Point(3, 151);
            this.parametersLabel.Name = "parametersLabel";
            this.parametersLabel.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.parametersLabel.Size = new System.Drawing.Size(230, 15);
            this.parametersLabel.TabIndex = 3;
            this.parametersLabel.Text = "Edit a condition by clicking an underlined value";
            // 
            // borderPanel
            // 
            this.borderPanel.Controls.Add(this.flowLayoutPanel1);
            this.borderPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.borderPanel.Location = new System.Drawing.Point(23, 172);
            this.borderPanel.Name = "borderPanel";
            this.borderPanel.Padding = new System.Windows.Forms.Padding(1);
            this.borderPanel.Size = new System.Drawing.Size(401, 122);
            this.borderPanel.TabIndex = 6;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.flowLayoutPanel1.AutoScroll = true;
            this.flowLayoutPanel1.BackColor = System.Drawing.SystemColors.Window;
            this.flowLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 400F));
            this.flowLayoutPanel1.Conditions = null;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(1, 1);
            this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Resources = null;
            this.flowLayoutPanel1.Size = new System.Drawing.Size(400, 124);
            this.flowLayoutPanel1.TabIndex = 1;
            // 
            // rbAnd
            // 
            this.rbAnd.AntiAlias = false;
            this.rbAnd.AutoSize = true;
            this.rbAnd.CheckBoxStyle = Melmeto.Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
            this.rbAnd.Location = new System.Drawing.Point(20, 297);
            this.rbAnd.Margin = new System.Windows.Forms.Padding(0, 0, 0, 2);
            this.rbAnd.Name = "rbAnd";
            this.rbAnd.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
            this.rbAnd.RadioGroup = null;
            this.rbAnd.Size = new System.Drawing.Size(217, 15);
            this.rbAnd.TabIndex = 4;
            this.rbAnd.TabStop = false;
            this.rbAnd.Text = "Apply policy when all conditions are met";
            this.rbAnd.TextColor = System.Drawing.SystemColors.WindowText;
            // 
            // rbOr
            // 
            this.rbOr.AntiAlias = false;
            this.rbOr.AutoSize = true;
            this.rbOr.CheckBoxStyle = Melmeto.Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
            this.rbOr.Checked = true;
            this.rbOr.CheckState = System.Windows.Forms.CheckState.Checked;
            this.rbOr.CheckValue = "Y";
            this.rbOr.Location = new System.Drawing.Point(20, 314);
            this.rbOr.Margin = new System.Windows.Forms.Padding(0, 0, 0, 2);
            this.rbOr.Name = "rbOr";
            this.rbOr.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
            this.rbOr.RadioGroup = null;
            this.rbOr.Size = new System.Drawing.Size(210, 15);
            this.rbOr.TabIndex = 5;
            this.rbOr.Text = "Apply policy when any condition is met";
            this.rbOr.TextColor = System.Drawing.SystemColors.WindowText;
            // 
            // ConditionSelector
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "ConditionSelector";
            this.Size = new System.Drawing.Size(433, 334);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.borderPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        public Melmeto.Common.UI.IconLabel conditionsLabel;
        private Melmeto.Common.UI.IconLabel parametersLabel;
        public Melmeto.Common.UI.MelmetoCheckBoxX rbAnd;
        public Melmeto.Common.UI.MelmetoCheckBoxX rbOr;
        private System.Windows.Forms.CheckedListBox lstConditions;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private Melmeto.Common.UI.MelmetoPanel borderPanel;
        private Melmeto.PolicyProcessingEngine.UI.ConditionBuilder flowLayoutPanel1;
    }
}
