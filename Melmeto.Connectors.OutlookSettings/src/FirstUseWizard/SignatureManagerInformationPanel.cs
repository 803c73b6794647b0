/*
 * Wizard page that only shows an introduction to policies before the first policy is set up. Its
 * constructor builds the label in InitializeComponent and then replaces the label's placeholder
 * text with the full explanation.
 */
using System;
using System.Windows.Forms;
using Melmeto.Console.Elements;
using Melmeto.DirectoryServices.UI;
using Melmeto.Common.UI.Wizard;

namespace Melmeto.Connectors.OutlookSettings.FirstUseWizard
{
	/// <summary>
	/// Panel for defining the first policy to run.
	/// </summary>
	public class SignatureManagerInformationPanel : WizardPage
	{
		/// <summary>
		/// Instantiates an instance of <see cref="SignatureManagerInformationPanel"/>
		/// </summary>
        public SignatureManagerInformationPanel()
		{
			this.InitializeComponent();

            // Must follow InitializeComponent, which creates infoLabel. The {0} slot receives the
            // display name of the directory entry returned by LocalDirectoryEntry.Me(), the user
            // that the text says the default test condition targets. Each Environment.NewLine pair
            // leaves a blank line between paragraphs.
            this.infoLabel.Text = string.Format(
                "You are now ready to set up a policy that creates Outlook Signatures for users that meet specific conditions." + Environment.NewLine +
                Environment.NewLine +
                "A policy consists of a set of conditions and a signature template." + Environment.NewLine +
                "The set of conditions allow you to specify which users will receive which Outlook Signatures." + Environment.NewLine +
                "A signature template is made up of text, images and/or Active Directory fields. This content is used to create a signature for users that meet the set of conditions." + Environment.NewLine +
                Environment.NewLine +
                "The wizard will default to a condition that creates an Outlook Signature for '{0}', for testing purposes.  You may change this if desired.",
                                  new LocalDirectoryEntryPresentation(DirectoryServices.LocalDirectoryEntry.Me()).Name);
		}

		#region Windows Form Designer generated code

        private System.ComponentModel.IContainer components;
        private Label infoLabel;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.infoLabel = new Label();
            this.SuspendLayout();
            // 
            // infoLabel
            // 
            this.infoLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.infoLabel.Location = new System.Drawing.Point(15, 65);
            this.infoLabel.Name = "infoLabel";
            this.infoLabel.Size = new System.Drawing.Size(441, 348);
            this.infoLabel.TabIndex = 22;
            this.infoLabel.Text = "label1";
            // 
            // SignatureManagerInformationPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.infoLabel);
            this.Name = "SignatureManagerInformationPanel";
            this.Controls.SetChildIndex(this.infoLabel, 0);
            this.Controls.SetChildIndex(this.pageTitle, 0);
            this.Controls.SetChildIndex(this.pageDescription, 0);
            this.ResumeLayout(false);
        }

        #endregion

    }
}
