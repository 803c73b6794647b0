/*
 * Console settings panel for the connector: it shows the owner's Settings object in WinForms
 * controls and stores each edit straight into that object from the control's event handler. The
 * host calls Initialize to build the controls, wire the extra handlers, fill PropertyControlMap
 * and enable the deployment share only for domain admins. It then calls UIFromConfiguration to
 * copy Settings into the controls. ConfigurationFromUI is empty, so the handlers alone carry edits
 * back. The isUpdating flag marks programmatic writes to the controls, and the handlers that test
 * it skip storing during those writes. Two helpers probe the configured web service URL: one for
 * an HTTP 403 reply, one for a plain request with the current user's credentials.
 */
#pragma warning disable 0219

using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

using Melmeto.Common.UI;

using Melmeto.Console;
using Melmeto.PolicyProcessingEngine;

using Melmeto.DirectoryServices;
using Melmeto.DirectoryServices.UI;

using Melmeto.Connectors.OutlookSettings.Resources;
using Melmeto.Data.Templates;
using System.Net;
using System.Security.Principal;
using System.Reflection;
using Melmeto.Common.UI.DotNetBar.Controls;


namespace Melmeto.Connectors.OutlookSettings
{
    /// <summary>
    /// Editing panel for EditPanel class.
    /// </summary>
    public class EditPanel : UserControl, IMelmetoConsolePanel<Connector>
    {
        /// <summary>
        /// Backing field for Owner; every read of Settings goes through it, so it must be set
        /// before UIFromConfiguration or any control event reaches a handler.
        /// </summary>
        private Connector _owner;


        /// <summary>
        /// True while code, not the user, is writing into the controls; only the password and
        /// signature-length handlers check it, the others store whatever value they are given.
        /// </summary>
        private bool isUpdating = false;
        private System.ComponentModel.IContainer components;
        private CheckBoxX cbEnabled;
        private IconLabel generalLabel;
        private FolderBrowserDialog networkShareBrowser;
        private IconLabel osucSettingsLabel;
        private Label label3;
        private ComboBoxEx cbUpdateMode;
        private Label lblUpdateInterval;
        private Melmeto.Common.UI.Editors.IntegerInput upUpdateInterval;
        private Label lblMinutes;
        private IconLabel advancedLabel;
        private Label label6;
        private Label owaSignatureLengthLabel;
        private Label label7;
        private TextBoxX _txtExUpdateDeploymentFolder;
        private SecureTextBoxX _txtServiceAccountPassword;
        private Label _lblServiceAccountPassword;
        private DirectoryEntryResolver _drServiceAccount;
        private Label _lblServiceAccount;
        private CheckBoxX cbServerOWAUpdates;
        private MaskedTextBoxAdv upSignatureLength;
        private CheckBoxX cbShowErrorBubbles;
        private CheckBoxX cbPause;
        private Label _lblMailboxServer;
        private TextBoxX _txtMailboxServer;
        private Melmeto.Common.UI.DotNetBar.LabelX lblDomainAdminDeploymentShare;
        /// <summary>
        /// Keys are Settings or ConnectorSettings property names, values the control shown for that
        /// property; filled in Initialize. For the polling interval and the signature size it holds
        /// the unit label beside the input, not the input itself.
        /// </summary>
        private Dictionary<string, System.Windows.Forms.Control> _propertyControlMap = new Dictionary<string, Control>();

        /// <summary>
        /// Initializes a new instance of the EditPanel class.
        /// </summary>
        public EditPanel()
        {
        }

        /// <summary>
        /// Cast of PanelOwner with 'as', so it is null when the owner's settings object is not a
        /// Settings, and any handler then fails on dereference.
        /// </summary>
        private Settings Settings
        {
            get
            {
                return PanelOwner as Settings;
            }
        }

        #region IMelmetoConsolePanel Implementation

        /// <summary>
        /// Gets the associated actions for this panel (if any).
        /// </summary>
        public ConsoleActionList Actions
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the caption of the associated tab.
        /// </summary>
        public string TabCaption
        {
            get
            {
                return "Settings";
            }
        }

        /// <summary>
        /// Gets the caption for the associated wizard.
        /// </summary>
        public string WizardTitle
        {
            get
            {
                return TabCaption;
            }
        }

        /// <summary>
        /// Gets the description of the policy.
        /// </summary>
        public string WizardDescription
        {
            get
            {
                return "";
            }
        }

        /// <summary>
        /// Gets the MMC side nav icon for the associated wizard
        /// </summary>
        public Icon Icon
        {
            get
            {
                return Melmeto.Console.Resources.Icons.Settings;
            }
        }

        /// <summary>
        /// Loads this instance's UI.
        /// </summary>
        public void LoadUI()
        {
            // Adds the elevation shield icon to the domain-admin notice only on Windows major
            // version 6 or later; older systems keep the label without an image.
            if (System.Environment.OSVersion.Version.Major >= 6)
            {
                lblDomainAdminDeploymentShare.Image = Melmeto.Common.UI.IconLibrary.ToSmallBitmap(Melmeto.Console.Resources.Icons.UACShield);
            }
        }

