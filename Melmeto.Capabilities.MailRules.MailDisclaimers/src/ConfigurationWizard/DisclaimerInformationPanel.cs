/*
 * Own class, written from its caller (ConfigurationWizard): a page of text only, between the
 * administrator mailbox and the policy pages, telling what the wizard's disclaimer policy is.
 */
using System.Drawing;
using System.Windows.Forms;
using Melmeto.Common.UI.Wizard;

namespace Melmeto.Capabilities.MailRules.MailDisclaimers.ConfigurationWizard
{
    public class DisclaimerInformationPanel : WizardPage
    {
        private readonly Label infoLabel;

        public DisclaimerInformationPanel()
        {
            this.infoLabel = new Label
            {
                Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right,
                Location = new Point(3, 59),
                Size = new Size(453, 62),
                Name = "infoLabel",
                Text = "You are now ready to create a disclaimer policy. A policy consists of the conditions a message must meet and the disclaimer template that is added to the messages that meet them."
            };
            this.Controls.Add(this.infoLabel);
            this.Controls.SetChildIndex(this.infoLabel, 0);
        }
    }
}
