/*
 * Own class, written from its caller (ConfigurationWizard.LaunchConsole): the last page of the
 * wizard, asking whether to launch the console once setup is done.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Melmeto.Common.UI.Wizard;

namespace Melmeto.Capabilities.MailRules.MailDisclaimers.ConfigurationWizard
{
    /// <summary>
    /// The last wizard page: a text label plus a checkbox whose state is exposed through
    /// LaunchConsole.
    /// </summary>
    public class SummaryPanel : FinishWizardPage
    {
        private readonly Label infoLabel;
        private readonly CheckBox cbLaunchConsole;

        public SummaryPanel()
        {
            this.infoLabel = new Label
            {
                Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right,
                Location = new Point(0, 58),
                Size = new Size(452, 42),
                Name = "infoLabel",
                Text = "The mail disclaimer policy has been set up. Click Finish to save the configuration."
            };
            // The box starts checked, so LaunchConsole reads true unless the user clears it or a
            // caller sets it false.
            this.cbLaunchConsole = new CheckBox
            {
                Checked = true,
                Location = new Point(3, 110),
                Size = new Size(300, 23),
                Name = "cbLaunchConsole",
                Text = "Launch the console"
            };
            this.Controls.Add(this.infoLabel);
            this.Controls.Add(this.cbLaunchConsole);
            // SetChildIndex to 0 moves a control to the front of the z-order. cbLaunchConsole is
            // moved last, so it ends up frontmost, with infoLabel just behind it.
            this.Controls.SetChildIndex(this.infoLabel, 0);
            this.Controls.SetChildIndex(this.cbLaunchConsole, 0);
        }

        /// <summary>
        /// Hidden keeps the designer from writing this property into generated code.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool LaunchConsole
        {
            // There is no backing field; reads and writes go straight to cbLaunchConsole.Checked.
            get { return cbLaunchConsole.Checked; }
            set { cbLaunchConsole.Checked = value; }
        }
    }
}
