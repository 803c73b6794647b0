using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.DirectoryServices;
using System.DirectoryServices.ActiveDirectory;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Melmeto.DirectoryServices.Resources;

namespace Melmeto.DirectoryServices
{

    /// <summary>
    /// This class provides convenient extra-functionality to the
    /// <see cref="LocalDirectoryEntry"/> object.
    /// </summary>
    public class LocalDirectoryEntryPresentationBase
    {
        /// <summary>
        /// Pattern to match the CN, OU and DC parts of an LDAP distinguished name.
        /// </summary>
        private static Regex _distinguishedNameParts = new Regex(@"(CN|OU|DC)=(.*?(?<!\\))(?:,|$)");

        // the underlying object
        private LocalDirectoryEntry _lde;

        
        // *** PUBLIC INTERFACE ***

        
        /// <summary>
        /// Create a <see cref="LocalDirectoryEntryPresentationBase" /> object from the
        /// specified <see cref="LocalDirectoryEntry" />.
        /// </summary>
        public LocalDirectoryEntryPresentationBase(LocalDirectoryEntry lde)
        {
            _lde = lde;
        }


        // *** PUBLIC STATIC INTEFACE ***

        /// <summary>
        /// Builds a readable list of the names of the entries in the set.
        /// </summary>
        public static string SetToString(LocalDirectoryEntrySet ldeSet)
        {
            // Builds a readable list such as "A, B and C": " and " goes before the last item and
            // ", " between the others. One entry gives "A", and an empty set gives an empty
            // string. Organizational units are shown by PathName and everything else by Name.
            var result = new StringBuilder();
            int index = 0;

            foreach (LocalDirectoryEntry lde in ldeSet)
            {
               if (lde as OrganizationalUnit != null)
               {
                   result.Append(new LocalDirectoryEntryPresentationBase(lde).PathName); 
               }
                else
               {
                   result.Append(new LocalDirectoryEntryPresentationBase(lde).Name); 
               }
                // With Count 3, index 0 gets ", ", index 1 gets " and ", and index 2 gets nothing.
                if (index == ldeSet.Count - 2)
                {
                    result.Append(" and ");
                }
                else if (index < ldeSet.Count - 1)
                {
                    result.Append(", ");
                }
                index++;
            }

            return result.ToString();
        }


        // *** PUBLIC PROPERTIES ***

        /// <summary>
        /// Gets the underlying <see cref="LocalDirectoryEntry"/> object for this object.
        /// </summary>
        public LocalDirectoryEntry LDE
        {
            get { return _lde; }
        }

