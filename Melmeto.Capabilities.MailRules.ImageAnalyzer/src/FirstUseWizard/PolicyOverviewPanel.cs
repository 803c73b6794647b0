/*
 * Wizard page that only shows text: three labels explain that a policy is a set of conditions and
 * actions applied when suspect images are found.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Melmeto.Common.UI.Wizard;

namespace Melmeto.Capabilities.MailRules.ImageAnalyzer.FirstUseWizard
{
    public class PolicyOverviewPanel : WizardPage
    {
        #region Initialization

        public PolicyOverviewPanel()
        {
            InitializeComponent();
        }

        #endregion Initialization

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if(disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PolicyOverviewPanel));
            this.infoLabel = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // infoLabel
            this.infoLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right))));
            this.infoLabel.Location = new System.Drawing.Point(3, 59);
            this.infoLabel.Name = "infoLabel";
            this.infoLabel.Size = new System.Drawing.Size(453, 31);
            this.infoLabel.TabIndex = 23;
            this.infoLabel.Text = "You are now ready to create a policy that monitors email messages for suspect imag" +
                "es.";
            // label1
            this.label1.Location = new System.Drawing.Point(6, 94);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(450, 31);
            this.label1.TabIndex = 24;
            this.label1.Text = "A policy consists of a set of conditions and a set of actions to perform when sus" +
                "pect images are detected in an email.";
            // label2
            this.label2.Location = new System.Drawing.Point(6, 137);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(452, 46);
            this.label2.TabIndex = 24;
            this.label2.Text = resources.GetString("label2.Text");
            // PolicyOverviewPanel
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.infoLabel);
            this.Name = "PolicyOverviewPanel";
            this.Controls.SetChildIndex(this.pageTitle, 0);
            this.Controls.SetChildIndex(this.pageDescription, 0);
            this.Controls.SetChildIndex(this.infoLabel, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.label2, 0);
            this.ResumeLayout(false);
        }

        private System.ComponentModel.IContainer components;
        private Label infoLabel;
        private Label label1;
        private Label label2;

        #endregion Dispose
    }
}
