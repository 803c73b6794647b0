/*
 * Base of the IP list entry editors: the expiration choice (never, or on a date) and the comment
 * every kind of entry has. The derived editors add the address boxes above these controls and
 * place them in their designers; this base binds them to the record's ExpirationEnabled,
 * Expiration and Comment.
 */
using System;
using System.Windows.Forms;
using Melmeto.Common.UI;
using Melmeto.Common.UI.DotNetBar.Controls;
using Melmeto.Console;
using Melmeto.Console.Elements;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPLists.UI
{
    /// <summary>
    /// Builds the expiration radio pair, the date input and the comment box, and keeps them in step
    /// with the Owner record in both directions. UIFromConfiguration copies the record into the
    /// controls with loading set, so the change events it triggers do not write back. After that,
    /// each change handler writes straight into Owner, and ConfigurationFromUI copies all the
    /// values again. Expiration is written only while "Expires on:" is checked, so turning
    /// expiration off leaves the record's earlier date in place.
    /// </summary>
    public class IPRecordEditorControl : PagePanel<IPRecord>
    {
        protected IconLabel expirationLabel;
        protected IconLabel commentLabel;
        protected CheckBoxX cbExpirationDisabled;
        protected CheckBoxX cbExpirationEnabled;
        protected Melmeto.Common.UI.DotNetBar.Editors.DateTimeAdv.DateTimeInput dtiExpirationDate;
        protected TextBoxX commentEditor;
        /// <summary>
        /// True only inside UIFromConfiguration; the handlers check it so that values assigned
        /// while loading are not written back to Owner.
        /// </summary>
        private bool loading;

        public IPRecordEditorControl()
        {
            expirationLabel = new IconLabel { Text = "Expiration:", AutoSize = false };
            commentLabel = new IconLabel { Text = "Comment:", AutoSize = false };
            cbExpirationDisabled = new CheckBoxX { Text = "Never expires", CheckBoxStyle = Melmeto.Common.UI.DotNetBar.eCheckBoxStyle.RadioButton, AutoSize = true };
            cbExpirationEnabled = new CheckBoxX { Text = "Expires on:", CheckBoxStyle = Melmeto.Common.UI.DotNetBar.eCheckBoxStyle.RadioButton, AutoSize = true };
            dtiExpirationDate = new Melmeto.Common.UI.DotNetBar.Editors.DateTimeAdv.DateTimeInput();
            commentEditor = new TextBoxX { Multiline = true };

            Controls.Add(expirationLabel);
            Controls.Add(cbExpirationDisabled);
            Controls.Add(cbExpirationEnabled);
            Controls.Add(dtiExpirationDate);
            Controls.Add(commentLabel);
            Controls.Add(commentEditor);

            // Clicking either box checks it and clears the other, so the two boxes act as an
            // exclusive pair even when the clicked one was already checked.
            cbExpirationDisabled.Click += delegate { cbExpirationDisabled.Checked = true; cbExpirationEnabled.Checked = false; };
            cbExpirationEnabled.Click += delegate { cbExpirationEnabled.Checked = true; cbExpirationDisabled.Checked = false; };
            // One click raises Expiration_Changed twice, once per box, and the first call sees a
            // mixed state. For example, clicking "Never expires" while the date is on first writes
            // ExpirationEnabled true, then false; the last write wins.
            cbExpirationDisabled.CheckedChanged += new EventHandler(Expiration_Changed);
            cbExpirationEnabled.CheckedChanged += new EventHandler(Expiration_Changed);
            dtiExpirationDate.ValueChanged += new EventHandler(Expiration_Changed);
            commentEditor.TextChanged += new EventHandler(commentEditor_TextChanged);
        }

        public override PPEObject PanelOwner
        {
            get { return Owner; }
        }

        public override void Initialize()
        {
            // Only the date and the comment are mapped; the two check boxes have no entry.
            PropertyControlMap.Add(IPRecord.PropertyNames.Expiration, dtiExpirationDate);
            PropertyControlMap.Add(IPRecord.PropertyNames.Comment, commentEditor);
        }

        public override void UIFromConfiguration(UpdateHint hint)
        {
            // With no Owner the controls keep whatever they last showed.
            if (Owner == null)
                return;

            loading = true;
            cbExpirationEnabled.Checked = Owner.ExpirationEnabled;
            cbExpirationDisabled.Checked = !Owner.ExpirationEnabled;
            dtiExpirationDate.Enabled = Owner.ExpirationEnabled;
            // While expiration is off, the date input keeps its previous value instead of
            // Owner.Expiration.
            if (Owner.ExpirationEnabled)
                dtiExpirationDate.Value = Owner.Expiration;
            commentEditor.Text = Owner.Comment;
            loading = false;
        }

        public override void ConfigurationFromUI()
        {
            if (Owner == null)
                return;

            Owner.ExpirationEnabled = cbExpirationEnabled.Checked;
            if (cbExpirationEnabled.Checked)
                Owner.Expiration = dtiExpirationDate.Value;
            Owner.Comment = commentEditor.Text;
        }

        private void Expiration_Changed(object sender, EventArgs e)
        {
            // This runs before the loading check, so the date input is enabled or disabled even
            // while loading.
            dtiExpirationDate.Enabled = cbExpirationEnabled.Checked;
            if (loading || Owner == null)
                return;

            Owner.ExpirationEnabled = cbExpirationEnabled.Checked;
            if (cbExpirationEnabled.Checked)
                Owner.Expiration = dtiExpirationDate.Value;
        }

        private void commentEditor_TextChanged(object sender, EventArgs e)
        {
            if (loading || Owner == null)
                return;

            Owner.Comment = commentEditor.Text;
        }
    }
}
