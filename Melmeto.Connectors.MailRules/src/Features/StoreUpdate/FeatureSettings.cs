/*
 * Holds the store update feature's settings as named properties of a PPEObject. DefineProperties
 * registers each key from PropertyNames with a type, a default and, for some keys, a validator.
 * The typed accessors read and write the same Properties entries by casting their Value. The cache
 * folder is stored with the machine's ProgramData path collapsed to a %PROGRAMDATA% token and is
 * expanded again on read; OnDeserialize fills it from the feature's declaration when it is empty,
 * so the Feature field must be set before deserialization. Validators read current values through
 * the typed accessors, so each result reflects the whole object's state at validation time.
 */
using System;
using System.Collections.Generic;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.Feature;
using Melmeto.Common;
using System.Xml.Serialization;
using System.IO;
using Microsoft.Win32;

namespace Melmeto.Connectors.MailRules.Features.StoreUpdate
{
    public class FeatureSettings : PPEObject
    {
        /// <summary>
        /// Each accessor below indexes Properties with the same constant that DefineProperties
        /// registers, so a key and its DefineProperty call have to stay in step.
        /// </summary>
        public static class PropertyNames
        {
            public const string Enabled = "Connectors.MailRules.Features.StoreUpdate.FeatureSettings.Enabled";
            
            public const string AutoDetectSettings = "Connectors.MailRules.Features.StoreUpdate.FeatureSettings.AutoDetectSettings";
            
            public const string ExchangeVersion = "Connectors.MailRules.Features.StoreUpdate.FeatureSettings.ExchangeVersion";
            
            public const string ExchangeWSUrl = "Connectors.MailRules.Features.StoreUpdate.FeatureSettings.ExchangeWSUrl";

            public const string IgnoreSSLErrors = "Connectors.MailRules.Features.StoreUpdate.FeatureSettings.IgnoreSSLErrors";

            public const string ConfigurationCompleted = "Connectors.MailRules.Features.StoreUpdate.FeatureSettings.ConfigurationCompleted";

            public const string OriginalMessageMode = "Connectors.MailRules.Features.StoreUpdate.FeatureSettings.OriginalMessageMode";

            public const string AddCategory = "Connectors.MailRules.Features.StoreUpdate.FeatureSettings.AddCategory";

            public const string PrependText = "Connectors.MailRules.Features.StoreUpdate.FeatureSettings.PrependText";

            public const string TextToPrepend = "Connectors.MailRules.Features.StoreUpdate.FeatureSettings.TextToPrepend";

            public const string AppendText = "Connectors.MailRules.Features.StoreUpdate.FeatureSettings.AppendText";

            public const string TextToAppend = "Connectors.MailRules.Features.StoreUpdate.FeatureSettings.TextToAppend";

            public const string CategoryName = "Connectors.MailRules.Features.StoreUpdate.FeatureSettings.CategoryName";

            public const string CategoryColor = "Connectors.MailRules.Features.StoreUpdate.FeatureSettings.CategoryColor";

            public const string CacheFolder = "Connectors.MailRules.Features.StoreUpdate.FeatureSettings.CacheFolder";

            public const string BifurcationHandlingMode = "Connectors.MailRules.Features.StoreUpdate.FeatureSettings.BifurcationHandlingMode";

            public const string LimitBifurcations = "Connectors.MailRules.Features.StoreUpdate.FeatureSettings.LimitBifurcations";
            
            public const string MaximumNumberOfBufircations = "Connectors.MailRules.Features.StoreUpdate.FeatureSettings.MaximumNumberOfBufircations";
            
            public const string WriteRetries = "Connectors.MailRules.Features.StoreUpdate.FeatureSettings.WriteRetries";
            
            public const string LocationPeriod = "Connectors.MailRules.Features.StoreUpdate.FeatureSettings.LocationPeriod";
        }

        #region Fields

        /// <summary>
        /// Owning feature; OnDeserialize dereferences it to get the default cache folder, so it has
        /// to be assigned before the settings are deserialized.
        /// </summary>
        internal Feature feature;
        #endregion
 
