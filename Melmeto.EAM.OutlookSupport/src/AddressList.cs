/*
 * Builds the list of SMTP addresses a user may send from. SmtpAddressManager either asks AD for
 * all of the user's addresses or starts with just the primary address, then runs the
 * OverrideSpecification filters over the result. The include filter keeps addresses matching any
 * include pattern, then one exclude filter runs per exclude pattern. AD results are arranged with
 * the primary first and are kept in an in-memory cache of per-user lists, which the constructor
 * loads from an XML file and later writes back. When the AD lookup throws, a cached list holding
 * the primary address is used instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.IO;
using Melmeto.EAM.OutlookSupport;
using Melmeto.EAM.OutlookSupport.Configuration;

namespace Melmeto.EAM.OutlookSupport
{
    public sealed class SmtpAddressManager
    {
        /// <summary>
        /// XML file holding the serialized cache; read once at construction and rewritten by
        /// SaveUserAddressesCache.
        /// </summary>
        private readonly string _cacheFilePath;
        private readonly AddressList.OverrideSpecification _overrideSpec;
        /// <summary>
        /// Each list added by GetADProxyAddresses is one user's arranged addresses with the primary
        /// at index 0; lookups find a user's list by a case-sensitive Contains on the primary
        /// address.
        /// </summary>
        private List<List<string>> _cachedUserAddresses = new List<List<string>>();

        /// <summary>
        /// The filter set is built from the settings once, here, and the cache file is read before
        /// any query, so a missing or unreadable file leaves an empty cache.
        /// </summary>
        public SmtpAddressManager(string cacheFilePath, ISettings addInSettings, string primarySmtpAddress)
        {
            _cacheFilePath = cacheFilePath;

            _overrideSpec = new AddressList.OverrideSpecification(addInSettings);

            LoadCachedUserAddressFile();
        }

        /// <summary>
        /// Filters run after arrangement and rebuild the list, so the result may no longer contain
        /// the primary even though PrimaryAddress is kept; with no include patterns, Any matches
        /// nothing and Addresses comes back empty.
        /// </summary>
        public AddressList.SmtpAddressList GetAllowedAddressList(AddressQueryType queryType, string primarySmtpAddress)
        {
            Melmeto.IdentityManager.Core.Logger.DebugMessage("IdentityManager.OutlookAddIn", "Getting allowed address list for {0}", primarySmtpAddress);

            var allowedAddressList = new AddressList.SmtpAddressList { PrimaryAddress = primarySmtpAddress };


            if (queryType == AddressQueryType.AD)
            {
                Melmeto.IdentityManager.Core.Logger.DebugMessage("IdentityManager.OutlookAddIn", "Querying AD for proxy addresses for {0}", primarySmtpAddress);
                GetADProxyAddresses(allowedAddressList, primarySmtpAddress);
            }
            else
            {
                Melmeto.IdentityManager.Core.Logger.DebugMessage("IdentityManager.OutlookAddIn", "Override specification query type is not AD => not querying AD for proxy addresses for {0}", primarySmtpAddress);

                allowedAddressList.Addresses = new List<string> { primarySmtpAddress };
            }

            // Only a COMException is caught: the user stays null and the filters still run, while
            // any other exception type propagates to the caller.
            Melmeto.IdentityManager.Core.ADUser user = null;

            try
            {
                user = Melmeto.IdentityManager.Core.Utilities.GetADUser(primarySmtpAddress, false);
            }
            catch (System.Runtime.InteropServices.COMException ex)
            {
                Melmeto.IdentityManager.Core.Logger.DebugMessage("IdentityManager.OutlookAddIn", "Exception caught while attempting to GetADUser({0}, false){1}{2}", primarySmtpAddress, Environment.NewLine, ex);
            }

            // The user is passed as ancillary data, but neither ExcludePattern nor
            // IncludePatternSet reads it.
            _overrideSpec.ApplyModifications(ref allowedAddressList, user);

            Melmeto.IdentityManager.Core.Logger.DebugMessage("IdentityManager.OutlookAddIn", "Finished getting allowed address list");


            return allowedAddressList;
        }

        /// <summary>
        /// Example with primary p@x and [B@x, a@x, P@x, b@x]: removing the primary gives [B@x, a@x,
        /// b@x], Distinct keeps [B@x, a@x], sorting gives [a@x, B@x], and the insert yields [p@x,
        /// a@x, B@x].
        /// </summary>
        public static void ArrangeAddressList(ref AddressList.SmtpAddressList addressesForCombo)
        {
            Melmeto.IdentityManager.Core.Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "Arranging address list. {0} addresses found.", addressesForCombo.Addresses.Count);

            // Every case variant of the primary is removed, so the Insert below leaves it only at
            // index 0.
            var primaryAddress = addressesForCombo.PrimaryAddress;
            addressesForCombo.Addresses.RemoveAll(address => string.Equals(address, primaryAddress, StringComparison.InvariantCultureIgnoreCase));

            // Distinct keeps the first spelling seen for each case-insensitive group, so the
            // survivor depends on input order.
            addressesForCombo.Addresses = addressesForCombo.Addresses.Distinct(StringComparer.InvariantCultureIgnoreCase).ToList();

            Melmeto.IdentityManager.Core.Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "Arranging address list. {0} distinct addresses found.", addressesForCombo.Addresses.Count);

            // Sorting uses the current culture while deduplication uses the invariant culture, so
            // the order can differ between machine locales.
            addressesForCombo.Addresses.Sort(StringComparer.CurrentCultureIgnoreCase);

            addressesForCombo.Addresses.Insert(0, addressesForCombo.PrimaryAddress);

            Melmeto.IdentityManager.Core.Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "Arranged address list. {0} addresses remain.", addressesForCombo.Addresses.Count);
        }

        /// <summary>
        /// An empty cache is not written, so an existing file is left as it was rather than
        /// overwritten with an empty list.
        /// </summary>
        private void SaveUserAddressesCache()
        {
            Melmeto.IdentityManager.Core.Logger.DebugMessage("IdentityManager.OutlookAddIn", "Saving user address cache");

            if (_cachedUserAddresses.Count == 0)
            {
                return;
            }

            Melmeto.IdentityManager.Core.Logger.DebugMessage("IdentityManager.OutlookAddIn", "Address Cache File Path is '{0}'", _cacheFilePath);

            var testXmlSerializer = new XmlSerializer(typeof(List<List<string>>));

            try
            {
                // FileMode.Create truncates an existing file; write errors are logged and
                // swallowed, so callers never see them.
                using (var fileStream = new FileStream(_cacheFilePath, FileMode.Create))
                {
                    testXmlSerializer.Serialize(fileStream, _cachedUserAddresses);
                }
            }
            catch (Exception ex)
            {
                Melmeto.IdentityManager.Core.Logger.DebugMessage("IdentityManager.OutlookAddIn", "Exception caught while saving user address cache");
                Melmeto.IdentityManager.Core.Logger.DebugMessage("IdentityManager.OutlookAddIn", ex.ToString());
            }

            Melmeto.IdentityManager.Core.Logger.DebugMessage("IdentityManager.OutlookAddIn", "Finished saving user address cache");
        }

        /// <summary>
        /// A missing file returns early and leaves the current cache untouched, which at
        /// construction is the empty list from the field initializer.
        /// </summary>
        private void LoadUserAddressCache()
        {
            Melmeto.IdentityManager.Core.Logger.DebugMessage("IdentityManager.OutlookAddIn", "Address Cache File Path is '{0}'", _cacheFilePath);

            if (!File.Exists(_cacheFilePath))
            {
                return;
            }

            _cachedUserAddresses = new List<List<string>>();

            try
            {
                var testXmlSerializer = new XmlSerializer(typeof(List<List<string>>));

                using (var fileStream = new FileStream(_cacheFilePath, FileMode.Open))
                {
                    _cachedUserAddresses = (List<List<string>>)testXmlSerializer.Deserialize(fileStream);
                }
            }
            catch (Exception ex)
            {
                Melmeto.IdentityManager.Core.Logger.DebugMessage("IdentityManager.OutlookAddIn", "Exception caught while loading user address cache");
                Melmeto.IdentityManager.Core.Logger.DebugMessage("IdentityManager.OutlookAddIn", ex.ToString());

                // A file that fails to deserialize is deleted, so the next save writes a fresh
                // file instead of failing to load it again.
                try
                {
                    File.Delete(_cacheFilePath);
                }
                catch (Exception)
                {
                    Melmeto.IdentityManager.Core.Logger.DebugMessage("IdentityManager.OutlookAddIn", "Failed attempting to delete unloadable user address cache file.");
                }

                _cachedUserAddresses = new List<List<string>>();
            }
        }

        /// <summary>
        /// The list object is changed in place rather than passed by ref; this works because
        /// ArrangeAddressList only reassigns its fields and never replaces the object itself.
        /// </summary>
        private void GetADProxyAddresses(AddressList.SmtpAddressList addressesForCombo, string primarySmtpAddress)
        {
            try
            {
                Melmeto.IdentityManager.Core.Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "Getting the list of SMTP addresses from AD for the user with address '{0}'", primarySmtpAddress);

                var alladdresses = Melmeto.IdentityManager.Core.Utilities.GetSMTPAddressesForUserWithAddress(primarySmtpAddress);

                addressesForCombo.PrimaryAddress = primarySmtpAddress;
                addressesForCombo.Addresses = alladdresses;

                ArrangeAddressList(ref addressesForCombo);

                // Drops any earlier list for this user and appends the new one, so the cache holds
                // one list per primary address as long as its spelling stays the same.
                var newCachedUserAddresses = _cachedUserAddresses.Where(addressList => !addressList.Contains(primarySmtpAddress)).ToList();
                newCachedUserAddresses.Add(addressesForCombo.Addresses);
                _cachedUserAddresses = newCachedUserAddresses;

                // Saved after every successful lookup, so the file keeps up with AD even if
                // Shutdown is never called.
                SaveUserAddressesCache();
            }
            catch (Exception)
            {
                // Any failure falls back to the first cached list that holds the primary address;
                // with no such list, only the primary address is offered.
                Melmeto.IdentityManager.Core.Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "Couldn't get user's addresses from the AD: using the cached list of SMTP addresses for the user with address '{0}'", primarySmtpAddress);

                addressesForCombo.PrimaryAddress = primarySmtpAddress;
                addressesForCombo.Addresses = new List<string> { primarySmtpAddress };

                // The cached list is assigned by reference; the filters build new lists rather
                // than editing it, so the cache keeps its contents.
                foreach (var userAddressesList in _cachedUserAddresses.Where(userAddressesList => userAddressesList.Contains(primarySmtpAddress)))
                {
                    addressesForCombo.Addresses = userAddressesList;
                    break;
                }
            }
        }

        /// <summary>
        /// Repeats the save, so the file matches the final cache even if an earlier write failed.
        /// </summary>
        public void Shutdown()
        {
            SaveUserAddressesCache();
        }

        private void LoadCachedUserAddressFile()
        {
            Melmeto.IdentityManager.Core.Logger.DebugMessage("IdentityManager.OutlookAddIn", "Loading user address cache");
            LoadUserAddressCache();
        }
    }
}

namespace Melmeto.EAM.OutlookSupport.AddressList
{
    /// <summary>
    /// Removes every address the pattern matches and hands back a new SmtpAddressList with the same
    /// primary, leaving the caller's original list object unchanged.
    /// </summary>
    public sealed class ExcludePattern : AddressList.IModifier
    {
        private const string RegexPrefix = "regex:";
        private readonly string _excludePattern;
        private readonly AddressList.WildcardPattern _wildcardPattern;

        public ExcludePattern(string excludePattern)
        {
            _excludePattern = excludePattern;
            // The spec is turned into a pattern once here and not on each call.
            _wildcardPattern = AddressList.WildcardHelper.WildcardFromSpec(excludePattern);
        }

        public void ApplyModification(ref AddressList.SmtpAddressList inSmtpAddresses, object ancillaryData = null)
        {
            var newAddressList = new AddressList.SmtpAddressList { PrimaryAddress = inSmtpAddresses.PrimaryAddress };

            foreach (string address in inSmtpAddresses.Addresses.Where(address => !_wildcardPattern.IsMatch(address)))
            {
                newAddressList.Addresses.Add(address);
            }

            inSmtpAddresses = newAddressList;
        }
    }

    /// <summary>
    /// Keeps only the addresses that at least one pattern matches, so an empty pattern set removes
    /// every address.
    /// </summary>
    public sealed class IncludePatternSet : AddressList.IModifier
    {
        private readonly List<AddressList.WildcardPattern> _wildcardPatterns;

        public IncludePatternSet(IEnumerable<string> includePatterns)
        {
            var includePatternStrings = new List<string>();
            _wildcardPatterns = new List<AddressList.WildcardPattern>();

            foreach (string includePattern in includePatterns)
            {
                includePatternStrings.Add(includePattern);
                _wildcardPatterns.Add(AddressList.WildcardHelper.WildcardFromSpec(includePattern));
            }
        }

        public void ApplyModification(ref AddressList.SmtpAddressList inSmtpAddresses, object ancillaryData = null)
        {
            var newAddressList = new AddressList.SmtpAddressList { PrimaryAddress = inSmtpAddresses.PrimaryAddress };

            foreach (string address in inSmtpAddresses.Addresses.Where(address => _wildcardPatterns.Any(wildcardPattern => wildcardPattern.IsMatch(address))))
            {
                newAddressList.Addresses.Add(address);
            }

            inSmtpAddresses = newAddressList;
        }
    }

    public static class ModifierFactory
    {
        /// <summary>
        /// Only ExcludePattern is handled; any other ModifierType yields null.
        /// </summary>
        public static AddressList.IModifier CreateModifier(ModifierType modifierType, string modificationString)
        {
            AddressList.IModifier newModifier = null;

            switch (modifierType)
            {
                case ModifierType.ExcludePattern:
                    newModifier = new ExcludePattern(modificationString);
                    break;
            }

            return newModifier;
        }
    }

    
    /// <summary>
    /// Holds the filter chain built from the settings: the include set first, then one exclude
    /// filter per exclude pattern in settings order.
    /// </summary>
    public sealed class OverrideSpecification
    {
        private readonly List<MultiStringSetting> _multiStringSettings;
        private readonly List<IModifier> _addressListModifiers = new List<IModifier>();
        private readonly ISettings _settings;

        public OverrideSpecification(ISettings settings)
        {
            // Must be assigned before Load, because both the lambda below and
            // LoadIncludePatternSet read _settings.
            _settings = settings;

            _multiStringSettings = new List<MultiStringSetting>
                                   {
                                        new MultiStringSetting
                                        {
                                            ModifierType = ModifierType.ExcludePattern,
                                            MultiStringSource = () => _settings.ExcludePatterns
                                        }
                                   };
            Load();
        }

        struct MultiStringSetting
        {
            public ModifierType ModifierType;
            public Func<IEnumerable<string>> MultiStringSource;
        }
        
        /// <summary>
        /// Each filter may replace the list object, so the ref is passed along the chain and each
        /// filter sees the previous filter's output.
        /// </summary>
        public void ApplyModifications(ref SmtpAddressList smtpAddressList, Melmeto.IdentityManager.Core.ADUser user = null)
        {
            foreach (var addressListModifier in _addressListModifiers)
            {
                addressListModifier.ApplyModification(ref smtpAddressList, user);
            }
        }

        private void AddModifier(ModifierType modifierType, string modificationString)
        {
            _addressListModifiers.Add(ModifierFactory.CreateModifier(modifierType, modificationString));
        }
        
        private void Load()
        {
            // Clearing first lets Load rebuild the chain without adding duplicate filters.
            _addressListModifiers.Clear();
           
            LoadIncludePatternSet();
            LoadMultiStrings();
        }
        
        private void LoadIncludePatternSet()
        {
            _addressListModifiers.Add(new IncludePatternSet(_settings.IncludePatterns));
        }
        
        private void LoadMultiStrings()
        {
            foreach (var multiString in _multiStringSettings)
            {
                foreach (var subString in multiString.MultiStringSource())
                {
                    AddModifier(multiString.ModifierType, subString);
                }
            }
        }

    }
}
