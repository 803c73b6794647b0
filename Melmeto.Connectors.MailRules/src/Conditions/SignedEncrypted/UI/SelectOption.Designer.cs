namespace Melmeto.Connectors.MailRules.Conditions.SignedEncrypted.UI {
    partial class SelectOption {
        private System.ComponentModel.IContainer components = null;

        private Melmeto.Common.UI.DotNetBar.ButtonX btnOK;
        private Melmeto.Common.UI.DotNetBar.ButtonX btnCancel;
        private Melmeto.Common.UI.DotNetBar.Controls.ComboBoxEx cbOption;
        private Melmeto.Common.UI.Editors.ComboItem cbiEncrypted;
        private Melmeto.Common.UI.Editors.ComboItem cbiSigned;
        private Melmeto.Common.UI.Editors.ComboItem cbiBoth;
        private Melmeto.Common.UI.Editors.ComboItem cbiNotSignedOrEncrypted;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        private void InitializeComponent() {
            this.cbOption = new Melmeto.Common.UI.DotNetBar.Controls.ComboBoxEx();
            this.btnCancel = new Melmeto.Common.UI.DotNetBar.ButtonX();
            this.btnOK = new Melmeto.Common.UI.DotNetBar.ButtonX();
            this.cbiEncrypted = new Melmeto.Common.UI.Editors.ComboItem();
            this.cbiSigned = new Melmeto.Common.UI.Editors.ComboItem();
            this.cbiBoth = new Melmeto.Common.UI.Editors.ComboItem();
            this.cbiNotSignedOrEncrypted = new Melmeto.Common.UI.Editors.ComboItem();

            this.SuspendLayout();
            // 
            // cbOption
            // 
            this.cbOption.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cbOption.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbOption.FormattingEnabled = true;
            this.cbOption.Items.AddRange(new object[] { 
            this.cbiNotSignedOrEncrypted,
            this.cbiEncrypted,
            this.cbiSigned,
            this.cbiBoth});
            this.cbOption.Location = new System.Drawing.Point(12, 13);
            this.cbOption.Name = "cbOption";
            this.cbOption.Size = new System.Drawing.Size(310, 21);
            this.cbOption.TabIndex = 1;
            this.cbOption.SelectedIndexChanged += new System.EventHandler(this.cbOption_SelectedIndexChanged);
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnCancel.ColorTable = Melmeto.Common.UI.DotNetBar.eButtonColor.Office2007WithBackground;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(246, 41);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            // 
            // btnOK
            // 
            this.btnOK.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnOK.ColorTable = Melmeto.Common.UI.DotNetBar.eButtonColor.Office2007WithBackground;
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(165, 41);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "Ok";
            // 
            // cbiEncrypted
            // 
            this.cbiEncrypted.ForeColor = System.Drawing.SystemColors.WindowText;
            this.cbiEncrypted.Text = "Encrypted";
            // 
            // cbiSigned
            // 
            this.cbiSigned.ForeColor = System.Drawing.SystemColors.WindowText;
            this.cbiSigned.Text = "Signed";
            // 
            // cbiBoth
            // 
            this.cbiBoth.ForeColor = System.Drawing.SystemColors.WindowText;
            this.cbiBoth.Text = "Signed or Encrypted";
            // 
            // cbiNotSignedOrEncrypted
            // 
            this.cbiNotSignedOrEncrypted.ForeColor = System.Drawing.SystemColors.WindowText;
            this.cbiNotSignedOrEncrypted.Text = "Not signed or encrypted";
            // 
            // SelectOption
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(334, 71);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.cbOption);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SelectOption";
            this.ShowInTaskbar = false;
            this.Text = "Select Option";
            this.ResumeLayout(false);
        }
        #endregion
    }
}
