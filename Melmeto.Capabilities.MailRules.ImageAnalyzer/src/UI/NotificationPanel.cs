/*
 * Binds a policy's notification settings to a page of editors, one section for mail to the sender
 * and one for mail to the recipients. Data moves both ways: UIFromConfiguration copies each stored
 * value into its control, and each control's change handler writes its value straight back.
 * CheckEnabling runs after loading and after either send checkbox changes. It creates the template
 * for a ticked option if needed, reloads that body, then enables or greys each section from the
 * stored flags. Initialize must run before anything else, since it builds the controls the other
 * members use.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Melmeto.Capabilities.MailRules.ImageAnalyzer.Resources;
using Melmeto.Capabilities.MailRules.ImageAnalyzer.Templates;
using Melmeto.Common.UI;
using Melmeto.Console;
using Melmeto.Console.Elements;
using Melmeto.DirectoryServices;
using Melmeto.DirectoryServices.UI;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.Pipeline;
using Melmeto.Data.Templates;

namespace Melmeto.Capabilities.MailRules.ImageAnalyzer.UI
{
    public partial class NotificationPanel : PagePanel<Policy>
    {
        public NotificationPanel()
        {

        }

        /// <summary>
        /// Read from the owner's configuration on every access rather than cached, so the page
        /// always edits the object the configuration holds now. The 'as' cast gives null when the
        /// configuration is another type, and the member access then throws.
        /// </summary>
        private Notifications Notifications
        {
            get { return (Owner.Configuration as Configuration).Notifications; }
        }

        public override string TabCaption
        {
            get { return "Notifications"; }
        }

        public override Icon Icon
        {
            get { return Icons.Notification; }
        }

        /// <summary>
        /// The Notifications object is the PPEObject this page edits.
        /// </summary>
        public override PPEObject PanelOwner
        {
            get { return Notifications; }
        }

        public override void Initialize()
        {
            // Creates every control, so it must come before the setup lines below.
            InitializeComponent();

            // Each of the four From and Cc editors resolves only the entries matched by
            // StandardQueries.MailEnabled.
            drRecipientFrom.DirectoryEntryResolution.Filter =
                StandardQueries.MailEnabled;

            drRecipientCc.DirectoryEntryResolution.Filter =
                StandardQueries.MailEnabled;

            drSenderFrom.DirectoryEntryResolution.Filter =
                StandardQueries.MailEnabled;

            drSenderCc.DirectoryEntryResolution.Filter =
                StandardQueries.MailEnabled;

            // Links the MailSender and MailRecipient property names to their checkboxes in the
            // inherited map.
            InitializePropertyControlMap();

            headerNotification.Image = IconLibrary.ToSmallBitmap(Icons.Notification);
        }

        /// <summary>
        /// Loads the sender fields and then the recipient fields. The body text goes through the
        /// same helpers the template-change handlers use.
        /// </summary>
        public override void UIFromConfiguration(UpdateHint hint)
        {
            cbSendSender.Checked = Notifications.MailSender;
            drSenderFrom.Text = Notifications.MailSenderFrom;
            drSenderCc.Text = Notifications.MailSenderCc;
            txtSubjectFrom.Text = Notifications.MailSenderSubject;
            UpdateSenderNotificationBody();
            
            cbAttachOriginal.Checked = Notifications.MailSenderAttach;

            cbSendRecipient.Checked = Notifications.MailRecipient;
            drRecipientCc.Text = Notifications.MailRecipientCc;
            drRecipientFrom.Text = Notifications.MailRecipientFrom;
            txtRecipientSubject.Text = Notifications.MailRecipientSubject;
            UpdateRecipientNotificationBody();

            // Runs last so the enabled state matches the flags after every control has been
            // filled.
            CheckEnabling();
        }

        private void InitializePropertyControlMap()
        {
            this.PropertyControlMap[Notifications.PropertyNames.MailSender] = cbSendSender;
            this.PropertyControlMap[Notifications.PropertyNames.MailRecipient] = cbSendRecipient;
        }

        /// <summary>
        /// Shows a wait cursor while it works, because creating a template can take time.
        /// </summary>
        private void CheckEnabling()
        {
            using (new WaitCursor())
            {

                // The template is ensured before the body is read again, so the editor shows the
                // text of a template that now exists.
                if (cbSendRecipient.Checked)
                {
                    Notifications.EnsureRecipientTemplateExists();
                    UpdateRecipientNotificationBody();
                }

                if (cbSendSender.Checked)
                {
                    Notifications.EnsureSenderTemplateExists();
                    UpdateSenderNotificationBody();
                }
                // sender
                lblSenderSubject.Enabled = Notifications.MailSender;
                lblSenderCc.Enabled = Notifications.MailSender;
                lblSenderFrom.Enabled = Notifications.MailSender;
                lblSenderBody.Enabled = Notifications.MailSender;

                // The text colour is set next to Enabled: MailSender false gives GrayText and a
                // disabled box, true gives WindowText.
                cbAttachOriginal.TextColor = Notifications.MailSender ? SystemColors.WindowText : SystemColors.GrayText;
                cbAttachOriginal.Enabled = Notifications.MailSender;

                txtBodyFrom.Enabled = Notifications.MailSender;
                txtSubjectFrom.Enabled = Notifications.MailSender;
                drSenderCc.Enabled = Notifications.MailSender;
                drSenderFrom.Enabled = Notifications.MailSender; 

                //recipient
                lblRecipientSubject.Enabled = Notifications.MailRecipient;
                lblRecipientCc.Enabled = Notifications.MailRecipient;
                lblRecipientFrom.Enabled = Notifications.MailRecipient;
                lblRecipientBody.Enabled = Notifications.MailRecipient;

                txtRecipientBody.Enabled = Notifications.MailRecipient;
                txtRecipientSubject.Enabled = Notifications.MailRecipient;
                drRecipientCc.Enabled = Notifications.MailRecipient;
                drRecipientFrom.Enabled = Notifications.MailRecipient; 
            }
        }

        #region Helper methods

        private void UpdateSenderNotificationBody()
        {
            txtBodyFrom.Text = Notifications.MailSenderText;
        }

        private void UpdateRecipientNotificationBody()
        {
            txtRecipientBody.Text = Notifications.MailRecipientText;
        }
        #endregion

        #region Event handlers

        /// <summary>
        /// Reloads the sender body editor from the stored text whenever the sender template's
        /// content changes.
        /// </summary>
        private void MailSenderTemplate_PPEObjectContentChanged(object sender, EventArgs args)
        {
            UpdateSenderNotificationBody();
        }

        private void MailRecipientTemplate_PPEObjectContentChanged(
            object recipient, EventArgs args)
        {
            UpdateRecipientNotificationBody();
        }


        /// <summary>
        /// Stores the flag first, because CheckEnabling reads the flag and not the checkbox.
        /// </summary>
        private void cbSendSender_CheckedChanged(object sender, EventArgs e)
        {
            Notifications.MailSender = cbSendSender.Checked;
            CheckEnabling();
        }

        /// <summary>
        /// The attach option only stores its value. No other control depends on it, so
        /// CheckEnabling is not called.
        /// </summary>
        private void cbAttachOriginal_CheckedChanged(object sender, EventArgs e)
        {
            Notifications.MailSenderAttach = cbAttachOriginal.Checked;
        }

        private void txtSubjectFrom_TextChanged(object sender, EventArgs e)
        {
            Notifications.MailSenderSubject = txtSubjectFrom.Text;
        }

        private void cbSendRecipient_CheckedChanged(object sender, EventArgs e)
        {
            Notifications.MailRecipient = cbSendRecipient.Checked;
            CheckEnabling();
        }

        private void txtRecipientSubject_TextChanged(object sender, EventArgs e)
        {
            Notifications.MailRecipientSubject = txtRecipientSubject.Text;
        }

        /// <summary>
        /// Each body editor writes its full text back on every content change, so the stored text
        /// never lags behind the editor.
        /// </summary>
        private void txtBodyFrom_ContentChange(object sender, EventArgs args)
        {
            Notifications.MailSenderText = txtBodyFrom.Text;
        }

        private void txtRecipientBody_ContentChange(object sender, EventArgs args)
        {
            Notifications.MailRecipientText = txtRecipientBody.Text;
        }

        /// <summary>
        /// From and Cc values are stored as the editor's text, with no further checking here.
        /// </summary>
        private void drSenderFrom_ContentChange(object sender, EventArgs args)
        {
            Notifications.MailSenderFrom = drSenderFrom.Text;
        }

        private void drSenderCc_ContentChange(object sender, EventArgs args)
        {
            Notifications.MailSenderCc = drSenderCc.Text;
        }

        private void drRecipientFrom_ContentChange(object sender, EventArgs args)
        {
            Notifications.MailRecipientFrom = drRecipientFrom.Text;
        }

        private void drRecipientCc_ContentChange(object sender, EventArgs args)
        {
            Notifications.MailRecipientCc = drRecipientCc.Text;
        }

        #endregion
    }
}