        /// <summary>
        /// Gets the object assigned to the panel as its owner.
        /// </summary>
        /// <value>The owner.</value>
        public PPEObject PanelOwner
        {
            get
            {
                return Owner.Settings;
            }
        }

        /// <summary>
        /// Must run before the panel is shown, since the controls are created here rather than in
        /// the constructor; everything after InitializeComponent touches those controls.
        /// </summary>
        public void Initialize()
        {
            InitializeComponent();

            // The public RootFolder property checks the value against the enum's defined members,
            // so the private field is written directly; if the field is not found, the dialog
            // keeps its default root.
            FieldInfo rootField = networkShareBrowser.GetType().GetField("rootFolder",
                BindingFlags.Instance | BindingFlags.NonPublic);

            if (rootField != null)
            {
                // Network neighbourhood (CSIDL_NETWORK), which has no named SpecialFolder member.
                rootField.SetValue(networkShareBrowser, (Environment.SpecialFolder)18);
            }

            #region Service Account Resolution
            // The account picker resolves only entries matching both queries, and it must load the
            // UPN and sAMAccountName attributes along with each result.
            _drServiceAccount.DirectoryEntryResolution.Filter =
                StandardQueries.AND(
                    StandardQueries.ExchangeUser,
                    StandardQueries.HasLogon
                    );

            _drServiceAccount.DirectoryEntryResolution.RequiredProperties.Add(DirectoryAttributes.UserPrincipalName);
            _drServiceAccount.DirectoryEntryResolution.RequiredProperties.Add(DirectoryAttributes.samAccountName);

            // Resolver status changes and password edits are wired here in code; the other inputs
            // get their handlers from InitializeComponent.
            _drServiceAccount.DirectoryEntryResolution.ResolutionStatusChange += new DirectoryEntryResolution.ResolutionStatusChangeHandler(ServiceAccount_ResolutionStatusChange);
            _txtServiceAccountPassword.TextChanged += new EventHandler(_txtServiceAccountPassword_TextChanged);
            #endregion

            #region Server-side Updates

            cbServerOWAUpdates.CheckedChanged += new EventHandler(cbServerOWAUpdates_CheckedChanged);
            // cbServerOWAUpdates also gets a CheckedChanged subscription in InitializeComponent,
            // so this adds a second call to the handler for each change.
            PropertyControlMap[Settings.PropertyNames.ServerOWAUpdates] = cbServerOWAUpdates;

            PropertyControlMap[Settings.PropertyNames.ServiceAccount] = _drServiceAccount;
            PropertyControlMap[Settings.PropertyNames.ServiceAccountPassword] = _txtServiceAccountPassword;
            PropertyControlMap[Settings.PropertyNames.ServiceAccountMailboxServer] = _txtMailboxServer;

            // Brings the service account fields into line with the checkbox's current state before
            // any configuration has been loaded.
            CheckEnabling();

            #endregion

            #region General Tab
            PropertyControlMap[ConnectorSettings.PropertyNames.Enabled] = cbEnabled;
            this.cbEnabled.CheckedChanged += new System.EventHandler(this.cbEnabled_CheckedChanged);

            generalLabel.Image = Melmeto.Common.UI.IconLibrary.ToSmallBitmap(Melmeto.Console.Resources.Icons.Preferences);
            #endregion

            #region OSUC Settings
            osucSettingsLabel.Image = Melmeto.Common.UI.IconLibrary.ToSmallBitmap(Icons.Connector);
            #endregion

            #region General and Tab

            advancedLabel.Image = Melmeto.Common.UI.IconLibrary.ToSmallBitmap(Icons.Advanced);
            #endregion

            #region Deployment Share
            _txtExUpdateDeploymentFolder.TextChanged += new EventHandler(_txtExUpdateDeploymentFolder_TextChanged);

            #endregion

            // The signature size key maps to the 'byte(s)' label, not to upSignatureLength.
            PropertyControlMap[Melmeto.Connectors.OutlookSettings.Settings.PropertyNames.OWASignatureSize] = owaSignatureLengthLabel;

            #region GENERAL TAB

            PropertyControlMap[ConnectorSettings.PropertyNames.Enabled] = this.cbEnabled;
            #endregion

            // Only members of a Domain Admins group may edit the deployment share; everyone else
            // sees it disabled with the explanatory notice.
            bool isDomainAdmin = IsCurrentUserDomainAdmin();

            _txtExUpdateDeploymentFolder.Enabled = isDomainAdmin;

            if (!isDomainAdmin)
            {
                lblDomainAdminDeploymentShare.Visible = true;
            }

            #region OSUC SETTINGS TAB
            PropertyControlMap[Melmeto.Connectors.OutlookSettings.Settings.PropertyNames.OSUCDeploymentFolder] = _txtExUpdateDeploymentFolder;
            PropertyControlMap[Melmeto.Connectors.OutlookSettings.Settings.PropertyNames.OSUCUpdateMode] = cbUpdateMode;
            PropertyControlMap[Melmeto.Connectors.OutlookSettings.Settings.PropertyNames.OSUCPollingInterval] = lblMinutes;
            #endregion

            #region ADVANCED TAB
            PropertyControlMap[Melmeto.Connectors.OutlookSettings.Settings.PropertyNames.ShowOSUCErrorBubbles] = cbShowErrorBubbles;
            PropertyControlMap[Melmeto.Connectors.OutlookSettings.Settings.PropertyNames.PauseOSUC] = cbPause;

            #endregion
        }


       