        #region Constants
        /// <summary>
        /// Token stored in place of the machine's CommonApplicationData path, so the stored cache
        /// folder does not depend on where that folder lives; ExpandString swaps it back on read.
        /// </summary>
        private static readonly string storageFolderVariable = "%PROGRAMDATA%";
        private const string CACHE_FOLDER_SUFFIX = "SentItemsUpdate\\Cache";
        /// <summary>
        /// Upper bound for LocationPeriod, the number of seconds in a day (24 × 60 × 60).
        /// </summary>
        private const int MAXIMUM_SEC_IN_DAY = 86400;
        #endregion
 
        #region Properties/Accessors
        internal Feature Feature
        {
            get { return this.feature; }
            set { this.feature = value; }
        }
        #endregion

        #region PPEObject overrides
        /// <summary>
        /// Registers every setting with its type and default; the optional fourth argument attaches
        /// a validator, used here for Enabled, ConfigurationCompleted, WriteRetries, LocationPeriod
        /// and CacheFolder. Each default must be of the declared type because the accessors unbox
        /// Value with a direct cast, e.g. (int) on the Int32 default 50.
        /// </summary>
        protected override void DefineProperties()
        {
            // Use DefineProperty to declare configurable properties
            // e.g. DefineProperty("propName", typeof(propType), defaultPropValue);
            DefineProperty(PropertyNames.Enabled, typeof(Boolean), false, new Validator(ValidateFrameworkVersion));
            DefineProperty(PropertyNames.AutoDetectSettings, typeof(Boolean), true);
            DefineProperty(PropertyNames.ExchangeVersion, typeof(ExchangeVersion), ExchangeVersion.Exchange2007);
            DefineProperty(PropertyNames.ExchangeWSUrl, typeof(string), String.Empty);
            DefineProperty(PropertyNames.IgnoreSSLErrors, typeof(bool), false);
            // ConfigurationCompleted starts false, so once Enabled is turned on its validator
            // reports Invalid until LaunchConfigurationWizard sets it after starting the wizard.
            DefineProperty(PropertyNames.ConfigurationCompleted, typeof(Boolean), false, new Validator(ValidateConfigurationCompleted));
            DefineProperty(PropertyNames.OriginalMessageMode, typeof(OriginalMessageMode), OriginalMessageMode.DoNotReplace);
            DefineProperty(PropertyNames.AddCategory, typeof(Boolean), false);
            DefineProperty(PropertyNames.CategoryName, typeof(string), "Non-original Mail");
            DefineProperty(PropertyNames.CategoryColor, typeof(CategoryColor), CategoryColor.Orange);
            DefineProperty(PropertyNames.BifurcationHandlingMode, typeof(BifurcationHandlingMode), BifurcationHandlingMode.KeepOneCopyOnly);
            DefineProperty(PropertyNames.LimitBifurcations, typeof(Boolean), false);
            DefineProperty(PropertyNames.MaximumNumberOfBufircations, typeof(Int32), 50);
            DefineProperty(PropertyNames.WriteRetries, typeof(Int32), 3, new Validator(ValidateNumberOfRetries));
            DefineProperty(PropertyNames.LocationPeriod, typeof(Int32), 300, new Validator(ValidateLocationPeriod));
            // CacheFolder defaults to empty; OnDeserialize replaces an empty value, and
            // FolderExitsValidator checks the expanded path on disk.
            DefineProperty(PropertyNames.CacheFolder, typeof(string), String.Empty, new Validator(FolderExitsValidator));
            DefineProperty(PropertyNames.PrependText, typeof(bool), true);
            DefineProperty(PropertyNames.TextToPrepend, typeof(string), "[Disclaimed]");
            DefineProperty(PropertyNames.AppendText, typeof(bool), false);
            DefineProperty(PropertyNames.TextToAppend, typeof(string), "[Disclaimed]");
        }

