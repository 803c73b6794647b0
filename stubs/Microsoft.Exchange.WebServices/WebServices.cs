// Stands in for the EWS Managed API (Microsoft.Exchange.WebServices.Data and .Autodiscover). The service's Url is a
// file URI of a folder holding one folder per mailbox (named by SMTP address); a mailbox holds a folder per
// well-known folder ("Sent Items", "Inbox", ...) with one .eml file per item. Categories are kept in the item's
// Keywords header, read state and extended properties in X-Ews-* headers, user configurations in .userconfig files.
// Autodiscover finds the mailbox folder under the folder named by the EwsMailboxRoot app setting (or the
// EWS_MAILBOX_ROOT environment variable).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using Microsoft.Exchange.WebServices.Autodiscover;

namespace Microsoft.Exchange.WebServices.Autodiscover
{
    public class AutodiscoverLocalException : Exception
    {
        public AutodiscoverLocalException(string message)
            : base(message)
        {
        }
    }
}

namespace Microsoft.Exchange.WebServices.Data
{
    public enum ExchangeVersion
    {
        Exchange2007_SP1,
        Exchange2010,
        Exchange2010_SP1,
        Exchange2010_SP2
    }

    public enum WellKnownFolderName
    {
        Root,
        MsgFolderRoot,
        Inbox,
        SentItems,
        Drafts,
        DeletedItems,
        Calendar,
        Contacts
    }

    public enum BasePropertySet
    {
        IdOnly,
        FirstClassProperties
    }

    public enum LogicalOperator
    {
        And,
        Or
    }

    public enum ConflictResolutionMode
    {
        NeverOverwrite,
        AutoResolve,
        AlwaysOverwrite
    }

    public enum DeleteMode
    {
        HardDelete,
        SoftDelete,
        MoveToDeletedItems
    }

    public enum ConnectingIdType
    {
        PrincipalName,
        SID,
        SmtpAddress
    }

    public enum MapiPropertyType
    {
        Binary,
        Boolean,
        Integer,
        Long,
        String,
        SystemTime
    }

    [Flags]
    public enum UserConfigurationProperties
    {
        Id = 1,
        Dictionary = 2,
        XmlData = 4,
        BinaryData = 8,
        All = Id | Dictionary | XmlData | BinaryData
    }

    public delegate bool AutodiscoverRedirectionUrlValidationCallback(string redirectionUrl);

    public class ServiceResponseException : Exception
    {
        public ServiceResponseException(string message)
            : base(message)
        {
        }
    }

    public abstract class PropertyDefinitionBase
    {
        internal abstract string Key { get; }
    }

    /// <summary>A first-class item property.</summary>
    public sealed class PropertyDefinition : PropertyDefinitionBase
    {
        internal PropertyDefinition(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        internal override string Key
        {
            get { return Name; }
        }
    }

    public static class ItemSchema
    {
        public static readonly PropertyDefinition Subject = new PropertyDefinition("Subject");
        public static readonly PropertyDefinition DateTimeSent = new PropertyDefinition("DateTimeSent");
        public static readonly PropertyDefinition Categories = new PropertyDefinition("Categories");
    }

    public static class EmailMessageSchema
    {
        public static readonly PropertyDefinition InternetMessageId = new PropertyDefinition("InternetMessageId");
        public static readonly PropertyDefinition IsRead = new PropertyDefinition("IsRead");
    }

    /// <summary>A MAPI property named by set and name, or by tag.</summary>
    public sealed class ExtendedPropertyDefinition : PropertyDefinitionBase
    {
        public ExtendedPropertyDefinition(Guid propertySetId, string name, MapiPropertyType mapiType)
        {
            PropertySetId = propertySetId;
            Name = name;
            MapiType = mapiType;
        }

        public ExtendedPropertyDefinition(int tag, MapiPropertyType mapiType)
        {
            Tag = tag;
            MapiType = mapiType;
        }

