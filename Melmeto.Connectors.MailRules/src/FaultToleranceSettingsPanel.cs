/*
 * Binds a fault-tolerance options object to a Windows Forms settings page for a mail-rules
 * connector. UIFromConfiguration copies option values into the controls under the m_UpdatingUI
 * guard, and the control event handlers write each edit back through TypedPanelOwner, which
 * resolves PanelOwner. PanelOwner is either the live FaultTolerance object in Owner.Settings or,
 * when ClonePanelOwner is set, a lazily made copy that ConfigurationFromUI copies back and then
 * discards. UpdateUI runs after loads and option changes to enable the quarantine and stop-service
 * panels and to rebuild the admin caption. Initialize must run first, because it builds the
 * controls and wires the directory lookup.
 */
using System;
using System.Windows.Forms;

using System.DirectoryServices;

using Melmeto.Common;

using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.ConfigurationClient;

using Melmeto.Console;

using Melmeto.Common.UI;
using Melmeto.Common.UI.DotNetBar;
using Melmeto.Common.UI.DotNetBar.Controls;

using Melmeto.DirectoryServices;
using Melmeto.DirectoryServices.UI;

namespace Melmeto.Connectors.MailRules
{
    /// <summary>
    /// Settings page for fault tolerance. Control handlers write straight into the
    /// FaultToleranceOptions returned by PanelOwner, so the controls and that object are kept in
    /// step as the user edits.
    /// </summary>
    public class FaultToleranceSettingsPanel : Melmeto.Console.Elements.PagePanel<Melmeto.PolicyProcessingEngine.Connector>
    {

        public override System.String TabCaption
        { get { return Resources.Strings.captionFaultTolerance; } }

        public override System.Drawing.Icon Icon
        { get { return Resources.Icons.ConfigurationSettings; } }

        #region PanelOwner
        /// <summary>
        /// Created on first access in clone mode. It is cleared by ConfigurationFromUI, so the next
        /// access clones the current settings again.
        /// </summary>
        private PPEObject m_PanelOwnerClone;

