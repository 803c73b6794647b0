/*
 * Holds the connector-wide settings for the Outlook settings connector in the policy engine's
 * property bag, checks them with weak and strong validators, and carries out deployment side
 * effects when the configuration changes. DefineProperties registers every property with its
 * default and validators and hooks change events that raise UpdateServiceAccount, which gates the
 * service-account password check. The service-account password is kept as a read-only SecureString
 * and persisted as DES-encrypted base64 whose key and IV come from the service account's object
 * GUID, so encryption and decryption only agree while the same account is set. Deploy writes
 * ExSync.cfg into the deployment folder, and also into the previous folder when the folder
 * changes, and hands client deployment to Setup. The class also serves the template gallery,
 * loading, saving, importing and previewing signature, disclaimer and campaign templates told
 * apart by item-type GUIDs.
 */
using System;
using System.IO;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Security.Principal;
using System.ServiceProcess;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using Melmeto.IO;
using Melmeto.Common;
using Melmeto.Common.Extensions;
using Melmeto.Common.Gallery;
using Melmeto.Common.Gallery.Feature;
using Melmeto.Common.UI;
using Melmeto.Common.Win32;
using Melmeto.Connectors.OutlookSettings.Templates.UI;
using Melmeto.Data.Templates.Specialized;
using Melmeto.DirectoryServices;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.Export;
using Melmeto.Data.Templates;
using Melmeto.DirectoryServices.UI;
using Environment = System.Environment;