        /// <summary>
        /// base.OnDeserialize runs first so the loaded CacheFolder value is in place before it is
        /// tested.
        /// </summary>
        public override void OnDeserialize()
        {
            base.OnDeserialize();
            object cfValue = Properties[PropertyNames.CacheFolder].Value;
            // Convert.ToString turns a null Value into an empty string, so both a missing and an
            // empty folder fall through to the declaration's function folder for the suffix,
            // collapsed before it is stored.
            if (string.IsNullOrEmpty(Convert.ToString(cfValue)))
            {
                Properties[PropertyNames.CacheFolder].Value = (CollapseString(feature.MelmetoDeclaration.GetFunctionFolder(CACHE_FOLDER_SUFFIX)));
            }
        }
        #endregion

        /// <summary>
        /// Replaces the first case-insensitive occurrence of the CommonApplicationData path with
        /// the token. Example: with that folder at C:\ProgramData,
        /// "c:\programdata\SentItemsUpdate\Cache" is found at index 0, its 14 characters are
        /// removed and "%PROGRAMDATA%\SentItemsUpdate\Cache" results; a path outside that folder is
        /// returned unchanged.
        /// </summary>
        private string CollapseString(string path)
        {
            string programDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            int index = path.IndexOf(programDataFolder, StringComparison.CurrentCultureIgnoreCase);
            if (index >= 0)
            {
                // Remove then Insert at the same index swaps only the matched span and keeps the
                // rest of the path as it was.
                path = path.Remove(index, programDataFolder.Length);
                path = path.Insert(index,storageFolderVariable);
            }
            return path;
        }

        /// <summary>
        /// Inverse of CollapseString: string.Replace is ordinal, case-sensitive and replaces every
        /// occurrence, so only the exact upper-case token is expanded, e.g.
        /// "%PROGRAMDATA%\SentItemsUpdate\Cache" becomes "C:\ProgramData\SentItemsUpdate\Cache".
        /// </summary>
        private string ExpandString(string path)
        {
            string programDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            return path.Replace(storageFolderVariable,programDataFolder);
        }


        #region Validation methods

        /// <summary>
        /// The typed accessors that follow share one pattern: get unboxes Properties[key].Value
        /// with a direct cast, so the stored object must be of the declared type, and set stores
        /// the value under the same key.
        /// </summary>
        public Boolean Enabled
        {
            get
            {
                return (Boolean)this.Properties[PropertyNames.Enabled].Value;

            }
            set
            {
                this.Properties[PropertyNames.Enabled].Value = value;
            }
        }

        public Boolean AutoDetectSettings
        {
            get
            {
                return (Boolean)this.Properties[PropertyNames.AutoDetectSettings].Value;

            }
            set
            {
                this.Properties[PropertyNames.AutoDetectSettings].Value = value;
            }
        }

        public ExchangeVersion ExchangeVersion
        {
            get
            {
                return (ExchangeVersion)this.Properties[PropertyNames.ExchangeVersion].Value;
            }
            set
            {
                this.Properties[PropertyNames.ExchangeVersion].Value = value;
            }
        }

        public string ExchangeWSUrl
        {
            get
            {
                return (string)this.Properties[PropertyNames.ExchangeWSUrl].Value;
            }
            set
            {
                this.Properties[PropertyNames.ExchangeWSUrl].Value = value;
            }
        }

        public bool IgnoreSSLErrors
        {
            get
            {
                return (bool)this.Properties[PropertyNames.IgnoreSSLErrors].Value;
            }
            set
            {
                this.Properties[PropertyNames.IgnoreSSLErrors].Value = value;
            }
        }


        public OriginalMessageMode OriginalMessageMode
        {
            get
            {
                return (OriginalMessageMode)this.Properties[PropertyNames.OriginalMessageMode].Value;
            }
            set
            {
                this.Properties[PropertyNames.OriginalMessageMode].Value = value;
            }
        }
        
        public bool AddCategory
        {
            get
            {
                return (bool)this.Properties[PropertyNames.AddCategory].Value;
            }
            set
            {
                this.Properties[PropertyNames.AddCategory].Value = value;
            }
        }

        public string CategoryName
        {
            get
            {
                return (string)this.Properties[PropertyNames.CategoryName].Value;
            }
            set
            {
                this.Properties[PropertyNames.CategoryName].Value = value;
            }
        }

