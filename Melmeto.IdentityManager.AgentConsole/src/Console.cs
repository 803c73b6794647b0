/*
 * Runs the console form that keeps the licensed users list. On load it reads the signed licence
 * file, narrows it to one release and capability, loads the saved users into a dictionary keyed by
 * primary SMTP address, and fills the list view and labels. Add looks the typed address up in the
 * directory and stores the primary address with its display name, and Remove deletes the selected
 * keys. Either one enables Save, which writes the dictionary back through Users.SaveUsers.
 * ShowUsers rebuilds the view from the dictionary after each change, so the dictionary holds what
 * is both shown and saved.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Melmeto.IdentityManager.AgentConsole.Properties;
using Melmeto.IdentityManager.Core;
using Melmeto.LeanLicensing;

namespace Melmeto.IdentityManager.AgentConsole
{
    /// <summary>
    /// The alias manager console: edits the licensed users list (users.exc) that the send-as agent reads, and shows
    /// the licence the agent checks. The list holds each user's primary SMTP address, as the agent looks it up.
    /// </summary>
    public sealed partial class Console : Form
    {
        // The release and capability the send-as agent asks the licence about.
        private static readonly Guid EamReleaseGuid = new Guid("A00044E6-B3E4-4228-A043-B52743E53DFC");
        private static readonly Guid SendAsCapabilityGuid = new Guid("637CD799-E867-4924-BFA8-0D5CF672129E");
        private static readonly CapabilityVersion SendAsVersion = new CapabilityVersion(1, 0);
        /// <summary>
        /// The licence is read from this fixed path under the machine-wide application data folder,
        /// and the Licence tab shows the same path.
        /// </summary>
        private static readonly string LicenseFilePath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Melmeto Ltd\\Email Alias Manager\\license.lic";

        /// <summary>
        /// Starts empty and is replaced by Users.LoadUsers during load. Keys are primary SMTP
        /// addresses and values are display names, which may be null.
        /// </summary>
        private Dictionary<string, string> _users = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Null until ConsoleLoad runs, which is why ShowUsers tests it before asking for the user
        /// limit.
        /// </summary>
        private LicenseValidator _license;
        private TabPaddingCorrector _tabPaddingCorrector;

        public Console()
        {
            InitializeComponent();
            Icon = Resources.EAMIconTransparent;
            Text = Resources.FullProductName;
        }

        private void ConsoleLoad(object sender, EventArgs e)
        {
            // The licence must be read and narrowed to the capability before the splash appears,
            // because the splash text comes from GetLicenseStatusText.
            _license = LicenseValidator.FromSignedLicense(LicenseFilePath);
            _license.SetCapabilityOfInterest(EamReleaseGuid, SendAsCapabilityGuid, SendAsVersion);

            var splashManager = new SplashManager();
            splashManager.CommenceSplash(false, GetLicenseStatusText());

            _users = Users.LoadUsers();
            ShowUsers();
            labelLicenseStatus.Text = GetLicenseStatusText();
            labelLicenseFile.Text = LicenseFilePath;
            // Created once the tab control exists, and Dispose releases its handle.
            _tabPaddingCorrector = new TabPaddingCorrector(tabControl);

            splashManager.ConcludeSplash();
            Activate();
        }

        private string GetLicenseStatusText()
        {
            if (_license.IsNoLicense())
            {
                return "No licence is installed: the agent changes no sender address.";
            }

            if (!_license.IsLicensed())
            {
                return "The licence is not valid: the agent changes no sender address.";
            }

            // The checks run from no licence, to an invalid licence, to the user limit, so a user
            // count is shown only for a valid licence.
            return _license.UserCountIsUnlimited()
                       ? "Licensed for an unlimited number of users."
                       : string.Format(CultureInfo.CurrentCulture, "Licensed for {0} users.", _license.UserCountLimit());
        }

        private void ShowUsers()
        {
            listViewUsers.BeginUpdate();
            listViewUsers.Items.Clear();
            // Rows are sorted by address without regard to case, whatever comparer the loaded
            // dictionary uses. Each item's Name is set to the exact key so that Remove can find
            // it.
            foreach (var user in _users.OrderBy(u => u.Key, StringComparer.OrdinalIgnoreCase))
            {
                listViewUsers.Items.Add(new ListViewItem(new[] { user.Key, user.Value ?? string.Empty }) { Name = user.Key });
            }
            listViewUsers.EndUpdate();

            // With a valid limited licence, 3 users and a limit of 10 give "3 of 10 licensed
            // users". With no licence, an invalid one or an unlimited one, the label reads "3
            // users".
            labelUserCount.Text = _license != null && _license.IsLicensed() && !_license.UserCountIsUnlimited()
                                      ? string.Format(CultureInfo.CurrentCulture, "{0} of {1} licensed users", _users.Count, _license.UserCountLimit())
                                      : string.Format(CultureInfo.CurrentCulture, "{0} users", _users.Count);
        }

        private void ButtonAddClick(object sender, EventArgs e)
        {
            var address = textBoxAddress.Text.Trim();
            // Input that is empty or only whitespace does nothing.
            if (address.Length == 0)
            {
                return;
            }

            // The agent matches the sender's primary address, so that is what the list keeps.
            var user = Utilities.GetADUser(address, false);
            if (string.IsNullOrEmpty(user.PrimarySMTPAddress))
            {
                MessageBox.Show(this, string.Format(CultureInfo.CurrentCulture, "No directory user has the address '{0}'.", address),
                                Resources.FullProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // An address already in the list is not added again and does not enable Save, but the
            // text box is still cleared.
            if (!_users.ContainsKey(user.PrimarySMTPAddress))
            {
                _users.Add(user.PrimarySMTPAddress, user.DisplayName);
                buttonSave.Enabled = true;
            }

            textBoxAddress.Clear();
            ShowUsers();
        }

        private void ButtonRemoveClick(object sender, EventArgs e)
        {
            foreach (ListViewItem item in listViewUsers.SelectedItems)
            {
                // Each item's Name is the dictionary key. The view keeps its items until ShowUsers
                // runs after the loop, so the selection being enumerated does not change. With
                // nothing selected, Save keeps its current state.
                _users.Remove(item.Name);
                buttonSave.Enabled = true;
            }

            ShowUsers();
        }

        private void ButtonSaveClick(object sender, EventArgs e)
        {
            // Users.SaveUsers needs the product folder to exist.
            Directory.CreateDirectory(Users.UsersFilePath.Substring(0, Users.UsersFilePath.LastIndexOf('\\')));
            // Disabling Save marks the dictionary as matching the saved file until the next Add or
            // Remove.
            Users.SaveUsers(_users);
            buttonSave.Enabled = false;
        }

        private void ListViewUsersSelectedIndexChanged(object sender, EventArgs e)
        {
            // Remove is usable only while at least one row is selected.
            buttonRemove.Enabled = listViewUsers.SelectedItems.Count > 0;
        }

        private void TextBoxAddressTextChanged(object sender, EventArgs e)
        {
            buttonAdd.Enabled = textBoxAddress.Text.Trim().Length > 0;
        }

        private void ButtonCloseClick(object sender, EventArgs e)
        {
            Close();
        }
    }
}
