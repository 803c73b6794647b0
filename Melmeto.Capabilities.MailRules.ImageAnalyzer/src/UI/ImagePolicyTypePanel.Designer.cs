using System.ComponentModel;
using System.Windows.Forms;
using Melmeto.Common.UI.DotNetBar;
using Melmeto.Common.UI.DotNetBar.Controls;

namespace Melmeto.Capabilities.MailRules.ImageAnalyzer.UI
{
    partial class ImagePolicyTypePanel
    {
        // ReSharper disable once InconsistentNaming
        private IContainer components;

        #region Component Designer generated code

        private CheckBoxX rbMonitor;
        private Label lblMonitorExplanation;
        private TextBoxX txtValue;
        private TextBoxX txtHeader;
        private CheckBoxX cbHeader;
        private CheckBoxX cbDisclaimer;
        private CheckBoxX rbDoNothing;
        private Label lblQuarantineExplanation;
        private CheckBoxX rbQuarantine;
        private LabelX lblHeaderValue;
        private LabelX lblHeaderKey;
        private TextBoxX txtDisclaimer;
        private Label lblDoNothingExplanation;
        private Panel panel1;
        private CheckBoxX rbWrapMessage;
        private CheckBoxX rbAddTextToTop;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.rbMonitor = new CheckBoxX();
            this.lblMonitorExplanation = new Label();
            this.txtValue = new TextBoxX();
            this.txtHeader = new TextBoxX();
            this.cbHeader = new CheckBoxX();
            this.cbDisclaimer = new CheckBoxX();
            this.rbDoNothing = new CheckBoxX();
            this.lblQuarantineExplanation = new Label();
            this.rbQuarantine = new CheckBoxX();
            this.lblHeaderValue = new LabelX();
            this.lblHeaderKey = new LabelX();
            this.txtDisclaimer = new TextBoxX();
            this.lblDoNothingExplanation = new Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.rbWrapMessage = new Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX();
            this.rbAddTextToTop = new Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // rbMonitor
            // 
            this.rbMonitor.AntiAlias = false;
            this.rbMonitor.CheckBoxStyle = Melmeto.Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
            this.rbMonitor.FocusCuesEnabled = false;
            this.rbMonitor.Location = new System.Drawing.Point(0, 0);
            this.rbMonitor.Name = "rbMonitor";
            this.rbMonitor.Size = new System.Drawing.Size(75, 17);
            this.rbMonitor.TabIndex = 3;
            this.rbMonitor.Text = "Monitor";
            this.rbMonitor.TextColor = System.Drawing.SystemColors.WindowText;
            this.rbMonitor.CheckedChanged += new System.EventHandler(this.rbMonitor_CheckedChanged);
            // 
            // lblMonitorExplanation
            // 
            this.lblMonitorExplanation.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblMonitorExplanation.AutoSize = true;
            this.lblMonitorExplanation.Location = new System.Drawing.Point(36, 23);
            this.lblMonitorExplanation.Name = "lblMonitorExplanation";
            this.lblMonitorExplanation.Size = new System.Drawing.Size(342, 13);
            this.lblMonitorExplanation.TabIndex = 4;
            this.lblMonitorExplanation.Text = "Monitor/mark any mails that are identified as containing suspect images";
            // 
            // txtValue
            // 
            this.txtValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            // 
            // 
            // 
            this.txtValue.Border.Class = "TextBoxBorder";
            this.txtValue.Location = new System.Drawing.Point(267, 70);
            this.txtValue.Name = "txtValue";
            this.txtValue.Size = new System.Drawing.Size(184, 20);
            this.txtValue.TabIndex = 9;
            this.txtValue.TextChanged += new System.EventHandler(this.txtValue_TextChanged);
            // 
            // txtHeader
            // 
            // 
            // 
            // 
            this.txtHeader.Border.Class = "TextBoxBorder";
            this.txtHeader.Location = new System.Drawing.Point(107, 70);
            this.txtHeader.Name = "txtHeader";
            this.txtHeader.Size = new System.Drawing.Size(92, 20);
            this.txtHeader.TabIndex = 7;
            this.txtHeader.TextChanged += new System.EventHandler(this.txtHeader_TextChanged);
            // 
            // cbHeader
            // 
            this.cbHeader.AntiAlias = false;
            this.cbHeader.Location = new System.Drawing.Point(39, 42);
            this.cbHeader.Name = "cbHeader";
            this.cbHeader.Size = new System.Drawing.Size(169, 23);
            this.cbHeader.TabIndex = 5;
            this.cbHeader.Text = "Add a header to the message:";
            this.cbHeader.TextColor = System.Drawing.SystemColors.WindowText;
            this.cbHeader.CheckedChanged += new System.EventHandler(this.cbHeader_CheckedChanged);
            // 
            // cbDisclaimer
            // 
            this.cbDisclaimer.AntiAlias = false;
            this.cbDisclaimer.Location = new System.Drawing.Point(39, 97);
            this.cbDisclaimer.Name = "cbDisclaimer";
            this.cbDisclaimer.Size = new System.Drawing.Size(232, 23);
            this.cbDisclaimer.TabIndex = 10;
            this.cbDisclaimer.Text = "Add the following warning to the message:";
            this.cbDisclaimer.TextColor = System.Drawing.SystemColors.WindowText;
            this.cbDisclaimer.CheckedChanged += new System.EventHandler(this.cbDisclaimer_CheckedChanged);
            // 
            // rbDoNothing
            // 
            this.rbDoNothing.AntiAlias = false;
            this.rbDoNothing.CheckBoxStyle = Melmeto.Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
            this.rbDoNothing.FocusCuesEnabled = false;
            this.rbDoNothing.Location = new System.Drawing.Point(0, 291);
            this.rbDoNothing.Name = "rbDoNothing";
            this.rbDoNothing.Size = new System.Drawing.Size(175, 17);
            this.rbDoNothing.TabIndex = 3;
            this.rbDoNothing.Text = "Do not Monitor or Quarantine";
            this.rbDoNothing.TextColor = System.Drawing.SystemColors.WindowText;
            this.rbDoNothing.CheckedChanged += new System.EventHandler(this.rbDoNothing_CheckedChanged);
            // 
            // lblQuarantineExplanation
            // 
            this.lblQuarantineExplanation.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblQuarantineExplanation.AutoSize = true;
            this.lblQuarantineExplanation.Location = new System.Drawing.Point(44, 266);
            this.lblQuarantineExplanation.Name = "lblQuarantineExplanation";
            this.lblQuarantineExplanation.Size = new System.Drawing.Size(375, 13);
            this.lblQuarantineExplanation.TabIndex = 17;
            this.lblQuarantineExplanation.Text = "Prevent any mails identified as containing suspect images from being delivered";
            // 
            // rbQuarantine
            // 
            this.rbQuarantine.AntiAlias = false;
            this.rbQuarantine.CheckBoxStyle = Melmeto.Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
            this.rbQuarantine.FocusCuesEnabled = false;
            this.rbQuarantine.Location = new System.Drawing.Point(0, 242);
            this.rbQuarantine.Name = "rbQuarantine";
            this.rbQuarantine.Size = new System.Drawing.Size(75, 21);
            this.rbQuarantine.TabIndex = 16;
            this.rbQuarantine.Text = "Quarantine";
            this.rbQuarantine.TextColor = System.Drawing.SystemColors.WindowText;
            // 
            // lblHeaderValue
            // 
            this.lblHeaderValue.AntiAlias = false;
            this.lblHeaderValue.Location = new System.Drawing.Point(229, 67);
            this.lblHeaderValue.Name = "lblHeaderValue";
            this.lblHeaderValue.Size = new System.Drawing.Size(32, 23);
            this.lblHeaderValue.Style = Melmeto.Common.UI.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.lblHeaderValue.TabIndex = 22;
            this.lblHeaderValue.Text = "Value:";
            // 
            // lblHeaderKey
            // 
            this.lblHeaderKey.AntiAlias = false;
            this.lblHeaderKey.Location = new System.Drawing.Point(59, 67);
            this.lblHeaderKey.Name = "lblHeaderKey";
            this.lblHeaderKey.Size = new System.Drawing.Size(43, 23);
            this.lblHeaderKey.Style = Melmeto.Common.UI.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.lblHeaderKey.TabIndex = 21;
            this.lblHeaderKey.Text = "Header:";
            // 
            // txtDisclaimer
            // 
            this.txtDisclaimer.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            // 
            // 
            // 
            this.txtDisclaimer.Border.Class = "TextBoxBorder";
            this.txtDisclaimer.Location = new System.Drawing.Point(59, 125);
            this.txtDisclaimer.Multiline = true;
            this.txtDisclaimer.Name = "txtDisclaimer";
            this.txtDisclaimer.Size = new System.Drawing.Size(392, 64);
            this.txtDisclaimer.TabIndex = 11;
            this.txtDisclaimer.TextChanged += new System.EventHandler(this.txtDisclaimer_ContentChange);
            // 
            // lblDoNothingExplanation
            // 
            this.lblDoNothingExplanation.AutoSize = true;
            this.lblDoNothingExplanation.Location = new System.Drawing.Point(44, 313);
            this.lblDoNothingExplanation.Name = "lblDoNothingExplanation";
            this.lblDoNothingExplanation.Size = new System.Drawing.Size(362, 13);
            this.lblDoNothingExplanation.TabIndex = 25;
            this.lblDoNothingExplanation.Text = "Messages will not be stored for review, but notification settings will still appl" +
    "y";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.rbWrapMessage);
            this.panel1.Controls.Add(this.rbAddTextToTop);
            this.panel1.Location = new System.Drawing.Point(59, 192);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(394, 44);
            this.panel1.TabIndex = 26;
            // 
            // rbWrapMessage
            // 
            this.rbWrapMessage.AntiAlias = false;
            this.rbWrapMessage.AutoSize = true;
            this.rbWrapMessage.CheckBoxStyle = Melmeto.Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
            this.rbWrapMessage.FocusCuesEnabled = false;
            this.rbWrapMessage.Location = new System.Drawing.Point(3, 25);
            this.rbWrapMessage.Name = "rbWrapMessage";
            this.rbWrapMessage.Size = new System.Drawing.Size(374, 15);
            this.rbWrapMessage.TabIndex = 21;
            this.rbWrapMessage.Text = "Wrap the original message in a new message using this text as the body";
            this.rbWrapMessage.TextColor = System.Drawing.SystemColors.WindowText;
            this.rbWrapMessage.CheckedChanged += new System.EventHandler(this.rbWrapMessage_CheckedChanged);
            // 
            // rbAddTextToTop
            // 
            this.rbAddTextToTop.AntiAlias = false;
            this.rbAddTextToTop.AutoSize = true;
            this.rbAddTextToTop.CheckBoxStyle = Melmeto.Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
            this.rbAddTextToTop.Checked = true;
            this.rbAddTextToTop.CheckState = System.Windows.Forms.CheckState.Checked;
            this.rbAddTextToTop.CheckValue = "Y";
            this.rbAddTextToTop.FocusCuesEnabled = false;
            this.rbAddTextToTop.Location = new System.Drawing.Point(3, 3);
            this.rbAddTextToTop.Name = "rbAddTextToTop";
            this.rbAddTextToTop.Size = new System.Drawing.Size(209, 15);
            this.rbAddTextToTop.TabIndex = 21;
            this.rbAddTextToTop.Text = "Add this text to the top of the message";
            this.rbAddTextToTop.TextColor = System.Drawing.SystemColors.WindowText;
            this.rbAddTextToTop.CheckedChanged += new System.EventHandler(this.rbAddTextToTop_CheckedChanged);
            // 
            // ImagePolicyTypePanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.lblDoNothingExplanation);
            this.Controls.Add(this.lblHeaderValue);
            this.Controls.Add(this.lblHeaderKey);
            this.Controls.Add(this.lblQuarantineExplanation);
            this.Controls.Add(this.rbQuarantine);
            this.Controls.Add(this.txtValue);
            this.Controls.Add(this.txtHeader);
            this.Controls.Add(this.cbHeader);
            this.Controls.Add(this.txtDisclaimer);
            this.Controls.Add(this.cbDisclaimer);
            this.Controls.Add(this.lblMonitorExplanation);
            this.Controls.Add(this.rbDoNothing);
            this.Controls.Add(this.rbMonitor);
            this.Name = "ImagePolicyTypePanel";
            this.Size = new System.Drawing.Size(463, 340);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