        /// <summary>
        /// The prepend and append flags are separate from their texts (both default
        /// "[Disclaimed]"), so clearing a flag leaves its text stored.
        /// </summary>
        public bool PrependText
        {
            get
            {
                return (bool)this.Properties[PropertyNames.PrependText].Value;
            }
            set
            {
                this.Properties[PropertyNames.PrependText].Value = value;
            }
        }
        public string TextToPrepend
        {
            get
            {
                return (string)this.Properties[PropertyNames.TextToPrepend].Value;
            }
            set
            {
                this.Properties[PropertyNames.TextToPrepend].Value = value;
            }
        }

        public bool AppendText
        {
            get
            {
                return (bool)this.Properties[PropertyNames.AppendText].Value;
            }
            set
            {
                this.Properties[PropertyNames.AppendText].Value = value;
            }
        }
        public string TextToAppend
        {
            get
            {
                return (string)this.Properties[PropertyNames.TextToAppend].Value;
            }
            set
            {
                this.Properties[PropertyNames.TextToAppend].Value = value;
            }
        }

        public CategoryColor CategoryColor
        {
            get
            {
                return (CategoryColor)this.Properties[PropertyNames.CategoryColor].Value;
            }
            set
            {
                this.Properties[PropertyNames.CategoryColor].Value = value;
            }
        }

