/*
 * Collects and checks the account name and password that a service will log on as, acting when the
 * wizard raises its Validate event on Next. The name can be typed or picked with a directory
 * search dialog; a pick clears the password and unticks the create-account box. On Next, the stale
 * warning indicators are removed first, and then the name and password fields are checked. If
 * those pass, the account is looked up by SID, its password is tested, and membership in Domain
 * Admins or Enterprise Admins is checked. An account that passes is given the logon-as-a-service
 * right and is added to local Administrators. Every failure cancels navigation and is reported
 * together in one message box.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Melmeto.DirectoryServices;
using Melmeto.DirectoryServices.UI;
using Melmeto.Common;
using Melmeto.Common.UI;
using System.DirectoryServices.ActiveDirectory;
using Melmeto.Common.Win32;
using System.Security.Principal;
using Melmeto.Common.UI.Wizard;
using Melmeto.Common.UI.DotNetBar;
using Melmeto.Common.UI.DotNetBar.Controls;

namespace Melmeto.Connectors.MailRules.ExchangeUpdateService.ConfigurationWizard
{
    /// <summary>
    /// Wizard page for the service credentials; its public properties expose the editor contents to
    /// the rest of the wizard.
    /// </summary>
    public class UserNameSelectionWizardPage : WizardPage
    {
        /// <summary>
        /// Null until the picker dialog first closes with OK; after that, the picker's last search
        /// root is kept so the next search starts where the previous one ended.
        /// </summary>
        private LocalDirectoryEntry searchRoot;
        /// <summary>
        /// Created by the Validate handler only when a name check fails, and attached to the user
        /// name editor through Partner; each Next validation disposes it and sets it back to null.
        /// </summary>
        private ValidityIndicator userNameIndicator;
        /// <summary>
        /// Same lifecycle as the user name indicator, but attached to the password editor and
        /// created only when the password is blank.
        /// </summary>
        private ValidityIndicator passwordIndicator;

        /// <summary>
        /// Reads and writes the text box directly, so the value is untrimmed and is exactly what
        /// the directory lookups receive.
        /// </summary>
        public string UserName
        {
            get { return this.userNameEditor.Text; }
            set { this.userNameEditor.Text = value; }
        }

        public string UserPassword
        {
            get { return this.passwordEditor.Text; }
            set { this.passwordEditor.Text = value; }
        }

        /// <summary>
        /// True only when the box is ticked, the name does not resolve to a directory account and
        /// the password check fails; each read runs two separate directory lookups through
        /// ValidUser and ValidPassword.
        /// </summary>
        public bool CreateNewUser
        {
            get { return createNewUserEditor.Checked && !ValidUser(this.UserName) && !ValidPassword(this.UserName, this.UserPassword); }
            set { createNewUserEditor.Checked = value; }
        }

        /// <summary>
        /// The only state set up beyond the designer layout is a default account name.
        /// </summary>
        public UserNameSelectionWizardPage()
        {
            InitializeComponent();

            try
            {
                // Defaults to "<computer's domain>\MelmetoSIUS". Any failure resolving the domain
                // leaves the box empty and lets the page open anyway.
                this.userNameEditor.Text = string.Format("{0}\\{1}", LocalDirectoryEntry.ThisComputer.Domain.Name, "MelmetoSIUS");
            }
            catch { }
        }

		#region Private

		/// <summary>
		/// Compared one character at a time against the trimmed name; backslash is not in the list,
		/// so "DOMAIN\svc" passes, while "DOMAIN\svc@x" is rejected at '@'.
		/// </summary>
		private readonly char[] invalidCharacters = { '/', '[', ']', ':', ';', '|', '=', ',', '+', '*', '?', '<', '>', '@' };

        /// <summary>
        /// Resolves the name to a SID through PolicyRights, then loads that SID's directory entry;
        /// returns true only when an entry comes back, maps the four listed lookup exceptions to
        /// false, and lets any other exception propagate.
        /// </summary>
        private bool ValidUser(string userName)
        {
            try
            {
                using (PolicyRights serviceRights = new PolicyRights(userName))
                {
                    SecurityIdentifier serviceAccountSid = serviceRights.SecurityIdentifier;

                    LocalDirectoryEntry serviceAccount = LocalDirectoryEntry.Create(serviceAccountSid, DirectoryAttributes.MemberOf);

                    return serviceAccount != null;
                }
            }
            catch (System.ComponentModel.Win32Exception) { }
            catch (System.DirectoryServices.ActiveDirectory.ActiveDirectoryObjectNotFoundException) { }
            catch (System.DirectoryServices.ActiveDirectory.ActiveDirectoryOperationException) { }
            catch (System.DirectoryServices.ActiveDirectory.ActiveDirectoryServerDownException) { }

            return false;
        }

        /// <summary>
        /// Same lookup as ValidUser; the &amp;&amp; keeps CheckPassword from running when no entry
        /// was found, so an unknown account yields false rather than an exception.
        /// </summary>
        private bool ValidPassword(string userName, string password)
        {
            try
            {
                using (PolicyRights serviceRights = new PolicyRights(userName))
                {
                    SecurityIdentifier serviceAccountSid = serviceRights.SecurityIdentifier;

                    LocalDirectoryEntry serviceAccount = LocalDirectoryEntry.Create(serviceAccountSid, DirectoryAttributes.MemberOf);

                    return serviceAccount != null && serviceAccount.CheckPassword(password);
                }
            }
            catch (System.ComponentModel.Win32Exception) { }
            catch (System.DirectoryServices.ActiveDirectory.ActiveDirectoryObjectNotFoundException) { }
            catch (System.DirectoryServices.ActiveDirectory.ActiveDirectoryOperationException) { }
            catch (System.DirectoryServices.ActiveDirectory.ActiveDirectoryServerDownException) { }

            return false;
        }

        /// <summary>
        /// Opens a single-selection user search; Cancel changes nothing, while OK with nothing
        /// selected still stores the new search root but leaves the fields as they were.
        /// </summary>
        private void userNameEditor_ButtonCustomClick(object sender, EventArgs e)
        {
            using (DirectoryEntryPickerForm picker = new DirectoryEntryPickerForm())
            {
                picker.PickerPanel.DirectoryEntryPicker.SearchRoot = this.searchRoot;
                picker.PickerPanel.DirectoryEntryPicker.RequiredProperties = LocalDirectoryEntry.UniversalProperties;
                picker.PickerPanel.DirectoryEntryPicker.Filter = StandardQueries.Users;
                picker.PickerPanel.DirectoryEntryPicker.MultiSelect = false;
                picker.StartPosition = FormStartPosition.CenterParent;

                if (DialogResult.OK == picker.ShowDialog())
                {
                    this.searchRoot = picker.PickerPanel.DirectoryEntryPicker.SearchRoot;

                    if (!picker.SelectedItems.IsEmptySet)
                    {
                        this.userNameEditor.Text = picker.SelectedItems[0].Logon;
                        // A picked account is taken to exist already, so creation is switched off
                        // and the password typed for the previous name is discarded.
                        this.createNewUserEditor.Checked = false;
                        this.passwordEditor.Text = string.Empty;
                    }

                    this.userNameEditor.Focus();
                }
            }
        }

        /// <summary>
        /// Acts only on Next; message collects every failure text, separated by newlines, for one
        /// error box at the end.
        /// </summary>
        private void UserNameSelectionWizardPage_Validate(object sender, WizardNavigateEventArgs e)
        {
            if (e.Action == ControlActions.Next)
            {
                string message = string.Empty;

                // Validate user name fields
                if (this.userNameIndicator != null)
                {
                    // The indicator is hidden and unlinked from its editor before disposal, so the
                    // warning from a previous attempt does not stay on the editor.
                    this.userNameIndicator.Visible = false;
                    this.userNameIndicator.Partner = null;
                    this.userNameIndicator.Dispose();
                    this.userNameIndicator = null;
                }

                // Validate password fields
                if (this.passwordIndicator != null)
                {
                    this.passwordIndicator.Visible = false;
                    this.passwordIndicator.Partner = null;
                    this.passwordIndicator.Dispose();
                    this.passwordIndicator = null;
                }

                // Trim makes a whitespace-only name count as empty.
                if (string.IsNullOrEmpty(this.userNameEditor.Text.Trim()))
                {
                    // The assignment inside the argument also starts the combined message with the
                    // same text.
                    this.userNameIndicator = CreateUserNameValidator(message = "User name is required to continue.");
                    e.Cancel = true;
                }
                else
                {
                    // The loop stops at the first forbidden character, so at most one indicator is
                    // created, however many bad characters there are.
                    List<char> invalidCharactersList = new List<char>(this.invalidCharacters);
                    
                    foreach (char c in this.userNameEditor.Text.Trim().ToCharArray())
                    {
                        if (invalidCharactersList.Contains(c))
                        {
                            this.userNameIndicator = CreateUserNameValidator(message = "The account name must not contain any of the following characters: / [ ] : ; | = , + * ? < > @");
                            e.Cancel = true;
                            break;
                        }
                    }
                }

                // The blank check trims, but CheckPassword below gets the untrimmed text.
                if (string.IsNullOrEmpty(this.passwordEditor.Text.Trim()))
                {
                    this.passwordIndicator = new ValidityIndicator();
                    this.passwordIndicator.State = ValidityIndicator.IndicatorState.Warning;
                    this.passwordIndicator.Header = "Please provide password";
                    this.passwordIndicator.Message = "Password is required to continue.";

                    // With both fields blank, message becomes "User name is required to continue."
                    // then a newline, then "Password is required to continue.".
                    if (message != string.Empty)
                        message += Environment.NewLine;
                    message += this.passwordIndicator.Message;

                    this.passwordIndicator.Partner = this.passwordEditor;
                    e.Cancel = true;
                }

                // Validate user name value
                if (!e.Cancel)
                {
                    // Directory checks run when the account resolves or creation is unticked; an
                    // unresolvable name with the box ticked skips this whole block and is not
                    // cancelled here.
                    if (this.ValidUser(this.userNameEditor.Text) || !this.createNewUserEditor.Checked)
                    {
                        // Each flag adds its own line to the report, so all problems are shown
                        // together instead of stopping at the first.
                        bool groupSpecified = false;
                        bool userInvalid = false;
                        bool passwordInvalid = false;
                        List<string> invalidGroups = new List<string>();

                        try
                        {
                            using (PolicyRights serviceRights = new PolicyRights(this.userNameEditor.Text))
                            {
                                SecurityIdentifier serviceAccountSid = serviceRights.SecurityIdentifier;

                                LocalDirectoryEntry serviceAccount = LocalDirectoryEntry.Create(serviceAccountSid, DirectoryAttributes.MemberOf);
                                // A missing entry is turned into the exception that the catch
                                // below already maps to userInvalid.
                                if (serviceAccount == null)
                                    throw new System.DirectoryServices.ActiveDirectory.ActiveDirectoryObjectNotFoundException();

                                // A wrong password does not stop the group checks, so a bad
                                // password and admin membership are reported together.
                                passwordInvalid = !serviceAccount.CheckPassword(this.passwordEditor.Text);

                                // The account's domain is loaded by GUID only to read its
                                // objectSid, which is the base for the Domain Admins SID.
                                LocalDirectoryEntry serviceDomain = LocalDirectoryEntry.Create(serviceAccount.Domain.ObjectGuid, DirectoryAttributes.ObjectSid);

                                // The first objectSid value of the account's own domain; the Domain
                                // Admins SID below is built relative to it.
                                SecurityIdentifier domainSid = new SecurityIdentifier(((List<object>)serviceDomain.PropertyValues[DirectoryAttributes.ObjectSid])[0] as byte[], 0);

                                // Domain Admins is the well-known group relative to the account's
                                // own domain SID; when the group does not resolve, the check is
                                // skipped.
                                SecurityIdentifier domainAdminSid = new SecurityIdentifier(WellKnownSidType.AccountDomainAdminsSid, domainSid);
                                LocalDirectoryGroup domainAdminsGroup = LocalDirectoryEntry.Create(domainAdminSid, LocalDirectoryEntryPresentation.RequiredProperties) as LocalDirectoryGroup;
                                if (domainAdminsGroup != null)
                                {
                                    // Direct membership and membership through a nested group both
                                    // count; any other result leaves the account acceptable for
                                    // this group.
                                    switch (domainAdminsGroup.IsMember(serviceAccount, true))
                                    {
                                        case LocalDirectoryGroup.Membership.MemberOfGroup:
                                        case LocalDirectoryGroup.Membership.MemberOfSubGroup:
                                            groupSpecified = true;
                                            invalidGroups.Add(new LocalDirectoryEntryPresentation(domainAdminsGroup).Name);
                                            break;
                                    }
                                }

                                // Enterprise Admins uses RID 519 on the forest root domain's SID. A
                                // null result skips the check, as above.
                                SecurityIdentifier rootDomainSid;
                                // The forest and the root domain entry are disposed as soon as the
                                // SID bytes have been read.
                                using (System.DirectoryServices.ActiveDirectory.Forest forest = System.DirectoryServices.ActiveDirectory.Forest.GetCurrentForest())
                                using (System.DirectoryServices.DirectoryEntry rootDomainEntry = forest.RootDomain.GetDirectoryEntry())
                                    rootDomainSid = new SecurityIdentifier((byte[])rootDomainEntry.Properties["objectSid"][0], 0);
                                SecurityIdentifier enterpriseAdminSid = new SecurityIdentifier(WellKnownSidType.AccountEnterpriseAdminsSid, rootDomainSid);
                                LocalDirectoryGroup enterpriseAdminsGroup = LocalDirectoryEntry.Create(enterpriseAdminSid, LocalDirectoryEntryPresentation.RequiredProperties) as LocalDirectoryGroup;
                                if (enterpriseAdminsGroup != null)
                                {
                                    switch (enterpriseAdminsGroup.IsMember(serviceAccount, true))
                                    {
                                        case LocalDirectoryGroup.Membership.MemberOfGroup:
                                        case LocalDirectoryGroup.Membership.MemberOfSubGroup:
                                            groupSpecified = true;
                                            invalidGroups.Add(new LocalDirectoryEntryPresentation(enterpriseAdminsGroup).Name);
                                            break;
                                    }
                                }

                                // Rights are changed only for an account whose password is correct
                                // and that is in neither admin group.
                                if (!passwordInvalid && !groupSpecified && !userInvalid)
                                {
                                    // If the user specified is valid, confirm its logon as a service rights
                                    try
                                    {
                                        bool hasRights = false;

                                        // Check if the service has logon as a service right to it or not
                                        try
                                        {
                                            // A Win32Exception with native code 2 leaves hasRights
                                            // false, so the right is then added; any other code is
                                            // rethrown to the catch below.
                                            hasRights = serviceRights.HasRight(PolicyRights.Rights.SE_LOGON_SERVICE);
                                        }
                                        catch (System.ComponentModel.Win32Exception ex)
                                        {
                                            if (ex.NativeErrorCode != 2)
                                                throw;
                                        }

                                        if (!hasRights)
                                        {
                                            // The right is granted before the notice is shown, so
                                            // the box reports a change that has already been made.
                                            serviceRights.AddRight(PolicyRights.Rights.SE_LOGON_SERVICE);

                                            MessageBox.Show(
                                                    string.Format("The user {0} has been granted 'logon as a service' rights.", this.userNameEditor.Text),
                                                    Application.ProductName,
                                                    MessageBoxButtons.OK,
                                                    MessageBoxIcon.Information
                                                    );
                                        }

                                        // Add the specified service user to local administrators
                                        serviceRights.AddUserToLocalAdministratorGroup(serviceAccount.Domain.Name, ((List<object>)serviceAccount.PropertyValues[DirectoryAttributes.samAccountName])[0].ToString());
                                    }
                                    catch (Exception ex)
                                    {
                                        // A failure while granting rights shows that exception and
                                        // cancels; the return skips the summary box at the end, so
                                        // only the exception box appears.
                                        ExceptionMessageBox.Show(ex);
                                        e.Cancel = true;
                                        return;
                                    }
                                }
                            }
                        }
                        catch (System.ComponentModel.Win32Exception) { userInvalid = true; }
                        catch (System.DirectoryServices.ActiveDirectory.ActiveDirectoryObjectNotFoundException) { userInvalid = true; }
                        catch (System.DirectoryServices.ActiveDirectory.ActiveDirectoryOperationException) { userInvalid = true; }
                        catch (System.DirectoryServices.ActiveDirectory.ActiveDirectoryServerDownException) { userInvalid = true; }

                        // If the account or password are invalid then specify validation message
                        if (passwordInvalid || groupSpecified || userInvalid)
                        {
                            // Lines are added in a fixed order: account, then password, then
                            // groups.
                            List<string> messageList = new List<string>();

                            if (userInvalid)
                                messageList.Add("The account name is invalid or does not exist.");
                            if (passwordInvalid)
                                messageList.Add("The password is invalid for the account name specified.");
                            if (groupSpecified)
                                messageList.Add(string.Format("The user specified {0} is member of the following group(s): {1}. Please choose a user that is not a member of that group(s).", this.userNameEditor.Text, this.ListToString(invalidGroups, ", ")));

                            // Create a user name indicator if one does not exist yet
                            if (this.userNameIndicator == null)
                                this.userNameIndicator = CreateUserNameValidator(string.Empty);

                            // The new lines are put on a new line only when the indicator already
                            // holds text.
                            if (!string.IsNullOrEmpty(this.userNameIndicator.Message))
                                this.userNameIndicator.Message += Environment.NewLine;
                            this.userNameIndicator.Message += this.ListToString(messageList, Environment.NewLine);

                            // The indicator text is added to the combined message, after a newline
                            // when the message already has text.
                            if (!string.IsNullOrEmpty(message))
                                message += Environment.NewLine;
                            message += userNameIndicator.Message;

                            e.Cancel = true;
                        }
                    }
                }

                // A single box lists every failure gathered above; passing validation shows
                // nothing and lets the wizard move on.
                if (e.Cancel)
                    MessageBox.Show(message, "Unable to continue", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Joins the strings with separator between items; an empty list gives an empty string, and
        /// ["A", "B"] with ", " gives "A, B".
        /// </summary>
        private string ListToString(List<string> invalidGroups, string separator)
        {
            string renderedList = string.Empty;

            foreach (string name in invalidGroups)
            {
                if (renderedList != string.Empty)
                    renderedList += separator;
                renderedList += name;
            }

            return renderedList;
        }

        /// <summary>
        /// All user name warnings share this header and state and are attached to the user name
        /// editor.
        /// </summary>
        private ValidityIndicator CreateUserNameValidator(string message)
        {
            return new ValidityIndicator() { State = ValidityIndicator.IndicatorState.Warning, Header = "Invalid user name", Message = message, Partner = this.userNameEditor };
        }

        #endregion

        /// <summary>
        /// Disposes the designer component container, if there is one, before the base page's own
        /// cleanup.
        /// </summary>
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
            this.infoLabel = new System.Windows.Forms.Label();
            this.createNewUserEditor = new Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX();
            this.labelX2 = new Melmeto.Common.UI.DotNetBar.LabelX();
            this.passwordEditor = new Melmeto.Common.UI.DotNetBar.Controls.TextBoxX();
            this.labelX3 = new Melmeto.Common.UI.DotNetBar.LabelX();
            this.userNameEditor = new Melmeto.Common.UI.DotNetBar.Controls.TextBoxX();
            this.SuspendLayout();
            // 
            // pageTitle
            // 
            this.pageTitle.TabIndex = 0;
            this.pageTitle.Text = "Service Credentials";
            // 
            // pageDescription
            // 
            this.pageDescription.TabIndex = 1;
            this.pageDescription.Text = "Select the account that the Melmeto Mail Disclaimers Sent Items Update service " +
                "should log on as.";
            // 
            // infoLabel
            // 
            this.infoLabel.Location = new System.Drawing.Point(3, 57);
            this.infoLabel.Name = "infoLabel";
            this.infoLabel.Size = new System.Drawing.Size(455, 80);
            this.infoLabel.TabIndex = 2;
            this.infoLabel.Text = "The account that you specify will be given:\r\n\r\n  • Rights to logon as a service.\r\n\r\n  • Full access to all mailboxes in the Exchange organization.\r\n";
            // 
            // createNewUserEditor
            // 
            this.createNewUserEditor.Checked = true;
            this.createNewUserEditor.CheckState = System.Windows.Forms.CheckState.Checked;
            this.createNewUserEditor.CheckValue = "Y";
            this.createNewUserEditor.Location = new System.Drawing.Point(3, 238);
            this.createNewUserEditor.Name = "createNewUserEditor";
            this.createNewUserEditor.Size = new System.Drawing.Size(194, 23);
            this.createNewUserEditor.TabIndex = 7;
            this.createNewUserEditor.Text = "Create account if it does not exist";
            this.createNewUserEditor.TextColor = System.Drawing.SystemColors.WindowText;
            // 
            // labelX2
            // 
            this.labelX2.Location = new System.Drawing.Point(3, 140);
            this.labelX2.Name = "labelX2";
            this.labelX2.Size = new System.Drawing.Size(284, 17);
            this.labelX2.TabIndex = 3;
            this.labelX2.Text = "Account Name:";
            // 
            // passwordEditor
            // 
            this.passwordEditor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            // 
            // 
            // 
            this.passwordEditor.Border.Class = "TextBoxBorder";
            this.passwordEditor.Location = new System.Drawing.Point(3, 212);
            this.passwordEditor.Name = "passwordEditor";
            this.passwordEditor.Size = new System.Drawing.Size(417, 20);
            this.passwordEditor.TabIndex = 6;
            this.passwordEditor.UseSystemPasswordChar = true;
            this.passwordEditor.WatermarkText = "Please specify a password for the account";
            // 
            // labelX3
            // 
            this.labelX3.Location = new System.Drawing.Point(3, 189);
            this.labelX3.Name = "labelX3";
            this.labelX3.Size = new System.Drawing.Size(284, 17);
            this.labelX3.TabIndex = 5;
            this.labelX3.Text = "Password:";
            // 
            // userNameEditor
            // 
            this.userNameEditor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            // 
            // 
            // 
            this.userNameEditor.Border.Class = "TextBoxBorder";
            this.userNameEditor.ButtonCustom.Visible = true;
            this.userNameEditor.Location = new System.Drawing.Point(3, 163);
            this.userNameEditor.Name = "userNameEditor";
            this.userNameEditor.Size = new System.Drawing.Size(417, 20);
            this.userNameEditor.TabIndex = 4;
            this.userNameEditor.WatermarkText = "Please specify an account using the <domain>\\<username> format";
            this.userNameEditor.ButtonCustomClick += new System.EventHandler(this.userNameEditor_ButtonCustomClick);
            // 
            // UserNameSelectionWizardPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.infoLabel);
            this.Controls.Add(this.labelX2);
            this.Controls.Add(this.labelX3);
            this.Controls.Add(this.createNewUserEditor);
            this.Controls.Add(this.passwordEditor);
            this.Controls.Add(this.userNameEditor);
            this.Description = "Select the account that the Melmeto Mail Disclaimers Sent Items Update service " +
                "should log on as.";
            this.Name = "UserNameSelectionWizardPage";
            this.Title = "Service Credentials";
            this.Validate += new Melmeto.Common.UI.Wizard.WizardPage.OnWizardEvent(this.UserNameSelectionWizardPage_Validate);
            this.Controls.SetChildIndex(this.userNameEditor, 0);
            this.Controls.SetChildIndex(this.passwordEditor, 0);
            this.Controls.SetChildIndex(this.createNewUserEditor, 0);
            this.Controls.SetChildIndex(this.labelX3, 0);
            this.Controls.SetChildIndex(this.labelX2, 0);
            this.Controls.SetChildIndex(this.pageTitle, 0);
            this.Controls.SetChildIndex(this.pageDescription, 0);
            this.Controls.SetChildIndex(this.infoLabel, 0);
            this.ResumeLayout(false);

        }
        #endregion

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label infoLabel;
        /// <summary>
        /// Starts ticked, so by default a name that does not resolve is let past the directory
        /// checks.
        /// </summary>
        private CheckBoxX createNewUserEditor;
        private LabelX labelX2;
        /// <summary>
        /// Masked input; its text goes to CheckPassword exactly as typed.
        /// </summary>
        private TextBoxX passwordEditor;
        private LabelX labelX3;
        private TextBoxX userNameEditor;
    }
}