        /// <summary>
        /// Returns null whenever Owner is null, in either mode, so TypedPanelOwner is null too
        /// until an owner is attached.
        /// </summary>
        public override PPEObject PanelOwner
        {
            get
            {
                PPEObject result = null;

                if (Owner != null)
                {
                    // In clone mode, edits go to a copy and reach the settings only through
                    // ConfigurationFromUI. Otherwise they change the settings object directly.
                    if (ClonePanelOwner)
                    {
                        // The ?? keeps one copy for the whole editing session: the first read
                        // clones, and later reads return that same object until
                        // ConfigurationFromUI clears the field.
                        result = m_PanelOwnerClone = m_PanelOwnerClone ?? InternalClonePanelOwner();
                    }
                    else
                    {
                        result = ((Settings)Owner.Settings).FaultTolerance;
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// ConfigurationFromUI tests the clone field, not this flag, so a copy made while the flag
        /// was set is still applied even if the flag is cleared afterwards.
        /// </summary>
        public bool ClonePanelOwner { get; set; }
        #endregion


        public override void Initialize()
        {
            InitializeComponent();

            lblFaultToleranceDescription.Image = Melmeto.Common.UI.IconLibrary.ToSmallBitmap(Resources.Icons.ErrorCorrection);
            // Pairs each option property name with a control in the base class's
            // PropertyControlMap; MaxQuarantine is paired with the label after the count box, not
            // with the masked box itself.
            PropertyControlMap.Add(FaultToleranceOptions.PropertyNames.MaxQuarantine, lblMaximumQuarantineMessages2);
            PropertyControlMap.Add(FaultToleranceOptions.PropertyNames.QuarantineFolder, txtQuarantineFolder);
            PropertyControlMap.Add(FaultToleranceOptions.PropertyNames.StopServiceAccount, drStopServiceAccount);
            PropertyControlMap.Add(FaultToleranceOptions.PropertyNames.StopServiceAccountPassword, txtStopServiceAccountPassword);

            // Only directory users matching both queries can be chosen as the stop-service
            // account. Both name attributes are requested with each resolved entry.
            this.drStopServiceAccount.DirectoryEntryResolution.Filter = StandardQueries.AND(StandardQueries.ExchangeUser, StandardQueries.HasLogon);
            this.drStopServiceAccount.DirectoryEntryResolution.RequiredProperties.Add(DirectoryAttributes.UserPrincipalName);
            this.drStopServiceAccount.DirectoryEntryResolution.RequiredProperties.Add(DirectoryAttributes.samAccountName);
            // Owner.Settings must hold a FaultToleranceOptions object, or the TypedPanelOwner
            // writes in the handlers have nothing to write to.
            this.drStopServiceAccount.DirectoryEntryResolution.ResolutionStatusChange += new DirectoryEntryResolution.ResolutionStatusChangeHandler(drStopServiceAccount_ResolutionStatusChange);

            // Fills the {0} in the designer caption with the admin mailbox's Mail value, or with
            // nothing when GetName gets a null mailbox; UpdateUI later overwrites this text with
            // its own caption.
            this.cbNotifyAdmin.Text = string.Format(this.cbNotifyAdmin.Text, GetName(this.Owner.MelmetoConfiguration.ConfigurationSettings.AdminContact.Mailbox));
        }

        /// <summary>
        /// True only while UIFromConfiguration is pushing option values into the controls; the
        /// guarded handlers check it so that loading is not treated as user edits.
        /// </summary>
        private bool m_UpdatingUI;

        public override void UIFromConfiguration(UpdateHint hint)
        {
            // Setting Checked and Text below raises the CheckedChanged and TextChanged handlers.
            // The guarded handlers return at once, so loading values is not written back as edits.
            m_UpdatingUI = true;
            try
            {
                // Null when there is no Owner or when PanelOwner is not a FaultToleranceOptions;
                // in that case no control is touched and only UpdateUI runs in the finally block.
                var fto = TypedPanelOwner;
                if (fto != null)
                {

                    // A value matching no case leaves the radio buttons as they were, which may be
                    // the designer default.
                    switch (fto.DeliveryOption)
                    {
                        case FaultToleranceDeliveryOption.Deliver:
                            this.cbDeliverMessage.Checked = true;
                            break;
                        case FaultToleranceDeliveryOption.Quarantine:
                            this.cbQuarantineMessage.Checked = true;
                            break;
                        case FaultToleranceDeliveryOption.QuarantineDeliver:
                            this.cbQuarantineMessageDeliver.Checked = true;
                            break;
                    }

                    switch (fto.QuarantineFailureOption)
                    {
                        case FaultToleranceQuarantineFailureOption.Deliver:
                            this.cbQuarantineFailureDeliverMessage.Checked = true;
                            break;
                        case FaultToleranceQuarantineFailureOption.ShutdownTransportService:
                            this.cbQuarantineFailureStopService.Checked = true;
                            break;
                    }

                    // For example, a MaxQuarantine of 250 is shown as "250"; the count is read
                    // back only when the box raises Validated.
                    this.mtxtMaximumQuarantineMessages.Text = fto.MaxQuarantine.ToString();
                    this.txtQuarantineFolder.Text = fto.QuarantineFolder;
                    this.cbNotifyAdmin.Checked = fto.NotifyAdministrator;
                    this.cbNotifySender.Checked = fto.NotifyOriginator;

                    // Setting SelectedItem may raise ResolutionStatusChange, and that handler has
                    // no m_UpdatingUI check, so it can store the item straight back into the
                    // options.
                    this.drStopServiceAccount.DirectoryEntryResolution.SelectedItem = TypedPanelOwner.StopServiceAccount;
                    this.txtStopServiceAccountPassword.Text = TypedPanelOwner.StopServiceAccountPassword;
                }
            }
            finally
            {
                // Reset in finally, so an exception while loading cannot leave the guarded
                // handlers switched off.
                m_UpdatingUI = false;

                UpdateUI();
            }
        }

        /// <summary>
        /// Loads no option values; it only refreshes the panel enabled states and the admin caption
        /// from what the controls already show.
        /// </summary>
        public override void LoadUI()
        {
            UpdateUI();
        }

        public override void ConfigurationFromUI()
        {
            // Does nothing in direct mode, because edits have already been applied.
            if (m_PanelOwnerClone != null)
            {
                // Copies the clone's properties onto the live FaultTolerance object; clearing the
                // field afterwards makes the next PanelOwner read clone the freshly saved
                // settings.
                m_PanelOwnerClone.CopyPropsTo(((Settings)Owner.Settings).FaultTolerance);
                m_PanelOwnerClone = null;
            }
        }

        private void FaultOption_CheckedChanged(object sender, EventArgs e)
        {
            if (m_UpdatingUI) { return; }

            // The button's Tag string is parsed as the enum member name.
            if (((MelmetoCheckBoxX)sender).Checked)
            {
                // For example, checking cbQuarantineMessageDeliver, whose Tag is
                // "QuarantineDeliver", sets DeliveryOption to
                // FaultToleranceDeliveryOption.QuarantineDeliver. A button being unchecked writes
                // nothing, but UpdateUI still runs so the panel states follow the buttons.
                TypedPanelOwner.DeliveryOption = GetControlEnumTag<FaultToleranceDeliveryOption>((Control)sender);
            }


            UpdateUI();
        }

        private void QuarantineFailure_CheckedChanged(object sender, EventArgs e)
        {
            if (m_UpdatingUI) { return; }

            if (((MelmetoCheckBoxX)sender).Checked)
            {
                // Tag "ShutdownTransportService" selects ShutdownTransportService and Tag
                // "Deliver" selects Deliver; turning on stop-service also enables the credentials
                // panel through UpdateUI.
                TypedPanelOwner.QuarantineFailureOption = GetControlEnumTag<FaultToleranceQuarantineFailureOption>((Control)sender);
            }

            UpdateUI();
        }

        private void txtQuarantineFolder_TextChanged(object sender, EventArgs e)
        {
            if (m_UpdatingUI) { return; }

            // Runs on every keystroke, so the options hold each partial path as it is typed.
            TypedPanelOwner.QuarantineFolder = ((TextBox)sender).Text;
        }

        private void txtQuarantineFolder_ButtonCustomClick(object sender, EventArgs e)
        {
            TextBox t = (TextBox)sender;

            // Assigning Text raises TextChanged, which stores the chosen folder in the options.
            t.Text = GetQuarantineFolder(t.Text);
        }

        private FaultToleranceOptions TypedPanelOwner
        {
            // The as cast gives null rather than throwing when PanelOwner is null or of another
            // type; the handlers dereference it without a check.
            get { return PanelOwner as FaultToleranceOptions; }
        }

        private void UpdateUI()
        {
            string lAdminMailAddress = string.Empty;

            if (Owner != null)
            {
                AdminContact lAdminContact = Owner.MelmetoConfiguration.ConfigurationSettings.AdminContact;
                LocalDirectoryEntry lMailbox = lAdminContact.Mailbox;

                // Both notification boxes are disabled when no admin mailbox is set, even the
                // sender one; their Checked values are left as they are.
                this.cbNotifyAdmin.Enabled = lMailbox != null;
                this.cbNotifySender.Enabled = lMailbox != null;

                if (lMailbox != null)
                {
                    // A Mail value m gives the text "(m)"; with no Owner or no mailbox the text
                    // stays empty.
                    lAdminMailAddress = "(" + lMailbox.Mail + ")";
                }
            }

            // Rebuilt from the resource string each time, because Initialize already replaced the
            // {0} placeholder in the control's Text. The placeholder becomes the mailbox's Mail
            // value in parentheses, or nothing when there is no admin mailbox.
            this.cbNotifyAdmin.Text = string.Format(Melmeto.Connectors.MailRules.Resources.Strings.captionAdvancedSettingsNotifyAdmin, lAdminMailAddress);
            // Quarantine settings only matter when a message is quarantined, so the panel is
            // enabled only for Quarantine or QuarantineDeliver.
            this.pnlQuarantineOptions.Enabled = this.cbQuarantineMessage.Checked || this.cbQuarantineMessageDeliver.Checked;
            // This panel sits inside pnlQuarantineOptions, so it is effectively usable only when a
            // quarantine option is chosen and stop-service is checked.
            this.pnlStopExchangeServiceCredentials.Enabled = this.cbQuarantineFailureStopService.Checked;
        }

        /// <summary>
        /// Tag must be a string equal to a member name of T. Otherwise Enum.Parse throws. Both
        /// Deliver buttons use the Tag "Deliver", which is parsed against different enum types.
        /// </summary>
        private static T GetControlEnumTag<T>(Control cb)
            where T : struct
        {
            // A Tag that is not a string throws InvalidCastException here; a null Tag reaches
            // Enum.Parse, which throws ArgumentNullException.
            string tagName = (string)cb.Tag;

            return (T)Enum.Parse(typeof(T), tagName);
        }

        private PPEObject InternalClonePanelOwner()
        {
            // Owner and its Settings must be set, and Clone must return a PPEObject, or this cast
            // and dereference throw.
            PPEObject result = (PPEObject)((Settings)Owner.Settings).FaultTolerance.Clone();
            // The copy starts unmodified, so only edits made in this panel mark it as modified.
            result.Modified = false;
            return result;
        }

        private string GetName(LocalDirectoryEntry lde)
        {
            // Returns an empty string for a missing mailbox, so the caption's {0} is replaced by
            // nothing.
            if (lde == null) { return string.Empty; }

            return lde.Mail;
        }

        #region Form controls etc.
        /// <summary>
        /// Opens the dialog at the current folder. Cancelling returns the initial text unchanged.
        /// </summary>
        private string GetQuarantineFolder(string initialFolder)
        {
            // SelectedPath is primed with the current text so the dialog opens there; an empty
            // text lets the dialog choose its own start folder.
            string result = initialFolder;
            this.fbdQuarantineFolder.SelectedPath = result;
            if (this.fbdQuarantineFolder.ShowDialog(this) == DialogResult.OK)
            {
                result = this.fbdQuarantineFolder.SelectedPath;
            }
            return result;
        }

        private void drStopServiceAccount_ResolutionStatusChange(object sender, EventArgs e)
        {
            // The sender is the resolution object itself, not the resolver control, so the cast is
            // to DirectoryEntryResolution.
            DirectoryEntryResolution der = (DirectoryEntryResolution)sender;

            // Resolving means the lookup is still running. The account is stored only once
            // resolution has finished.
            if (der.ResolutionStatus != ResolutionStatus.Resolving)
            {
                // Stores whatever SelectedItem holds once lookup ends, which may be null when the
                // name did not resolve.
                TypedPanelOwner.StopServiceAccount = der.SelectedItem;
            }
        }

        private void mtxtMaximumQuarantineMessages_Validated(object sender, EventArgs e)
        {
            if (m_UpdatingUI) { return; }

            int count;
            // The mask "00000" allows at most five digits, so the value falls in 0–99999. For
            // example, "250" gives 250. Empty text fails TryParse and keeps the previous maximum.
            // The value is stored only when focus leaves the box.
            if (int.TryParse(((MaskedTextBoxAdv)sender).Text, out count))
            {
                TypedPanelOwner.MaxQuarantine = count;
            }
        }

        private void cbNotifySender_CheckedChanged(object sender, EventArgs e)
        {
            if (m_UpdatingUI) { return; }

            // Stores the new state right away, even while the box is disabled by UpdateUI.
            TypedPanelOwner.NotifyOriginator = (((MelmetoCheckBoxX)sender).Checked);
        }

        private void cbNotifyAdmin_CheckedChanged(object sender, EventArgs e)
        {
            if (m_UpdatingUI) { return; }

            TypedPanelOwner.NotifyAdministrator = (((MelmetoCheckBoxX)sender).Checked);
        }

        private void txtStopServiceAccountPassword_TextChanged(object sender, EventArgs e)
        {
            // This handler has no m_UpdatingUI check, so loading a password in UIFromConfiguration
            // also writes the same text back to the options.
            TypedPanelOwner.StopServiceAccountPassword = ((TextBox)sender).Text;
        }
        #endregion

        #region Component Designer generated code
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Releases the designer component container only when disposing explicitly, then lets the
        /// base class dispose the controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and lays out the controls. cbDeliverMessage and cbQuarantineFailureDeliverMessage
        /// start checked, so these are the choices shown when a loaded option matches no switch
        /// case. The count box uses the mask "00000" with a space prompt and returns its text
        /// without prompts or literals, which keeps TryParse from seeing padding.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlFaultTolerance = new System.Windows.Forms.Panel();
            this.cbQuarantineMessageDeliver = new Melmeto.Common.UI.MelmetoCheckBoxX();
            this.cbNotifyAdmin = new Melmeto.Common.UI.MelmetoCheckBoxX();
            this.pnlQuarantineOptions = new System.Windows.Forms.Panel();
            this.pnlStopExchangeServiceCredentials = new System.Windows.Forms.Panel();
            this.lblStopTransportServiceInfo = new Melmeto.Common.UI.DotNetBar.LabelX();
            this.txtStopServiceAccountPassword = new Melmeto.Common.UI.DotNetBar.Controls.TextBoxX();
            this.lblStopServiceAccountPassword = new System.Windows.Forms.Label();
            this.drStopServiceAccount = new Melmeto.DirectoryServices.UI.DirectoryEntryResolver();
            this.lblStopServiceAccount = new System.Windows.Forms.Label();
            this.mtxtMaximumQuarantineMessages = new Melmeto.Common.UI.DotNetBar.Controls.MaskedTextBoxAdv();
            this.cbQuarantineFailureStopService = new Melmeto.Common.UI.MelmetoCheckBoxX();
            this.cbQuarantineFailureDeliverMessage = new Melmeto.Common.UI.MelmetoCheckBoxX();
            this.lblQuarantineFailure = new Melmeto.Common.UI.DotNetBar.LabelX();
            this.lblMaximumQuarantineMessages1 = new Melmeto.Common.UI.DotNetBar.LabelX();
            this.lblMaximumQuarantineMessages2 = new Melmeto.Common.UI.DotNetBar.LabelX();
            this.txtQuarantineFolder = new Melmeto.Common.UI.DotNetBar.Controls.TextBoxX();
            this.lblQuarantineFolder = new Melmeto.Common.UI.DotNetBar.LabelX();
            this.cbNotifySender = new Melmeto.Common.UI.MelmetoCheckBoxX();
            this.cbQuarantineMessage = new Melmeto.Common.UI.MelmetoCheckBoxX();
            this.cbDeliverMessage = new Melmeto.Common.UI.MelmetoCheckBoxX();
            this.lblFaultToleranceDescription = new Melmeto.Common.UI.DotNetBar.LabelX();
            this.fbdQuarantineFolder = new System.Windows.Forms.FolderBrowserDialog();
            this.ilblFaultTolerance = new Melmeto.Common.UI.IconLabel();
            this.pnlFaultTolerance.SuspendLayout();
            this.pnlQuarantineOptions.SuspendLayout();
            this.pnlStopExchangeServiceCredentials.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlFaultTolerance
            // 
            this.pnlFaultTolerance.Controls.Add(this.cbQuarantineMessageDeliver);
            this.pnlFaultTolerance.Controls.Add(this.cbNotifyAdmin);
            this.pnlFaultTolerance.Controls.Add(this.pnlQuarantineOptions);
            this.pnlFaultTolerance.Controls.Add(this.cbNotifySender);
            this.pnlFaultTolerance.Controls.Add(this.cbQuarantineMessage);
            this.pnlFaultTolerance.Controls.Add(this.cbDeliverMessage);
            this.pnlFaultTolerance.Controls.Add(this.lblFaultToleranceDescription);
            this.pnlFaultTolerance.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlFaultTolerance.Location = new System.Drawing.Point(0, 0);
            this.pnlFaultTolerance.Name = "pnlFaultTolerance";
            this.pnlFaultTolerance.Size = new System.Drawing.Size(626, 361);
            this.pnlFaultTolerance.TabIndex = 0;
            // 
            // cbQuarantineMessageDeliver
            // 
            this.cbQuarantineMessageDeliver.AutoSize = true;
            this.cbQuarantineMessageDeliver.CheckBoxStyle = Melmeto.Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
            this.cbQuarantineMessageDeliver.Location = new System.Drawing.Point(38, 69);
            this.cbQuarantineMessageDeliver.Name = "cbQuarantineMessageDeliver";
            this.cbQuarantineMessageDeliver.RadioGroup = null;
            this.cbQuarantineMessageDeliver.Size = new System.Drawing.Size(304, 15);
            this.cbQuarantineMessageDeliver.TabIndex = 3;
            this.cbQuarantineMessageDeliver.TabStop = false;
            this.cbQuarantineMessageDeliver.Tag = "QuarantineDeliver";
            this.cbQuarantineMessageDeliver.Text = "Quarantine a copy of the message and deliver the original";
            this.cbQuarantineMessageDeliver.TextColor = System.Drawing.SystemColors.WindowText;
            this.cbQuarantineMessageDeliver.CheckedChanged += new System.EventHandler(this.FaultOption_CheckedChanged);
            // 
            // cbNotifyAdmin
            // 
            this.cbNotifyAdmin.AutoSize = true;
            this.cbNotifyAdmin.Location = new System.Drawing.Point(38, 336);
            this.cbNotifyAdmin.Name = "cbNotifyAdmin";
            this.cbNotifyAdmin.RadioGroup = null;
            this.cbNotifyAdmin.Size = new System.Drawing.Size(185, 15);
            this.cbNotifyAdmin.TabIndex = 6;
            this.cbNotifyAdmin.Text = "Notify Melmeto administrator {0}";
            this.cbNotifyAdmin.TextColor = System.Drawing.SystemColors.WindowText;
            this.cbNotifyAdmin.CheckedChanged += new System.EventHandler(this.cbNotifyAdmin_CheckedChanged);
            // 
            // pnlQuarantineOptions
            // 
            this.pnlQuarantineOptions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlQuarantineOptions.Controls.Add(this.pnlStopExchangeServiceCredentials);
            this.pnlQuarantineOptions.Controls.Add(this.mtxtMaximumQuarantineMessages);
            this.pnlQuarantineOptions.Controls.Add(this.cbQuarantineFailureStopService);
            this.pnlQuarantineOptions.Controls.Add(this.cbQuarantineFailureDeliverMessage);
            this.pnlQuarantineOptions.Controls.Add(this.lblQuarantineFailure);
            this.pnlQuarantineOptions.Controls.Add(this.lblMaximumQuarantineMessages1);
            this.pnlQuarantineOptions.Controls.Add(this.lblMaximumQuarantineMessages2);
            this.pnlQuarantineOptions.Controls.Add(this.txtQuarantineFolder);
            this.pnlQuarantineOptions.Controls.Add(this.lblQuarantineFolder);
            this.pnlQuarantineOptions.Location = new System.Drawing.Point(38, 90);
            this.pnlQuarantineOptions.Name = "pnlQuarantineOptions";
            this.pnlQuarantineOptions.Size = new System.Drawing.Size(567, 221);
            this.pnlQuarantineOptions.TabIndex = 4;
            // 
            // pnlStopExchangeServiceCredentials
            // 
            this.pnlStopExchangeServiceCredentials.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlStopExchangeServiceCredentials.Controls.Add(this.lblStopTransportServiceInfo);
            this.pnlStopExchangeServiceCredentials.Controls.Add(this.txtStopServiceAccountPassword);
            this.pnlStopExchangeServiceCredentials.Controls.Add(this.lblStopServiceAccountPassword);
            this.pnlStopExchangeServiceCredentials.Controls.Add(this.drStopServiceAccount);
            this.pnlStopExchangeServiceCredentials.Controls.Add(this.lblStopServiceAccount);
            this.pnlStopExchangeServiceCredentials.Location = new System.Drawing.Point(47, 67);
            this.pnlStopExchangeServiceCredentials.Name = "pnlStopExchangeServiceCredentials";
            this.pnlStopExchangeServiceCredentials.Size = new System.Drawing.Size(517, 76);
            this.pnlStopExchangeServiceCredentials.TabIndex = 3;
            // 
            // lblStopTransportServiceInfo
            // 
            this.lblStopTransportServiceInfo.AutoSize = true;
            this.lblStopTransportServiceInfo.Location = new System.Drawing.Point(0, 3);
            this.lblStopTransportServiceInfo.Name = "lblStopTransportServiceInfo";
            this.lblStopTransportServiceInfo.Size = new System.Drawing.Size(369, 15);
            this.lblStopTransportServiceInfo.TabIndex = 0;
            this.lblStopTransportServiceInfo.Text = "Enter the credentials of an account that has the authority to stop the service";
            this.lblStopTransportServiceInfo.WordWrap = true;
            // 
            // txtStopServiceAccountPassword
            // 
            this.txtStopServiceAccountPassword.Border.Class = "TextBoxBorder";
            this.txtStopServiceAccountPassword.Location = new System.Drawing.Point(56, 47);
            this.txtStopServiceAccountPassword.Name = "txtStopServiceAccountPassword";
            this.txtStopServiceAccountPassword.Size = new System.Drawing.Size(218, 20);
            this.txtStopServiceAccountPassword.TabIndex = 4;
            this.txtStopServiceAccountPassword.UseSystemPasswordChar = true;
            this.txtStopServiceAccountPassword.WordWrap = false;
            this.txtStopServiceAccountPassword.TextChanged += new System.EventHandler(this.txtStopServiceAccountPassword_TextChanged);
            // 
            // lblStopServiceAccountPassword
            // 
            this.lblStopServiceAccountPassword.AutoSize = true;
            this.lblStopServiceAccountPassword.Location = new System.Drawing.Point(0, 49);
            this.lblStopServiceAccountPassword.Name = "lblStopServiceAccountPassword";
            this.lblStopServiceAccountPassword.Size = new System.Drawing.Size(56, 13);
            this.lblStopServiceAccountPassword.TabIndex = 3;
            this.lblStopServiceAccountPassword.Text = "Password:";
            // 
            // drStopServiceAccount
            // 
            this.drStopServiceAccount.Border.Class = "TextBoxBorder";
            this.drStopServiceAccount.ButtonCustom.Visible = true;
            this.drStopServiceAccount.Location = new System.Drawing.Point(56, 21);
            this.drStopServiceAccount.Name = "drStopServiceAccount";
            this.drStopServiceAccount.Size = new System.Drawing.Size(219, 20);
            this.drStopServiceAccount.TabIndex = 2;
            // 
            // lblStopServiceAccount
            // 
            this.lblStopServiceAccount.AutoSize = true;
            this.lblStopServiceAccount.Location = new System.Drawing.Point(0, 23);
            this.lblStopServiceAccount.Name = "lblStopServiceAccount";
            this.lblStopServiceAccount.Size = new System.Drawing.Size(50, 13);
            this.lblStopServiceAccount.TabIndex = 1;
            this.lblStopServiceAccount.Text = "Account:";
            // 
            // mtxtMaximumQuarantineMessages
            // 
            this.mtxtMaximumQuarantineMessages.BackgroundStyle.Class = "TextBoxBorder";
            this.mtxtMaximumQuarantineMessages.CutCopyMaskFormat = System.Windows.Forms.MaskFormat.ExcludePromptAndLiterals;
            this.mtxtMaximumQuarantineMessages.HidePromptOnLeave = true;
            this.mtxtMaximumQuarantineMessages.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Default;
            this.mtxtMaximumQuarantineMessages.Location = new System.Drawing.Point(211, 148);
            this.mtxtMaximumQuarantineMessages.Mask = "00000";
            this.mtxtMaximumQuarantineMessages.Name = "mtxtMaximumQuarantineMessages";
            this.mtxtMaximumQuarantineMessages.PromptChar = ' ';
            this.mtxtMaximumQuarantineMessages.Size = new System.Drawing.Size(34, 20);
            this.mtxtMaximumQuarantineMessages.TabIndex = 5;
            this.mtxtMaximumQuarantineMessages.Text = Melmeto.Connectors.MailRules.Resources.Strings.instructionsWizardFormatConversionFinishEditPolicy;
            this.mtxtMaximumQuarantineMessages.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
            this.mtxtMaximumQuarantineMessages.TextMaskFormat = System.Windows.Forms.MaskFormat.ExcludePromptAndLiterals;
            this.mtxtMaximumQuarantineMessages.Validated += new System.EventHandler(this.mtxtMaximumQuarantineMessages_Validated);
            // 
            // cbQuarantineFailureStopService
            // 
            this.cbQuarantineFailureStopService.AutoSize = true;
            this.cbQuarantineFailureStopService.CheckBoxStyle = Melmeto.Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
            this.cbQuarantineFailureStopService.Location = new System.Drawing.Point(28, 45);
            this.cbQuarantineFailureStopService.Name = "cbQuarantineFailureStopService";
            this.cbQuarantineFailureStopService.RadioGroup = null;
            this.cbQuarantineFailureStopService.Size = new System.Drawing.Size(251, 15);
            this.cbQuarantineFailureStopService.TabIndex = 2;
            this.cbQuarantineFailureStopService.TabStop = false;
            this.cbQuarantineFailureStopService.Tag = "ShutdownTransportService";
            this.cbQuarantineFailureStopService.Text = "Stop the Microsoft Exchange Transport service";
            this.cbQuarantineFailureStopService.TextColor = System.Drawing.SystemColors.WindowText;
            this.cbQuarantineFailureStopService.CheckedChanged += new System.EventHandler(this.QuarantineFailure_CheckedChanged);
            // 
            // cbQuarantineFailureDeliverMessage
            // 
            this.cbQuarantineFailureDeliverMessage.AutoSize = true;
            this.cbQuarantineFailureDeliverMessage.CheckBoxStyle = Melmeto.Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
            this.cbQuarantineFailureDeliverMessage.Checked = true;
            this.cbQuarantineFailureDeliverMessage.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbQuarantineFailureDeliverMessage.CheckValue = "Y";
            this.cbQuarantineFailureDeliverMessage.Location = new System.Drawing.Point(28, 24);
            this.cbQuarantineFailureDeliverMessage.Name = "cbQuarantineFailureDeliverMessage";
            this.cbQuarantineFailureDeliverMessage.RadioGroup = null;
            this.cbQuarantineFailureDeliverMessage.Size = new System.Drawing.Size(163, 15);
            this.cbQuarantineFailureDeliverMessage.TabIndex = 1;
            this.cbQuarantineFailureDeliverMessage.Tag = "Deliver";
            this.cbQuarantineFailureDeliverMessage.Text = "Deliver the message anyway";
            this.cbQuarantineFailureDeliverMessage.TextColor = System.Drawing.SystemColors.WindowText;
            this.cbQuarantineFailureDeliverMessage.CheckedChanged += new System.EventHandler(this.QuarantineFailure_CheckedChanged);
            // 
            // lblQuarantineFailure
            // 
            this.lblQuarantineFailure.AutoSize = true;
            this.lblQuarantineFailure.Location = new System.Drawing.Point(9, 3);
            this.lblQuarantineFailure.Name = "lblQuarantineFailure";
            this.lblQuarantineFailure.Size = new System.Drawing.Size(89, 15);
            this.lblQuarantineFailure.TabIndex = 0;
            this.lblQuarantineFailure.Text = "If quarantine fails:";
            // 
            // lblMaximumQuarantineMessages1
            // 
            this.lblMaximumQuarantineMessages1.AutoSize = true;
            this.lblMaximumQuarantineMessages1.Location = new System.Drawing.Point(9, 149);
            this.lblMaximumQuarantineMessages1.Name = "lblMaximumQuarantineMessages1";
            this.lblMaximumQuarantineMessages1.Size = new System.Drawing.Size(200, 15);
            this.lblMaximumQuarantineMessages1.TabIndex = 4;
            this.lblMaximumQuarantineMessages1.Text = "Quarantine will fail if there are more than";
            // 
            // lblMaximumQuarantineMessages2
            // 
            this.lblMaximumQuarantineMessages2.AutoSize = true;
            this.lblMaximumQuarantineMessages2.Location = new System.Drawing.Point(251, 149);
            this.lblMaximumQuarantineMessages2.Name = "lblMaximumQuarantineMessages2";
            this.lblMaximumQuarantineMessages2.Size = new System.Drawing.Size(168, 15);
            this.lblMaximumQuarantineMessages2.TabIndex = 6;
            this.lblMaximumQuarantineMessages2.Text = "messages in the quarantine folder";
            // 
            // txtQuarantineFolder
            // 
            this.txtQuarantineFolder.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtQuarantineFolder.Border.Class = "TextBoxBorder";
            this.txtQuarantineFolder.ButtonCustom.Visible = true;
            this.txtQuarantineFolder.Location = new System.Drawing.Point(9, 196);
            this.txtQuarantineFolder.Name = "txtQuarantineFolder";
            this.txtQuarantineFolder.Size = new System.Drawing.Size(525, 20);
            this.txtQuarantineFolder.TabIndex = 8;
            this.txtQuarantineFolder.ButtonCustomClick += new System.EventHandler(this.txtQuarantineFolder_ButtonCustomClick);
            this.txtQuarantineFolder.TextChanged += new System.EventHandler(this.txtQuarantineFolder_TextChanged);
            // 
            // lblQuarantineFolder
            // 
            this.lblQuarantineFolder.AutoSize = true;
            this.lblQuarantineFolder.Location = new System.Drawing.Point(9, 175);
            this.lblQuarantineFolder.Name = "lblQuarantineFolder";
            this.lblQuarantineFolder.Size = new System.Drawing.Size(94, 15);
            this.lblQuarantineFolder.TabIndex = 7;
            this.lblQuarantineFolder.Text = "Quarantine Folder:";
            // 
            // cbNotifySender
            // 
            this.cbNotifySender.AutoSize = true;
            this.cbNotifySender.Location = new System.Drawing.Point(38, 315);
            this.cbNotifySender.Name = "cbNotifySender";
            this.cbNotifySender.RadioGroup = null;
            this.cbNotifySender.Size = new System.Drawing.Size(180, 15);
            this.cbNotifySender.TabIndex = 5;
            this.cbNotifySender.Text = "Notify sender of the action taken";
            this.cbNotifySender.TextColor = System.Drawing.SystemColors.WindowText;
            this.cbNotifySender.CheckedChanged += new System.EventHandler(this.cbNotifySender_CheckedChanged);
            // 
            // cbQuarantineMessage
            // 
            this.cbQuarantineMessage.AutoSize = true;
            this.cbQuarantineMessage.CheckBoxStyle = Melmeto.Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
            this.cbQuarantineMessage.Location = new System.Drawing.Point(38, 48);
            this.cbQuarantineMessage.Name = "cbQuarantineMessage";
            this.cbQuarantineMessage.RadioGroup = null;
            this.cbQuarantineMessage.Size = new System.Drawing.Size(143, 15);
            this.cbQuarantineMessage.TabIndex = 2;
            this.cbQuarantineMessage.TabStop = false;
            this.cbQuarantineMessage.Tag = "Quarantine";
            this.cbQuarantineMessage.Text = "Quarantine the message";
            this.cbQuarantineMessage.TextColor = System.Drawing.SystemColors.WindowText;
            this.cbQuarantineMessage.CheckedChanged += new System.EventHandler(this.FaultOption_CheckedChanged);
            // 
            // cbDeliverMessage
            // 
            this.cbDeliverMessage.AutoSize = true;
            this.cbDeliverMessage.CheckBoxStyle = Melmeto.Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
            this.cbDeliverMessage.Checked = true;
            this.cbDeliverMessage.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbDeliverMessage.CheckValue = "Y";
            this.cbDeliverMessage.Location = new System.Drawing.Point(38, 27);
            this.cbDeliverMessage.Name = "cbDeliverMessage";
            this.cbDeliverMessage.RadioGroup = null;
            this.cbDeliverMessage.Size = new System.Drawing.Size(163, 15);
            this.cbDeliverMessage.TabIndex = 1;
            this.cbDeliverMessage.Tag = "Deliver";
            this.cbDeliverMessage.Text = "Deliver the message anyway";
            this.cbDeliverMessage.TextColor = System.Drawing.SystemColors.WindowText;
            this.cbDeliverMessage.CheckedChanged += new System.EventHandler(this.FaultOption_CheckedChanged);
            // 
            // lblFaultToleranceDescription
            // 
            this.lblFaultToleranceDescription.AutoSize = true;
            this.lblFaultToleranceDescription.Location = new System.Drawing.Point(19, 6);
            this.lblFaultToleranceDescription.Name = "lblFaultToleranceDescription";
            this.lblFaultToleranceDescription.Size = new System.Drawing.Size(319, 15);
            this.lblFaultToleranceDescription.TabIndex = 0;
            this.lblFaultToleranceDescription.Text = "When a fault is encountered during the processing of a message:";
            // 
            // ilblFaultTolerance
            // 
            this.ilblFaultTolerance.Location = new System.Drawing.Point(0, 0);
            this.ilblFaultTolerance.Name = "ilblFaultTolerance";
            this.ilblFaultTolerance.Size = new System.Drawing.Size(0, 0);
            this.ilblFaultTolerance.TabIndex = 2;
            // 
            // FaultToleranceSettingsPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlFaultTolerance);
            this.Controls.Add(this.ilblFaultTolerance);
            this.Name = "FaultToleranceSettingsPanel";
            this.Size = new System.Drawing.Size(626, 361);
            this.pnlFaultTolerance.ResumeLayout(false);
            this.pnlFaultTolerance.PerformLayout();
            this.pnlQuarantineOptions.ResumeLayout(false);
            this.pnlQuarantineOptions.PerformLayout();
            this.pnlStopExchangeServiceCredentials.ResumeLayout(false);
            this.pnlStopExchangeServiceCredentials.PerformLayout();
            this.ResumeLayout(false);
        }

        private Melmeto.Common.UI.IconLabel ilblFaultTolerance;
        private System.Windows.Forms.Panel pnlFaultTolerance;
        private System.Windows.Forms.Panel pnlQuarantineOptions;
        private Melmeto.Common.UI.DotNetBar.LabelX lblMaximumQuarantineMessages1;
        private Melmeto.Common.UI.DotNetBar.Controls.TextBoxX txtQuarantineFolder;
        private Melmeto.Common.UI.DotNetBar.LabelX lblQuarantineFolder;
        private Melmeto.Common.UI.MelmetoCheckBoxX cbNotifySender;
        private Melmeto.Common.UI.MelmetoCheckBoxX cbQuarantineMessage;
        private Melmeto.Common.UI.MelmetoCheckBoxX cbDeliverMessage;
        private Melmeto.Common.UI.DotNetBar.LabelX lblFaultToleranceDescription;
        private Melmeto.Common.UI.MelmetoCheckBoxX cbQuarantineFailureDeliverMessage;
        private Melmeto.Common.UI.DotNetBar.LabelX lblQuarantineFailure;
        private Melmeto.Common.UI.MelmetoCheckBoxX cbQuarantineFailureStopService;
        private Melmeto.Common.UI.MelmetoCheckBoxX cbNotifyAdmin;
        private Melmeto.Common.UI.DotNetBar.LabelX lblMaximumQuarantineMessages2;
        private Melmeto.Common.UI.DotNetBar.Controls.MaskedTextBoxAdv mtxtMaximumQuarantineMessages;
        /// <summary>
        /// Shared by every browse click; GetQuarantineFolder reuses its SelectedPath each time it
        /// opens the dialog.
        /// </summary>
        private System.Windows.Forms.FolderBrowserDialog fbdQuarantineFolder;
        private System.Windows.Forms.Panel pnlStopExchangeServiceCredentials;
        private Melmeto.Common.UI.DotNetBar.LabelX lblStopTransportServiceInfo;
        private Melmeto.Common.UI.DotNetBar.Controls.TextBoxX txtStopServiceAccountPassword;
        private System.Windows.Forms.Label lblStopServiceAccountPassword;
        /// <summary>
        /// Resolves the typed stop-service account against the directory using the filter and
        /// attributes set in Initialize, and raises ResolutionStatusChange as lookup progresses.
        /// </summary>
        private Melmeto.DirectoryServices.UI.DirectoryEntryResolver drStopServiceAccount;
        private System.Windows.Forms.Label lblStopServiceAccount;
        private Melmeto.Common.UI.MelmetoCheckBoxX cbQuarantineMessageDeliver;
        #endregion

    }

}