        /// <summary>
        /// Raw stored value that still holds the %PROGRAMDATA% token; it returns null and ignores
        /// writes when the CacheFolder key is not defined.
        /// </summary>
        public string CacheFolderPath
        {
            get
            {
                if(IsPropertyDefined(PropertyNames.CacheFolder))
                {
                    return (string)this.Properties[PropertyNames.CacheFolder].Value;
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if(IsPropertyDefined(PropertyNames.CacheFolder))
                {
                    this.Properties[PropertyNames.CacheFolder].Value = value;
                }
            }
        }

        /// <summary>
        /// XmlIgnore keeps XmlSerializer from writing this expanded form, so only the collapsed
        /// CacheFolderPath is serialized.
        /// </summary>
        [XmlIgnore]
        public string CacheFolder
        {
            get
            {               
                return this.ExpandString(this.CacheFolderPath);
            }
            set
            {
                // Collapsing on write means a path set on one machine is resolved against the
                // reading machine's ProgramData when it is read back.
                this.CacheFolderPath = CollapseString(value); 
            }
        }


        public BifurcationHandlingMode BifurcationHandlingMode
        {
            get
            {
                return (BifurcationHandlingMode)this.Properties[PropertyNames.BifurcationHandlingMode].Value;
            }
            set
            {
                this.Properties[PropertyNames.BifurcationHandlingMode].Value = value;
            }
        }


        public bool LimitBifurcations
        {
            get
            {
                return (bool)this.Properties[PropertyNames.LimitBifurcations].Value;
            }
            set
            {
                this.Properties[PropertyNames.LimitBifurcations].Value = value;
            }
        }
        
        /// <summary>
        /// Default 50; unlike WriteRetries and LocationPeriod, no validator is registered for this
        /// key.
        /// </summary>
        public int MaximumNumberOfBufircations
        {
            get
            {
                return (int)this.Properties[PropertyNames.MaximumNumberOfBufircations].Value;
            }
            set
            {
                this.Properties[PropertyNames.MaximumNumberOfBufircations].Value = value;
            }
        }

        /// <summary>
        /// Default 3; ValidateNumberOfRetries accepts 1 to 10.
        /// </summary>
        public int WriteRetries
        {
            get
            {
                return (int)this.Properties[PropertyNames.WriteRetries].Value;
            }
            set
            {
                this.Properties[PropertyNames.WriteRetries].Value = value;
            }
        }
        
        /// <summary>
        /// Default 300; ValidateLocationPeriod accepts 1 to 86400.
        /// </summary>
        public int LocationPeriod
        {
            get
            {
                return (int)this.Properties[PropertyNames.LocationPeriod].Value;
            }
            set
            {
                this.Properties[PropertyNames.LocationPeriod].Value = value;
            }
        }

        public bool ConfigurationCompleted
        {
            get
            {
                return (bool)this.Properties[PropertyNames.ConfigurationCompleted].Value;
            }
            set
            {
                this.Properties[PropertyNames.ConfigurationCompleted].Value = value;
            }
        }

        /// <summary>
        /// ConfigurationCompleted is Invalid only while the feature is Enabled and the flag is
        /// still false; a disabled feature is Valid whatever the flag holds.
        /// </summary>
        public ValidationResult ValidateConfigurationCompleted(PPEProperty property)
        {
            if (this.Enabled && !this.ConfigurationCompleted)
            {
                return property.CreateValidationResult(Validity.Invalid);
            }
            else
            {
                return property.CreateValidationResult(Validity.Valid);
            }
        }

        /// <summary>
        /// Attached to Enabled: enabling the feature is Invalid when the registry shows no .NET
        /// Framework 3.5 install; a disabled feature passes without the registry lookup because
        /// &amp;&amp; short-circuits.
        /// </summary>
        public ValidationResult ValidateFrameworkVersion(PPEProperty property)
        {
            if (this.Enabled && !this.IsFramework3dot5Installed())
            {
                return property.CreateValidationResult(Validity.Invalid);
            }
            else
            {
                return property.CreateValidationResult(Validity.Valid);
            }
        }

        #region Install Method
        /// <summary>
        /// Returns true only when the v3.5 key exists under HKLM and its Install value converts to
        /// the string "1", which a DWORD 1 does. A missing key makes OpenSubKey return null and so
        /// gives false; an ArgumentException or SecurityException during the lookup also gives
        /// false.
        /// </summary>
        private bool IsFramework3dot5Installed()
        {
            const string KEY_PATH = @"SOFTWARE\Microsoft\NET Framework Setup\NDP\v3.5";

            bool installed = false;

            try
            {
                using (RegistryKey installKey = Registry.LocalMachine.OpenSubKey(KEY_PATH))
                {
                    if (installKey != null)
                    {
                        if (Convert.ToString(installKey.GetValue("Install")) == "1")
                        {
                            installed = true;
                        }
                    }
                }
            }
            catch (ArgumentException)
            {
                // Do nothing - not installed
            }
            catch (System.Security.SecurityException)
            {
                // Not allowed access
            }

            return installed;
        }
        #endregion

        /// <summary>
        /// Checks the expanded CacheFolder rather than the token form, since Directory.Exists does
        /// not resolve %PROGRAMDATA%; an empty folder or one not on disk reports Invalid.
        /// </summary>
        public ValidationResult FolderExitsValidator(PPEProperty property)
        {
            if (Directory.Exists(this.CacheFolder))
            { 
                return property.CreateValidationResult(Validity.Valid);
            }
            else
            {
                return property.CreateValidationResult(Validity.Invalid);
            }
        }
        
        /// <summary>
        /// Reads WriteRetries through the accessor rather than from the property argument: 0 or 11
        /// is Invalid, 1 through 10 Valid.
        /// </summary>
        public ValidationResult ValidateNumberOfRetries(PPEProperty property)
        {
            if (this.WriteRetries > 0 && this.WriteRetries <= 10)
            {
                return property.CreateValidationResult(Validity.Valid);
            }
            else
            {
                return property.CreateValidationResult(Validity.Invalid);
            }
        }
        /// <summary>
        /// Accepts 1 to MAXIMUM_SEC_IN_DAY inclusive: 300 and 86400 are Valid, 0 and 86401 Invalid.
        /// </summary>
        public ValidationResult ValidateLocationPeriod(PPEProperty property)
        {
            if (this.LocationPeriod > 0 && this.LocationPeriod <= MAXIMUM_SEC_IN_DAY)
            {
                return property.CreateValidationResult(Validity.Valid);
            }
            else
            {
                return property.CreateValidationResult(Validity.Invalid);
            }
        }

        #endregion
    }
}