        public Guid? PropertySetId { get; private set; }
        public string Name { get; private set; }
        public int? Tag { get; private set; }
        public MapiPropertyType MapiType { get; private set; }

        internal override string Key
        {
            get { return Tag.HasValue ? "Tag-" + Tag.Value.ToString("X8") : PropertySetId.Value.ToString("N") + "-" + Name; }
        }

        internal object Parse(string text)
        {
            switch (MapiType)
            {
                case MapiPropertyType.Boolean: return bool.Parse(text);
                case MapiPropertyType.Integer: return int.Parse(text, CultureInfo.InvariantCulture);
                case MapiPropertyType.Long: return long.Parse(text, CultureInfo.InvariantCulture);
                case MapiPropertyType.Binary: return Convert.FromBase64String(text);
                case MapiPropertyType.SystemTime: return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
                default: return text;
            }
        }

        internal string Format(object value)
        {
            if (value is byte[]) return Convert.ToBase64String((byte[])value);
            if (value is DateTime) return ((DateTime)value).ToString("o", CultureInfo.InvariantCulture);
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public override bool Equals(object obj)
        {
            var other = obj as ExtendedPropertyDefinition;
            return other != null && other.Key == Key && other.MapiType == MapiType;
        }

        public override int GetHashCode()
        {
            return Key.GetHashCode();
        }
    }

    public sealed class ExtendedProperty
    {
        internal ExtendedProperty(ExtendedPropertyDefinition definition, object value)
        {
            PropertyDefinition = definition;
            Value = value;
        }

        public ExtendedPropertyDefinition PropertyDefinition { get; private set; }
        public object Value { get; internal set; }
    }

    public sealed class ExtendedPropertyCollection : IEnumerable<ExtendedProperty>
    {
        internal readonly List<ExtendedProperty> Items = new List<ExtendedProperty>();

        public int Count
        {
            get { return Items.Count; }
        }

