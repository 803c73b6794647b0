/*
 * Models a directory object as a set of named value lists read over LDAP, and builds the subclass
 * that fits the object. The static Create overloads find the object by DN, ADSI path, GUID, SID,
 * address or search, then pick the class from its objectClass values through ObjectTypeOf and
 * NewOfType. They then read the required properties, the caller's plus the universal ones, and
 * Load them. Read and the searcher each open and close their own connection per call. Named
 * accessors return the first stored value, and equality rests on the object GUID. The values
 * round-trip through XML via Save, Create(XmlReader) and the IXmlSerializable members.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.DirectoryServices;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Principal;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Novell.Directory.Ldap;

namespace Melmeto.DirectoryServices
{
    /// <summary>
    /// An object of the directory (user, contact, group, organizational unit, domain, computer)
    /// with the properties that were asked for. Read through LDAP from the server the
    /// <see cref="DirectoryServerSettings"/> name; saved to XML as its object GUID and properties.
    /// </summary>
    [XmlInclude(typeof(LocalDirectoryGroup))]
    [XmlInclude(typeof(OrganizationalUnit))]
    [XmlInclude(typeof(LocalDirectoryDomain))]
    [XmlInclude(typeof(SmtpAddressEntry))]
    public class LocalDirectoryEntry : IXmlSerializable
    {
        #region fields

        /// <summary>
        /// Keyed by property name and filled by Load, CopyFrom and ReadXml; the collection is given
        /// this entry as its owner.
        /// </summary>
        private readonly LocalDirectoryEntryPropertyCollection _propertyValues;
        /// <summary>
        /// A name is added only when absent (exact, case-sensitive match), so each appears once;
        /// these are the attributes Read and ReloadFromAD ask for.
        /// </summary>
        private readonly StringCollection _requiredProperties = new StringCollection();
        /// <summary>
        /// Guid.Empty marks a non-entity; Load sets the field only when objectGUID arrives as
        /// bytes.
        /// </summary>
        private Guid _objectGuid = Guid.Empty;
        /// <summary>
        /// Cache for Domain; Load clears it because a reload can change the distinguished name.
        /// </summary>
        private LocalDirectoryDomain _domain;

        #endregion

        #region constructors

        /// <summary>
        /// An empty entry (a non-entity until it is read from XML).
        /// </summary>
        public LocalDirectoryEntry()
        {
            _propertyValues = new LocalDirectoryEntryPropertyCollection(this);
        }

        /// <summary>
        /// A copy of another entry: its properties (the value lists are shared) and object GUID.
        /// </summary>
        public LocalDirectoryEntry(LocalDirectoryEntry other)
            : this()
        {
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }
            CopyFrom(other);
        }

        /// <summary>
        /// The entry at the directory entry's path, with the required properties.
        /// </summary>
        protected LocalDirectoryEntry(DirectoryEntry entry, StringCollection requiredProperties)
            : this()
        {
            // The virtual PopulateRequiredProperties runs before the read so a subclass's extra
            // properties are part of the request. Its override runs before the subclass's own
            // constructor body.
            PopulateRequiredProperties(requiredProperties);
            // A null entry passes a null path to the conversion.
            LdapEntry found = Read(LdapDirectory.DistinguishedNameFromPath(entry == null ? null : entry.Path), RequiredProperties);
            if (found == null)
            {
                // Read returns null only when the server reports no such object; other LDAP errors
                // propagate.
                throw new ArgumentException("The directory object was not found", "entry");
            }
            Load(found);
        }

        #endregion

        #region properties

        /// <summary>
        /// The values of each required property (an empty list for a property the object lacks).
        /// </summary>
        public LocalDirectoryEntryPropertyCollection PropertyValues
        {
            get { return _propertyValues; }
        }

        public StringCollection RequiredProperties
        {
            get { return _requiredProperties; }
        }

        /// <summary>
        /// Properties every entry reads, whatever else is asked for.
        /// </summary>
        public static StringCollection UniversalProperties
        {
            get
            {
                // A new collection on every call, so a caller that changes it changes nothing
                // shared.
                return new StringCollection
                {
                    DirectoryAttributes.ObjectGuid,
                    DirectoryAttributes.DistinguishedName,
                    DirectoryAttributes.ObjectClass,
                    DirectoryAttributes.CN,
                    DirectoryAttributes.Name,
                    DirectoryAttributes.DisplayName,
                    DirectoryAttributes.Mail,
                    DirectoryAttributes.samAccountName,
                    DirectoryAttributes.UserPrincipalName,
                    DirectoryAttributes.OU,
                    DirectoryAttributes.DC
                };
            }
        }

        public Guid ObjectGuid
        {
            get { return _objectGuid; }
            protected set { _objectGuid = value; }
        }

        public bool HasObjectGuid
        {
            get { return _objectGuid != Guid.Empty; }
        }

        /// <summary>
        /// True for an entry that stands for no directory object (no object GUID).
        /// </summary>
        public bool IsNonEntity
        {
            get { return !HasObjectGuid; }
        }

        public string CN
        {
            get { return FirstValue(DirectoryAttributes.CN); }
        }

        public string Mail
        {
            get { return FirstValue(DirectoryAttributes.Mail); }
        }

        public string DistinguishedName
        {
            get { return FirstValue(DirectoryAttributes.DistinguishedName); }
        }

        public string UserPrincipalName
        {
            get { return FirstValue(DirectoryAttributes.UserPrincipalName); }
        }

        /// <summary>
        /// The ADSI path of the object on the configured server.
        /// </summary>
        public string LDAPPath
        {
            get { return LdapDirectory.LdapPath(DistinguishedName); }
        }

        /// <summary>
        /// DOMAIN\samAccountName, the domain being the first dc component in upper case.
        /// </summary>
        public string Logon
        {
            get
            {
                string account = FirstValue(DirectoryAttributes.samAccountName);
                if (String.IsNullOrEmpty(account))
                {
                    // Without an account name, the user principal name is used, then the CN; both
                    // may be null.
                    return UserPrincipalName ?? CN;
                }
                // Example: samAccountName ann with DN CN=Ann,OU=Staff,DC=sales,DC=corp gives
                // SALES\ann. Without any dc component, the bare account name is returned.
                foreach (string rdn in SplitDN(DistinguishedName))
                {
                    if (rdn.StartsWith("dc=", StringComparison.OrdinalIgnoreCase))
                    {
                        return rdn.Substring(3).ToUpperInvariant() + "\\" + account;
                    }
                }
                return account;
            }
        }

        /// <summary>
        /// The folder path of the object's container below a root folder: the domain's DNS name,
        /// then each organizational unit or container from the top down (a domain: its DNS name).
        /// </summary>
        public string FilePath
        {
            get
            {
                List<string> domainParts = new List<string>();
                List<string> containers = new List<string>();
                string[] rdns = SplitDN(DistinguishedName);
                // The object's own RDN (index 0) is dropped unless it is a dc component, so a
                // domain maps to its own DNS name. Containers are inserted at the front because a
                // DN lists them bottom-up. Example: CN=Ann,OU=Staff,OU=East,DC=sales,DC=corp gives
                // sales.corp, then East, then Staff, joined with the platform's separator. Values
                // keep their escape backslashes, and an empty DN yields an empty string.
                for (int i = 0; i < rdns.Length; i++)
                {
                    int equals = rdns[i].IndexOf('=');
                    string value = rdns[i].Substring(equals + 1);
                    if (rdns[i].StartsWith("dc=", StringComparison.OrdinalIgnoreCase))
                    {
                        domainParts.Add(value);
                    }
                    else if (i > 0)
                    {
                        containers.Insert(0, value);
                    }
                }
                string path = String.Join(".", domainParts.ToArray());
                foreach (string container in containers)
                {
                    path = Path.Combine(path, container);
                }
                return path;
            }
        }

        /// <summary>
        /// The kind of object, from its object classes.
        /// </summary>
        public virtual ObjectType ObjectType
        {
            get
            {
                List<object> classes;
                // objectClass is a universal property, but an entry built empty or read from XML
                // may lack it, which gives Unknown.
                if (!PropertyValues.TryGetValue(DirectoryAttributes.ObjectClass, out classes))
                {
                    return ObjectType.Unknown;
                }
                return ObjectTypeOf(classes);
            }
        }

        /// <summary>
        /// The domain the object belongs to (null for an entry with no distinguished name).
        /// </summary>
        public LocalDirectoryDomain Domain
        {
            get
            {
                if (_domain == null)
                {
                    // Example: CN=Ann,OU=Staff,DC=sales,DC=corp gives DC=sales,DC=corp.
                    string domainDN = DomainDN(DistinguishedName);
                    if (domainDN == null)
                    {
                        // Not cached: each call on an entry without a dc component returns null
                        // again.
                        return null;
                    }
                    LocalDirectoryEntry domain = Create(domainDN);
                    // When the object's classes did not map to Domain, the plain entry is wrapped
                    // in a LocalDirectoryDomain built from it. A null result leaves the cache
                    // empty, so the next call searches again.
                    _domain = domain == null ? null : domain as LocalDirectoryDomain ?? new LocalDirectoryDomain(domain);
                }
                return _domain;
            }
        }

        #endregion

        #region static members

        /// <summary>
        /// The signed-in user (the setting DirectoryCurrentUser names the account), or null.
        /// </summary>
        public static LocalDirectoryEntry Me()
        {
            return Me(null);
        }

        public static LocalDirectoryEntry Me(StringCollection requiredProperties)
        {
            // The account name from the settings is escaped before it goes into the filter;
            // FindOne returns null when nothing matches.
            return FindOne(String.Format("(&(objectClass=user)({0}={1}))", DirectoryAttributes.samAccountName,
                LocalDirectoryEntrySet.EscapeForLDAPQuery(DirectoryServerSettings.CurrentUser, true)), requiredProperties);
        }

        /// <summary>
        /// This computer's account (the setting DirectoryComputer names it), or null.
        /// </summary>
        public static LocalDirectoryEntry ThisComputer
        {
            get
            {
                string name = LocalDirectoryEntrySet.EscapeForLDAPQuery(DirectoryServerSettings.ComputerName, true);
                // Computer accounts carry a trailing $ in their samAccountName, so the filter
                // accepts that form or a plain cn match.
                return FindOne(String.Format("(&(objectClass=computer)(|({0}={1}$)(cn={1})))", DirectoryAttributes.samAccountName, name), null);
            }
        }

        public static LocalDirectoryEntry Create(Guid objectGuid)
        {
            return Create(objectGuid, (StringCollection)null);
        }

        public static LocalDirectoryEntry Create(Guid objectGuid, StringCollection requiredProperties)
        {
            return FindOne(StandardQueries.ObjectWithGuid(objectGuid), requiredProperties);
        }

        public static LocalDirectoryEntry Create(Guid objectGuid, params string[] requiredProperties)
        {
            return Create(objectGuid, ToCollection(requiredProperties));
        }

        public static LocalDirectoryEntry Create(SecurityIdentifier sid, StringCollection requiredProperties)
        {
            return FindOne(LdapDirectory.ObjectWithSid(sid), requiredProperties);
        }

        public static LocalDirectoryEntry Create(SecurityIdentifier sid, params string[] requiredProperties)
        {
            return Create(sid, ToCollection(requiredProperties));
        }

        /// <summary>
        /// The object with the distinguished name (or ADSI path), or null when there is none.
        /// </summary>
        public static LocalDirectoryEntry Create(string distinguishedName)
        {
            return Create(distinguishedName, (StringCollection)null);
        }

        public static LocalDirectoryEntry Create(string distinguishedName, StringCollection requiredProperties)
        {
            if (String.IsNullOrEmpty(distinguishedName))
            {
                return null;
            }
            // An ADSI path is reduced to its DN; a conversion that gives null ends in null.
            string dn = distinguishedName.StartsWith("LDAP:", StringComparison.OrdinalIgnoreCase)
                ? LdapDirectory.DistinguishedNameFromPath(distinguishedName)
                : distinguishedName;
            if (dn == null)
            {
                return null;
            }
            // The first read fetches only objectClass, to choose the class. The second reads that
            // class's required properties, which its PopulateRequiredProperties override may
            // extend. Example: classes top and group give a LocalDirectoryGroup.
            LdapEntry classes = Read(dn, new StringCollection { DirectoryAttributes.ObjectClass });
            if (classes == null)
            {
                return null;
            }
            LocalDirectoryEntry entry = NewOfType(ObjectTypeOf(ToValues(classes, DirectoryAttributes.ObjectClass)));
            entry.PopulateRequiredProperties(requiredProperties);
            entry.Load(Read(dn, entry.RequiredProperties));
            return entry;
        }

        public static LocalDirectoryEntry Create(string distinguishedName, params string[] requiredProperties)
        {
            return Create(distinguishedName, ToCollection(requiredProperties));
        }

        /// <summary>
        /// The object that holds the address (proxyAddresses "type:address"), or null.
        /// </summary>
        public static LocalDirectoryEntry Create(string addressType, string address)
        {
            return Create(addressType, address, (StringCollection)null);
        }

        public static LocalDirectoryEntry Create(string addressType, string address, StringCollection requiredProperties)
        {
            // Builds a filter of the form attribute=type:address with the address escaped; FindOne
            // takes the first match.
            if (String.IsNullOrEmpty(address))
            {
                return null;
            }
            return FindOne(String.Format("({0}={1}:{2})", DirectoryAttributes.ProxyAddresses, addressType,
                LocalDirectoryEntrySet.EscapeForLDAPQuery(address, true)), requiredProperties);
        }

        public static LocalDirectoryEntry Create(DirectoryEntry directoryEntry)
        {
            return Create(directoryEntry, (StringCollection)null);
        }

        /// <summary>
        /// The object at the directory entry's path (a null entry: the domain).
        /// </summary>
        public static LocalDirectoryEntry Create(DirectoryEntry directoryEntry, StringCollection requiredProperties)
        {
            // A null directory entry passes a null path on.
            return Create(LdapDirectory.DistinguishedNameFromPath(directoryEntry == null ? null : directoryEntry.Path), requiredProperties);
        }

        public static LocalDirectoryEntry Create(LdapSearchResult searchResult, StringCollection propertiesLoaded)
        {
            // The class is chosen from the objectClass values the search returned.
            // propertiesLoaded must not be null, because each required property is checked against
            // it below.
            LocalDirectoryEntry entry = NewOfType(ObjectTypeOf(ToValues(searchResult.Entry, DirectoryAttributes.ObjectClass)));
            entry.PopulateRequiredProperties(propertiesLoaded);
            entry.Load(searchResult.Entry);
            foreach (string property in entry.RequiredProperties)
            {
                // The comparison is exact, so a name that differs only in case also triggers the
                // reload. A reload replaces the values with a fresh read by DN.
                if (!propertiesLoaded.Contains(property))
                {
                    // The subclass needs more than the search read.
                    entry.ReloadFromAD();
                    break;
                }
            }
            return entry;
        }

        /// <summary>
        /// Reads an entry written by <see cref="Save"/>.
        /// </summary>
        public static LocalDirectoryEntry Create(XmlReader reader)
        {
            reader.MoveToContent();
            string typeName = reader.GetAttribute("Type");
            // The type is looked up only in this assembly; a missing, unknown or unrelated name
            // falls back to the base class. Passing true lets Activator use a non-public
            // parameterless constructor.
            Type type = String.IsNullOrEmpty(typeName) ? null : typeof(LocalDirectoryEntry).Assembly.GetType(typeName);
            LocalDirectoryEntry entry = type == null || !typeof(LocalDirectoryEntry).IsAssignableFrom(type)
                ? new LocalDirectoryEntry()
                : (LocalDirectoryEntry)Activator.CreateInstance(type, true);
            ((IXmlSerializable)entry).ReadXml(reader);
            return entry;
        }

        #endregion

        #region methods

        /// <summary>
        /// Adds the caller's properties, then the universal ones not yet listed.
        /// </summary>
        protected virtual void PopulateRequiredProperties(StringCollection requiredProperties)
        {
            // The caller's names come first, then the universal ones, each added once.
            if (requiredProperties != null)
            {
                foreach (string property in requiredProperties)
                {
                    if (!RequiredProperties.Contains(property))
                    {
                        RequiredProperties.Add(property);
                    }
                }
            }
            foreach (string property in UniversalProperties)
            {
                if (!RequiredProperties.Contains(property))
                {
                    RequiredProperties.Add(property);
                }
            }
        }

        /// <summary>
        /// The container of the object (null for a domain or an entry with no distinguished name).
        /// </summary>
        public virtual LocalDirectoryEntry GetContainer(StringCollection requiredProperties)
        {
            string[] rdns = SplitDN(DistinguishedName);
            // A single RDN or a leading dc component has no container. Example:
            // CN=Ann,OU=Staff,DC=sales,DC=corp gives the entry for OU=Staff,DC=sales,DC=corp, and
            // an OU just below the domain gives the domain.
            if (rdns.Length < 2 || rdns[0].StartsWith("dc=", StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }
            return Create(String.Join(",", rdns, 1, rdns.Length - 1), requiredProperties);
        }

        /// <summary>
        /// A framework directory entry bound to the object's path.
        /// </summary>
        public virtual DirectoryEntry GetDirectoryEntry()
        {
            if (String.IsNullOrEmpty(DistinguishedName))
            {
                throw new InvalidOperationException("The entry has no directory object");
            }
            // With no user name configured, the framework entry binds with the process's own
            // credentials.
            return String.IsNullOrEmpty(DirectoryServerSettings.UserName)
                ? new DirectoryEntry(LDAPPath)
                : new DirectoryEntry(LDAPPath, DirectoryServerSettings.UserName, DirectoryServerSettings.Password);
        }

        /// <summary>
        /// Takes the required properties of the object at the directory entry's path.
        /// </summary>
        protected void CopyFrom(DirectoryEntry entry)
        {
            // entry must not be null; an object that no longer exists leaves this entry unchanged.
            LdapEntry found = Read(LdapDirectory.DistinguishedNameFromPath(entry.Path), RequiredProperties);
            if (found != null)
            {
                Load(found);
            }
        }

        protected void CopyFrom(LocalDirectoryEntry other)
        {
            // Required names are merged without duplicates before the values are added.
            _objectGuid = other._objectGuid;
            foreach (string property in other.RequiredProperties)
            {
                if (!RequiredProperties.Contains(property))
                {
                    RequiredProperties.Add(property);
                }
            }
            foreach (KeyValuePair<string, List<object>> pair in other.PropertyValues)
            {
                PropertyValues.Add(pair.Key, pair.Value);
            }
        }

        /// <summary>
        /// Reads the required properties again from the directory.
        /// </summary>
        protected virtual void ReloadFromAD()
        {
            string dn = DistinguishedName;
            // Without a DN, a GUID-binding path is built from the GUID's default hyphenated form
            // and converted to a DN. With neither a DN nor a GUID, nothing is read.
            if (String.IsNullOrEmpty(dn) && HasObjectGuid)
            {
                dn = LdapDirectory.DistinguishedNameFromPath("LDAP://<GUID=" + ObjectGuid + ">");
            }
            if (!String.IsNullOrEmpty(dn))
            {
                // An object that has vanished keeps the old values.
                LdapEntry found = Read(dn, RequiredProperties);
                if (found != null)
                {
                    Load(found);
                }
            }
        }

        /// <summary>
        /// True when the password signs the object's account in (an LDAP bind as the object).
        /// </summary>
        public bool CheckPassword(SecureString password)
        {
            if (password == null)
            {
                // A null password fails the check rather than throwing.
                return false;
            }
            // The plain text lives in unmanaged memory only until the finally block zeroes and
            // frees it.
            IntPtr text = Marshal.SecureStringToGlobalAllocUnicode(password);
            try
            {
                return CheckPassword(Marshal.PtrToStringUni(text));
            }
            finally
            {
                Marshal.ZeroFreeGlobalAllocUnicode(text);
            }
        }

        public bool CheckPassword(string password)
        {
            // An empty password is refused up front: a simple bind with a name and no password is
            // an unauthenticated bind, which servers may report as a success.
            if (String.IsNullOrEmpty(DistinguishedName) || String.IsNullOrEmpty(password))
            {
                return false;
            }
            // A fresh connection to the configured host and port, bound as this object's DN rather
            // than as the configured account.
            LdapConnection connection = new LdapConnection();
            try
            {
                connection.Connect(DirectoryServerSettings.Host, DirectoryServerSettings.Port);
                connection.Bind(LdapConnection.Ldap_V3, DistinguishedName, password);
                return connection.Bound;
            }
            catch (LdapException)
            {
                // Any LDAP error yields false, whether the password is wrong or the server is
                // unreachable; other exceptions propagate.
                return false;
            }
            finally
            {
                LdapDirectory.Close(connection);
            }
        }

        /// <summary>
        /// A Windows identity of the account, once its password is checked.
        /// </summary>
        public WindowsIdentity CreateIdentity(string password)
        {
            if (!CheckPassword(password))
            {
                throw new UnauthorizedAccessException(String.Format("Unable to log on as {0}", Logon));
            }
            // The identity is named by the user principal name when the object has one, otherwise
            // by DOMAIN\account from Logon.
            return new WindowsIdentity(UserPrincipalName ?? Logon);
        }

        /// <summary>
        /// A Windows identity of the account, once its password is checked. The logon type is the one a
        /// Windows LogonUser would be given; the password is checked against the directory.
        /// </summary>
        public WindowsIdentity CreateIdentity(SecureString password, Melmeto.Common.Win32.NativeMethods.LogonTypes logonType)
        {
            // Here a null password is not turned into false; the marshalling call throws for it.
            // The plain text is zeroed and freed whether the check returns or throws.
            IntPtr plain = Marshal.SecureStringToGlobalAllocUnicode(password);
            try
            {
                return CreateIdentity(Marshal.PtrToStringUni(plain));
            }
            finally
            {
                Marshal.ZeroFreeGlobalAllocUnicode(plain);
            }
        }

        /// <summary>
        /// Writes the entry as one element that <see cref="Create(XmlReader)"/> reads back.
        /// </summary>
        public void Save(XmlWriter writer)
        {
            writer.WriteStartElement("LocalDirectoryEntry");
            // The full type name lets Create(XmlReader) rebuild the same subclass.
            writer.WriteAttributeString("Type", GetType().FullName);
            ((IXmlSerializable)this).WriteXml(writer);
            writer.WriteEndElement();
        }

        public override bool Equals(object obj)
        {
            LocalDirectoryEntry other = obj as LocalDirectoryEntry;
            if (other == null)
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            // Two non-entities are equal only as the same instance, since an empty GUID never
            // matches.
            return HasObjectGuid && ObjectGuid == other.ObjectGuid;
        }

        public override int GetHashCode()
        {
            // Equal entries share a GUID, so their hashes agree; every non-entity hashes alike.
            return ObjectGuid.GetHashCode();
        }

        public override string ToString()
        {
            // Falls through display name, CN, DN and mail, skipping each one that is null.
            return FirstValue(DirectoryAttributes.DisplayName) ?? CN ?? DistinguishedName ?? Mail ?? base.ToString();
        }

        #endregion

        #region helpers

        /// <summary>
        /// The first value of a property as text, or null when the entry holds none.
        /// </summary>
        public string this[string property]
        {
            get { return FirstValue(property); }
        }

        private string FirstValue(string property)
        {
            List<object> values;
            if (PropertyValues.TryGetValue(property, out values) && values.Count > 0 && values[0] != null)
            {
                // Calls ToString on the stored object. Text comes back as it is, but a byte array
                // gives its type name rather than its contents.
                return values[0].ToString();
            }
            return null;
        }

        private static StringCollection ToCollection(string[] properties)
        {
            StringCollection collection = new StringCollection();
            if (properties != null)
            {
                collection.AddRange(properties);
            }
            return collection;
        }

        private static LocalDirectoryEntry FindOne(string filter, StringCollection requiredProperties)
        {
            // The caller's names are copied as they are, duplicates included, then the universal
            // names not yet present.
            StringCollection properties = new StringCollection();
            if (requiredProperties != null)
            {
                foreach (string property in requiredProperties)
                {
                    properties.Add(property);
                }
            }
            foreach (string property in UniversalProperties)
            {
                if (!properties.Contains(property))
                {
                    properties.Add(property);
                }
            }
            // A searcher with no search root and its default subtree scope.
            using (LdapSearcher searcher = new LdapSearcher())
            {
                foreach (string property in properties)
                {
                    searcher.PropertiesToLoad.Add(property);
                }
                searcher.Filter = filter;
                using (LdapSearchResultCollection results = searcher.FindAll())
                {
                    // Only the first result is used, in the order the server returned them. The
                    // searcher's property list is passed on so Create can tell whether a reload is
                    // needed.
                    return results.Count == 0 ? null : Create(results[0], searcher.PropertiesToLoad);
                }
            }
        }

        private static LdapEntry Read(string distinguishedName, StringCollection properties)
        {
            string[] attributes = new string[properties.Count];
            properties.CopyTo(attributes, 0);
            LdapConnection connection = LdapDirectory.Connect();
            try
            {
                // Reads the single entry at the DN with the listed attributes.
                return connection.Read(distinguishedName, attributes);
            }
            catch (LdapException e)
            {
                // A missing object becomes null; any other LDAP error is rethrown, and the
                // connection is closed either way.
                if (e.ResultCode == LdapException.NO_SUCH_OBJECT)
                {
                    return null;
                }
                throw;
            }
            finally
            {
                LdapDirectory.Close(connection);
            }
        }

        private static List<object> ToValues(LdapEntry entry, string property)
        {
            foreach (LdapAttribute attribute in entry.getAttributeSet())
            {
                if (String.Equals(attribute.Name, property, StringComparison.OrdinalIgnoreCase))
                {
                    return LdapDirectory.ToValues(attribute);
                }
            }
            // A new empty list per call, so Load can add to it without touching shared state.
            return new List<object>();
        }

        /// <summary>
        /// Sets every required property from the LDAP entry (an empty list where it has none).
        /// </summary>
        private void Load(LdapEntry entry)
        {
            foreach (string property in RequiredProperties)
            {
                // A property the entry lacks is stored as an empty list, so PropertyValues has a
                // key for every required property.
                List<object> values = ToValues(entry, property);
                if (values.Count == 0 && String.Equals(property, DirectoryAttributes.DistinguishedName, StringComparison.OrdinalIgnoreCase))
                {
                    // Active Directory keeps distinguishedName on every object; where the server
                    // does not, the entry's name stands in.
                    values.Add(entry.DN);
                }
                PropertyValues.Add(property, values);
            }
            // The GUID comes from the first objectGUID value only when that value is a byte array;
            // otherwise the previous GUID stays.
            List<object> guid = ToValues(entry, DirectoryAttributes.ObjectGuid);
            if (guid.Count > 0 && guid[0] is byte[])
            {
                _objectGuid = new Guid((byte[])guid[0]);
            }
            _domain = null;
        }

        private static ObjectType ObjectTypeOf(List<object> classes)
        {
            Func<string, bool> has = name => classes.Exists(c => String.Equals(c as string, name, StringComparison.OrdinalIgnoreCase));
            // The first matching class in this order wins, so more specific classes are tested
            // first. An Active Directory computer also lists user and person among its classes and
            // would otherwise become a Person. Matching ignores case and skips values that are not
            // strings.
            if (has(ObjectTypeNames.QueryBasedGroup)) return ObjectType.QueryBasedGroup;
            if (has(ObjectTypeNames.Group)) return ObjectType.Group;
            if (has(ObjectTypeNames.Computer)) return ObjectType.Computer;
            if (has(ObjectTypeNames.Contact)) return ObjectType.Contact;
            if (has(ObjectTypeNames.User) || has(ObjectTypeNames.Person)) return ObjectType.Person;
            if (has(ObjectTypeNames.OrganizationalUnit) || has(ObjectTypeNames.Container)) return ObjectType.OrganizationalUnit;
            if (has(ObjectTypeNames.Builtin)) return ObjectType.Builtin;
            if (has(ObjectTypeNames.Domain) || has("domainDNS")) return ObjectType.Domain;
            if (has(ObjectTypeNames.PublicFolder)) return ObjectType.PublicFolder;
            return ObjectType.Unknown;
        }

        private static LocalDirectoryEntry NewOfType(ObjectType type)
        {
            // Only these four kinds get a subclass; persons, contacts, computers and the rest use
            // the base class.
            switch (type)
            {
                case ObjectType.QueryBasedGroup:
                    return new QueryBasedGroup();
                case ObjectType.Group:
                    return new LocalDirectoryGroup();
                case ObjectType.OrganizationalUnit:
                    return new OrganizationalUnit();
                case ObjectType.Domain:
                    return new LocalDirectoryDomain();
                default:
                    return new LocalDirectoryEntry();
            }
        }

        /// <summary>
        /// The RDNs of a distinguished name, split at the commas that are not escaped.
        /// </summary>
        private static string[] SplitDN(string distinguishedName)
        {
            List<string> rdns = new List<string>();
            if (String.IsNullOrEmpty(distinguishedName))
            {
                return rdns.ToArray();
            }
            StringBuilder current = new StringBuilder();
            for (int i = 0; i < distinguishedName.Length; i++)
            {
                char c = distinguishedName[i];
                // A backslash keeps itself and the next character in the RDN, so an escaped comma
                // does not split. Example: CN=Smith\, Ann,OU=Staff gives CN=Smith\, Ann and
                // OU=Staff. A trailing backslash is kept as a plain character.
                if (c == '\\' && i + 1 < distinguishedName.Length)
                {
                    current.Append(c).Append(distinguishedName[++i]);
                }
                else if (c == ',')
                {
                    rdns.Add(current.ToString().Trim());
                    current.Length = 0;
                }
                else
                {
                    current.Append(c);
                }
            }
            // The last RDN has no comma after it; each RDN is trimmed of surrounding spaces.
            rdns.Add(current.ToString().Trim());
            return rdns.ToArray();
        }

        private static string DomainDN(string distinguishedName)
        {
            string[] rdns = SplitDN(distinguishedName);
            for (int i = 0; i < rdns.Length; i++)
            {
                if (rdns[i].StartsWith("dc=", StringComparison.OrdinalIgnoreCase))
                {
                    // Everything from the first dc component to the end of the DN.
                    return String.Join(",", rdns, i, rdns.Length - i);
                }
            }
            return null;
        }

        #endregion

        #region IXmlSerializable Members

        XmlSchema IXmlSerializable.GetSchema()
        {
            return null;
        }

        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            reader.MoveToContent();
            // An empty element has no end tag, so reading must stop right after the start tag.
            bool empty = reader.IsEmptyElement;
            reader.ReadStartElement();
            if (empty)
            {
                return;
            }
            while (reader.MoveToContent() == XmlNodeType.Element)
            {
                if (reader.Name == "ObjectGuid")
                {
                    // The Guid string constructor accepts the form WriteXml writes.
                    _objectGuid = new Guid(reader.ReadElementContentAsString());
                }
                else if (reader.Name == "Property")
                {
                    string name = reader.GetAttribute("Name");
                    // A Property without values is an empty element and is read back as an empty
                    // list.
                    bool noValues = reader.IsEmptyElement;
                    List<object> values = new List<object>();
                    reader.ReadStartElement();
                    if (!noValues)
                    {
                        while (reader.MoveToContent() == XmlNodeType.Element)
                        {
                            string type = reader.GetAttribute("Type");
                            values.Add(ParseValue(type, reader.ReadElementContentAsString()));
                        }
                        reader.ReadEndElement();
                    }
                    // Names read back also become required, so a later reload asks for the same
                    // attributes.
                    if (!RequiredProperties.Contains(name))
                    {
                        RequiredProperties.Add(name);
                    }
                    PropertyValues.Add(name, values);
                }
                else
                {
                    // Unknown elements are skipped whole.
                    reader.Skip();
                }
            }
            reader.ReadEndElement();
        }

        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            // The GUID is always written, even Guid.Empty for a non-entity.
            writer.WriteElementString("ObjectGuid", ObjectGuid.ToString());
            foreach (KeyValuePair<string, List<object>> pair in PropertyValues)
            {
                writer.WriteStartElement("Property");
                writer.WriteAttributeString("Name", pair.Key);
                foreach (object value in pair.Value)
                {
                    // Null values are dropped, so a list holding nulls comes back shorter.
                    if (value == null)
                    {
                        continue;
                    }
                    writer.WriteStartElement("Value");
                    byte[] bytes = value as byte[];
                    if (bytes != null)
                    {
                        writer.WriteAttributeString("Type", "Binary");
                        writer.WriteString(Convert.ToBase64String(bytes));
                    }
                    else
                    {
                        // The runtime type's short name is the tag ParseValue reads back: an Int32
                        // of 5 is written as Type Int32 with text 5. Types ParseValue does not
                        // list return as strings. The invariant culture is used, so a DateTime
                        // comes back in the invariant general format, without fractions of a
                        // second.
                        writer.WriteAttributeString("Type", value.GetType().Name);
                        writer.WriteString(Convert.ToString(value, CultureInfo.InvariantCulture));
                    }
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }

        private static object ParseValue(string type, string text)
        {
            // Malformed text for a typed value throws the parser's format exception; an unknown or
            // missing type returns the text unchanged.
            switch (type)
            {
                case "Binary":
                    return Convert.FromBase64String(text);
                case "Int32":
                    return Int32.Parse(text, CultureInfo.InvariantCulture);
                case "Int64":
                    return Int64.Parse(text, CultureInfo.InvariantCulture);
                case "Boolean":
                    return Boolean.Parse(text);
                case "DateTime":
                    return DateTime.Parse(text, CultureInfo.InvariantCulture);
                default:
                    return text;
            }
        }

        #endregion
    }
}
