namespace Melmeto.DirectoryServices.UI {
    partial class DirectoryEntryPickerScopeForm {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.labelRadio = new System.Windows.Forms.Label();
            this.radioForest = new Melmeto.Common.UI.MelmetoCheckBoxX();
            this.radioOU = new Melmeto.Common.UI.MelmetoCheckBoxX();
            this.label2 = new System.Windows.Forms.Label();
            this.textOU = new Melmeto.Common.UI.DotNetBar.Controls.TextBoxX();
            this.btnBrowse = new Melmeto.Common.UI.DotNetBar.ButtonX();
            this.btnOK = new Melmeto.Common.UI.DotNetBar.ButtonX();
            this.btnCancel = new Melmeto.Common.UI.DotNetBar.ButtonX();
            this.SuspendLayout();
            // 
            // labelRadio
            // 
            this.labelRadio.AutoSize = true;
            this.labelRadio.Location = new System.Drawing.Point(13, 13);
            this.labelRadio.Name = "labelRadio";
            this.labelRadio.Size = new System.Drawing.Size(156, 13);
            this.labelRadio.TabIndex = 0;
            this.labelRadio.Text = "Select a scope for the selection";
            // 
            // radioForest
            // 
            this.radioForest.AutoSize = true;
            this.radioForest.CheckBoxStyle = Melmeto.Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
            this.radioForest.Location = new System.Drawing.Point(16, 33);
            this.radioForest.Name = "radioForest";
            this.radioForest.RadioGroup = null;
            this.radioForest.Size = new System.Drawing.Size(148, 15);
            this.radioForest.TabIndex = 1;
            this.radioForest.TabStop = false;
            this.radioForest.Text = "&View all objects in forest";
            this.radioForest.TextColor = System.Drawing.SystemColors.WindowText;
            this.radioForest.CheckedChanged += new System.EventHandler(this.radioForest_CheckedChanged);
            // 
            // radioOU
            // 
            this.radioOU.AutoSize = true;
            this.radioOU.CheckBoxStyle = Melmeto.Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
            this.radioOU.Location = new System.Drawing.Point(16, 54);
            this.radioOU.Name = "radioOU";
            this.radioOU.RadioGroup = null;
            this.radioOU.Size = new System.Drawing.Size(256, 15);
            this.radioOU.TabIndex = 2;
            this.radioOU.TabStop = false;
            this.radioOU.Text = "Vi&ew all objects in specified organizational unit";
            this.radioOU.TextColor = System.Drawing.SystemColors.WindowText;
            this.radioOU.CheckedChanged += new System.EventHandler(this.radioOU_CheckedChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(34, 78);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(96, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "&Organizational Unit";
            // 
            // textOU
            // 
            this.textOU.Border.Class = "TextBoxBorder";
            this.textOU.Location = new System.Drawing.Point(37, 94);
            this.textOU.Name = "textOU";
            this.textOU.ReadOnly = true;
            this.textOU.Size = new System.Drawing.Size(336, 20);
            this.textOU.TabIndex = 4;
            // 
            // btnBrowse
            // 
            this.btnBrowse.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnBrowse.Location = new System.Drawing.Point(380, 93);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(75, 23);
            this.btnBrowse.TabIndex = 5;
            this.btnBrowse.Text = "Browse...";
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // btnOK
            // 
            this.btnOK.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(297, 127);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 6;
            this.btnOK.Text = "OK";
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(380, 127);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 7;
            this.btnCancel.Text = "Cancel";
            // 
            // DirectoryEntryPickerScopeForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(473, 156);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnBrowse);
            this.Controls.Add(this.textOU);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.radioOU);
            this.Controls.Add(this.radioForest);
            this.Controls.Add(this.labelRadio);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DirectoryEntryPickerScopeForm";
            this.ShowInTaskbar = false;
            this.Text = "Choose Item Scope";
            this.Load += new System.EventHandler(this.DirectoryEntryPickerScopeForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
