/*
 * Runs a five-page setup wizard for the Sent Items update service's logon account and keeps the
 * chosen account in the "Sent Items Update" registry key. The constructor builds the pages and
 * fills in the user name from that key, and only after that clears the stored values. When the
 * user leaves the user-name page with Next, OnBeforeNavigate decides whether the create-user page
 * is visited. It also copies the credentials into the later pages and writes the user name and a
 * DES-encrypted, Base64 password back to the key.
 */
using System;
using System.Drawing;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Win32;
using Melmeto.Common.UI;
using Melmeto.Common.UI.Wizard;
using Melmeto.Connectors.MailRules.ExchangeUpdateService.Resources;
using Melmeto.PolicyProcessingEngine;
using MelmeTo = Melmeto;

namespace Melmeto.Connectors.MailRules.ExchangeUpdateService
{
    public class ConfigWizard : Common.UI.Wizard.Wizard
    {
        private ConfigurationWizard.WelcomeWizardPage titleWizardPage;
        private ConfigurationWizard.UserNameSelectionWizardPage userPage;
        private ConfigurationWizard.CreateUserWizardPage createUserWizardPage;
        private ConfigurationWizard.GrantRightsWizardPage grantRightsWizardPage;
        private ConfigurationWizard.SummaryWizardPage finishWizardPage;
        /// <summary>
        /// These sixteen bytes are the key material for EncryptPassword: the first eight become the
        /// DES key and the last eight the initialization vector, so decrypting the stored password
        /// needs this same GUID.
        /// </summary>
        private Guid FeatureId = new Guid("{8E857983-6672-404d-B2B9-9DC44E13FDE2}");

        public ConfigWizard()
        {
            ReleaseInformation releaseInformation = new ReleaseInformation();
            releaseInformation.ReleaseFamily = "Mail Disclaimers 1.0";
            releaseInformation.ReleaseId = new Guid("8918d7cd-d7c1-4309-855f-7b74a47ef786");
            AddPages();
            // This runs after AddPages, so the user name read there stays as the page's default
            // even though the stored value is deleted here; if the two calls were swapped, the
            // page would keep whatever UserName it starts with.
            ResetSentItemsUpdateValues();
        }

        private void AddPages()
        {
            // OpenSubKey opens the key read-only and returns null when the key does not exist yet,
            // as on a first run, which the check below handles.
            using (RegistryKey localMachineRoot = MelmeTo.Common.Information.LocalMachineRegistryRoot)
            using (RegistryKey sentItemsUpdateRoot = localMachineRoot.OpenSubKey(@"Sent Items Update"))
            {
                WizardForm.Text = WizardForm.Title =
                    "Melmeto Mail Disclaimers Sent Items Update Configuration Wizard";
                WizardForm.WizardIcon = IconLibrary.ToBitmap(Melmeto.Connectors.MailRules.ExchangeUpdateService.Resources.Icons.Services, WizardForm.WizardIcon.Size);
                WizardForm.ShowInTaskbar = true;

                titleWizardPage = new ConfigurationWizard.WelcomeWizardPage();
                titleWizardPage.Info =
                    string.Format("This wizard will guide you through the configuration of the service used by the Sent Items update feature.  This feature ensures that when Melmeto Mail Disclaimers processes an internal or outbound message, the changes are written back to the Sent Items folder of the user who sent it. {0}{0}During this wizard you will: {0}{0}" +
                                  "  • Set up an account and password for the service to use for logon.{0}{0}" +
                                  "  • Give this account ‘logon as a service’ rights.{0}{0}" +
                                  "  • Give this account full access to all mailboxes in the Exchange organization.{0}{0}" +
                                  "  • Start the Melmeto Mail Disclaimers Sent Items Update service.", Environment.NewLine);

                userPage = new ConfigurationWizard.UserNameSelectionWizardPage();
                if (sentItemsUpdateRoot != null)
                {
                    // GetValue falls back to the page's current user name when no UserName value
                    // is stored.
                    userPage.UserName = (string)sentItemsUpdateRoot.GetValue("UserName", userPage.UserName);
                }

                createUserWizardPage = new ConfigurationWizard.CreateUserWizardPage();
                createUserWizardPage.ParentPage = userPage;

                grantRightsWizardPage = new ConfigurationWizard.GrantRightsWizardPage();

                finishWizardPage = new ConfigurationWizard.SummaryWizardPage();

                // Pages are added in display order, while OnBeforeNavigate decides at run time
                // whether the create-user page is visited or skipped.
                AddPage(titleWizardPage);
                AddPage(userPage);
                AddPage(createUserWizardPage);
                AddPage(grantRightsWizardPage);
                AddPage(finishWizardPage);
            }
        }