namespace Melmeto.Connectors.OutlookSettings
{
    [Serializable]
    public partial class Settings :
        ConnectorSettings,
        ITemplateGalleryHost2,
        ITemplateGalleryHost3,
        IEnvironmentScan,
        IRequireDeployment
    {
        /// <summary>
        /// Keys into the Properties bag. The typed accessors below index Properties with these
        /// keys, so DefineProperties must have run before any accessor is used.
        /// </summary>
        public struct PropertyNames
        {
            public static readonly string OSUCUpdateMode = "Connectors.OutlookOptions.Settings.OSUCUpdateMode";
            public static readonly string OSUCPollingInterval = "Connectors.OutlookOptions.Settings.OSUCPollingInterval";
            public static readonly string OWASignatureSize = "Connectors.OutlookOptions.Settings.OWASignatureSize";
            public static readonly string OSUCWebServiceVirtualDirectory = "Connectors.OutlookOptions.Settings.OSUCWebServiceVirtualDirectory";
            public static readonly string ServerOWAUpdates = "Connectors.OutlookOptions.Settings.ServerOWAUpdates";
            public static readonly string ServiceAccount = "Connectors.OutlookOptions.Settings.ServiceAccount";
            public static readonly string ServiceAccountMailboxServer = "Connectors.OutlookOptions.Settings.ServiceAccountMailboxServer";
            public static readonly string ServiceAccountPassword = "Connectors.OutlookOptions.Settings.ServiceAccountPassword";
            public static readonly string OSUCDeploymentFolder = "Connectors.OutlookOptions.Settings.OSUCDeploymentFolder";
            public static readonly string ShowOSUCErrorBubbles = "Connectors.OutlookOptions.Settings.ShowOSUCErrorBubbles";
            public static readonly string PauseOSUC = "Connectors.OutlookOptions.Settings.PauseOSUC";
        }

        /// <summary>
        /// Raised by the change handlers for the service account, its password and
        /// ServerOWAUpdates, and cleared on revert or when the object reports itself unmodified;
        /// StrongValidateServiceAccount only checks the password while it is true.
        /// </summary>
        private bool _updateServiceAccount = false;
        /// <summary>
        /// Gallery item-type identifiers written into and read from template container manifests;
        /// GetTemplate and Serialize map them to CampaignTemplate, DisclaimerTemplate and
        /// SignatureTemplate.
        /// </summary>
        private Guid CampaignItemType = new Guid("BAFB2C18-AE99-4fc3-81B8-7EE729CFBBE0");
        private Guid DisclaimerItemType = new Guid("3DAAD137-37E9-42e7-BFE9-084B5C891AC0");
        private Guid SignatureItemType = new Guid("B474572D-A903-4158-A2D3-8340BAE72E2A");

        /// <summary>
        /// Not serialized, so a loaded Settings object always starts with the flag false.
        /// </summary>
        [XmlIgnore]
        public bool UpdateServiceAccount
        {
            // A revert object always reports false, whatever has been stored.
            get
            {
                if (IsRevertObject)
                {
                    return false;
                }
                return _updateServiceAccount;
            }

            // Writes to a revert object are dropped, so the handlers cannot raise the flag on it.
            set
            {
                if (!IsRevertObject)
                {
                    _updateServiceAccount = value;
                }
            }
        }

        #region Properties

        public OSUCUpdateMode OSUCUpdateMode
        {
            // A direct cast, so the stored value must be a boxed OSUCUpdateMode; any other type
            // throws InvalidCastException.
            get { return (OSUCUpdateMode) Properties[PropertyNames.OSUCUpdateMode].Value; }
            set { Properties[PropertyNames.OSUCUpdateMode].Value = value; }
        }

        public uint OSUCPollingInterval
        {
            // Convert.ToUInt32 accepts any convertible stored value, so a boxed int 15 reads as
            // 15u, while a negative value throws OverflowException.
            get { return Convert.ToUInt32(Properties[PropertyNames.OSUCPollingInterval].Value); }
            set { Properties[PropertyNames.OSUCPollingInterval].Value = value; }
        }

        public uint OWASignatureSize
        {
            // Read the same way as the polling interval; the default defined below is 4096.
            get { return Convert.ToUInt32(Properties[PropertyNames.OWASignatureSize].Value); }
            set { Properties[PropertyNames.OWASignatureSize].Value = value; }
        }

        /// <summary>
        /// Order matters here: each property must exist before its change event can be hooked
        /// below. Defaults are Continuous, 15, 4096, false for the three flags, an empty mailbox
        /// server and deployment folder, no service account and an empty SecureString. The fourth
        /// argument is the ordinary validator and the fifth, where given, the strong validator.
        /// </summary>
        protected override void  DefineProperties()
        {
            base.DefineProperties();
            DefineProperty(PropertyNames.OSUCUpdateMode, typeof (OSUCUpdateMode), Melmeto.Connectors.OutlookSettings.OSUCUpdateMode.Continuous, null);
            DefineProperty(PropertyNames.OSUCPollingInterval, typeof (uint), (uint) 15, null);
            DefineProperty(PropertyNames.OWASignatureSize, typeof (uint), (uint) 4096, ValidateOWASignatureSize);
            // The default URL is computed every time properties are defined, reading network and
            // registry state then; any failure gives an empty string.
            DefineProperty(PropertyNames.OSUCWebServiceVirtualDirectory, typeof(string), BuildDefaultWebServiceUrl(), null, StrongValidateVirtualDirectory);
            DefineProperty(PropertyNames.ServerOWAUpdates, typeof (bool), false, null);
            DefineProperty(PropertyNames.ServiceAccount, typeof (LocalDirectoryEntry), null, ValidateServiceAccount, StrongValidateServiceAccount);
            DefineProperty(PropertyNames.ServiceAccountMailboxServer, typeof (string), string.Empty);
            // This default does not pass through the SecureServiceAccountPassword setter.
            DefineProperty(PropertyNames.ServiceAccountPassword, typeof (SecureString), new SecureString(), ValidatePassword);
            DefineProperty(PropertyNames.OSUCDeploymentFolder, typeof (string), string.Empty, ValidateOSUCDeploymentFolder, StrongValidateOSUCDeploymentFolder);
            DefineProperty(PropertyNames.ShowOSUCErrorBubbles, typeof (bool), false, ValidateShowOSUCErrorBubbles);
            DefineProperty(PropertyNames.PauseOSUC, typeof (bool), false, ValidatePauseOSUC);

            // Changing the account, its password or OWA server updates means the account has to be
            // checked again, so each of these handlers sets UpdateServiceAccount.
            Properties[PropertyNames.ServiceAccount].PPEPropertyChanged += ServiceAccount_PPEPropertyChanged;
            Properties[PropertyNames.ServiceAccountPassword].PPEPropertyChanged += ServiceAccountPassword_PPEPropertyChanged;
            Properties[PropertyNames.ServerOWAUpdates].PPEPropertyChanged += ServerOWAUpdates_PPEPropertyChanged;
            // Subscribed once per DefineProperties call on the whole object rather than on a
            // single property.
            PPEObjectModified += Settings_PPEObjectModified;
        }

        private void Settings_PPEObjectModified(object sender, PPEObjectModifiedEventArgs args)
        {
            // Only the unmodified case acts: once the object reports no pending changes there is
            // nothing left for StrongValidateServiceAccount to re-check.
            if (!args.Modified)
            {
                UpdateServiceAccount = false;
            }
        }

        public string OSUCWebServiceVirtualDirectory
        {
            get { return (string) Properties[PropertyNames.OSUCWebServiceVirtualDirectory].Value; }
            set { Properties[PropertyNames.OSUCWebServiceVirtualDirectory].Value = value; }
        }

        public string OSUCDeploymentFolder
        {
            get { return (string) Properties[PropertyNames.OSUCDeploymentFolder].Value; }
            set { Properties[PropertyNames.OSUCDeploymentFolder].Value = value; }
        }

        public override void OnDeserialize()
        {
            base.OnDeserialize();
        }

        /// <summary>
        /// Reverting discards the pending account change, so the flag is cleared; on a revert
        /// object the setter ignores this anyway.
        /// </summary>
        public override void ConnectorReverted()
        {
            UpdateServiceAccount = false;
        }

        /// <summary>
        /// The event arguments are not inspected; any change event raises the flag.
        /// </summary>
        private void ServiceAccount_PPEPropertyChanged(object sender, PPEPropertyEventArgs args)
        {
            UpdateServiceAccount = true;
        }

        private void ServiceAccountPassword_PPEPropertyChanged(object sender, PPEPropertyEventArgs args)
        {
            UpdateServiceAccount = true;
        }

        private void ServerOWAUpdates_PPEPropertyChanged(object sender, PPEPropertyEventArgs args)
        {
            UpdateServiceAccount = true;
        }

        /// <summary>
        /// Turning this on makes ValidatePassword and ValidateServiceAccount require a password and
        /// an account, and makes StrongValidateServiceAccount authenticate them.
        /// </summary>
        public bool ServerOWAUpdates
        {
            get { return (bool) Properties[PropertyNames.ServerOWAUpdates].Value; }
            set { Properties[PropertyNames.ServerOWAUpdates].Value = value; }
        }

        public LocalDirectoryEntry ServiceAccount
        {
            // Uses as, so a missing or differently typed value reads as null, which the encryption
            // helpers treat as no account.
            get { return Properties[PropertyNames.ServiceAccount].Value as LocalDirectoryEntry; }
            set { Properties[PropertyNames.ServiceAccount].Value = value; }
        }

        /// <summary>
        /// Fixed key material for the password cipher whenever no service account is set.
        /// </summary>
        private static Guid _dummy = new Guid("{5EAAC433-F38D-444f-845C-645B6A134FE8}");

        /// <summary>
        /// Encodes the text as UTF-16 and encrypts it. For example, "ab" is 4 bytes, DES pads it to
        /// one 8-byte block, and base64 of 8 bytes is 12 characters. Null or empty input gives an
        /// empty string.
        /// </summary>
        private string EncryptPassword(string password)
        {
            try
            {
                if (string.IsNullOrEmpty(password))
                {
                    return "";
                }
                byte[] data = Encoding.Unicode.GetBytes(password);

                using (var ms = new MemoryStream(data))
                {
                    return Convert.ToBase64String(EncryptPassword(ms));
                }
            }
            catch (Exception)
            {
                // Any exception also yields an empty string, so the caller cannot tell a failure
                // from an empty password.
                return string.Empty; // no other choice than to ignore any errors at this point
            }
        }

        /// <summary>
        /// Encrypts the SecureString by streaming its UTF-16 bytes through SecureStringStream, so
        /// no managed string of the password is created. Null or zero-length input returns an empty
        /// string.
        /// </summary>
        private string EncryptPassword(SecureString password)
        {
            if (password == null || password.Length == 0)
            {
                return string.Empty;
            }

            using (var stream = new SecureStringStream(password))
            {
                byte[] passwordBytes = EncryptPassword(stream);
                try
                {
                    return Convert.ToBase64String(passwordBytes);
                }
                finally
                {
                    // The cipher bytes are zeroed once the base64 text has been built, in the
                    // finally so it also happens if conversion throws.
                    Array.Clear(passwordBytes, 0, passwordBytes.Length);
                }
            }
        }

        /// <summary>
        /// Key material comes from the service account's object GUID, or the fixed GUID when no
        /// account is set. Guid.ToByteArray gives 16 bytes: the first 8 become the DES key and the
        /// last 8 the IV. DecryptPassword derives them the same way, so text encrypted under one
        /// account cannot be decrypted after the account changes.
        /// </summary>
        private byte[] EncryptPassword<T>(T stream) where T : Stream
        {
            byte[] guidBytes;
            if (ServiceAccount != null)
            {
                guidBytes = ServiceAccount.ObjectGuid.ToByteArray();
            }
            else
            {
                guidBytes = _dummy.ToByteArray();
            }

            byte[] key = new byte[8];
            byte[] iv = new byte[8];
            Array.Copy(guidBytes, key, 8);
            Array.Copy(guidBytes, 8, iv, 0, 8);

            using (DESCryptoServiceProvider des = new DESCryptoServiceProvider())
            {
                using (var ms = new MemoryStream())
                {
                    using (var cs = new CryptoStream(ms, des.CreateEncryptor(key, iv), CryptoStreamMode.Write))
                    {
                        // Copies the whole source stream; SecureStringStream signals its end by
                        // returning 0 from Read.
                        stream.CopyTo(cs);
                        // Writes the final padded block; without this the last partial block would
                        // be missing from ms.
                        cs.FlushFinalBlock();
                        return ms.ToArray();
                    }
                }
            }
        }

        /// <summary>
        /// Reverses EncryptPassword(string): base64 decode, DES decrypt, then UTF-16 decode. Bad
        /// base64, a wrong key or bad padding all end in the catch and return an empty string.
        /// </summary>
        private string DecryptPassword(string password)
        {
            try
            {
                if (string.IsNullOrEmpty(password))
                {
                    return string.Empty;
                }

                MemoryStream ms = DecryptPassword<MemoryStream>(Convert.FromBase64String(password));

                using (ms)
                {
                    return Encoding.Unicode.GetString(ms.ToArray());
                }
            }
            catch (Exception)
            {
                return string.Empty; // no other choice than to ignore any errors at this point
            }
        }

        /// <summary>
        /// Decrypts into a new stream of type T and returns it still open. The
        /// NonClosingStreamWrapper keeps the disposal of the CryptoStream from closing T, so the
        /// caller can still read a MemoryStream or call GetString on a SecureStringStream.
        /// </summary>
        private T DecryptPassword<T>(byte[] passwordBytes) where T : Stream, new()
        {
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            byte[] guidBytes;
            if (ServiceAccount != null)
            {
                guidBytes = ServiceAccount.ObjectGuid.ToByteArray();
            }
            else
            {
                guidBytes = _dummy.ToByteArray();
            }

            byte[] key = new byte[8];
            byte[] iv = new byte[8];
            Array.Copy(guidBytes, key, 8);
            Array.Copy(guidBytes, 8, iv, 0, 8);

            var stream = new T();
            // The CryptoStream is in write mode, so decrypted bytes are pushed into stream as they
            // are produced; for SecureStringStream each write appends characters.
            var cs = new CryptoStream(new NonClosingStreamWrapper(stream), des.CreateDecryptor(key, iv), CryptoStreamMode.Write);

            using (cs)
            {
                cs.Write(passwordBytes, 0, passwordBytes.Length);
                // Removes the padding; a wrong key usually fails here with CryptographicException,
                // which callers catch.
                cs.FlushFinalBlock();
                return stream;
            }
        }

        /// <summary>
        /// Not serialized; SecureServiceAccountPasswordPersist carries the password to and from
        /// XML.
        /// </summary>
        [XmlIgnore]
        public SecureString SecureServiceAccountPassword
        {
            get { return (SecureString) Properties[PropertyNames.ServiceAccountPassword].Value; }
            set
            {
                // Null is stored as an empty SecureString, so readers do not need a null check for
                // values set through here.
                if (value == null)
                {
                    value = new SecureString();
                }
                // The stored password is made read-only, so no later code can append to it.
                if (!value.IsReadOnly())
                {
                    value.MakeReadOnly();
                }
                // Assigning the value raises PPEPropertyChanged, which sets UpdateServiceAccount.
                Properties[PropertyNames.ServiceAccountPassword].Value = value;
            }
        }

        /// <summary>
        /// The serialized form of the password. Reading it encrypts under the current
        /// ServiceAccount. Writing decrypts under whatever ServiceAccount is set at that moment, so
        /// if the account has not yet been restored the fixed GUID is used.
        /// </summary>
        public string SecureServiceAccountPasswordPersist
        {
            get { return EncryptPassword(SecureServiceAccountPassword); }
            set
            {
                // Empty text clears the password to an empty SecureString through the setter.
                if (string.IsNullOrEmpty(value))
                {
                    SecureServiceAccountPassword = null;
                    return;
                }

                // Outside the try, so text that is not valid base64 throws FormatException to the
                // caller instead of clearing the password.
                byte[] cipherBytes = Convert.FromBase64String(value);

                try
                {
                    // new T() creates a SecureStringStream that owns its string, so disposing the
                    // stream disposes that string; GetString returns a separate read-only copy
                    // that outlives it.
                    using (SecureStringStream clearStream = DecryptPassword<SecureStringStream>(cipherBytes))
                    {
                        SecureServiceAccountPassword = clearStream.GetString();
                    }
                }
                catch (CryptographicException)
                {
                    SecureServiceAccountPassword = null; // Might be that the guid has changed (potentially through MMC delete and restore)
                }
            }
        }

        /// <summary>
        /// Write-only in effect: the getter always returns an empty string, so the clear text is
        /// never read back through this property.
        /// </summary>
        public string ServiceAccountPassword
        {
            get { return string.Empty; }
            set
            {
                // Empty input is ignored, so this property can set a password but not clear one.
                if (!string.IsNullOrEmpty(value))
                {
                    SecureServiceAccountPassword = ToSecureString(value);
                }
            }
        }

        /// <summary>
        /// Builds a read-only SecureString one character at a time; null or empty input gives an
        /// empty read-only string.
        /// </summary>
        private SecureString ToSecureString(string value)
        {
            var str = new SecureString();
            if (!string.IsNullOrEmpty(value))
            {
                foreach (char c in value)
                {
                    str.AppendChar(c);
                }
            }
            str.MakeReadOnly();
            return str;
        }

        /// <summary>
        /// Builds the platform default from the host and DNS domain names in the form http, host
        /// dot domain, then the OutlookSettings folder and OutlookSettings.asmx. A registry value
        /// named OutlookSettingsUrl replaces it when present. An empty domain leaves a dot directly
        /// after the host name.
        /// </summary>
        private string BuildDefaultWebServiceUrl()
        {
            try
            {
                IPGlobalProperties ipGlobalProperties = IPGlobalProperties.GetIPGlobalProperties();
                string platformDefaultUrl = string.Format("{0}://{1}.{2}/{3}/OutlookSettings.asmx", "http", ipGlobalProperties.HostName, ipGlobalProperties.DomainName, "OutlookSettings");
                return (string)Information.ReadOnlyLocalMachineRegistryRoot.GetValue("OutlookSettingsUrl", platformDefaultUrl);
            }
            catch (Exception)
            {
                // Any failure, in the network query or the registry read, gives an empty default.
                return "";
            }
        }

        #endregion

        /// <summary>
        /// Another name for the configured virtual directory value; nothing is built here.
        /// </summary>
        public string WebServiceUrl
        {
            get { return OSUCWebServiceVirtualDirectory; }
        }

        /// <summary>
        /// A new panel on every read.
        /// </summary>
        public override Control EditPanel {
            get { return new EditPanel(); }
        }

        /// <summary>
        /// Writes five keys into the Global section of the INI-style file at configFile. Each flag
        /// becomes "1" or "0"; ContinuousUpdate is "1" only for the Continuous mode. The return
        /// values of the Win32 calls are not checked.
        /// </summary>
        private void WriteOSUCConfigFile(string configFile)
        {
            if (ShowOSUCErrorBubbles)
            {
                NativeMethods.WritePrivateProfileString("Global", "ErrorBubble", "1", configFile);
            }
            else
            {
                NativeMethods.WritePrivateProfileString("Global", "ErrorBubble", "0", configFile);
            }

            if (PauseOSUC)
            {
                NativeMethods.WritePrivateProfileString("Global", "Pause", "1", configFile);
            }
            else
            {
                NativeMethods.WritePrivateProfileString("Global", "Pause", "0", configFile);
            }

            if (ServerOWAUpdates)
            {
                NativeMethods.WritePrivateProfileString("Global", "ServerOWAUpdate", "1", configFile);
            }
            else
            {
                NativeMethods.WritePrivateProfileString("Global", "ServerOWAUpdate", "0", configFile);
            }

            if (OSUCUpdateMode == OSUCUpdateMode.Continuous)
            {
                NativeMethods.WritePrivateProfileString("Global", "ContinuousUpdate", "1", configFile);
            }
            else
            {
                NativeMethods.WritePrivateProfileString("Global", "ContinuousUpdate", "0", configFile);
            }

            // The client's signature source is the current deployment folder, written as is.
            NativeMethods.WritePrivateProfileString("Global", "SignatureSource", OSUCDeploymentFolder, configFile);
        }

        /// <summary>
        /// No original version, so only the current folder's file is written.
        /// </summary>
        private void WriteOSUCConfigFile()
        {
            WriteOSUCConfigFile((PPEObject)null);
        }

        /// <summary>
        /// Does nothing when no deployment folder is set. When the previous version had a different
        /// non-empty folder, the old folder's ExSync.cfg is rewritten with the current values as
        /// well. For example, moving from folder A to folder B writes both files with
        /// SignatureSource set to B, so clients still reading A are pointed at B.
        /// </summary>
        private void WriteOSUCConfigFile(PPEObject originalVersion)
        {
            if (!string.IsNullOrEmpty(OSUCDeploymentFolder))
            {
                var originalSettings = originalVersion as Settings;
                if (originalSettings != null)
                {
                    string originalFolder = originalSettings.OSUCDeploymentFolder;
                    // The comparison ignores case, so a change only in letter case does not count
                    // as a move.
                    if (!string.IsNullOrEmpty(originalFolder) && string.Compare(originalFolder, OSUCDeploymentFolder, true) != 0)
                    {
                        WriteOSUCConfigFile(System.IO.Path.Combine(originalSettings.OSUCDeploymentFolder, "ExSync.cfg"));
                    }
                }

                WriteOSUCConfigFile(System.IO.Path.Combine(OSUCDeploymentFolder, "ExSync.cfg"));
            }
        }

 
        /// <summary>
        /// Makes sure the deployment share grants the access the implementation requires, local or
        /// remote, merging it into the current rules only when it is missing. Failing to resolve
        /// the share gives UnableReadSecurity, and access or Win32 errors while writing give
        /// SetPermissionsFailed.
        /// </summary>
        private SharePermissionResult WriteSharePermissions(out FileShareInfo shareInfo)
        {
            SharePermissionResult result = SharePermissionResult.None;
            shareInfo = null;

            try
            {
                FileShareSecurity currentAccess = GetShareSecurity(out shareInfo);
                // A null share means GetShareSecurity could not even resolve the share.
                if (shareInfo == null)
                {
                    result = SharePermissionResult.UnableReadSecurity;
                }
                else
                {
                    FileShareSecurity requiredAccess = shareInfo.IsLocal ? Implementation.LocalShareAccess : Implementation.RemoteShareAccess;
                    // If the share was resolved but its security could not be read, currentAccess
                    // is null, nothing is written and the result is still Succeeded.
                    if (currentAccess != null && Implementation.CheckPermissions(currentAccess, requiredAccess, Implementation.CompareShareAccessRule) == false)
                    {
                        requiredAccess = MergePermissions(currentAccess, requiredAccess);
                        shareInfo.SetAccessControl(requiredAccess);
                    }

                    // Reached both when nothing needed changing and after a successful write.
                    result = SharePermissionResult.Succeeded;
                }
            }
            catch (UnauthorizedAccessException)
            {
                result = SharePermissionResult.SetPermissionsFailed;
            }
            catch (System.ComponentModel.Win32Exception)
            {
                result = SharePermissionResult.SetPermissionsFailed;
            }

            return result;
        }

        /// <summary>
        /// Adds the rules of merge to original and returns original itself, changed in place. Only
        /// explicit rules are taken (includeExplicit true, includeInherited false), with identities
        /// as SIDs. SetAccessRule replaces any existing rule for the same identity and allow or
        /// deny type rather than adding to it. A null original simply returns merge.
        /// </summary>
        private static FileShareSecurity MergePermissions(FileShareSecurity original, FileShareSecurity merge)
        {
            FileShareSecurity security = original;
            if (security == null)
            {
                security = merge;
            }
            else
            {
                foreach (FileSystemAccessRule fileSystemAccessRule in merge.GetAccessRules(true, false, typeof(SecurityIdentifier)))
                {
                    security.SetAccessRule(fileSystemAccessRule);
                }
            }
            return security;
        }

        /// <summary>
        /// The same merge for file-system security types; WriteRootPermissions uses it with
        /// DirectorySecurity.
        /// </summary>
        private static T MergePermissions<T>(T original, T merge) where T : FileSystemSecurity
        {
            T security = original;
            if (security == null)
            {
                security = merge;
            }
            else
            {
                foreach (FileSystemAccessRule fileSystemAccessRule in merge.GetAccessRules(true, false, typeof(SecurityIdentifier)))
                {
                    security.SetAccessRule(fileSystemAccessRule);
                }
            }
            return security;
        }

        /// <summary>
        /// Returns the share's current security, or null when it cannot be read. shareInfo is null
        /// only when the share could not be resolved; if resolution worked but reading failed,
        /// shareInfo is set while the result is null, and callers tell these cases apart that way.
        /// </summary>
        private FileShareSecurity GetShareSecurity(out FileShareInfo shareInfo)
        {
            FileShareSecurity currentAccess = null;
            shareInfo = null;

            try
            {
                shareInfo = new FileShareInfo(OSUCDeploymentFolder);
                currentAccess = shareInfo.GetAccessControl();
            }
            catch (UnauthorizedAccessException)
            {
            }
            catch (System.ComponentModel.Win32Exception)
            {
            }

            return currentAccess;
        }

        /// <summary>
        /// Reads only the access rules of the deployment folder. directoryInfo stays null only when
        /// constructing the DirectoryInfo threw; the listed exceptions are swallowed and give a
        /// null result.
        /// </summary>
        private DirectorySecurity GetRootSecurity(out DirectoryInfo directoryInfo)
        {
            DirectorySecurity currentAccess = null;
            directoryInfo = null;

            try
            {
                directoryInfo = new DirectoryInfo(OSUCDeploymentFolder);
                currentAccess = directoryInfo.GetAccessControl(AccessControlSections.Access);
            }
            catch (System.ArgumentException)
            {
            }
            catch (System.IO.PathTooLongException)
            {
            }
            catch (System.Security.SecurityException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }

            return currentAccess;
        }

        /// <summary>
        /// Makes sure the folder grants the required root access. On a local share the missing
        /// rules are merged and written to the share's local path. On a remote or unresolved share
        /// nothing is written: the result is Succeeded if the rules are already there, otherwise
        /// RemoteSetNotAttempted.
        /// </summary>
        private RootPermissionsResult WriteRootPermissions(FileShareInfo shareInfo)
        {
            RootPermissionsResult result = RootPermissionsResult.None;

            DirectoryInfo directoryInfo;
            DirectorySecurity currentAccess = GetRootSecurity(out directoryInfo);
            if (directoryInfo == null)
            {
                result = RootPermissionsResult.UnableReadSecurity;
            }
            else
            {
                try
                {
                    // shareInfo comes from WriteSharePermissions; a null share takes the remote
                    // branch.
                    if (shareInfo != null && shareInfo.IsLocal)
                    {
                        DirectorySecurity requiredAccess = Implementation.LocalRootAccess;
                        if (currentAccess != null && Implementation.CheckPermissions(currentAccess, requiredAccess, Implementation.CompareRootAccessRule) == false)
                        {
                            requiredAccess = MergePermissions<DirectorySecurity>(currentAccess, requiredAccess);
                            // Written through the share's local path, not the configured path,
                            // which may be a network name for the same folder.
                            Directory.SetAccessControl(shareInfo.LocalPath, requiredAccess);
                        }

                        result = RootPermissionsResult.Succeeded;
                    }
                    else if (currentAccess != null && Implementation.CheckPermissions(currentAccess, Implementation.RemoteRootAccess, Implementation.CompareRootAccessRule))
                    {
                        result = RootPermissionsResult.Succeeded;
                    }
                    else
                    {
                        result = RootPermissionsResult.RemoteSetNotAttempted;
                    }
                }
                catch (UnauthorizedAccessException)
                {
                    result = RootPermissionsResult.SetPermissionsFailed;
                }
                catch (System.SystemException)
                {
                    result = RootPermissionsResult.SetPermissionsFailed;
                }
            }

            return result;
        }

        /// <summary>
        /// A new Setup per call; it receives this object to read the settings it deploys.
        /// </summary>
        private void DeployOSUC()
        {
            CreateSetup().DeployOSUC(this);
        }

        /// <summary>
        /// Strong validation of the deployment folder: it actually writes the permissions, but only
        /// when the property is modified and a folder is set; otherwise the result stays
        /// OSUCFolderPermissionsResult.Default and its fields decide whether it passes.
        /// </summary>
        private ValidationResult StrongValidateOSUCDeploymentFolder(PPEProperty property)
        {
            try
            {
                OSUCFolderPermissionsResult result = OSUCFolderPermissionsResult.Default;
                if (property.Modified && !string.IsNullOrEmpty(OSUCDeploymentFolder))
                {
                    result = WriteOSUCPermissions();
                }

                // Both the share and the root step must report Succeeded for a Valid result;
                // anything else is a StrongWarn carrying the text built below.
                if (result.ShareWriteResult == SharePermissionResult.Succeeded && result.RootWriteResult == RootPermissionsResult.Succeeded)
                {
                    return property.CreateValidationResult(Validity.Valid);
                }


                // The message names the failed steps, then the folder, then the list of
                // permissions to set by hand for this share.
                var messageBuilder = new StringBuilder(128);

                if (result.ShareWriteResult != SharePermissionResult.Succeeded)
                {
                    messageBuilder.AppendLine(Melmeto.Connectors.OutlookSettings.Resources.Strings.errorApplySharePermission);
                }

                if (result.RootWriteResult != RootPermissionsResult.Succeeded)
                {
                    messageBuilder.AppendLine(Melmeto.Connectors.OutlookSettings.Resources.Strings.errorApplyRootPermission);
                }

                messageBuilder.AppendLine();
                messageBuilder.AppendFormat(Melmeto.Connectors.OutlookSettings.Resources.Strings.errorApplyPermissionsInfo, OSUCDeploymentFolder);
                messageBuilder.AppendLine();
                messageBuilder.AppendLine();
                messageBuilder.Append(GetPermissionText(result.Share));
                return property.CreateValidationResult(Validity.StrongWarn, messageBuilder.ToString());
            }
            catch (Exception ex)
            {
                // Any unexpected exception is logged and turns into Invalid with this message, so
                // validation itself never throws.
                string message = string.Format("An unexpected problem was encountered whilst attempting to configure permissions on deployment folder {0}", OSUCDeploymentFolder);
                Log.LogError(ex, message);

                return property.CreateValidationResult(Validity.Invalid, message);
            }
        }

        /// <summary>
        /// Builds the same kind of text as StrongValidateOSUCDeploymentFolder from an existing
        /// result, but leaves out a step's failure line when that step could only not read
        /// security. Returns an empty string when both steps succeeded.
        /// </summary>
        public string GetOSUCPermissionsText(OSUCFolderPermissionsResult permissionsResult)
        {
            var messageBuilder = new StringBuilder(128);
            if (permissionsResult.ShareWriteResult != SharePermissionResult.Succeeded || permissionsResult.RootWriteResult != RootPermissionsResult.Succeeded)
            {
                if (permissionsResult.ShareWriteResult != SharePermissionResult.Succeeded && permissionsResult.ShareWriteResult != SharePermissionResult.UnableReadSecurity)
                {
                    messageBuilder.AppendLine(Melmeto.Connectors.OutlookSettings.Resources.Strings.errorApplySharePermission);
                }

                if (permissionsResult.RootWriteResult != RootPermissionsResult.Succeeded && permissionsResult.RootWriteResult != RootPermissionsResult.UnableReadSecurity)
                {
                    messageBuilder.AppendLine(Melmeto.Connectors.OutlookSettings.Resources.Strings.errorApplyRootPermission);
                }

                messageBuilder.AppendLine();
                messageBuilder.AppendFormat(Melmeto.Connectors.OutlookSettings.Resources.Strings.errorApplyPermissionsInfo, OSUCDeploymentFolder);
                messageBuilder.AppendLine();
                messageBuilder.AppendLine();
                messageBuilder.Append(GetPermissionText(permissionsResult.Share));
            }
            return messageBuilder.ToString();
        }

        /// <summary>
        /// Runs the share step first because the root step needs its FileShareInfo to know whether
        /// the folder is local. An empty folder skips both and returns Default.
        /// </summary>
        public OSUCFolderPermissionsResult WriteOSUCPermissions()
        {
            SharePermissionResult sharePermissionResult = SharePermissionResult.Succeeded;
            RootPermissionsResult rootPermissionsResult = RootPermissionsResult.Succeeded;
            FileShareInfo shareInfo = null;
            OSUCFolderPermissionsResult result;
            
            if(string.IsNullOrEmpty(OSUCDeploymentFolder))
            {
                result = OSUCFolderPermissionsResult.Default;
            }
            else
            {
                sharePermissionResult = WriteSharePermissions(out shareInfo);
                rootPermissionsResult = WriteRootPermissions(shareInfo);
                result = new OSUCFolderPermissionsResult(shareInfo, sharePermissionResult, rootPermissionsResult);
            }
                
            return result;
        }
        
        /// <summary>
        /// Weak validation, which reads permissions but never writes them. An empty folder is
        /// Invalid, an unmodified one is Valid without touching the disk, and a folder that does
        /// not exist is Invalid.
        /// </summary>
        private ValidationResult ValidateOSUCDeploymentFolder(PPEProperty property)
        {
            if (string.IsNullOrEmpty(OSUCDeploymentFolder))
            {
                return property.CreateValidationResult(Validity.Invalid);
            }

            if (!property.Modified)
            {
                return property.CreateValidationResult(Validity.Valid);
            }

            if (Directory.Exists(OSUCDeploymentFolder))
            {
                DirectoryInfo directoryInfo;
                DirectorySecurity currentRootAccess = GetRootSecurity(out directoryInfo);
                // A root containing a colon is a drive path such as C:\, which is rejected; a UNC
                // root has no colon, so only share paths get past this point.
                if (directoryInfo.Root.ToString().Contains(":"))
                {
                    return property.CreateValidationResult(Validity.Invalid);
                }

                FileShareInfo shareInfo;
                FileShareSecurity currentShareAccess = GetShareSecurity(out shareInfo);

                // Both start as missing, so an unresolved share counts as lacking share and root
                // access.
                bool shareAccessMissing = true;
                bool rootAccessMissing = true;
                if (shareInfo != null)
                {
                    shareAccessMissing = currentShareAccess == null || Implementation.CheckPermissions(currentShareAccess, shareInfo.IsLocal ? Implementation.LocalShareAccess : Implementation.RemoteShareAccess, Implementation.CompareShareAccessRule) == false;
                    rootAccessMissing = currentRootAccess == null || Implementation.CheckPermissions(currentRootAccess, shareInfo.IsLocal ? Implementation.LocalRootAccess : Implementation.RemoteRootAccess, Implementation.CompareRootAccessRule) == false;
                }

                // Anything short of both being present is a Warn, never Invalid.
                Validity validity = shareAccessMissing == false && rootAccessMissing == false ? Validity.Valid : Validity.Warn;
                if (validity == Validity.Valid)
                {
                    return property.CreateValidationResult(Validity.Valid);
                }

                var messageBuilder = new StringBuilder(128);
                if (shareInfo == null)
                {
                    messageBuilder.AppendLine(Melmeto.Connectors.OutlookSettings.Resources.Strings.messageShareCannotGetInfo);
                    messageBuilder.AppendLine();
                }
                else
                {
                    if (shareAccessMissing)
                    {
                        messageBuilder.AppendLine(Melmeto.Connectors.OutlookSettings.Resources.Strings.messageSharePermissionMissing);
                        messageBuilder.AppendLine();
                    }

                    if (rootAccessMissing)
                    {
                        messageBuilder.AppendLine(Melmeto.Connectors.OutlookSettings.Resources.Strings.messageRootPermissionMissing);
                        messageBuilder.AppendLine();
                    }

                    // The same as both being missing; the two branches after it cover the cases
                    // where only one is.
                    if (shareAccessMissing && rootAccessMissing != false)
                    {
                        messageBuilder.AppendLine(Melmeto.Connectors.OutlookSettings.Resources.Strings.messageConfigurePermissionShareRoot);
                        messageBuilder.AppendLine();
                    }
                    else if (shareAccessMissing)
                    {
                        messageBuilder.AppendLine(Melmeto.Connectors.OutlookSettings.Resources.Strings.messageConfigurePermissionShare);
                        messageBuilder.AppendLine();
                    }
                    else if (rootAccessMissing)
                    {
                        messageBuilder.AppendLine(Melmeto.Connectors.OutlookSettings.Resources.Strings.messageConfigurePermissionRoot);
                        messageBuilder.AppendLine();
                    }
                }

                // Always true here, since a Valid result has already returned, so the permission
                // list ends every warning.
                if (rootAccessMissing || shareAccessMissing)
                {
                    messageBuilder.AppendLine(GetPermissionText(shareInfo));
                }
                return property.CreateValidationResult(validity, "Deployment Folder permissions", messageBuilder.ToString());
            }
            else
            {
                return property.CreateValidationResult(Validity.Invalid);
            }
        }

        /// <summary>
        /// Lists the permissions the deployment folder needs. The two common entries always come
        /// first; then SYSTEM for a local share or this computer's account for a remote one. With
        /// no share information, both variants are listed under their own headings.
        /// </summary>
        private static string GetPermissionText(FileShareInfo shareInfo)
        {
            var messageBuilder = new StringBuilder(128);
            messageBuilder.AppendLine(
                "Authenticated Users – Read\n"
                );

            messageBuilder.AppendLine(
                "Domain Admins – Full Control\n"
                );

            if (shareInfo == null)
            {
                messageBuilder.AppendLine("If the folder is on this machine:");
                AddLocalPermissionText(messageBuilder);
                messageBuilder.AppendLine();
                messageBuilder.AppendLine("If the folder is on a different machine");
                AddRemotePermissionText(messageBuilder);

            }
            else if (shareInfo.IsLocal)
            {
                AddLocalPermissionText(messageBuilder);
            }
            else
            {
                AddRemotePermissionText(messageBuilder);
            }
            return messageBuilder.ToString();
        }

        private static void AddLocalPermissionText(StringBuilder builder)
        {
            builder.AppendLine("SYSTEM - Full Control");
        }

        private static void AddRemotePermissionText(StringBuilder builder)
        {
            // Names the computer this code runs on.
            builder.AppendFormat("Computer Object \"{0}\" - Full Control\n", Environment.MachineName);
        }

        /// <summary>
        /// Invalid only when OWA server updates are on and the password is missing or empty;
        /// otherwise Valid.
        /// </summary>
        private ValidationResult ValidatePassword(PPEProperty property)
        {
            if ((SecureServiceAccountPassword == null || SecureServiceAccountPassword.Length == 0) && ServerOWAUpdates)
            {
                return property.CreateValidationResult(Validity.Invalid);
            }

            return property.CreateValidationResult(Validity.Valid);
        }

        public bool ShowOSUCErrorBubbles
        {
            get { return (bool) Properties[PropertyNames.ShowOSUCErrorBubbles].Value; }
            set { Properties[PropertyNames.ShowOSUCErrorBubbles].Value = value; }
        }

        public bool PauseOSUC
        {
            get { return (bool) Properties[PropertyNames.PauseOSUC].Value; }
            set { Properties[PropertyNames.PauseOSUC].Value = value; }
        }

        public string ServiceAccountMailboxServer
        {
            get { return (string) Properties[PropertyNames.ServiceAccountMailboxServer].Value; }
            set { Properties[PropertyNames.ServiceAccountMailboxServer].Value = value; }
        }

        /// <summary>
        /// Turning error bubbles on is allowed but gives a warning.
        /// </summary>
        private ValidationResult ValidateShowOSUCErrorBubbles(PPEProperty property)
        {
            if (ShowOSUCErrorBubbles)
            {
                return property.CreateValidationResult(Validity.Warn);
            }

            return property.CreateValidationResult(Validity.Valid);
        }

        /// <summary>
        /// Pausing is allowed but gives a warning, in the same way as error bubbles.
        /// </summary>
        private ValidationResult ValidatePauseOSUC(PPEProperty property)
        {
            if (PauseOSUC)
            {
                return property.CreateValidationResult(Validity.Warn);
            }

            return property.CreateValidationResult(Validity.Valid);
        }

        private Setup CreateSetup()
        {
            return new Setup();
        }
        
        /// <summary>
        /// Strong validation of the web service address. When Setup.CheckSSL returns true the value
        /// is Invalid; otherwise a connection attempt is made.
        /// </summary>
        private ValidationResult StrongValidateVirtualDirectory(PPEProperty property)
        {
            Setup setup = CreateSetup();
            
            if (setup.CheckSSL(this))
            {
                return property.CreateValidationResult(Validity.Invalid);
            }
            
            try
            {
                setup.CheckWebConnection(this);
                return property.CreateValidationResult(Validity.Valid);
            }
            catch (Exception ex)
            {
                // A failed connection is only a warning, and the exception text is shown after a
                // blank line.
                return property.CreateValidationResult(Validity.Warn, string.Format("The Outlook Settings Web Service on this computer cannot be contacted at this time. The error message is:{0}{0}{1}", Environment.NewLine, ex.Message));
            }
        }

        /// <summary>
        /// The parameterless Win32Exception takes the thread's last Win32 error, so this must be
        /// called straight after the failing call, before other interop can overwrite that error.
        /// </summary>
        private static string GetLastErrorText()
        {
            var error = new System.ComponentModel.Win32Exception();
            return error.Message;
        }

        /// <summary>
        /// Only checks while OWA server updates are on and the account or password has changed
        /// since the last save or revert; otherwise the account is Valid.
        /// </summary>
        private ValidationResult StrongValidateServiceAccount(PPEProperty property)
        {
            if (ServerOWAUpdates && UpdateServiceAccount)
            {
                if (ServiceAccount == null)
                {
                    return property.CreateValidationResult(Validity.Invalid);
                }

                if (!ServiceAccount.CheckPassword(SecureServiceAccountPassword))
                {
                    // The message names the account by the first value of its CN attribute and
                    // adds the last Win32 error text left by CheckPassword.
                    return property.CreateValidationResult(Validity.Invalid, string.Format("Unable to authenticate the password provided for the service account {0}.  The reason was {1}", ServiceAccount.PropertyValues[DirectoryAttributes.CN][0].ToString(), GetLastErrorText()));
                }
            }
                
            return property.CreateValidationResult(Validity.Valid);            
        }
        
        /// <summary>
        /// Grants the log-on-as-a-service right to the service account's logon; ServiceAccount must
        /// be set before this is called.
        /// </summary>
        private void AddLogonAsServicePrivilege()
        {
            var policyRights = new PolicyRights(ServiceAccount.Logon);
            policyRights.AddRight(PolicyRights.Rights.SE_LOGON_SERVICE);
        }

        /// <summary>
        /// The weak check needs only an account to be present when OWA server updates are on; the
        /// password is checked by the strong validator.
        /// </summary>
        private ValidationResult ValidateServiceAccount(PPEProperty property)
        {
            if (ServerOWAUpdates && ServiceAccount == null)
            {
                return property.CreateValidationResult(Validity.Invalid);
            }

            return property.CreateValidationResult(Validity.Valid);
        }

        private ValidationResult ValidateOWASignatureSize(PPEProperty property)
        {
            // Warns whenever the property reports Modified, whatever the new value is.
            if (Properties[PropertyNames.OWASignatureSize].Modified)
            {
                return property.CreateValidationResult(Validity.Warn);
            }

            return property.CreateValidationResult(Validity.Valid);
        }

        #region IRequireDeployment Members

        /// <summary>
        /// Deploys with no original version, so a BeforeConfigurationChanged call writes only the
        /// current folder's config file.
        /// </summary>
        public void Deploy(DeploymentReason reason)
        {
            Deploy(reason, null);
        }

        /// <summary>
        /// BeforeConfigurationChanged writes the config files, including the old folder's file when
        /// originalVersion had a different folder. AfterConfigurationChanged hands the client
        /// deployment to Setup, and Startup does both in that order. Any other reason does nothing.
        /// </summary>
        public void Deploy(DeploymentReason reason, PPEObject originalVersion)
        {
            switch (reason)
            {
                case DeploymentReason.BeforeConfigurationChanged:
                    WriteOSUCConfigFile(originalVersion);
                    break;
                case DeploymentReason.AfterConfigurationChanged:
                    DeployOSUC();
                    break;
                case DeploymentReason.Startup:
                    WriteOSUCConfigFile();
                    DeployOSUC();
                    break;
            }
        }

        #endregion

        #region IEnvironmentScan Members

        /// <summary>
        /// Starts the connector's Windows service if it is not running. Failures, including a
        /// missing service, are only logged as warnings, so scanning never throws.
        /// </summary>
        public void Scan()
        {
            try
            {
                using (var serviceController = new ServiceControllerEx("Melmeto Outlook Settings Connector Service"))
                {
                    if (serviceController != null)
                    {
                        if (serviceController.Status != ServiceControllerStatus.Running)
                        {
                            serviceController.Start();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.LogWarning(string.Format("Scanning Signature Manager Environment: {0}", ex.Message));
            }
        }

        #endregion

        #region ITemplateGalleryHost Members

        /// <summary>
        /// A new signature template with a fresh container manifest of the signature type, at
        /// version 1, named with the gallery description.
        /// </summary>
        public IGalleryEntry CreateNewGalleryEntry(ITemplateMonikerProvider provider)
        {
            var signatureTemplate = new SignatureTemplate(provider);
            signatureTemplate.ContainerManifest = new Data.Templates.ContainerManifest();
            signatureTemplate.ContainerManifest.GalleryItemType = ItemType;
            signatureTemplate.ContainerManifest.DisplayName = ItemDescription;
            signatureTemplate.ContainerManifest.CurrentVersion = 1;
            return signatureTemplate;
        }

        /// <summary>
        /// With a moniker, the item is first opened as a SignatureTemplate just to read its
        /// container manifest's item type; campaign and disclaimer items are then opened again as
        /// their own template types. Without a moniker, a SignatureTemplate is built at the
        /// provider's own moniker with a fresh signature-type manifest and nothing is loaded.
        /// </summary>
        private Data.Templates.Template GetTemplate(ITemplateMonikerProvider provider, ItemMoniker moniker)
        {
            Data.Templates.Template template;
            if (moniker != null)
            {
                template = new SignatureTemplate(provider, moniker);

                var loaded = template.LoadContainerManifest();
                if (loaded)
                {
                    // Only the signature path points the moniker at the manifest's current version
                    // before loading the template manifest.
                    template.Moniker.Version = template.ContainerManifest.CurrentVersion;
                    template.LoadTemplateManifest();
                }

                var gitype = template.ContainerManifest.GalleryItemType;
                if (gitype.Equals(CampaignItemType))
                {
                    template = new CampaignTemplate(provider, moniker);
                    loaded = template.LoadContainerManifest();
                    if (loaded)
                    {
                        template.LoadTemplateManifest();
                    }
                }
                else if (template.ContainerManifest.GalleryItemType.Equals(DisclaimerItemType))
                {
                    template = new DisclaimerTemplate(provider, moniker);
                    loaded = template.LoadContainerManifest();
                    if (loaded)
                    {
                        template.LoadTemplateManifest();
                    }
                }
            }
            else
            {
                template = new SignatureTemplate(provider, provider.Moniker);
                template.ContainerManifest = new Data.Templates.ContainerManifest();
                template.ContainerManifest.GalleryItemType = ItemType;
            }

            return template;
        }

        /// <summary>
        /// Returns the loaded template, or throws InvalidDataException when it has no container
        /// manifest or its item type is not one of ItemTypes.
        /// </summary>
        public IGalleryEntry OpenGalleryEntry(ITemplateMonikerProvider provider, ItemMoniker moniker)
        {
            Data.Templates.Template template = GetTemplate(provider, moniker);
            if (template.ContainerManifest == null || !IsLegitimateItemType(template.ContainerManifest.GalleryItemType))
            {
                throw new System.IO.InvalidDataException("Invalid file format");
            }

            return template;
        }

        /// <summary>
        /// A linear search of the three known item types.
        /// </summary>
        private bool IsLegitimateItemType(Guid itemType)
        {
            foreach (Guid legitType in ItemTypes)
            {
                if (legitType.Equals(itemType))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Function to edit the gallery entry 
        /// </summary>
        /// <param name="templateHolder">The templateholder contains the gallery entry</param>
        /// <param name="parentWindow">The window that has launched or parent of the form.</param>
        /// <returns>Returns the dialog result.</returns>
        public DialogResult EditGalleryEntry(TemplateHolder templateHolder, IWin32Window parentWindow)
        {
            DialogResult result = DialogResult.Cancel;

            using (var editor = new Editor())
            {
                // Passing a null moniker makes GetTemplate build a SignatureTemplate at the
                // holder's own moniker with a fresh signature-type manifest, which replaces the
                // holder's entry before editing.
                if (templateHolder.GalleryEntry.Moniker != null)
                {
                    templateHolder.GalleryEntry = OpenGalleryEntry(templateHolder, null);
                }

                result = editor.EditGalleryEntry(templateHolder.GalleryEntry as Data.Templates.Template, parentWindow);

                // The template is saved only when the editor returns OK; a cancelled edit leaves
                // the stored template as it was.
                if (result == DialogResult.OK)
                {
                    using (new WaitCursor())
                    {
                        templateHolder.Serialize(true);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// A new array on each read, so callers cannot change the known types.
        /// </summary>
        public Guid[] ItemTypes
        {
            get { return new[] { DisclaimerItemType, CampaignItemType, SignatureItemType }; }
        }

        public Guid ItemType
        {
            get { return SignatureItemType; }
        }

        public string ItemDescription
        {
            get { return "Signature Manager Template"; }
        }

        /// <summary>
        /// Resolved through the root declaration on each read.
        /// </summary>
        public string GalleryFolder
        {
            get { return ConnectorDeclaration.RootDeclaration.GetFunctionFolder("Template Library"); }
        }

        /// <summary>
        /// serialize the Template.
        /// </summary>
        /// <param name="templateHolder">TemplateHolder , contains the gallery entry.</param>
        /// <param name="updateIcon">Pass true if icon has to updated else false</param>
        public void Serialize(TemplateHolder templateHolder, bool updateIcon)
        {
            using (new WaitCursor())
            {
                var template = templateHolder.GalleryEntry as Data.Templates.Template;

                template.Dirty = true;

                template.TemplateMonikerProvider = templateHolder;

                template.TemplateManifest = new TemplateManifest();
                template.TemplateManifest.DisplayName = templateHolder.Name;

                template.ContainerManifest = new Data.Templates.ContainerManifest();
                template.ContainerManifest.DisplayName = ItemDescription;
                template.ContainerManifest.CurrentVersion = 1;

                if (template is SignatureTemplate)
                {
                    template.ContainerManifest.GalleryItemType = SignatureItemType;
                }
                else if (template is DisclaimerTemplate)
                {
                    template.ContainerManifest.GalleryItemType = DisclaimerItemType;
                }
                else if (template is CampaignTemplate)
                {
                    template.ContainerManifest.GalleryItemType = CampaignItemType;
                }

                // The designer does the actual writing; updateIcon is passed on unchanged.
                template.Designer.Serialize(updateIcon);
            }
        }

        /// <summary>
        /// Uses a new default payload handler factory.
        /// </summary>
        public void Export(TemplateHolder holder, string fileName)
        {
            Export(holder, fileName, new PayloadHandlerFactory());
        }

        /// <summary>
        /// Uses a new default payload handler factory.
        /// </summary>
        public bool Import(TemplateHolder holder, string fileName)
        {
            return Import(holder, fileName, new PayloadHandlerFactory());
        }

        /// <summary>
        /// Does nothing when the holder's entry is not a Template.
        /// </summary>
        public void Export(TemplateHolder holder, string fileName, IPayloadHandlerFactory payloadHandlerFactory)
        {
            var template = holder.GalleryEntry as Data.Templates.Template;

            if (template != null)
            {
                template.Export(fileName, payloadHandlerFactory);
            }
        }

        /// <summary>
        /// After import the template is marked dirty and writable, bound to this holder and saved
        /// at once. Returns false without importing when the entry is not a Template.
        /// </summary>
        public bool Import(TemplateHolder holder, string fileName, IPayloadHandlerFactory payloadHandlerFactory)
        {
            var template = holder.GalleryEntry as Data.Templates.Template;

            if (template != null)
            {
                template.Import(fileName, payloadHandlerFactory);
                template.Dirty = true;
                template.TemplateManifest.ReadOnly = false;
                template.TemplateMonikerProvider = holder;
                template.Designer.Serialize();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Hands the holder's file name to GalleryHelper together with this host.
        /// </summary>
        public void TGENTemplate(TemplateHolder holder)
        {
            GalleryHelper.TGENTemplate(this, holder.FileName);
        }

        /// <summary>
        /// The type argument is ignored; the entry is always created as a SignatureTemplate.
        /// </summary>
        public IGalleryEntry CreateNewGalleryEntry(ITemplateMonikerProvider provider, Type type)
        {
            return GalleryHelper.CreateNewGalleryEntry(provider, this, typeof(SignatureTemplate));
        }

        /// <summary>The template rendered for the current directory user, as the template editor previews it.</summary>
        public System.Drawing.Bitmap GetPreview(TemplateHolder holder)
        {
            // When no current directory user is found, the preview is rendered with no user.
            LocalDirectoryEntry me = LocalDirectoryEntry.Me();
            var designer = new Templates.SignatureTemplateDesigner(holder.GalleryEntry as Data.Templates.Template) { PreviewUserDN = me == null ? null : me.DistinguishedName };
            using (var editor = new Melmeto.Common.UI.HtmlEditor.HtmlEditor())
            using (Data.Converters.HtmlTextWriter html = designer.HtmlPreview)
            {
                // Load, sizing and body setup happen before waiting; messages are then pumped
                // until the editor reports it is ready, so the bitmap is taken only after the HTML
                // has been laid out.
                editor.DesignModeEnabled = false;
                editor.LoadHtml(html.ToString());
                editor.AdjustToOptimumSize();
                editor.SetBodyForIcon();
                while (!editor.IsReady)
                {
                    Application.DoEvents();
                }
                return editor.GetBodyBitmap2();
            }
        }


        #endregion

        /// <summary>
        /// A forward-only stream over a SecureString. Writing decodes bytes with the chosen
        /// encoding and appends the characters to the string; reading copies the string's UTF-16
        /// bytes out of an unmanaged buffer that is zeroed when freed. Instances built without a
        /// SecureString create and own one and dispose it with the stream; a string passed in is
        /// never disposed here.
        /// </summary>
        private class SecureStringStream : Stream
        {
            private readonly SecureString m_String;
            private readonly Encoding m_Encoding;
            /// <summary>
            /// True only for the string created by the constructors that take no SecureString.
            /// </summary>
            private readonly bool m_IsOwned;
            private IntPtr m_UnmanagedBuffer;
            /// <summary>
            /// Counts characters, not bytes, already returned by Read.
            /// </summary>
            private int m_UnmanagedCharactersRead;

            public SecureStringStream()
                : this(Encoding.Unicode)
            {
            }

            public SecureStringStream(Encoding encoding)
                : this(new SecureString(), encoding, true)
            {
            }

            public SecureStringStream(SecureString value)
                : this(value, Encoding.Unicode)
            {
            }

            public SecureStringStream(SecureString value, Encoding encoding)
                : this(value, encoding, false)
            {
            }

            private SecureStringStream(SecureString value, Encoding encoding, bool isOwned)
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                if (encoding == null)
                {
                    throw new ArgumentNullException("encoding");
                }
                m_String = value;
                m_Encoding = encoding;
                m_IsOwned = isOwned;
            }

            /// <summary>
            /// Copies the string to unmanaged memory once, on the first Read, and starts counting
            /// from the beginning.
            /// </summary>
            private void EnsureUnmanagedBuffer()
            {
                if (m_UnmanagedBuffer == IntPtr.Zero)
                {
                    m_UnmanagedBuffer = Marshal.SecureStringToCoTaskMemUnicode(m_String);
                    m_UnmanagedCharactersRead = 0;
                }
            }

            /// <summary>
            /// Zeroes the unmanaged copy before freeing it; calling it again does nothing.
            /// </summary>
            private void FreeUnmanagedBuffer()
            {
                if (m_UnmanagedBuffer != IntPtr.Zero)
                {
                    Marshal.ZeroFreeCoTaskMemUnicode(m_UnmanagedBuffer);
                    m_UnmanagedBuffer = IntPtr.Zero;
                }
            }

            /// <summary>
            /// The unmanaged buffer is freed whether or not disposing is true; only an owned string
            /// is disposed.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                if (disposing && m_IsOwned)
                {
                    m_String.Dispose();
                }
                FreeUnmanagedBuffer();
                base.Dispose(disposing);
            }

            public override bool CanRead
            {
                get { return true; }
            }

            public override bool CanSeek
            {
                get { return false; }
            }

            public override bool CanWrite
            {
                get { return true; }
            }

            /// <summary>
            /// Length is not supported, so readers such as Stream.CopyTo must read until Read
            /// returns 0.
            /// </summary>
            public override long Length
            {
                get { throw new NotSupportedException(); }
            }

            public override long Position
            {
                get { throw new NotSupportedException(); }
                set { throw new NotSupportedException(); }
            }

            /// <summary>
            /// Copies up to count bytes of the string's UTF-16 form. A count of 0 returns before
            /// the other checks run. For example, with a 3-character string (6 bytes) and count 4,
            /// the first call returns 4 bytes and advances 2 characters, the next returns 2, and
            /// the next returns 0.
            /// </summary>
            public override int Read(byte[] buffer, int offset, int count)
            {
                if (buffer == null)
                {
                    throw new ArgumentNullException("buffer");
                }
                if (count == 0)
                {
                    return 0;
                }
                // The offset must be strictly inside the buffer.
                if (offset < 0 || offset >= buffer.Length)
                {
                    throw new ArgumentOutOfRangeException("offset", offset, "Offset must be within the supplied buffer");
                }
                if (count < 0)
                {
                    throw new ArgumentOutOfRangeException("count", count, "Count cannot be less than zero");
                }
                if (buffer.Length - offset < count)
                {
                    throw new ArgumentOutOfRangeException("The specified region is outside the supplied buffer");
                }

                int bytesToRead = count;
                EnsureUnmanagedBuffer();
                if (Encoding.Unicode == m_Encoding)
                {
                    int bytesRemaining = (m_String.Length - m_UnmanagedCharactersRead) * 2;
                    if (bytesRemaining < bytesToRead)
                    {
                        bytesToRead = bytesRemaining;
                    }
                    if (bytesToRead > 0)
                    {
                        IntPtr source = new IntPtr(m_UnmanagedBuffer.ToInt64() + m_UnmanagedCharactersRead * 2);
                        Marshal.Copy(source, buffer, offset, bytesToRead);
                        m_UnmanagedCharactersRead += bytesToRead / 2;
                    }
                }
                else
                {
                    // Only the Unicode encoding can be read, because the unmanaged copy is always
                    // UTF-16.
                    throw new NotSupportedException("The ability to read from the stream in an encoding other than unicode is not currently supported");
                }
                return bytesToRead;
            }

            public override long Seek(long offset, SeekOrigin origin)
            {
                throw new NotSupportedException();
            }

            public override void SetLength(long value)
            {
                throw new NotSupportedException();
            }

            /// <summary>
            /// Decodes the bytes with the stream's encoding and appends each character to the
            /// SecureString; a read-only string makes AppendChar throw. A count of 0 returns before
            /// the other checks run.
            /// </summary>
            public override void Write(byte[] buffer, int offset, int count)
            {
                if (buffer == null)
                {
                    throw new ArgumentNullException("buffer");
                }
                if (count == 0)
                {
                    return;
                }
                if (offset < 0 || offset >= buffer.Length)
                {
                    throw new ArgumentOutOfRangeException("offset", offset, "Offset must be within the supplied buffer");
                }
                if (count < 0)
                {
                    throw new ArgumentOutOfRangeException("count", count, "Count cannot be less than zero");
                }
                if (buffer.Length - offset < count)
                {
                    throw new ArgumentOutOfRangeException("The specified region is outside the supplied buffer");
                }

                char[] chars = m_Encoding.GetChars(buffer, offset, count);
                try
                {
                    foreach (char c in chars)
                    {
                        m_String.AppendChar(c);
                    }
                }
                finally
                {
                    // The temporary character array is cleared in the finally, even if appending
                    // throws.
                    Array.Clear(chars, 0, chars.Length);
                }
            }

            /// <summary>
            /// Nothing to flush: each write lands directly in the SecureString.
            /// </summary>
            public override void Flush()
            {
            }

            /// <summary>
            /// Returns a read-only copy, so the caller's value stays valid after the stream
            /// disposes its own string.
            /// </summary>
            public SecureString GetString()
            {
                SecureString copy = m_String.Copy();
                copy.MakeReadOnly();
                return copy;
            }
        }
    }
}
