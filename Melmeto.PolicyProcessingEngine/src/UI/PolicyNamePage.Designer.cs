namespace Melmeto.PolicyProcessingEngine.UI
{
    partial class PolicyNamePage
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
            this.lblName = new System.Windows.Forms.Label();
            this.txtName = new Melmeto.Common.UI.DotNetBar.Controls.TextBoxX();
            this.lblComment = new System.Windows.Forms.Label();
            this.txtDescription = new Melmeto.Common.UI.DotNetBar.Controls.TextBoxX();
            this.cbEnabled = new Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX();
            this.nameValidator = new Melmeto.Common.UI.RequiredFieldValidator();
            ((System.ComponentModel.ISupportInitialize)(this.nameValidator)).BeginInit();
            this.SuspendLayout();
            // 
            // lblName
            // 
            this.lblName.AutoSize = true;
            this.lblName.Location = new System.Drawing.Point(4, 49);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(38, 13);
            this.lblName.TabIndex = 0;
            this.lblName.Text = "Name:";
            // 
            // txtName
            // 
            this.txtName.Border.Class = "TextBoxBorder";
            this.txtName.Location = new System.Drawing.Point(7, 66);
            this.txtName.Name = "txtName";
            this.txtName.Size = new System.Drawing.Size(425, 20);
            this.txtName.TabIndex = 1;
            // 
            // lblComment
            // 
            this.lblComment.AutoSize = true;
            this.lblComment.Location = new System.Drawing.Point(4, 93);
            this.lblComment.Name = "lblComment";
            this.lblComment.Size = new System.Drawing.Size(54, 13);
            this.lblComment.TabIndex = 2;
            this.lblComment.Text = "&Comment:";
            // 
            // txtDescription
            // 
            this.txtDescription.Border.Class = "TextBoxBorder";
            this.txtDescription.Location = new System.Drawing.Point(7, 109);
            this.txtDescription.Multiline = true;
            this.txtDescription.Name = "txtDescription";
            this.txtDescription.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtDescription.Size = new System.Drawing.Size(425, 108);
            this.txtDescription.TabIndex = 3;
            // 
            // cbEnabled
            // 
            this.cbEnabled.AntiAlias = false;
            this.cbEnabled.AutoSize = true;
            this.cbEnabled.Location = new System.Drawing.Point(7, 224);
            this.cbEnabled.Name = "cbEnabled";
            this.cbEnabled.Size = new System.Drawing.Size(97, 15);
            this.cbEnabled.TabIndex = 4;
            this.cbEnabled.Text = "&Enable Policy";
            this.cbEnabled.TextColor = System.Drawing.SystemColors.WindowText;
            // 
            // nameValidator
            // 
            this.nameValidator.ControlToValidate = this.txtName;
            this.nameValidator.ErrorMessage = "A policy must have a valid name.";
            this.nameValidator.Icon = null;
            // 
            // PolicyNamePage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.cbEnabled);
            this.Controls.Add(this.txtDescription);
            this.Controls.Add(this.lblComment);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.lblName);
            this.Name = "PolicyNamePage";
            this.Controls.SetChildIndex(this.pageTitle, 0);
            this.Controls.SetChildIndex(this.pageDescription, 0);
            this.Controls.SetChildIndex(this.lblName, 0);
            this.Controls.SetChildIndex(this.txtName, 0);
            this.Controls.SetChildIndex(this.lblComment, 0);
            this.Controls.SetChildIndex(this.txtDescription, 0);
            this.Controls.SetChildIndex(this.cbEnabled, 0);
            ((System.ComponentModel.ISupportInitialize)(this.nameValidator)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblName;
        private Melmeto.Common.UI.DotNetBar.Controls.TextBoxX txtName;
        private System.Windows.Forms.Label lblComment;
        private Melmeto.Common.UI.DotNetBar.Controls.TextBoxX txtDescription;
        private Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX cbEnabled;
        private Melmeto.Common.UI.RequiredFieldValidator nameValidator;
    }
}