        public IEnumerator<ExtendedProperty> GetEnumerator()
        {
            return Items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public sealed class PropertySet : IEnumerable<PropertyDefinitionBase>
    {
        readonly List<PropertyDefinitionBase> properties = new List<PropertyDefinitionBase>();

        public PropertySet(BasePropertySet basePropertySet, params PropertyDefinitionBase[] additionalProperties)
        {
            BasePropertySet = basePropertySet;
            properties.AddRange(additionalProperties);
        }

        public BasePropertySet BasePropertySet { get; private set; }

        public void Add(PropertyDefinitionBase property)
        {
            properties.Add(property);
        }

        public IEnumerator<PropertyDefinitionBase> GetEnumerator()
        {
            return properties.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public sealed class ItemView
    {
        public ItemView(int pageSize)
        {
            PageSize = pageSize;
        }

        public int PageSize { get; set; }
        public int Offset { get; set; }
        public PropertySet PropertySet { get; set; }
    }

    /// <summary>Conditions on item properties.</summary>
    public abstract class SearchFilter
    {
        internal abstract bool Matches(Item item);

        static int Compare(object left, object right)
        {
            if (left is DateTime && right is DateTime)
            {
                return ((DateTime)left).ToUniversalTime().CompareTo(((DateTime)right).ToUniversalTime());
            }
            if (left is string || right is string)
            {
                return string.Compare(Convert.ToString(left, CultureInfo.InvariantCulture), Convert.ToString(right, CultureInfo.InvariantCulture), StringComparison.OrdinalIgnoreCase);
            }
            if (left == null || right == null)
            {
                return left == right ? 0 : left == null ? -1 : 1;
            }
            return ((IComparable)left).CompareTo(Convert.ChangeType(right, left.GetType(), CultureInfo.InvariantCulture));
        }

        public abstract class RelationalFilter : SearchFilter
        {
            readonly PropertyDefinitionBase property;
            readonly object value;

            protected RelationalFilter(PropertyDefinitionBase property, object value)
            {
                this.property = property;
                this.value = value;
            }

            internal abstract bool Accept(int comparison);

            internal override bool Matches(Item item)
            {
                object current;
                return item.TryGetValue(property, out current) && Accept(Compare(current, value));
            }
        }

        public sealed class IsEqualTo : RelationalFilter
        {
            public IsEqualTo(PropertyDefinitionBase property, object value) : base(property, value) { }
            internal override bool Accept(int comparison) { return comparison == 0; }
        }

        public sealed class IsGreaterThan : RelationalFilter
        {
            public IsGreaterThan(PropertyDefinitionBase property, object value) : base(property, value) { }
            internal override bool Accept(int comparison) { return comparison > 0; }
        }

        public sealed class IsLessThan : RelationalFilter
        {
            public IsLessThan(PropertyDefinitionBase property, object value) : base(property, value) { }
            internal override bool Accept(int comparison) { return comparison < 0; }
        }

        public sealed class SearchFilterCollection : SearchFilter, IEnumerable<SearchFilter>
        {
            readonly List<SearchFilter> filters = new List<SearchFilter>();

            public SearchFilterCollection(LogicalOperator logicalOperator)
            {
                LogicalOperator = logicalOperator;
            }

            public LogicalOperator LogicalOperator { get; private set; }

            public void Add(SearchFilter filter)
            {
                filters.Add(filter);
            }

            internal override bool Matches(Item item)
            {
                return LogicalOperator == LogicalOperator.And ? filters.All(f => f.Matches(item)) : filters.Any(f => f.Matches(item));
            }

            public IEnumerator<SearchFilter> GetEnumerator()
            {
                return filters.GetEnumerator();
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }
    }

    public sealed class FindItemsResults<TItem> : IEnumerable<TItem> where TItem : Item
    {
        internal FindItemsResults(IEnumerable<TItem> items, int totalCount)
        {
            Items = new System.Collections.ObjectModel.Collection<TItem>(items.ToList());
            TotalCount = totalCount;
        }

        public System.Collections.ObjectModel.Collection<TItem> Items { get; private set; }
        public int TotalCount { get; private set; }

        public bool MoreAvailable
        {
            // This counts only the items on the current page, so any offset makes it true at the
            // end of the list. For example, with 10 matches, offset 8 and page size 5, Items holds
            // 2 items and this gives true. In EWS it is false, because nothing follows that page.
            get { return TotalCount > Items.Count; }
        }

        public IEnumerator<TItem> GetEnumerator()
        {
            return Items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public sealed class ItemId
    {
        public ItemId(string uniqueId)
        {
            UniqueId = uniqueId;
        }

        public string UniqueId { get; private set; }

        public override string ToString()
        {
            return UniqueId;
        }
    }

    public sealed class FolderId
    {
        public FolderId(WellKnownFolderName folderName)
        {
            FolderName = folderName;
        }

        internal FolderId(string path)
        {
            Path = path;
        }

        internal string Path { get; private set; }

        public WellKnownFolderName? FolderName { get; private set; }
    }

    public sealed class StringList : IEnumerable<string>
    {
        readonly List<string> items = new List<string>();

        public StringList()
        {
        }

        public StringList(IEnumerable<string> strings)
        {
            items.AddRange(strings);
        }

        public int Count
        {
            get { return items.Count; }
        }

        public void Add(string value)
        {
            items.Add(value);
        }

        public bool Contains(string value)
        {
            return items.Contains(value, StringComparer.OrdinalIgnoreCase);
        }

        public IEnumerator<string> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public sealed class MimeContent
    {
        public MimeContent()
        {
        }

        public MimeContent(string characterSet, byte[] content)
        {
            CharacterSet = characterSet;
            Content = content;
        }

        public string CharacterSet { get; set; }
        public byte[] Content { get; set; }
    }

    public sealed class ExchangeServerInfo
    {
        internal ExchangeServerInfo(int majorVersion, int minorVersion)
        {
            MajorVersion = majorVersion;
            MinorVersion = minorVersion;
        }

        public int MajorVersion { get; private set; }
        public int MinorVersion { get; private set; }
        /// <summary>
        /// MajorBuildNumber and MinorBuildNumber are never set, so they stay 0. The EWS Managed API
        /// reports the server's build numbers.
        /// </summary>
        public int MajorBuildNumber { get; private set; }
        public int MinorBuildNumber { get; private set; }
    }

    public sealed class ImpersonatedUserId
    {
        public ImpersonatedUserId(ConnectingIdType idType, string id)
        {
            IdType = idType;
            Id = id;
        }

        public ConnectingIdType IdType { get; private set; }
        public string Id { get; private set; }
    }

    public abstract class ExchangeCredentials
    {
        internal abstract string UserName { get; }

        public static implicit operator ExchangeCredentials(NetworkCredential credentials)
        {
            return new WebCredentials(credentials);
        }
    }

    public sealed class WebCredentials : ExchangeCredentials
    {
        readonly NetworkCredential credentials;

        public WebCredentials(NetworkCredential credentials)
        {
            this.credentials = credentials;
        }

        internal override string UserName
        {
            get { return credentials == null ? null : credentials.UserName; }
        }
    }

    public sealed class OofSettings
    {
    }

    /// <summary>The service over the mailbox folders below the folder its Url names.</summary>
    public class ExchangeService
    {
        const string RootSetting = "EwsMailboxRoot";

        public ExchangeService(ExchangeVersion requestedServerVersion)
        {
            RequestedServerVersion = requestedServerVersion;
        }

        public ExchangeVersion RequestedServerVersion { get; private set; }
        public Uri Url { get; set; }
        public ExchangeCredentials Credentials { get; set; }
        public bool UseDefaultCredentials { get; set; }
        public ImpersonatedUserId ImpersonatedUserId { get; set; }
        public ExchangeServerInfo ServerInfo { get; private set; }

        /// <summary>Points Url at the mailbox root folder configured for this machine, which must hold the mailbox.</summary>
        public void AutodiscoverUrl(string emailAddress, AutodiscoverRedirectionUrlValidationCallback validateRedirectionUrlCallback)
        {
            // The redirection callback is never called, since no redirection happens here. In the
            // EWS Managed API it decides whether a redirection URL may be followed.
            var root = ConfigurationManager.AppSettings[RootSetting] ?? Environment.GetEnvironmentVariable("EWS_MAILBOX_ROOT");
            if (string.IsNullOrEmpty(root) || !Directory.Exists(Path.Combine(root, emailAddress)))
            {
                throw new AutodiscoverLocalException(string.Format("The Autodiscover service couldn't be located for {0}.", emailAddress));
            }
            Url = new Uri(Path.GetFullPath(root));
            Connected();
        }

        public void AutodiscoverUrl(string emailAddress)
        {
            AutodiscoverUrl(emailAddress, url => false);
        }

        public OofSettings GetUserOofSettings(string smtpAddress)
        {
            if (!Directory.Exists(Path.Combine(RootFolder, smtpAddress)))
            {
                throw new ServiceResponseException("The mailbox " + smtpAddress + " doesn't exist.");
            }
            Connected();
            // The returned settings are always empty. Only the mailbox's existence is checked. EWS
            // returns the user's actual out-of-office state.
            return new OofSettings();
        }

        public FindItemsResults<Item> FindItems(WellKnownFolderName parentFolderName, SearchFilter searchFilter, ItemView view)
        {
            return FindItems(new FolderId(parentFolderName), searchFilter, view);
        }

        public FindItemsResults<Item> FindItems(FolderId parentFolderId, SearchFilter searchFilter, ItemView view)
        {
            var folder = FolderPath(parentFolderId);
            Connected();
            var items = Directory.Exists(folder)
                ? Directory.GetFiles(folder, "*.eml").OrderBy(f => f).Select(f => (Item)new EmailMessage(this, f))
                : Enumerable.Empty<Item>();
            var matching = items.Where(i => searchFilter == null || searchFilter.Matches(i)).ToList();
            if (view.PropertySet != null)
            {
                matching.ForEach(i => i.LoadExtended(view.PropertySet));
            }
            return new FindItemsResults<Item>(matching.Skip(view.Offset).Take(view.PageSize), matching.Count);
        }

        void Connected()
        {
            // ServerInfo is fixed at 8.1 for Exchange2007_SP1 and 14.0 for every other requested
            // version. In EWS it comes from the server that answered.
            ServerInfo = RequestedServerVersion == ExchangeVersion.Exchange2007_SP1 ? new ExchangeServerInfo(8, 1) : new ExchangeServerInfo(14, 0);
        }

        string RootFolder
        {
            get
            {
                if (Url == null || !Url.IsFile)
                {
                    throw new ServiceResponseException("The service Url must name the mailbox root folder.");
                }
                return Url.LocalPath;
            }
        }

        /// <summary>The folder of the impersonated user's mailbox, else of the signed-in user's.</summary>
        internal string MailboxFolder
        {
            get
            {
                // ImpersonatedUserId.IdType is ignored. The Id is taken as the mailbox folder
                // name, so only an SMTP address finds a mailbox. EWS resolves a principal name or
                // SID as well.
                var user = ImpersonatedUserId != null ? ImpersonatedUserId.Id
                         : Credentials != null ? Credentials.UserName : Environment.UserName;
                var folder = Path.Combine(RootFolder, user ?? string.Empty);
                if (!Directory.Exists(folder))
                {
                    throw new ServiceResponseException("The mailbox " + user + " doesn't exist.");
                }
                return folder;
            }
        }

        internal string FolderPath(FolderId folderId)
        {
            if (folderId.Path != null)
            {
                return folderId.Path;
            }
            switch (folderId.FolderName.Value)
            {
                case WellKnownFolderName.Root:
                case WellKnownFolderName.MsgFolderRoot:
                    return MailboxFolder;
                case WellKnownFolderName.SentItems:
                    return Path.Combine(MailboxFolder, "Sent Items");
                case WellKnownFolderName.DeletedItems:
                    return Path.Combine(MailboxFolder, "Deleted Items");
                default:
                    return Path.Combine(MailboxFolder, folderId.FolderName.Value.ToString());
            }
        }
    }

    /// <summary>An item: one .eml file of a mailbox folder.</summary>
    public class Item
    {
        const string CategoriesHeader = "Keywords";
        const string ReadHeader = "X-Ews-IsRead";
        const string PropertyHeaderPrefix = "X-Ews-Property-";

        readonly ExchangeService service;
        string path;
        MimeKit.HeaderList headers;
        StringList categories;
        ExtendedPropertyCollection extendedProperties;
        MimeContent mimeContent;
        bool? isRead;

        internal Item(ExchangeService service, string path)
        {
            this.service = service;
            this.path = path;
        }

        public ExchangeService Service
        {
            get { return service; }
        }

        public ItemId Id
        {
            get { return new ItemId(path); }
        }

        MimeKit.HeaderList Headers
        {
            get
            {
                // Headers, and with them Subject, Categories and the other properties, are read
                // from the file on first use, whatever property set the item was found or bound
                // with. The EWS Managed API throws for a property the item was not loaded with.
                if (headers == null)
                {
                    using (var stream = File.OpenRead(path))
                    {
                        headers = MimeKit.HeaderList.Load(stream);
                    }
                }
                return headers;
            }
        }

        public string Subject
        {
            get { return Headers[MimeKit.HeaderId.Subject] ?? string.Empty; }
        }

        public DateTime DateTimeSent
        {
            get
            {
                DateTimeOffset date;
                var text = Headers[MimeKit.HeaderId.Date];
                return text != null && MimeKit.Utils.DateUtils.TryParse(text, out date) ? date.LocalDateTime : DateTime.MinValue;
            }
        }

        public StringList Categories
        {
            get
            {
                if (categories == null)
                {
                    var text = Headers[CategoriesHeader] ?? string.Empty;
                    categories = new StringList(text.Split(',').Select(c => c.Trim()).Where(c => c.Length > 0));
                }
                return categories;
            }
        }

        public ExtendedPropertyCollection ExtendedProperties
        {
            get
            {
                if (extendedProperties == null)
                {
                    extendedProperties = new ExtendedPropertyCollection();
                }
                return extendedProperties;
            }
        }

        public MimeContent MimeContent
        {
            get
            {
                if (mimeContent == null)
                {
                    mimeContent = new MimeContent("utf-8", File.ReadAllBytes(path));
                }
                return mimeContent;
            }
            set { mimeContent = value; }
        }

        internal bool IsReadValue
        {
            get { return isRead ?? string.Equals(Headers[ReadHeader], "true", StringComparison.OrdinalIgnoreCase); }
            set { isRead = value; }
        }

        /// <summary>The stored value of an extended property, read from the item's headers.</summary>
        object ReadExtended(ExtendedPropertyDefinition definition)
        {
            var set = ExtendedProperties.Items.FirstOrDefault(p => p.PropertyDefinition.Equals(definition));
            if (set != null)
            {
                return set.Value;
            }
            var text = Headers[PropertyHeaderPrefix + definition.Key];
            return text == null ? null : definition.Parse(text);
        }

        /// <summary>Extended properties are loaded for the definitions a search asks for.</summary>
        internal void LoadExtended(IEnumerable<PropertyDefinitionBase> properties)
        {
            foreach (var definition in properties.OfType<ExtendedPropertyDefinition>())
            {
                var value = ReadExtended(definition);
                if (value != null && !ExtendedProperties.Items.Any(p => p.PropertyDefinition.Equals(definition)))
                {
                    ExtendedProperties.Items.Add(new ExtendedProperty(definition, value));
                }
            }
        }

        internal virtual bool TryGetValue(PropertyDefinitionBase property, out object value)
        {
            value = null;
            var extended = property as ExtendedPropertyDefinition;
            if (extended != null)
            {
                value = ReadExtended(extended);
                return value != null;
            }
            switch (property.Key)
            {
                case "Subject": value = Subject; return true;
                case "DateTimeSent": value = DateTimeSent; return true;
                case "Categories": value = string.Join(",", Categories); return true;
                default: return false;
            }
        }

        internal string Header(string name)
        {
            return Headers[name];
        }

        public void SetExtendedProperty(ExtendedPropertyDefinition extendedPropertyDefinition, object value)
        {
            var existing = ExtendedProperties.Items.FirstOrDefault(p => p.PropertyDefinition.Equals(extendedPropertyDefinition));
            if (existing != null)
            {
                existing.Value = value;
            }
            else
            {
                ExtendedProperties.Items.Add(new ExtendedProperty(extendedPropertyDefinition, value));
            }
        }

        /// <summary>Writes the content (new MIME content if it was set) with the item's categories, read state and properties.</summary>
        public void Update(ConflictResolutionMode conflictResolutionMode)
        {
            // The conflict resolution mode is ignored, and the file is always overwritten. In EWS,
            // NeverOverwrite fails when the item changed since it was read.
            MimeKit.MimeMessage message;
            using (var stream = new MemoryStream(MimeContent.Content))
            {
                message = MimeKit.MimeMessage.Load(stream);
            }
            var previous = Headers;
            message.Headers.RemoveAll(CategoriesHeader);
            message.Headers.RemoveAll(ReadHeader);
            foreach (var header in message.Headers.Where(h => h.Field.StartsWith(PropertyHeaderPrefix, StringComparison.OrdinalIgnoreCase)).ToList())
            {
                message.Headers.Remove(header);
            }
            foreach (var header in previous.Where(h => h.Field.StartsWith(PropertyHeaderPrefix, StringComparison.OrdinalIgnoreCase)))
            {
                message.Headers.Add(header.Field, header.Value);
            }
            if (Categories.Count > 0)
            {
                message.Headers.Add(CategoriesHeader, string.Join(", ", Categories));
            }
            message.Headers.Add(ReadHeader, IsReadValue ? "true" : "false");
            foreach (var property in ExtendedProperties)
            {
                message.Headers.Remove(PropertyHeaderPrefix + property.PropertyDefinition.Key);
                message.Headers.Add(PropertyHeaderPrefix + property.PropertyDefinition.Key, property.PropertyDefinition.Format(property.Value));
            }
            using (var stream = File.Create(path))
            {
                message.WriteTo(stream);
            }
            headers = null;
            mimeContent = null;
            isRead = null;
        }

        public void Delete(DeleteMode deleteMode)
        {
            // SoftDelete moves the item to Deleted Items, the same as MoveToDeletedItems. In
            // Exchange, SoftDelete puts it in the recoverable items store instead.
            if (deleteMode == DeleteMode.HardDelete)
            {
                File.Delete(path);
            }
            else
            {
                var target = service.FolderPath(new FolderId(WellKnownFolderName.DeletedItems));
                Directory.CreateDirectory(target);
                File.Move(path, Path.Combine(target, Guid.NewGuid().ToString("N") + ".eml"));
            }
        }

        /// <summary>A copy of the item in the given folder.</summary>
        public Item Copy(WellKnownFolderName destinationFolderName)
        {
            var target = service.FolderPath(new FolderId(destinationFolderName));
            Directory.CreateDirectory(target);
            var copy = Path.Combine(target, Guid.NewGuid().ToString("N") + ".eml");
            File.Copy(path, copy);
            return new EmailMessage(service, copy);
        }
    }

    public class EmailMessage : Item
    {
        internal EmailMessage(ExchangeService service, string path)
            : base(service, path)
        {
        }

        public static EmailMessage Bind(ExchangeService service, ItemId id)
        {
            if (!File.Exists(id.UniqueId))
            {
                throw new ServiceResponseException("The specified object was not found in the store.");
            }
            return new EmailMessage(service, id.UniqueId);
        }

        public string InternetMessageId
        {
            get { return Header("Message-ID"); }
        }

        public EmailAddressCollection ToRecipients
        {
            get { return EmailAddressCollection.Parse(Header("To")); }
        }

        public EmailAddressCollection CcRecipients
        {
            get { return EmailAddressCollection.Parse(Header("Cc")); }
        }

        public EmailAddressCollection BccRecipients
        {
            get { return EmailAddressCollection.Parse(Header("Bcc")); }
        }

        public bool IsRead
        {
            get { return IsReadValue; }
            set { IsReadValue = value; }
        }

        internal override bool TryGetValue(PropertyDefinitionBase property, out object value)
        {
            if (property.Key == "InternetMessageId")
            {
                value = InternetMessageId;
                return value != null;
            }
            if (property.Key == "IsRead")
            {
                value = IsRead;
                return true;
            }
            return base.TryGetValue(property, out value);
        }
    }

    public sealed class EmailAddress
    {
        public EmailAddress(string name, string address)
        {
            Name = name;
            Address = address;
        }

        public string Name { get; private set; }
        public string Address { get; private set; }

        public override string ToString()
        {
            return Address;
        }
    }

    public sealed class EmailAddressCollection : IEnumerable<EmailAddress>
    {
        readonly List<EmailAddress> addresses = new List<EmailAddress>();

        internal static EmailAddressCollection Parse(string header)
        {
            var collection = new EmailAddressCollection();
            MimeKit.InternetAddressList list;
            if (header != null && MimeKit.InternetAddressList.TryParse(header, out list))
            {
                collection.addresses.AddRange(list.Mailboxes.Select(m => new EmailAddress(m.Name, m.Address)));
            }
            return collection;
        }

        public int Count
        {
            get { return addresses.Count; }
        }

        public IEnumerator<EmailAddress> GetEnumerator()
        {
            return addresses.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class Folder
    {
        readonly ExchangeService service;

        internal Folder(ExchangeService service, string path)
        {
            this.service = service;
            Id = new FolderId(path);
        }

        public FolderId Id { get; private set; }

        /// <summary>The mailbox itself stands above its folders.</summary>
        public FolderId ParentFolderId
        {
            get { return new FolderId(service.MailboxFolder); }
        }

        public static Folder Bind(ExchangeService service, WellKnownFolderName name)
        {
            return new Folder(service, service.FolderPath(new FolderId(name)));
        }
    }

    /// <summary>A named configuration object of a folder, kept in a .userconfig file.</summary>
    public class UserConfiguration
    {
        readonly string path;

        UserConfiguration(string path)
        {
            this.path = path;
            Dictionary = new UserConfigurationDictionary();
            var document = XDocument.Load(path);
            var xml = document.Root.Element("XmlData");
            XmlData = xml == null ? null : Convert.FromBase64String(xml.Value);
            foreach (var entry in document.Root.Elements("Entry"))
            {
                Dictionary[(string)entry.Attribute("Key")] = Parse((string)entry.Attribute("Type"), entry.Value);
            }
        }

        public UserConfigurationDictionary Dictionary { get; private set; }
        public byte[] XmlData { get; set; }

        public static UserConfiguration Bind(ExchangeService service, string name, FolderId parentFolderId, UserConfigurationProperties properties)
        {
            // The properties argument is ignored: the XML data and the dictionary are always
            // loaded. EWS loads only the parts asked for.
            var path = Path.Combine(service.FolderPath(parentFolderId), name + ".userconfig");
            if (!File.Exists(path))
            {
                throw new ServiceResponseException("The specified object was not found in the store.");
            }
            return new UserConfiguration(path);
        }

        public static UserConfiguration Bind(ExchangeService service, string name, WellKnownFolderName parentFolderName, UserConfigurationProperties properties)
        {
            return Bind(service, name, new FolderId(parentFolderName), properties);
        }

        public void Update()
        {
            var root = new XElement("UserConfiguration");
            if (XmlData != null)
            {
                root.Add(new XElement("XmlData", Convert.ToBase64String(XmlData)));
            }
            foreach (var pair in Dictionary)
            {
                root.Add(new XElement("Entry", new XAttribute("Key", pair.Key), new XAttribute("Type", pair.Value == null ? "String" : pair.Value.GetType().Name),
                    Convert.ToString(pair.Value, CultureInfo.InvariantCulture)));
            }
            new XDocument(root).Save(path);
        }

        static object Parse(string type, string text)
        {
            // Only Boolean and Int32 values come back typed. Any other type that Update wrote,
            // such as DateTime or Int64, is read back as its string. The EWS dictionary keeps
            // those types.
            switch (type)
            {
                case "Boolean": return bool.Parse(text);
                case "Int32": return int.Parse(text, CultureInfo.InvariantCulture);
                default: return text;
            }
        }
    }

    public sealed class UserConfigurationDictionary : IEnumerable<KeyValuePair<object, object>>
    {
        readonly Dictionary<object, object> entries = new Dictionary<object, object>();

        public object this[object key]
        {
            get { return entries[key]; }
            set { entries[key] = value; }
        }

        public bool ContainsKey(object key)
        {
            return entries.ContainsKey(key);
        }

        public IEnumerator<KeyValuePair<object, object>> GetEnumerator()
        {
            return entries.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