        /// <summary>
        /// Stores every text change, including the path set from the folder browser and the text
        /// written by UIFromConfiguration.
        /// </summary>
        void _txtExUpdateDeploymentFolder_TextChanged(object sender, EventArgs e)
        {
            Settings.OSUCDeploymentFolder = _txtExUpdateDeploymentFolder.Text;
        }

        /// <summary>
        /// User interface from the configuration.
        /// </summary>
        /// <param name="hint">Any useful hint.</param>
        public void UIFromConfiguration(UpdateHint hint)
        {
            // The flag is cleared in finally so a failing Settings getter cannot leave the
            // password and signature handlers silenced.
            isUpdating = true;
            try
            {
                cbServerOWAUpdates.Checked = Settings.ServerOWAUpdates;
                _drServiceAccount.DirectoryEntryResolution.SelectedItem = Settings.ServiceAccount;
                // Assigning SecureText here raises TextChanged, which the isUpdating check keeps
                // from writing the same password back.
                _txtServiceAccountPassword.SecureText = Settings.SecureServiceAccountPassword;
                _txtMailboxServer.Text = Settings.ServiceAccountMailboxServer;

                cbEnabled.Checked = Settings.Enabled;
                // Continuous maps to item 0 and every other mode to item 1 ('Once'); for example a
                // stored Once gives SelectedIndex 1. This mirrors
                // cbUpdateMode_SelectedIndexChanged.
                cbUpdateMode.SelectedIndex = Settings.OSUCUpdateMode == OSUCUpdateMode.Continuous ? 0 : 1;
                upUpdateInterval.Value = (int)Settings.OSUCPollingInterval;
                // The stored size is shown as it is; the 4096 to 16000 clamp runs only when the
                // field is validated.
                upSignatureLength.Text = Settings.OWASignatureSize.ToString();

                _txtExUpdateDeploymentFolder.Text = Settings.OSUCDeploymentFolder;

                cbShowErrorBubbles.Checked = Settings.ShowOSUCErrorBubbles;
                cbPause.Checked = Settings.PauseOSUC;
            }
            finally
            {
                isUpdating = false;
            }
        }

        /// <summary>
        /// Applies the UI to configuration.
        /// </summary>
        public void ConfigurationFromUI()
        {
        }

        #endregion

        #region IMelmetoConsolePanel Members


        /// <summary>
        /// Gets or sets the owner.
        /// </summary>
        /// <value>The owner.</value>
        public Connector Owner
        {
            get { return _owner; }
            set { _owner = value; }
        }

        /// <summary>
        /// Gets the property to control map.
        /// </summary>
        /// <value>The property to control map.</value>
        public Dictionary<string, Control> PropertyControlMap
        {
            get { return _propertyControlMap; }
        }

        #endregion

        private void cbEnabled_CheckedChanged(object sender, EventArgs e)
        {
            Settings.Enabled = cbEnabled.Checked;
        }

        private void DirectoryEntryResolution_ResolutionStatusChange(object sender, EventArgs args)
        {

        }

        private void cbStartupMode_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        private void cbUpdateMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 0 stores Continuous; any other index, including -1 when nothing is selected,
            // stores Once.
            Settings.OSUCUpdateMode = cbUpdateMode.SelectedIndex == 0 ? OSUCUpdateMode.Continuous : OSUCUpdateMode.Once;
        }

        private void upUpdateInterval_ValueChanged(object sender, EventArgs e)
        {
            // Convert.ToUInt32 throws OverflowException for a negative value; the designer limits
            // the control to 5 through 14400.
            Settings.OSUCPollingInterval = Convert.ToUInt32(upUpdateInterval.Value);
        }

        /// <summary>
        /// Wired to Validated, not a change event, so it runs when focus leaves the field, and it
        /// clamps the typed number into 4096 to 16000.
        /// </summary>
        private void upSignatureLength_ValueChanged(object sender, EventArgs e)
        {
            if (isUpdating) return;
            uint val = 0;

            // The mask allows up to five digits; blank or unparseable text leaves val at 0, which
            // the clamp below turns into 4096.
            uint.TryParse(upSignatureLength.Text, out val);

            // Clamp to the range; for example 200 becomes 4096, 20000 becomes 16000 and 8000 stays
            // 8000.
            uint newVal = Math.Max(val, 4096u);
            newVal = Math.Min(newVal, 16000u);
            // The text is rewritten only when clamping changed the number, with isUpdating set so
            // this handler ignores the write.
            if (val != newVal)
            {
                isUpdating = true;
                try
                {
                    upSignatureLength.Text = newVal.ToString();
                }
                finally
                {
                    isUpdating = false;
                }
            }
            // Stores the clamped value even when the text was left unchanged.
            Settings.OWASignatureSize = newVal;
        }

