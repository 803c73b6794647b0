/*
 * Edits the image-analyzer Options that decide what happens to a message with a suspect image.
 * Initialize builds the controls and maps option names to them, and UIFromConfiguration then
 * copies Options into the controls. After that, each control's change handler writes its value
 * straight back into Options. The handlers for the action, header and warning toggles also rerun
 * CheckEnabling, which enables or greys the header and warning controls to match the chosen
 * action. Options is fetched from the owner's configuration on every access and is the only store
 * the page reads and writes.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using Melmeto.Common.UI;
using Melmeto.Common.UI.DotNetBar.Controls;
using Melmeto.Console.Elements;
using Melmeto.PolicyProcessingEngine;
using Icon = System.Drawing.Icon;
using PropertyNames = Melmeto.Capabilities.MailRules.ImageAnalyzer.Options.PropertyNames;

namespace Melmeto.Capabilities.MailRules.ImageAnalyzer.UI
{
    public partial class ImagePolicyTypePanel : PagePanel<Policy>
    {
        public ImagePolicyTypePanel()
        {
        }

        /// <summary>
        /// Resolved afresh on every access from the owner's current Configuration rather than
        /// cached, and the asserts only check in debug builds.
        /// </summary>
        private Options Options
        {
            get
            {
                var configuration = Owner.Configuration as Configuration;
                Debug.Assert(configuration != null, "configuration != null");
                Debug.Assert(configuration.Options != null, "configuration.Options != null");
                return configuration.Options;
            }
        }

        #region GenericWizardPage<Policy> Members

        public override string TabCaption
        {
            get { return "Policy Action"; }
        }

        public override Icon Icon
        {
            get { return Melmeto.Capabilities.MailRules.ImageAnalyzer.Resources.Icons.Battery; }
        }

        /// <summary>
        /// The base page is handed the Options object itself as the object this panel edits.
        /// </summary>
        public override Melmeto.PolicyProcessingEngine.PPEObject PanelOwner
        {
            get { return Options; }
        }

        public override string WizardTitle
        {
            get { return "Policy Action"; }
        }

        public override string WizardDescription
        {
            get { return "Select the action that you would like to be taken when a suspect image is detected in a message"; }
        }

        /// <summary>
        /// InitializeComponent must run first, because the map below stores references to the
        /// controls it creates and would otherwise hold nulls; each property maps to a single
        /// control, e.g. Action to rbMonitor and Wrap to rbWrapMessage.
        /// </summary>
        public override void Initialize()
        {
            InitializeComponent();

            PropertyControlMap[PropertyNames.Action] = rbMonitor;
            PropertyControlMap[PropertyNames.AddHeader] = cbHeader;
            PropertyControlMap[PropertyNames.Wrap] = rbWrapMessage;
            PropertyControlMap[PropertyNames.AddDisclaimer] = cbDisclaimer;
            PropertyControlMap[PropertyNames.HeaderKey] = txtHeader;
        }


        /// <summary>
        /// Setting Checked or Text here fires the change handlers, which write the same values back
        /// into Options. For example, with Wrap true, rbAddTextToTop is set to false and its
        /// handler stores !false, which is true again. The final CheckEnabling runs once every
        /// control is loaded, so it settles any enabling worked out by handler calls made midway.
        /// </summary>
        public override void UIFromConfiguration(Console.UpdateHint hint)
        {
            var action = Options.Action;
            rbQuarantine.Checked = action == Action.Quarantine;
            rbMonitor.Checked = action == Action.Monitor;
            rbDoNothing.Checked = action == Action.Nothing;
            rbWrapMessage.Checked = Options.Wrap;
            rbAddTextToTop.Checked = !Options.Wrap;
            cbHeader.Checked = Options.AddHeader;
            txtValue.Text = Options.HeaderValue;
            txtHeader.Text = Options.HeaderKey;
            cbDisclaimer.Checked = Options.AddDisclaimer;
            UpdateDisclaimer();

            CheckEnabling();
        }
        #endregion GenericWizardPage<Policy> Members

        private void UpdateDisclaimer()
        {
            txtDisclaimer.Text = Options.DisclaimerText;
        }

        private void CheckEnabling()
        {
            // This reads the checkbox rather than Options. While the checkbox is ticked, every
            // call makes sure the disclaimer template exists under a wait cursor, then reloads the
            // text box from Options.
            if (cbDisclaimer.Checked)
            {
                using (new WaitCursor())
                {
                    Options.EnsureDisclaimerTemplateExists();
                    UpdateDisclaimer();
                }
            }

            // Under Monitor, the wrap and top radios and the warning box follow AddDisclaimer, and
            // the header fields follow AddHeader. For example, AddHeader true and AddDisclaimer
            // false leaves the key and value boxes live, greys the warning box and both radios,
            // and keeps both checkboxes clickable.
            if (Options.Action == Action.Monitor)
            {
                rbWrapMessage.Enabled = Options.AddDisclaimer;
                rbAddTextToTop.Enabled = Options.AddDisclaimer;

                lblHeaderValue.Enabled = Options.AddHeader;
                lblHeaderKey.Enabled = Options.AddHeader;
                txtValue.Enabled = Options.AddHeader;
                txtHeader.Enabled = Options.AddHeader;
                cbHeader.Enabled = true;

                txtDisclaimer.Enabled = Options.AddDisclaimer;
                cbDisclaimer.Enabled = true;
            }
            else if (Options.Action == Action.Quarantine)
            {
                // Quarantine and every other action disable all header and warning controls; their
                // values stay in Options untouched, only uneditable.
                lblHeaderValue.Enabled = false;
                lblHeaderKey.Enabled = false;
                txtValue.Enabled = false;
                txtHeader.Enabled = false;
                txtDisclaimer.Enabled = false;
                cbHeader.Enabled = false;
                rbWrapMessage.Enabled = false;
                rbAddTextToTop.Enabled = false;
                cbDisclaimer.Enabled = false;
            }
            else
            {
                lblHeaderValue.Enabled = false;
                lblHeaderKey.Enabled = false;
                txtValue.Enabled = false;
                txtHeader.Enabled = false;
                txtDisclaimer.Enabled = false;
                cbHeader.Enabled = false;
                rbWrapMessage.Enabled = false;
                rbAddTextToTop.Enabled = false;
                cbDisclaimer.Enabled = false;
            }
            // The text colour of each CheckBoxX is set by hand from its final Enabled state, and
            // Invalidate then asks for a repaint so the new colour shows.
            cbHeader.TextColor = cbHeader.Enabled ? SystemColors.WindowText : SystemColors.GrayText;
            rbWrapMessage.TextColor = rbWrapMessage.Enabled ? SystemColors.WindowText : SystemColors.GrayText;
            rbAddTextToTop.TextColor = rbAddTextToTop.Enabled ? SystemColors.WindowText : SystemColors.GrayText;
            cbDisclaimer.TextColor = cbDisclaimer.Enabled ? SystemColors.WindowText : SystemColors.GrayText;

            cbHeader.Invalidate();
            rbWrapMessage.Invalidate();
            rbAddTextToTop.Invalidate();
            cbDisclaimer.Invalidate();

            lblHeaderValue.ForeColor = lblHeaderValue.Enabled ? SystemColors.ControlText : SystemColors.GrayText;
            lblHeaderKey.ForeColor = lblHeaderKey.Enabled ? SystemColors.ControlText : SystemColors.GrayText;
        }

        #region Event Handlers

        private void rbQuarantine_CheckedChanged(object sender, EventArgs e)
        {
            Options.Action = rbQuarantine.Checked ? Action.Quarantine : (rbMonitor.Checked ? Action.Monitor : Action.Nothing);
            CheckEnabling();
        }

        /// <summary>
        /// Action is rebuilt from all three radios, not just this one, so the result is right
        /// whichever handler of the pair fires first. For example, if rbMonitor unchecks while
        /// rbDoNothing is already checked, the result is Nothing.
        /// </summary>
        private void rbMonitor_CheckedChanged(object sender, EventArgs e)
        {
            Options.Action = rbMonitor.Checked ? Action.Monitor : (rbQuarantine.Checked ? Action.Quarantine : Action.Nothing);
            CheckEnabling();
        }

        /// <summary>
        /// If no radio is checked yet, this falls back to Monitor, while the rbMonitor handler
        /// yields Nothing in the same state.
        /// </summary>
        private void rbDoNothing_CheckedChanged(object sender, EventArgs e)
        {
            Options.Action = rbDoNothing.Checked ? Action.Nothing : (rbQuarantine.Checked ? Action.Quarantine : Action.Monitor);
            CheckEnabling();
        }

        private void cbHeader_CheckedChanged(object sender, EventArgs e)
        {
            Options.AddHeader = cbHeader.Checked;
            CheckEnabling();
        }

        /// <summary>
        /// The header key and value are stored on every keystroke. CheckEnabling is not called,
        /// because text never changes what is enabled.
        /// </summary>
        private void txtHeader_TextChanged(object sender, EventArgs e)
        {
            Options.HeaderKey = txtHeader.Text;
        }

        private void txtValue_TextChanged(object sender, EventArgs e)
        {
            Options.HeaderValue = txtValue.Text;
        }

        private void cbDisclaimer_CheckedChanged(object sender, EventArgs e)
        {
            Options.AddDisclaimer = cbDisclaimer.Checked;
            CheckEnabling();
        }

        private void cbWrap_CheckedChanged(object sender, EventArgs e)
        {
            Options.Wrap = rbWrapMessage.Checked;
        }

        private void DisclaimerTemplate_PPEObjectContentChanged(object sender, EventArgs args)
        {
            UpdateDisclaimer();
        }

        /// <summary>
        /// Wired to TextChanged, so UpdateDisclaimer setting the box's text writes that same text
        /// back into Options.DisclaimerText.
        /// </summary>
        private void txtDisclaimer_ContentChange(object sender, EventArgs args)
        {
            Options.DisclaimerText = txtDisclaimer.Text;
        }

        /// <summary>
        /// This handler and the rbWrapMessage one agree. Choosing wrap unchecks this radio, which
        /// stores Wrap = true, and the wrap radio's handler then stores true again; neither needs
        /// CheckEnabling.
        /// </summary>
        private void rbAddTextToTop_CheckedChanged(object sender, EventArgs e)
        {
            Options.Wrap = !rbAddTextToTop.Checked;
        }

        private void rbWrapMessage_CheckedChanged(object sender, EventArgs e)
        {
            Options.Wrap = rbWrapMessage.Checked;
        }
        #endregion Event Handlers
    }
}
