namespace Melmeto.PolicyProcessingEngine.UI
{
    partial class PropertyEditForm : Melmeto.Common.UI.MelmetoForm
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PropertyEditForm));
            this.lblField = new System.Windows.Forms.Label();
            this.txtProperty = new Melmeto.Common.UI.DotNetBar.Controls.TextBoxX();
            this.btnOK = new Melmeto.Common.UI.DotNetBar.ButtonX();
            this.btnCancel = new Melmeto.Common.UI.DotNetBar.ButtonX();
            this.validityIndicator = new Melmeto.Common.UI.ValidityIndicator();
            this.SuspendLayout();
            // 
            // lblField
            // 
            this.lblField.AutoSize = true;
            this.lblField.Location = new System.Drawing.Point(13, 13);
            this.lblField.Name = "lblField";
            this.lblField.Size = new System.Drawing.Size(58, 13);
            this.lblField.TabIndex = 0;
            this.lblField.Text = "Field Label";
            // 
            // txtProperty
            // 
            this.txtProperty.Border.Class = "TextBoxBorder";
            this.txtProperty.Location = new System.Drawing.Point(16, 30);
            this.txtProperty.Name = "txtProperty";
            this.txtProperty.Size = new System.Drawing.Size(380, 20);
            this.txtProperty.TabIndex = 1;
            this.txtProperty.TextChanged += new System.EventHandler(this.txtProperty_TextChanged);
            // 
            // btnOK
            // 
            this.btnOK.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnOK.ColorTable = Melmeto.Common.UI.DotNetBar.eButtonColor.BlueWithBackground;
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(238, 56);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "OK";
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnCancel.ColorTable = Melmeto.Common.UI.DotNetBar.eButtonColor.BlueWithBackground;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(320, 56);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            // 
            // validityIndicator
            // 
            this.validityIndicator.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.validityIndicator.BackColor = System.Drawing.Color.Transparent;
            this.validityIndicator.BodyImage = ((System.Drawing.Image)(resources.GetObject("validityIndicator.BodyImage")));
            this.validityIndicator.Cursor = System.Windows.Forms.Cursors.Hand;
            this.validityIndicator.Header = "Reply Separator Syntax";
            this.validityIndicator.Image = ((System.Drawing.Image)(resources.GetObject("validityIndicator.Image")));
            this.validityIndicator.Location = new System.Drawing.Point(398, 30);
            this.validityIndicator.Message = resources.GetString("validityIndicator.Message");
            this.validityIndicator.Name = "validityIndicator";
            this.validityIndicator.Partner = null;
            this.validityIndicator.Size = new System.Drawing.Size(20, 20);
            this.validityIndicator.State = Melmeto.Common.UI.ValidityIndicator.IndicatorState.Ok;
            this.validityIndicator.TabIndex = 10;
            // 
            // PropertyEditForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(422, 86);
            this.Controls.Add(this.validityIndicator);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.txtProperty);
            this.Controls.Add(this.lblField);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PropertyEditForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "PropertyEditForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.PropertyEditForm_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblField;
        private Common.UI.DotNetBar.Controls.TextBoxX txtProperty;
        private Common.UI.DotNetBar.ButtonX btnOK;
        private Common.UI.DotNetBar.ButtonX btnCancel;
        private Melmeto.Common.UI.ValidityIndicator validityIndicator;
    }
}