        private void _txtExUpdateCommandLine_ButtonCustomClick(object sender, EventArgs e)
        {
            using (new WaitCursor())
            {
                // The wait cursor stays up until the dialog closes; Cancel leaves the current path
                // untouched.
                if (networkShareBrowser.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        // Setting Text raises TextChanged, which stores the path in Settings; a
                        // NotSupportedException from that chain is shown as a warning rather than
                        // propagating.
                        _txtExUpdateDeploymentFolder.Text = networkShareBrowser.SelectedPath;
                    }
                    catch (NotSupportedException)
                    {
                        MessageBox.Show("Please select a valid folder", "Invalid folder", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
            }
        }

        private void _txtExUpdateCommandLine_DoubleClick(object sender, EventArgs e)
        {
            // A double click selects the whole path so it can be replaced or copied in one step.
            _txtExUpdateDeploymentFolder.SelectAll();
        }

        private void cbServerOWAUpdates_CheckedChanged(object sender, EventArgs e)
        {
            Settings.ServerOWAUpdates = cbServerOWAUpdates.Checked;

            // Runs after storing the value so the service account fields follow the new checkbox
            // state.
            CheckEnabling();
        }
        void ServiceAccount_ResolutionStatusChange(object sender, EventArgs args)
        {
            // Only a resolution that is not Error is stored, so a bad entry leaves the
            // previously saved account in place.
            if (_drServiceAccount.DirectoryEntryResolution.ResolutionStatus != Melmeto.DirectoryServices.UI.ResolutionStatus.Error)
            {
                Settings.ServiceAccount = _drServiceAccount.DirectoryEntryResolution.SelectedItem;
            }
        }

        private void cbShowErrorBubbles_CheckedChanged(object sender, EventArgs e)
        {
            Settings.ShowOSUCErrorBubbles = cbShowErrorBubbles.Checked;
        }

        /// <summary>
        /// Succeeds when GetResponse returns; any failure, such as an HTTP error status or an
        /// unreachable host, comes back to the caller as an exception.
        /// </summary>
        public void CheckWebConnection(Settings settings)
        {
            WebRequest request = WebRequest.Create(settings.WebServiceUrl);

            // Sends the logged-on user's Windows credentials, unlike the request made in CheckSSL.
            request.Credentials = CredentialCache.DefaultCredentials;

            // The response is disposed at once; only the absence of an exception matters.
            using (WebResponse response = request.GetResponse())
            {
            }
        }

        /// <summary>
        /// Checks if the web service is configured for SSL.
        /// </summary>
        /// <param name="settings">The settings.</param>
        /// <returns>True if the web service is configured for SSL, otherwise false</returns>
        public bool CheckSSL(Settings settings)
        {
            // Returns true only for an HTTP 403 reply. A normal response, a WebException without a
            // response, or any other status gives false; exceptions other than WebException
            // propagate.
            try
            {
                WebRequest request = WebRequest.Create(settings.WebServiceUrl);

                using (request.GetResponse())
                {
                    //Normal response if not configured for SSL, exception thown as always return false
                }
            }
            catch (WebException webException)
            {
                // Protocol errors carry the server's response on the exception; timeouts and name
                // failures do not, leaving it null.
                HttpWebResponse response = webException.Response as HttpWebResponse;

                if (response != null)
                {
                    using (response)
                    {
                        if ((int)response.StatusCode == (int)System.Net.HttpStatusCode.Forbidden)
                        {
                            return true;
                        }
                    }
                }
            }


            return false;
        }

        private void cbPause_CheckedChanged(object sender, EventArgs e)
        {
            Settings.PauseOSUC = cbPause.Checked;
        }

        /// <summary>
        /// The SSL probe runs first; when it returns false, CheckWebConnection makes a second
        /// request with credentials, and any exception from either path lands in the catch below.
        /// </summary>
        private void _txtVirtualDirectory_ButtonCustomClick(object sender, EventArgs e)
        {
            try
            {
                using (new WaitCursor())
                {
                    if (CheckSSL(Settings))
                    {
                        MessageBox.Show(string.Format("The Outlook Settings Web service at {0} is configured for SSL.{1}{1}Signature Manager does not support an SSL connection.{1}{1}Signatures and settings will not be correctly deployed to your users.{1}{1}Please check the troubleshooting guide in your product documentation for more information on configuring the Web Service", Settings.WebServiceUrl, Environment.NewLine),
                                        "Test Web Server Connection.", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    else
                    {
                        CheckWebConnection(Settings);

                        MessageBox.Show("The Web Service Connection Test completed successfully.",
                            "Test Web Server Connection", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including an invalid URL or a failed authenticated request, is
                // shown with the service URL and the exception message.
                MessageBox.Show(string.Format("There was an error contacting the Outlook Settings Web service at {0}.{1}{1}Outlook Signatures and settings will not be correctly deployed to your users.{1}{1}Please check the troubleshooting guide in your product documentation for more information on configuring the Web Service.{1}{1}The reported error was: {1}{1}{2}",
                                       Settings.WebServiceUrl, Environment.NewLine, ex.Message),
                                       "Test Web Server Connection.", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void _txtServiceAccountPassword_TextChanged(object sender, EventArgs e)
        {
            // Skips storing while UIFromConfiguration loads the saved password, so the load does
            // not write the value back.
            if (!isUpdating)
            {
                Settings.SecureServiceAccountPassword = _txtServiceAccountPassword.SecureText;
            }
        }


        private void CheckEnabling()
        {
            // A single flag drives all six service account controls; unchecking the option
            // disables the account, password and server fields with their labels.
            bool serviceAccountEnabled = cbServerOWAUpdates.Checked;

            _drServiceAccount.Enabled = serviceAccountEnabled;
            _txtServiceAccountPassword.Enabled = serviceAccountEnabled;
            _lblServiceAccount.Enabled = serviceAccountEnabled;
            _lblServiceAccountPassword.Enabled = serviceAccountEnabled;
            _txtMailboxServer.Enabled = serviceAccountEnabled;
            _lblMailboxServer.Enabled = serviceAccountEnabled;
        }

        private static bool IsCurrentUserDomainAdmin()
        {
            // The identity is disposed after the check; only the token's group list is read.
            using (WindowsIdentity currentUser = WindowsIdentity.GetCurrent())
            {
                return IsCurrentUserDomainAdmin(currentUser);
            }
        }

        private static bool IsCurrentUserDomainAdmin(WindowsIdentity windowsIdentity)
        {
            bool returnValue = false;

            // Group tokens are translated to SecurityIdentifier so each can be tested against the
            // well-known domain admins SID type; the loop stops at the first match.
            foreach (SecurityIdentifier securityIdentifier in windowsIdentity.Groups.Translate(typeof(SecurityIdentifier)))
            {
                // IsWellKnown matches the Domain Admins SID of the account's domain, so membership
                // of any other group, local Administrators included, gives false.
                if (securityIdentifier.IsWellKnown(WellKnownSidType.AccountDomainAdminsSid))
                {
                    returnValue = true;
                    break;
                }
            }
            return returnValue;
        }

        private void generalLabel_Click(object sender, EventArgs e)
        {

        }

        private void osucSettingsLabel_Click(object sender, EventArgs e)
        {

        }

        private void _txtMailboxServer_TextChanged(object sender, EventArgs e)
        {
            // Stores every keystroke without checking isUpdating, so UIFromConfiguration's write
            // also passes through here.
            Settings.ServiceAccountMailboxServer = _txtMailboxServer.Text;
        }


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Only the container is disposed here; the child controls are released by base.Dispose
            // through the Controls collection.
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditPanel));
            this.networkShareBrowser = new System.Windows.Forms.FolderBrowserDialog();
            this.label3 = new System.Windows.Forms.Label();
            this.lblUpdateInterval = new System.Windows.Forms.Label();
            this.lblMinutes = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.owaSignatureLengthLabel = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this._lblServiceAccountPassword = new System.Windows.Forms.Label();
            this._lblServiceAccount = new System.Windows.Forms.Label();
            this.generalLabel = new Melmeto.Common.UI.IconLabel();
            this.advancedLabel = new Melmeto.Common.UI.IconLabel();
            this.osucSettingsLabel = new Melmeto.Common.UI.IconLabel();
            this._txtServiceAccountPassword = new Melmeto.Common.UI.SecureTextBoxX();
            this._drServiceAccount = new Melmeto.DirectoryServices.UI.DirectoryEntryResolver();
            this.cbServerOWAUpdates = new Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX();
            this._txtExUpdateDeploymentFolder = new Melmeto.Common.UI.DotNetBar.Controls.TextBoxX();
            this.upUpdateInterval = new Melmeto.Common.UI.Editors.IntegerInput();
            this.cbEnabled = new Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX();
            this.cbUpdateMode = new Melmeto.Common.UI.DotNetBar.Controls.ComboBoxEx();
            this.upSignatureLength = new Melmeto.Common.UI.DotNetBar.Controls.MaskedTextBoxAdv();
            this.cbShowErrorBubbles = new Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX();
            this.cbPause = new Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX();
            this._lblMailboxServer = new System.Windows.Forms.Label();
            this._txtMailboxServer = new Melmeto.Common.UI.DotNetBar.Controls.TextBoxX();
            this.lblDomainAdminDeploymentShare = new Melmeto.Common.UI.DotNetBar.LabelX();
            ((System.ComponentModel.ISupportInitialize)(this.upUpdateInterval)).BeginInit();
            this.SuspendLayout();
            // 
            // networkShareBrowser
            // 
            this.networkShareBrowser.Description = "Browse for the location where you would like to deploy the Outlook Settings Update" +
                " Client";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(20, 88);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(75, 13);
            this.label3.TabIndex = 3;
            this.label3.Text = "Update Mode:";
            // 
            // lblUpdateInterval
            // 
            this.lblUpdateInterval.AutoSize = true;
            this.lblUpdateInterval.Location = new System.Drawing.Point(20, 115);
            this.lblUpdateInterval.Name = "lblUpdateInterval";
            this.lblUpdateInterval.Size = new System.Drawing.Size(83, 13);
            this.lblUpdateInterval.TabIndex = 5;
            this.lblUpdateInterval.Text = "Update Interval:";
            // 
            // lblMinutes
            // 
            this.lblMinutes.AutoSize = true;
            this.lblMinutes.Location = new System.Drawing.Point(178, 115);
            this.lblMinutes.Name = "lblMinutes";
            this.lblMinutes.Size = new System.Drawing.Size(52, 13);
            this.lblMinutes.TabIndex = 7;
            this.lblMinutes.Text = "minute(s):";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(20, 430);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(161, 13);
            this.label6.TabIndex = 20;
            this.label6.Text = "OWA Maximum signature length:";
            // 
            // owaSignatureLengthLabel
            // 
            this.owaSignatureLengthLabel.AutoSize = true;
            this.owaSignatureLengthLabel.Location = new System.Drawing.Point(261, 430);
            this.owaSignatureLengthLabel.Name = "owaSignatureLengthLabel";
            this.owaSignatureLengthLabel.Size = new System.Drawing.Size(38, 13);
            this.owaSignatureLengthLabel.TabIndex = 22;
            this.owaSignatureLengthLabel.Text = "byte(s)";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(20, 274);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(95, 13);
            this.label7.TabIndex = 15;
            this.label7.Text = "Deployment share:";
            // 
            // _lblServiceAccountPassword
            // 
            this._lblServiceAccountPassword.AutoSize = true;
            this._lblServiceAccountPassword.Location = new System.Drawing.Point(40, 212);
            this._lblServiceAccountPassword.Name = "_lblServiceAccountPassword";
            this._lblServiceAccountPassword.Size = new System.Drawing.Size(56, 13);
            this._lblServiceAccountPassword.TabIndex = 11;
            this._lblServiceAccountPassword.Text = "Password:";
            // 
            // _lblServiceAccount
            // 
            this._lblServiceAccount.AutoSize = true;
            this._lblServiceAccount.Location = new System.Drawing.Point(42, 180);
            this._lblServiceAccount.Name = "_lblServiceAccount";
            this._lblServiceAccount.Size = new System.Drawing.Size(50, 13);
            this._lblServiceAccount.TabIndex = 9;
            this._lblServiceAccount.Text = "Account:";
            // 
            // generalLabel
            // 
            this.generalLabel.Location = new System.Drawing.Point(3, 0);
            this.generalLabel.Name = "generalLabel";
            this.generalLabel.Size = new System.Drawing.Size(452, 18);
            this.generalLabel.TabIndex = 0;
            this.generalLabel.Text = "General";
            this.generalLabel.Click += new System.EventHandler(this.generalLabel_Click);
            // 
            // advancedLabel
            // 
            this.advancedLabel.Location = new System.Drawing.Point(4, 401);
            this.advancedLabel.Name = "advancedLabel";
            this.advancedLabel.Size = new System.Drawing.Size(451, 18);
            this.advancedLabel.TabIndex = 19;
            this.advancedLabel.Text = "Advanced";
            // 
            // osucSettingsLabel
            // 
            this.osucSettingsLabel.Location = new System.Drawing.Point(4, 55);
            this.osucSettingsLabel.Name = "osucSettingsLabel";
            this.osucSettingsLabel.Size = new System.Drawing.Size(451, 18);
            this.osucSettingsLabel.TabIndex = 2;
            this.osucSettingsLabel.Text = "Outlook Settings Update Client ";
            this.osucSettingsLabel.Click += new System.EventHandler(this.osucSettingsLabel_Click);
            // 
            // _txtServiceAccountPassword
            // 
            this._txtServiceAccountPassword.Border.Class = "TextBoxBorder";
            this._txtServiceAccountPassword.Location = new System.Drawing.Point(136, 208);
            this._txtServiceAccountPassword.Name = "_txtServiceAccountPassword";
            this._txtServiceAccountPassword.Size = new System.Drawing.Size(173, 20);
            this._txtServiceAccountPassword.TabIndex = 12;
            this._txtServiceAccountPassword.UseSystemPasswordChar = true;
            this._txtServiceAccountPassword.WordWrap = false;
            // 
            // _drServiceAccount
            // 
            this._drServiceAccount.Border.Class = "TextBoxBorder";
            this._drServiceAccount.ButtonCustom.Visible = true;
            this._drServiceAccount.Location = new System.Drawing.Point(135, 176);
            this._drServiceAccount.Name = "_drServiceAccount";
            this._drServiceAccount.Size = new System.Drawing.Size(174, 20);
            this._drServiceAccount.TabIndex = 10;
            // 
            // cbServerOWAUpdates
            // 
            this.cbServerOWAUpdates.AntiAlias = false;
            this.cbServerOWAUpdates.AutoSize = true;
            this.cbServerOWAUpdates.Location = new System.Drawing.Point(23, 150);
            this.cbServerOWAUpdates.Name = "cbServerOWAUpdates";
            this.cbServerOWAUpdates.Size = new System.Drawing.Size(328, 15);
            this.cbServerOWAUpdates.TabIndex = 8;
            this.cbServerOWAUpdates.Text = "Update Outlook Web Access signature && settings from server";
            this.cbServerOWAUpdates.TextColor = System.Drawing.SystemColors.WindowText;
            this.cbServerOWAUpdates.CheckedChanged += new System.EventHandler(this.cbServerOWAUpdates_CheckedChanged);
            // 
            // _txtExUpdateDeploymentFolder
            // 
            this._txtExUpdateDeploymentFolder.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this._txtExUpdateDeploymentFolder.Border.Class = "TextBoxBorder";
            this._txtExUpdateDeploymentFolder.ButtonCustom.Visible = true;
            this._txtExUpdateDeploymentFolder.Location = new System.Drawing.Point(118, 272);
            this._txtExUpdateDeploymentFolder.Name = "_txtExUpdateDeploymentFolder";
            this._txtExUpdateDeploymentFolder.Size = new System.Drawing.Size(401, 20);
            this._txtExUpdateDeploymentFolder.TabIndex = 16;
            this._txtExUpdateDeploymentFolder.ButtonCustomClick += new System.EventHandler(this._txtExUpdateCommandLine_ButtonCustomClick);
            this._txtExUpdateDeploymentFolder.DoubleClick += new System.EventHandler(this._txtExUpdateCommandLine_DoubleClick);
            // 
            // upUpdateInterval
            // 
            this.upUpdateInterval.BackgroundStyle.Class = "DateTimeInputBackground";
            this.upUpdateInterval.Location = new System.Drawing.Point(104, 112);
            this.upUpdateInterval.MaxValue = 14400;
            this.upUpdateInterval.MinValue = 5;
            this.upUpdateInterval.Name = "upUpdateInterval";
            this.upUpdateInterval.ShowUpDown = true;
            this.upUpdateInterval.Size = new System.Drawing.Size(68, 20);
            this.upUpdateInterval.TabIndex = 6;
            this.upUpdateInterval.Value = 15;
            this.upUpdateInterval.ValueChanged += new System.EventHandler(this.upUpdateInterval_ValueChanged);
            // 
            // cbEnabled
            // 
            this.cbEnabled.AntiAlias = false;
            this.cbEnabled.AutoSize = true;
            this.cbEnabled.Location = new System.Drawing.Point(23, 24);
            this.cbEnabled.Name = "cbEnabled";
            this.cbEnabled.Size = new System.Drawing.Size(194, 15);
            this.cbEnabled.TabIndex = 1;
            this.cbEnabled.Text = "Enable Signature Manager Policies";
            this.cbEnabled.TextColor = System.Drawing.SystemColors.WindowText;
            // 
            // cbUpdateMode
            // 
            this.cbUpdateMode.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cbUpdateMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbUpdateMode.FormattingEnabled = true;
            this.cbUpdateMode.Items.AddRange(new object[] {
            "Continuous",
            "Once"});
            this.cbUpdateMode.Location = new System.Drawing.Point(104, 85);
            this.cbUpdateMode.Name = "cbUpdateMode";
            this.cbUpdateMode.Size = new System.Drawing.Size(174, 21);
            this.cbUpdateMode.TabIndex = 4;
            this.cbUpdateMode.SelectedIndexChanged += new System.EventHandler(this.cbUpdateMode_SelectedIndexChanged);
            // 
            // upSignatureLength
            // 
            this.upSignatureLength.BackgroundStyle.Class = "TextBoxBorder";
            this.upSignatureLength.CutCopyMaskFormat = System.Windows.Forms.MaskFormat.ExcludePromptAndLiterals;
            this.upSignatureLength.HidePromptOnLeave = true;
            this.upSignatureLength.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Default;
            this.upSignatureLength.Location = new System.Drawing.Point(185, 427);
            this.upSignatureLength.Mask = "00000";
            this.upSignatureLength.Name = "upSignatureLength";
            this.upSignatureLength.PromptChar = ' ';
            this.upSignatureLength.Size = new System.Drawing.Size(68, 20);
            this.upSignatureLength.TabIndex = 21;
            this.upSignatureLength.Text = "";
            this.upSignatureLength.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
            this.upSignatureLength.TextMaskFormat = System.Windows.Forms.MaskFormat.ExcludePromptAndLiterals;
            this.upSignatureLength.Validated += new System.EventHandler(this.upSignatureLength_ValueChanged);
            // 
            // cbShowErrorBubbles
            // 
            this.cbShowErrorBubbles.AntiAlias = false;
            this.cbShowErrorBubbles.Location = new System.Drawing.Point(23, 346);
            this.cbShowErrorBubbles.Name = "cbShowErrorBubbles";
            this.cbShowErrorBubbles.Size = new System.Drawing.Size(120, 23);
            this.cbShowErrorBubbles.TabIndex = 17;
            this.cbShowErrorBubbles.Text = "Show Error Bubbles";
            this.cbShowErrorBubbles.TextColor = System.Drawing.SystemColors.WindowText;
            this.cbShowErrorBubbles.CheckedChanged += new System.EventHandler(this.cbShowErrorBubbles_CheckedChanged);
            // 
            // cbPause
            // 
            this.cbPause.AntiAlias = false;
            this.cbPause.Location = new System.Drawing.Point(23, 370);
            this.cbPause.Name = "cbPause";
            this.cbPause.Size = new System.Drawing.Size(54, 23);
            this.cbPause.TabIndex = 18;
            this.cbPause.Text = "Pause";
            this.cbPause.TextColor = System.Drawing.SystemColors.WindowText;
            this.cbPause.CheckedChanged += new System.EventHandler(this.cbPause_CheckedChanged);
            // 
            // _lblMailboxServer
            // 
            this._lblMailboxServer.AutoSize = true;
            this._lblMailboxServer.Location = new System.Drawing.Point(40, 244);
            this._lblMailboxServer.Name = "_lblMailboxServer";
            this._lblMailboxServer.Size = new System.Drawing.Size(58, 13);
            this._lblMailboxServer.TabIndex = 13;
            this._lblMailboxServer.Text = "CA Server:";
            // 
            // _txtMailboxServer
            // 
            this._txtMailboxServer.Border.Class = "TextBoxBorder";
            this._txtMailboxServer.Location = new System.Drawing.Point(136, 240);
            this._txtMailboxServer.Name = "_txtMailboxServer";
            this._txtMailboxServer.Size = new System.Drawing.Size(173, 20);
            this._txtMailboxServer.TabIndex = 14;
            this._txtMailboxServer.WordWrap = false;
            this._txtMailboxServer.TextChanged += new System.EventHandler(this._txtMailboxServer_TextChanged);
            // 
            // lblDomainAdminDeploymentShare
            // 
            this.lblDomainAdminDeploymentShare.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.lblDomainAdminDeploymentShare.ForeColor = System.Drawing.Color.Black;
            this.lblDomainAdminDeploymentShare.Location = new System.Drawing.Point(23, 300);
            this.lblDomainAdminDeploymentShare.Name = "lblDomainAdminDeploymentShare";
            this.lblDomainAdminDeploymentShare.Size = new System.Drawing.Size(496, 40);
            this.lblDomainAdminDeploymentShare.TabIndex = 23;
            this.lblDomainAdminDeploymentShare.Text = resources.GetString("lblDomainAdminDeploymentShare.Text");
            this.lblDomainAdminDeploymentShare.Visible = false;
            this.lblDomainAdminDeploymentShare.WordWrap = true;
            // 
            // EditPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Controls.Add(this.lblDomainAdminDeploymentShare);
            this.Controls.Add(this.cbPause);
            this.Controls.Add(this.cbShowErrorBubbles);
            this.Controls.Add(this.upSignatureLength);
            this.Controls.Add(this._txtMailboxServer);
            this.Controls.Add(this._lblMailboxServer);
            this.Controls.Add(this._txtServiceAccountPassword);
            this.Controls.Add(this._lblServiceAccountPassword);
            this.Controls.Add(this._drServiceAccount);
            this.Controls.Add(this._lblServiceAccount);
            this.Controls.Add(this.cbServerOWAUpdates);
            this.Controls.Add(this._txtExUpdateDeploymentFolder);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.upUpdateInterval);
            this.Controls.Add(this.generalLabel);
            this.Controls.Add(this.advancedLabel);
            this.Controls.Add(this.osucSettingsLabel);
            this.Controls.Add(this.cbEnabled);
            this.Controls.Add(this.owaSignatureLengthLabel);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.lblMinutes);
            this.Controls.Add(this.lblUpdateInterval);
            this.Controls.Add(this.cbUpdateMode);
            this.Controls.Add(this.label3);
            this.DoubleBuffered = true;
            this.Name = "EditPanel";
            this.Size = new System.Drawing.Size(554, 451);
            ((System.ComponentModel.ISupportInitialize)(this.upUpdateInterval)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

    }//EndClass

}	//EndNamespace
