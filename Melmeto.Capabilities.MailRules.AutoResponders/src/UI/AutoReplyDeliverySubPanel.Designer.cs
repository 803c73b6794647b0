namespace Melmeto.Capabilities.MailRules.AutoResponders.UI
{
    partial class AutoReplyDeliverySubPanel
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
			this.cbSingle = new Melmeto.Common.UI.MelmetoCheckBoxX();
			this.cbPerRecipient = new Melmeto.Common.UI.MelmetoCheckBoxX();
			this.SuspendLayout();
			this.cbSingle.AntiAlias = false;
			this.cbSingle.AutoSize = true;
			this.cbSingle.CheckBoxStyle = Melmeto.Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
			this.cbSingle.Location = new System.Drawing.Point(0, 0);
			this.cbSingle.Name = "cbSingle";
			this.cbSingle.RadioGroup = null;
			this.cbSingle.Size = new System.Drawing.Size(300, 15);
			this.cbSingle.TabIndex = 0;
			this.cbSingle.TabStop = false;
			this.cbSingle.Tag = "Single";
			this.cbSingle.Text = "Send a single auto-response when this policy is triggered";
			this.cbSingle.TextColor = System.Drawing.SystemColors.WindowText;
			this.cbSingle.CheckedChanged += new System.EventHandler(this.DeliveryOption_CheckedChanged);
			this.cbPerRecipient.AntiAlias = false;
			this.cbPerRecipient.AutoSize = true;
			this.cbPerRecipient.CheckBoxStyle = Melmeto.Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
			this.cbPerRecipient.Location = new System.Drawing.Point(0, 21);
			this.cbPerRecipient.Name = "cbPerRecipient";
			this.cbPerRecipient.RadioGroup = null;
			this.cbPerRecipient.Size = new System.Drawing.Size(385, 15);
			this.cbPerRecipient.TabIndex = 1;
			this.cbPerRecipient.TabStop = false;
			this.cbPerRecipient.Tag = "PerRecipient";
			this.cbPerRecipient.Text = "Send a separate auto-response from each recipient that triggers this policy";
			this.cbPerRecipient.TextColor = System.Drawing.SystemColors.WindowText;
			this.cbPerRecipient.CheckedChanged += new System.EventHandler(this.DeliveryOption_CheckedChanged);
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.cbPerRecipient);
			this.Controls.Add(this.cbSingle);
			this.Name = "AutoReplyDeliverySubPanel";
			this.Size = new System.Drawing.Size(385, 38);
			this.ResumeLayout(false);
			this.PerformLayout();

        }

        #endregion

		private Melmeto.Common.UI.MelmetoCheckBoxX cbSingle;
		private Melmeto.Common.UI.MelmetoCheckBoxX cbPerRecipient;
    }
}
