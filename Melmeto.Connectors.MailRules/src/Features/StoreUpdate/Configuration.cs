/*
 * Holds the Sent Items Update feature's settings and moves its service account between machines.
 * The two settings objects live in the property bag defined in DefineProperties, and Enabled comes
 * from FeatureSettings. When enabled, Export copies the account name, the stored password and the
 * ManualConfig flag from the "Sent Items Update" registry key into a DeploymentInfo. Import writes
 * them back on the target and, unless ManualConfig is set, runs ConfigureService. ConfigureService
 * stops the service, grants the logon right, sets the logon account with the decrypted password,
 * adds the account to the local administrators and restarts the service. Scan reruns that service
 * setup from the stored registry values.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.ServiceProcess;
using System.Security.Cryptography;
using System.IO;
using System.Xml.Serialization;
using Microsoft.Win32;

using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.Feature;
using Melmeto.Connectors.MailRules.Features.StoreUpdate.UI;
using Melmeto.Common;
using Melmeto.Common.Win32;

namespace Melmeto.Connectors.MailRules.Features.StoreUpdate
{
    public class Configuration : PPEObject, IPPEFeatureConfiguration, IPPEInitialize<FeatureDeclaration>, IDisposable, IRemoteDeploy, IEnvironmentScan
    {
        #region Property Names

        public static class PropertyNames
        {
            /// <summary>
            /// The name of the status settings property
            /// </summary>
            public const string StatusSettings = "Connectors.MailRules.Features.StoreUpdate.StatusSettings";

            /// <summary>
            /// The name of the feature settings property
            /// </summary>
            public const string FeatureSettings = "Connectors.MailRules.Features.StoreUpdate.FeatureSettings";

        }

        #endregion

        /// <summary>
        /// Set by Initialize and returned by Declaration; it is null until Initialize runs.
        /// </summary>
        private FeatureDeclaration _declaration;

        private Feature feature;

        protected override void DefineProperties()
        {
            // Each entry defaults to a fresh settings object; the typed StatusSettings and
            // FeatureSettings properties cast these entries, so the names and types here must
            // match theirs.
            base.DefineProperty(PropertyNames.StatusSettings, typeof(StatusSettings), new StatusSettings());
            base.DefineProperty(PropertyNames.FeatureSettings, typeof(FeatureSettings), new FeatureSettings());
        }

        #region IPPEConfigurable Members

        public override void OnDeserialize()
        {
            base.OnDeserialize();
        }

        #endregion

        #region IPPEFeatureConfiguration Members

        public IList<Control> ConfigurationPanels
        {
            get
            {
                // New panel instances are built on every read, so each read hands out controls not
                // shared with earlier reads.
                return new Control[] { new StoreUpdateSettingsPanel(), new StoreUpdateStatusPanel() };
            }
        }

        /// <summary>
        /// This and the input, output, children and sheet-type members return null rather than
        /// empty values, so callers must handle null.
        /// </summary>
        public IList<Control> InputPanels
        {
            get
            {
                return null;
            }
        }

        public IList<Control> OutputPanels
        {
            get
            {
                return null;
            }
        }

        public IPPEFeatureInput Input
        {
            get
            {
                return null;
            }
        }

        public IPPEFeatureOutput Output
        {
            get
            {
                return null;
            }
        }

        #endregion

        #region IPPEConfigurable Members


        public PPEObject Instance
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Reads and writes the property bag by full property name; for example,
        /// this[PropertyNames.FeatureSettings] is the same object that FeatureSettings returns.
        /// </summary>
        public object this[string property]
        {
            get
            {
                return this.Properties[property].Value;
            }
            set
            {
                this.Properties[property].Value = value;
            }
        }

        #endregion

        #region IMelmetoFeature Members

        /// <summary>
        /// Indicates whether the feature is enabled
        /// </summary>
        public bool Enabled
        {
            get
            {
                // Read afresh on each call; while FeatureSettings.Enabled is false, Export, Import
                // and Scan do nothing.
                return FeatureSettings.Enabled;
            }
        }

        /// <summary>
        /// The Enabled property has changed
        /// </summary>
        public event EventHandler EnabledChanged;

        /// <summary>
        /// Raises the EnabledChanged event
        /// </summary>
        /// <param name="e"></param>
        public void OnEnabledChanged(EventArgs e)
        {
            if (EnabledChanged != null)
                EnabledChanged(this, e);
        }


        #endregion

        #region IPPEFeature Members

        public void Initialize(FeatureDeclaration declaration)
        {
            _declaration = declaration;
        }

        /// <summary>
        /// A reference to the definition of the FeatureConfiguration
        /// </summary>
        public FeatureDeclaration Declaration
        {
            get
            {
                return _declaration;
            }
        }

        /// <summary>
        /// A container for the resources of the feature
        /// </summary>
        public IPPEFeatureResource Resources
        {
            get
            {
                return _resource;
            }
        }

        #endregion

        #region IHidden Members

        public bool Hidden { get; set; }

        #endregion

        /// <summary>
        /// XmlIgnore keeps the feature out of XML serialization.
        /// </summary>
        [XmlIgnore]
        public Feature Feature
        {
            get
            {
                return feature;
            }
            set
            {
                // The value goes to FeatureSettings.Feature and then to the field, so both hold
                // the same reference.
                feature = FeatureSettings.Feature = value;
            }
        }

        #region IRepairable Members

        public void DoRepair()
        {

        }

        public void DoUpgrade()
        {
        }

        #endregion

        #region IInstallable Members

        public void DoInstall()
        {
        }
        #endregion

        #region IPPEFeature Members

        public PPEObjectCollection<PPEObject> Children
        {
            get
            {
                return null;
            }
        }

        #endregion

        #region IPPEFeatureConfiguration Members


        public Type SheetType
        {
            get
            {
                return null;
            }
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
        }

        #endregion

        /// <summary>
        /// Used only by the connection labels; ConfigureService names the service with its own
        /// literal of the same text, so the two must be changed together.
        /// </summary>
        private readonly string serviceName = "Melmeto Mail Disclaimers Sent Items Update Service";

        #region IStatusConfigurator Members

        public string ConnectSuccessLabel
        {
            get { return string.Format("Successfully connected to the {0}.", serviceName); }
        }

        public string ConnectFailLabel
        {
            get { return string.Format("Unable to connect to the {0}. Please ensure that it is started.", serviceName); }
        }

        public string ConnectingLabel
        {
            get { return string.Format("Attempting to connect to the {0}.", serviceName); }
        }

        /// <summary>
        /// Created with the object and never reassigned, so Resources does not return null.
        /// </summary>
        private Resources _resource = new Resources();
        
        /// <summary>
        /// The status settings.
        /// </summary>
        public StatusSettings StatusSettings
        {
            get
            {
                return (StatusSettings)this.Properties[PropertyNames.StatusSettings].Value;
            }
            set
            {
                this.Properties[PropertyNames.StatusSettings].Value = value;
            }
        }
        /// <summary>
        /// The feature level settings.
        /// </summary>
        public FeatureSettings FeatureSettings
        {
            get
            {
                return (FeatureSettings)this.Properties[PropertyNames.FeatureSettings].Value;
            }
            set
            {
                this.Properties[PropertyNames.FeatureSettings].Value = value;
            }
        }

        /// <summary>
        /// Its 16 bytes supply DecryptPassword's key (bytes 0 to 7) and IV (bytes 8 to 15), so
        /// changing it leaves stored passwords undecryptable.
        /// </summary>
        Guid FeatureId = new Guid("{8E857983-6672-404d-B2B9-9DC44E13FDE2}");

        #endregion

        #region IPPEFeaturePayload Members

        public void Export(DeploymentInfo info)
        {
            // When enabled, a missing registry key throws a user exception instead of producing an
            // empty export.
            if (Enabled)
            {
                using (RegistryKey regKey = Information.ReadOnlyLocalMachineRegistryRoot)
                {
                    using (RegistryKey melmetoSubKey = regKey.OpenSubKey("Sent Items Update"))
                    {
                        if (melmetoSubKey == null)
                        {
                            throw new MelmetoUserException("Invalid Sent Items Update Account", "The account information used for the sent items update " +
                                    "service account is incorrect. Please run configuration setup for the sent items update feature.");
                        }

                        // Values are exported as stored, with "" for a missing name or password
                        // and 0 for a missing ManualConfig. The password is not decrypted here;
                        // ConfigureService decrypts it after Import.
                        info.AddItem("UserName", melmetoSubKey.GetValue("UserName", ""));
                        info.AddItem("Password", melmetoSubKey.GetValue("Password", ""));
                        info.AddItem("ManualConfig", melmetoSubKey.GetValue("ManualConfig", 0));
                    }
                }
            }
        }

        private string GetName(string fullName)
        {
            int slashPos = fullName.IndexOf('\\');
            return fullName.Substring(slashPos + 1, fullName.Length - slashPos - 1);
        }

        private string GetDomain(string fullName)
        {
            int slashPos = fullName.IndexOf('\\');
            if (slashPos < 0)
            {
                return string.Empty;
            }
            return fullName.Substring(0, slashPos);
        }

        private string DecryptPassword(string password)
        {
            try
            {
                // This is thrown inside the try, so the catch below replaces it with an exception
                // carrying the same message.
                if (string.IsNullOrEmpty(password))
                {
                    throw new MelmetoUserException("Invalid Password","The password used for the sent items update " +
                        "service account is incorrect. Please run configuration setup for the sent items update feature.");
                }

                // The stored text must be Base64 of DES ciphertext whose plain bytes are UTF-16;
                // text that is not Base64 throws here and lands in the catch.
                Byte[] encryptedBytes = System.Convert.FromBase64String(password);              
                using (DESCryptoServiceProvider cryptoProvider = new DESCryptoServiceProvider())
                {
                Byte[] tmpBytes = FeatureId.ToByteArray();

                byte[] key = new byte[8];
                byte[] iv = new byte[8];
                Array.Copy(tmpBytes, key, 8);
                Array.Copy(tmpBytes, 8, iv, 0, 8);

                using (MemoryStream OutStream = new MemoryStream())
                using (ICryptoTransform decryptor = cryptoProvider.CreateDecryptor(key, iv))
                using (CryptoStream inputFile = new CryptoStream(OutStream, decryptor, CryptoStreamMode.Write))
                {
                inputFile.Write(encryptedBytes, 0, encryptedBytes.Length);
                // FlushFinalBlock processes the last block and its padding; bad padding or a wrong
                // key throws here.
                inputFile.FlushFinalBlock();

                // The output is read inside the using block, before disposal closes the wrapped
                // memory stream.
                return System.Text.UnicodeEncoding.Unicode.GetString(OutStream.ToArray());
                }
                }
            }
            catch (Exception)
            {
                // Every failure, whether empty input, bad Base64 or a cryptographic error, reaches
                // the caller as this one user exception.
                throw new MelmetoUserException("Invalid Password","The password used for the sent items update " +
                        "service account is incorrect. Please run configuration setup for the sent items update feature.");
            }
        }

        private void ConfigureService(string serviceAccount, string serviceAccountPassword, bool configure)
        {
            using (ServiceControllerEx controller = new ServiceControllerEx("Melmeto Mail Disclaimers Sent Items Update Service"))
            {
                try
                {
                    // Any exception while reading the status or stopping the service is swallowed,
                    // and account setup goes on.
                    bool ServiceIsRunning = (controller.Status == ServiceControllerStatus.Running);
                    if (ServiceIsRunning)
                    {
                        // The service is stopped and waited on before the logon account changes,
                        // so the later Start runs under the new account.
                        controller.StopAndWait();
                    }
                    
                }
                catch (Exception)
                {
                }

                using (PolicyRights Rights = new PolicyRights(serviceAccount))
                {
                    bool HasRight = false;
                    try
                    {
                        // A Win32Exception with native error code 2 leaves HasRight false, so the
                        // right is added below. Any other Win32 error propagates, and a service
                        // stopped above stays stopped.
                        HasRight = Rights.HasRight(PolicyRights.Rights.SE_LOGON_SERVICE);
                    }
                    catch (System.ComponentModel.Win32Exception win32ex)
                    {
                        if(win32ex.NativeErrorCode != 2)
                        {
                            // Not the error we were expecting.
                            throw;
                        }
                    }
                    
                    if (!HasRight)
                    {
                        Rights.AddRight(PolicyRights.Rights.SE_LOGON_SERVICE);
                    }

                    // Decryption happens only after the right is granted, so a bad password throws
                    // with the right already added and the service still stopped.
                    controller.SetLogonUser(serviceAccount, DecryptPassword(serviceAccountPassword));

                    // The domain and name are split at the first backslash; an account without one
                    // passes an empty domain.
                    Rights.AddUserToLocalAdministratorGroup(GetDomain(serviceAccount), GetName(serviceAccount));

                }

                try
                {
                    // A failure to start the service is rethrown to the caller of Import or Scan.
                    controller.Start();
                }
                catch(Exception)
                {
                    throw;
                }
            }   
        }

        public void Import(Dictionary<string, object> data)
        {
            if (Enabled)
            {
                // All three keys must be present or the indexer throws. Convert.ToBoolean turns an
                // exported 0 or 1 into false or true.
                string UserAccount = (string)data["UserName"];
                string password = (string)data["Password"];
                bool manualConfig = System.Convert.ToBoolean(data["ManualConfig"]);
                
                using (RegistryKey regKey = Information.LocalMachineRegistryRoot)
                {
                    // CreateSubKey opens the key if it exists; in manual mode, any UserName and
                    // Password already stored are left untouched.
                    using (RegistryKey melmetoSubKey = regKey.CreateSubKey("Sent Items Update"))
                    {
                        // A bool stored as DWord is written as 0 or 1, the integer form that Scan
                        // casts back.
                        melmetoSubKey.SetValue("ManualConfig", manualConfig, RegistryValueKind.DWord);

                        if (!manualConfig)
                        {                            
                            melmetoSubKey.SetValue("UserName", UserAccount);
                            melmetoSubKey.SetValue("Password", password);
                        }
                    }
                }
                
                if (!manualConfig)
                {
                    // Service setup runs after the registry write, so a failure here leaves the
                    // new values stored.
                    ConfigureService(UserAccount, password, true);
                }
            }
        }

        #endregion

        #region IEnvironmentScan Members

        public void Scan()
        {
            if (Enabled)
            {
                using (RegistryKey regKey = Information.ReadOnlyLocalMachineRegistryRoot)
                {
                    using (RegistryKey melmetoSubKey = regKey.OpenSubKey("Sent Items Update"))
                    {
                        if (melmetoSubKey == null)
                            throw new MelmetoUserException("Invalid Sent Items Update Account",
                                "The account information used for the sent items update service account is incorrect. " +
                                        "Please run configuration setup for the Sent Items Update feature.");

                        // The value is read as an int, with a missing value counting as 0. Any
                        // nonzero value means manual configuration and skips the service setup.
                        bool manualConfig = (int)melmetoSubKey.GetValue("ManualConfig", 0) == 0 ? false : true;
                        
                        if (!manualConfig)
                        {
                            // A missing UserName or Password becomes ""; an empty password ends in
                            // DecryptPassword's "Invalid Password" exception inside
                            // ConfigureService.
                            string UserAccount = (string)melmetoSubKey.GetValue("UserName", "");
                            string password = (string)melmetoSubKey.GetValue("Password", "");                            
                            ConfigureService(UserAccount, password, true);
                        }
                        
                    }
                }
            }
        }

        #endregion
    }
}