        private static void ResetSentItemsUpdateValues()
        {
            using (RegistryKey sentItemsUpdateRoot = SentItemsUpdateKey)
            {
                // The false argument makes a missing value a no-op rather than an exception, so a
                // freshly created key is reset without failing.
                sentItemsUpdateRoot.DeleteValue("UserName", false);
                sentItemsUpdateRoot.DeleteValue("Password", false);
                sentItemsUpdateRoot.DeleteValue("ManualConfig", false);
            }
        }

        /// <summary>
        /// Returns Base64 ciphertext, or an empty string for a null or empty password or for any
        /// exception during encryption; in both cases OnBeforeNavigate stores an empty Password
        /// value.
        /// </summary>
        private string EncryptPassword(string password)
        {
            try
            {
                if (string.IsNullOrEmpty(password))
                {
                    return string.Empty;
                }

                // UTF-16 gives two bytes per character: a five-character password yields 10 bytes,
                // DES pads them to two 8-byte blocks, and the 16 ciphertext bytes become 24 Base64
                // characters.
                byte[] pbPasswordToEncrypt = System.Text.Encoding.Unicode.GetBytes(password);
                byte[] featureIdByteArray = this.FeatureId.ToByteArray();

                //Assigning the first 8 bytes of feature id to rgKey and next 8 bytes to rgIV
                byte[] rgKey = new byte[8];
                byte[] rgIV = new byte[8];

                Array.Copy(featureIdByteArray, rgKey, 8);
                Array.Copy(featureIdByteArray, 8, rgIV, 0, 8);

                DESCryptoServiceProvider cypher = new DESCryptoServiceProvider();
                MemoryStream memoryStream = new MemoryStream();

                CryptoStream cryptoStream = new CryptoStream(memoryStream, cypher.CreateEncryptor(rgKey, rgIV),
                                                             CryptoStreamMode.Write);
                cryptoStream.Write(pbPasswordToEncrypt, 0, pbPasswordToEncrypt.Length);
                // FlushFinalBlock writes the padded last block into memoryStream; calling ToArray
                // before it would drop that block.
                cryptoStream.FlushFinalBlock();

                return Convert.ToBase64String(memoryStream.ToArray());
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Opens the key writable, creating it if it is missing. The root is released here, but the
        /// caller owns the returned key and must dispose it.
        /// </summary>
        private static RegistryKey SentItemsUpdateKey
        {
            get
            {
                using (RegistryKey localMachineRoot = MelmeTo.Common.Information.LocalMachineRegistryRoot)
                {
                    return localMachineRoot.CreateSubKey(@"Sent Items Update");
                }
            }
        }

        protected override void OnBeforeNavigate(WizardNavigateEventArgs e)
        {
            base.OnBeforeNavigate(e);
            // Only Next from the user-name page gets the extra handling; every other move goes
            // through the base handling alone.
            if ((e.Action == ControlActions.Next) && (e.CurrentPage == userPage))
            {
                // When an existing account is reused, the create-user page is skipped, and
                // PreviousPage is rewired so that Back from the rights page returns to the page
                // that was actually shown.
                if (userPage.CreateNewUser == false)
                {
                    userPage.NextPage = grantRightsWizardPage;
                    grantRightsWizardPage.PreviousPage = userPage;
                }
                else
                {
                    userPage.NextPage = createUserWizardPage;
                    grantRightsWizardPage.PreviousPage = createUserWizardPage;
                    createUserWizardPage.UserName = userPage.UserName;
                    createUserWizardPage.Password = userPage.UserPassword;
                }

                grantRightsWizardPage.UserName = userPage.UserName;
                grantRightsWizardPage.Password = userPage.UserPassword;

                // The values are saved on every Next from this page, so going back and choosing
                // another account overwrites what is stored.
                using (RegistryKey sentItemsUpdateRoot = SentItemsUpdateKey)
                {
                    sentItemsUpdateRoot.SetValue("UserName", userPage.UserName);
                    sentItemsUpdateRoot.SetValue("Password", EncryptPassword(userPage.UserPassword));
                }
            }
        }
    }
}