        /// <summary>
        /// Unescape lDAP string
        /// </summary>
        private string UnescapeLDAP(string theString)
        {
            // Drops each backslash and keeps the character after it as it is, so "IT\, Sales"
            // becomes "IT, Sales".
            var sb = new StringBuilder();

            for(var i=0;i<theString.Length;i++)
            {
                var c = theString[i];

                switch (c)
                {
                    case '\\':
                        i++;
                        sb.Append(theString[i]);
                        break;
                    default:
                        sb.Append(theString[i]);
                        break;
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Gets the full display path of this object, excluding the server name
        /// but including the domain name.
        /// </summary>
        public string GetDisplayPath(bool parent)
        {
            // Turns the distinguished name into domain-first form. For example,
            // "CN=Bob,OU=Sales,DC=corp,DC=local" becomes "corp.local/Sales/Bob". When parent is
            // true, the first part (the object's own name) is left out, which gives
            // "corp.local/Sales".
            var location = LDE.PropertyValues[DirectoryAttributes.DistinguishedName][0].ToString();


            // First we replace escaped back slashes and comma's so that we can split
            // the string on just escaped commas since that is a possible valid
            // letter in OU names. I.E. OU=IT\, Sales

            location = location.Replace(@"\\", @"~@#@backslash@#@~");
            // Escaped backslashes are masked first, so the backslash in "\\," is not read as
            // escaping the comma. They are restored before the split, and only the escaped-comma
            // marker survives the split.
            location = location.Replace(@"\,", @"~@#@comma@#@~");
            location = location.Replace("~@#@backslash@#@~", @"\\");

            // After the masking, every remaining comma is a separator between parts.
            var splits = location.Split(',');
            var itemCount = splits.Length;
            var result = new StringBuilder();

            // Walks the parts from last to first, so containers are appended from the top of the
            // tree down.
            for (int i = itemCount - 1; i >= 0; i--)
            {
                // Index 0 is the object's own part, so stopping here leaves the parent path.
                if (parent && i == 0)
                {
                    break;
                }

                var substr = splits[i].Replace("~@#@comma@#@~", ",");

                // OU and CN parts are appended after a '/'. Any other attribute type is skipped.
                if (substr.StartsWith("OU=") || substr.StartsWith("CN="))
                {
                    if (result.Length > 0)
                    {
                        result.Append('/');
                    }
                    result.Append(UnescapeLDAP(substr.Substring(3)));
                }
                else if (substr.StartsWith("DC="))
                {
                    // DC parts are read in reverse order, so each one goes in front of the text so
                    // far. This keeps the domain labels in their written order ("corp.local")
                    // ahead of the container path.
                    if (result.Length > 0)
                    {
                        result.Insert(0, '.');
                    }
                    result.Insert(0, UnescapeLDAP(substr.Substring(3)));
                }
            }
            return result.ToString();
        }

        /// <summary>
        /// Gets the full display path of this object, excluding the server name
        /// but including the domain name.
        /// </summary>
        public string FullDisplayPath
        {
            get { return GetDisplayPath(false); }
        }

        /// <summary>
        /// Gets the full display path of the parent of this object, excluding
        /// the server name but including the domain name.
        /// </summary>
        public string FullParentDisplayPath
        {
            get { return GetDisplayPath(true); }
        }
        

        /// <summary>
        /// Gets the name of this object.
        /// </summary>
        public string Name
        {
            get
            {
                // Order of precedence: computers use CN and domains use DC. Otherwise the first
                // non-empty value wins, checked as displayName, name, ou, then cn. If none has a
                // value, the result is an empty string.
                if (Type == ADObjectPresentationType.ServerConfiguration)
                {
                    return _lde.PropertyValues[DirectoryAttributes.CN][0].ToString();
                }

                if (Type == ADObjectPresentationType.Domain)
                {
                    return _lde.PropertyValues[DirectoryAttributes.DC][0].ToString();
                }

                if (_lde.PropertyValues.ContainsKey(DirectoryAttributes.DisplayName) &&
                    _lde.PropertyValues[DirectoryAttributes.DisplayName].Count > 0)
                {
                    return _lde.PropertyValues[DirectoryAttributes.DisplayName][0].ToString();
                }
                
                if (_lde.PropertyValues.ContainsKey(DirectoryAttributes.Name) &&
                    _lde.PropertyValues[DirectoryAttributes.Name].Count > 0)
                {
                    return _lde.PropertyValues[DirectoryAttributes.Name][0].ToString();
                }

                if (_lde.PropertyValues.ContainsKey(DirectoryAttributes.OU) &&
                    _lde.PropertyValues[DirectoryAttributes.OU].Count > 0)
                {
                    return _lde.PropertyValues[DirectoryAttributes.OU][0].ToString();
                }

                if (_lde.PropertyValues.ContainsKey(DirectoryAttributes.CN) &&
                    _lde.PropertyValues[DirectoryAttributes.CN].Count > 0)
                {
                    return _lde.PropertyValues[DirectoryAttributes.CN][0].ToString();
                }

                return String.Empty;

            }
        }
        /// <summary>
        /// Resolves the object GUID to a canonical name by trying a global catalog bind first. If
        /// that throws a COMException, it retries once with a domain bind. If both throw, it
        /// returns an empty string.
        /// </summary>
        private static string TranslateAdObjectPathToCanonical(Guid objectId)
        {
            bool tryADSInitTypeELSE = false;
            string result = string.Empty;
            do
            {
                try
                {
                    NameTranslate nt = CreateNameTranslate(tryADSInitTypeELSE
                                                               ? ADS_NAME_INITTYPE_ENUM.
                                                                     ADS_NAME_INITTYPE_DOMAIN
                                                               : ADS_NAME_INITTYPE_ENUM.
                                                                     ADS_NAME_INITTYPE_GC);
                    // The GUID is passed in braced "B" form, {xxxxxxxx-...}.
                    nt.Set((Int32) ADS_NAME_TYPE_ENUM.ADS_NAME_TYPE_GUID, objectId.ToString("B"));
                    result = nt.Get((Int32) ADS_NAME_TYPE_ENUM.ADS_NAME_TYPE_CANONICAL);
                }
                catch (System.Runtime.InteropServices.COMException)
                {
                    // The second failure ends the loop, leaving result empty.
                    if(tryADSInitTypeELSE)
                    {
                        break;
                    }
                    tryADSInitTypeELSE = true;
                }
            } while (String.IsNullOrEmpty(result));
            return result;
        }

        private static NameTranslate CreateNameTranslate(ADS_NAME_INITTYPE_ENUM initType)
        {
            // A global catalog bind is initialised with an empty name. A domain bind uses the Name
            // of the RootDSE search root entry.
            var nt = new NameTranslateClass();
            string domainName = String.Empty;
            if (initType == ADS_NAME_INITTYPE_ENUM.ADS_NAME_INITTYPE_DOMAIN)
            {
                var lde = new LocalDirectoryEntryPresentationBase(LocalDirectoryEntry.Create(LocalDirectoryEntrySet.RootDSESearchRoot));
                domainName = lde.Name;
            }
            nt.Init((Int32) initType, domainName);
            return nt;
        }


        public string PathName
        {
            get
            {
                // Name is the fallback. Only domains and organizational units get a canonical
                // path. If that lookup throws, the value stays Name.
                var result = Name;

                try
                {
                    if (Type == ADObjectPresentationType.Domain || Type == ADObjectPresentationType.OrganizationalUnit)
                    {
                        var translateAdObjectPathToCanonical = TranslateAdObjectPathToCanonical(LDE.ObjectGuid);

                        // An empty translation falls back to walking the containers one by one.
                        result = string.IsNullOrEmpty(translateAdObjectPathToCanonical)
                                     ? SlowGetObjectHierarchicalPath()
                                     : translateAdObjectPathToCanonical;
                    }
                }
                catch (Exception)
                {
                }
                return result;
            }
        }

        /// <summary>
        /// Builds a backslash-separated chain by climbing GetContainer until it returns null. For
        /// example, an OU "Sales" under a domain "corp" gives "corp\Sales". This costs one
        /// container lookup per level.
        /// </summary>
        private string SlowGetObjectHierarchicalPath()
        {
            // this doesnt really belong here, but there is a lot of faff involved in forest searching etc so its not particularly important
            string parentChain = this.Name;
            LocalDirectoryEntry parentObject = _lde.GetContainer(null);
            while (parentObject != null)
            {
                parentChain = String.Format("{0}\\{1}", new LocalDirectoryEntryPresentationBase(parentObject).Name,
                                            parentChain);
                parentObject = parentObject.GetContainer(null);
            }
            return parentChain;
        }


        /// <summary>
        /// Gets the mail alias of this object.
        /// </summary>
        public string Alias
        {
            get
            {
                // Returns the first mailNickname value, or an empty string when there is none.
                if (_lde.PropertyValues[DirectoryAttributes.MailNickname].Count > 0)
                {
                    return _lde.PropertyValues[DirectoryAttributes.MailNickname][0].ToString();
                }
                
                return String.Empty;
            }
        }

        /// <summary>
        /// Gets the name of the OU that this object is held under.
        /// </summary>
        public string OUName
        {
            get
            {
                // Matches index 0 is the object's own part, and index 1 is its immediate parent.
                // The result is the parent's name.
                string dn = LDE.PropertyValues[DirectoryAttributes.DistinguishedName][0].ToString();
                MatchCollection mc = _distinguishedNameParts.Matches(dn);
                if (mc.Count > 1 && mc[1].Groups.Count > 2)
                {
                    // An object that sits straight under a domain has no OU, so it gets an empty
                    // string.
                    if (mc[1].Groups[1].Value == "DC")
                    {
                        return string.Empty;
                    }
                    return Regex.Unescape(mc[1].Groups[2].Value);
                }
                return String.Empty;
            }
        }

        /// <summary>
        /// Gets the type of this object as an enumerated value.
        /// </summary>
        public ADObjectPresentationType Type
        {
            get
            {
                // Maps the directory object type to the presentation type. Unmapped types become
                // Unknown.
                ObjectType objectType = _lde.ObjectType;

                switch (objectType)
                {
                    case ObjectType.Contact:
                        return ADObjectPresentationType.Contact;

                    case ObjectType.Domain:
                        return ADObjectPresentationType.Domain;


                    case ObjectType.Group:

                        // groupType is read as a signed int. The literal 0x80000000 is a uint, so
                        // the & is done as long. A negative value sign-extends and keeps bit 31
                        // set, so the test still holds.
                        int groupType =
                            (int) _lde.PropertyValues[DirectoryAttributes.GroupType][0];

                        // Bit 31 set marks a security group. For such groups the checks below
                        // depend on whether any mail value is present, and the first matching bit
                        // wins in the order 1, 2, 4, 8.
                        if ((groupType & 0x80000000) == 0x80000000)
                        {
                            if ((groupType & 0x00000001) == 0x00000001)
                            {
                                //global
                                if (_lde.PropertyValues[DirectoryAttributes.Mail].Count > 0)
                                {
                                    return ADObjectPresentationType.MailEnabledNonUniversalGroup;
                                }
                                return ADObjectPresentationType.NonUniversalGroup;
                            }
                            if ((groupType & 0x00000002) == 0x00000002)
                            {
                                //domain local
                                if (_lde.PropertyValues[DirectoryAttributes.Mail].Count > 0)
                                {
                                    return ADObjectPresentationType.MailEnabledNonUniversalGroup;
                                }
                                return ADObjectPresentationType.NonUniversalGroup;
                            }

                            if ((groupType & 0x00000004) == 0x00000004)
                            {
                                //local
                                if (_lde.PropertyValues[DirectoryAttributes.Mail].Count > 0)
                                {
                                    return ADObjectPresentationType.MailEnabledNonUniversalGroup;
                                }
                                return ADObjectPresentationType.NonUniversalGroup;
                            }

                            if ((groupType & 0x00000008) == 0x00000008)
                            {
                                //universal
                                if (_lde.PropertyValues[DirectoryAttributes.Mail].Count > 0)
                                {
                                    return ADObjectPresentationType.MailEnabledUniversalSecurityGroup;
                                }
                                return ADObjectPresentationType.UniversalSecurityGroup;
                            }

                            return ADObjectPresentationType.NonUniversalGroup;
                        }
                    	// Without bit 31 the group is a distribution group. Only bit 8 (reached
                    	// when bits 1, 2 and 4 are clear) gives the universal type.
                    	if ((groupType & 0x00000001) == 0x00000001)
                        {
                            //global
                            return ADObjectPresentationType.DistributionGroup;
                        }
                        if ((groupType & 0x00000002) == 0x00000002)
                        {
                            //domain local
                            return ADObjectPresentationType.DistributionGroup;

                        }
                        if ((groupType & 0x00000004) == 0x00000004)
                        {
                            //local
                            return ADObjectPresentationType.DistributionGroup;

                        }
                        if ((groupType & 0x00000008) == 0x00000008)
                        {
                            //universal
                            return ADObjectPresentationType.UniversalDistributionGroup;
                        }

                        return ADObjectPresentationType.DistributionGroup;

                    case ObjectType.OrganizationalUnit:
                        return ADObjectPresentationType.OrganizationalUnit;

                    case ObjectType.Computer:
                        return ADObjectPresentationType.ServerConfiguration;

                    case ObjectType.Person:
                        return ADObjectPresentationType.Mailbox;

                    case ObjectType.PublicFolder:
                        return ADObjectPresentationType.PublicFolder;

                    case ObjectType.QueryBasedGroup:
                        return ADObjectPresentationType.DynamicDL;

                    case ObjectType.Builtin:
                        return ADObjectPresentationType.Builtin;
                }

                return ADObjectPresentationType.Unknown;
            }
        }

        public string TypeName
        {
            get
            {
                // Uses the text of the LocalizedRecipientTypeDescription attribute on the enum
                // field when there is one. Otherwise it uses the enum member name.
                var retVal = Type.ToString();
                var field = Type.GetType().GetField(retVal);

                var attributes = (LocalizedRecipientTypeDescription[])field.GetCustomAttributes(typeof(LocalizedRecipientTypeDescription), false);
                if (attributes.Length > 0)
                {
                    retVal = attributes[0].Text;
                }

                return retVal;
            }
        }

        /// <summary>
        /// Gets the SMTP email address for this object.
        /// </summary>
        public string PrimarySMTPAddress
        {
            get
            {
                if (_lde.PropertyValues[DirectoryAttributes.Mail].Count > 0)
                {
                    return _lde.PropertyValues[DirectoryAttributes.Mail][0].ToString();
                }
               
                return String.Empty;
            }

        }

        /// <summary>
        /// Gets the domain for this object. This property is lazy-populated.
        /// </summary>
        public string DomainName
        {
            get
            {
                // Shows a localized "unavailable" text instead of null when the entry has no
                // domain.
                if (_lde.Domain != null)
                {
                    return _lde.Domain.Name;
                }
              
                return Localize.LocalDirectoryEntryPresentationBase_DomainName_Unavailable;

            } 
        }

        /// <summary>
        /// Gets the immediate children of the underlying <see cref="LocalDirectoryEntry" />.
        /// </summary>
        /// <returns>The set of <see cref="LocalDirectoryEntry"/>s that are the immediate children of the underlying <see cref="LocalDirectoryEntry" />.</returns>
        /// <seealso cref="LocalDirectoryEntrySet" />
        /// <seealso cref="OrganizationalUnit" />
        private static LocalDirectoryEntrySet InternalGetChildren(LocalDirectoryDomain domain)
        {
            // Domain children are its child domains plus its containers. Both are loaded with only
            // the properties the tree needs.
            var childDomains = domain.GetChildDomains(DomainRequiredProperties);
            var ous = domain.GetContainers(OURequiredProperties, null);

            return childDomains.Union(ous);
        }

        private static LocalDirectoryEntrySet InternalGetChildren(OrganizationalUnit ou)
        {
            return ou.GetChildren(OURequiredProperties);
        }

        private static LocalDirectoryEntrySet InternalGetChildren(LocalDirectoryEntry entry)
        {
            // Fallback overload, used for any entry that is neither a domain nor an OU. Such
            // entries show no children.
            return new LocalDirectoryEntrySet();
        }

        private static LocalDirectoryEntrySet GetChildren(LocalDirectoryEntry entry)
        {
            // InvokeMember with the default binder chooses among the InternalGetChildren overloads
            // by the argument's runtime type. This sends domains and OUs to their own overloads
            // and everything else to the empty fallback. Renaming or changing the signature of an
            // overload quietly changes which one is picked.
            Type argType = typeof(LocalDirectoryEntryPresentationBase);

            // IMPORTANT - must specify Static BindingFlag even though this method is
            // accessing a different method than the method that triggered the reflection 
            // on this code, because the different method is also a static method. THIS IS A BIT ODD!
            return (LocalDirectoryEntrySet)argType.InvokeMember("InternalGetChildren",
                                                                System.Reflection.BindingFlags.DeclaredOnly |
                                                                System.Reflection.BindingFlags.Static |
                                                                System.Reflection.BindingFlags.NonPublic |
                                                                System.Reflection.BindingFlags.InvokeMethod, null, null,
                                                                new object[] { entry });
        }

        /// <summary>
        /// Expands the root domains
        /// </summary>
        /// <returns>An enumerable of <see cref="LocalDirectoryEntryUIInfo"/> </returns>
        public static IEnumerable<LocalDirectoryEntryUIInfo> Expand()
        {
            // A null entry means the forest's root domains.
            return Expand((LocalDirectoryEntry)null);    
        }

        /// <summary>
        /// Expand at a specific node, specifying the node ID
        /// </summary>
        /// <param name="id">The object identifier in Active Directory</param>
        /// <remarks>If no ID is specified ID will default to the forest root</remarks>
        /// <returns>An enumerable of <see cref="LocalDirectoryEntryUIInfo"/> </returns>
        public static IEnumerable<LocalDirectoryEntryUIInfo> Expand(Guid? id)
        {
            // A Guid with no value maps to null, which lists the root domains.
            return Expand(!id.HasValue ? null : LocalDirectoryEntry.Create(id.Value));
        }

        /// <summary>
        /// Expand at a specific node, specifying the distinguished name
        /// </summary>
        /// <param name="distinguishedName">The distinguished name in Active Directory</param>
        /// <remarks>If no distinguished name is specified ID will default to the forest root</remarks>
        /// <returns>An enumerable of <see cref="LocalDirectoryEntryUIInfo"/> </returns>
        public static IEnumerable<LocalDirectoryEntryUIInfo> Expand(string distinguishedName)
        {
            return Expand(String.IsNullOrEmpty(distinguishedName) ? null : LocalDirectoryEntry.Create(distinguishedName));
        }

        /// <summary>
        /// Expand at a specific node, specifying the <see cref="LocalDirectoryEntry"/>
        /// </summary>
        /// <param name="entry">The LocalDirectoryEntry in Active Directory</param>
        /// <returns>An enumerable of <see cref="LocalDirectoryEntryUIInfo"/> </returns>
        public static IEnumerable<LocalDirectoryEntryUIInfo> Expand(LocalDirectoryEntry entry)
        {
            // This is an iterator, so the forest and the children are only queried when the result
            // is enumerated, and again on each enumeration.
            if (entry == null)
            {
                var forest = new LocalDirectoryForest();
                var rootDomains = forest.GetRootDomains(DomainRequiredProperties);

                foreach (LocalDirectoryEntry rootEntry in rootDomains)
                {
                    yield return (LocalDirectoryEntryUIInfo)new LocalDirectoryEntryPresentationBase(rootEntry);
                }
            }
            else
            {
                LocalDirectoryEntryPresentationBase presentation;

                foreach (LocalDirectoryEntry node in GetChildren(entry))
                {
                    presentation = new LocalDirectoryEntryPresentationBase(node);
                    yield return (LocalDirectoryEntryUIInfo)presentation;
                }
            }
           
        }
        
        public static StringCollection OURequiredProperties
        {
            // A new collection is returned on each get, so a caller that changes it does not
            // affect later callers.
            get { return new StringCollection
                          {
                              DirectoryAttributes.Name,
                              DirectoryAttributes.OU
                          }; }
        }

        public static StringCollection DomainRequiredProperties
        {
            get { return new StringCollection
                          {
                              DirectoryAttributes.DC,
                              DirectoryAttributes.Name
                          }; }
        }

        public static StringCollection RequiredProperties
        {
            get { return new StringCollection
                          {
                              DirectoryAttributes.DisplayName,
                              DirectoryAttributes.Name,
                              DirectoryAttributes.OU,
                              DirectoryAttributes.Mail,
                              DirectoryAttributes.MailNickname, 
                              DirectoryAttributes.GroupType
                          }; }
        }
    }
}
