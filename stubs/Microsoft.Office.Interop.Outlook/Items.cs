// Stands in for the Outlook object model (Microsoft.Office.Interop.Outlook): the application, session, folders,
// inspectors (compose/read windows), explorer selection and mail items, in memory. An example host plays Outlook's
// part with them: it creates items, displays them (raising NewInspector), sends them into Sent Items and selects them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace Microsoft.Office.Interop.Outlook
{
    /// <summary>
    /// Keeps Outlook's objects as plain in-memory state. CreateItem gives a MailItem tied to the
    /// application, and Display adds an Inspector whose creation links item and window and then
    /// raises NewInspector. Send moves the item into the session's Sent Items folder and closes
    /// that window. Explorer selection changes raise SelectionChange synchronously on the calling
    /// thread.
    /// </summary>
    public delegate void InspectorsEvents_NewInspectorEventHandler(Inspector Inspector);
    public delegate void InspectorEvents_10_CloseEventHandler();
    public delegate void ItemEvents_10_PropertyChangeEventHandler(string Name);
    public delegate void ExplorerEvents_10_SelectionChangeEventHandler();
    public delegate void ApplicationEvents_11_QuitEventHandler();

    public enum OlDefaultFolders
    {
        olFolderSentMail = 5,
        olFolderInbox = 6
    }

    public enum OlItemType
    {
        olMailItem = 0
    }

    public enum OlWindowState
    {
        olMaximized = 0,
        olMinimized = 1,
        olNormalWindow = 2
    }

    public enum OlInspectorClose
    {
        olSave = 0,
        olDiscard = 1,
        olPromptForSave = 2
    }

    public enum OlAddressEntryUserType
    {
        olExchangeUserAddressEntry = 0,
        olSmtpAddressEntry = 30
    }

    public interface ApplicationEvents_11_Event
    {
        event ApplicationEvents_11_QuitEventHandler Quit;
    }

    public interface InspectorEvents_10_Event
    {
        event InspectorEvents_10_CloseEventHandler Close;
    }

    public interface ItemEvents_10_Event
    {
        event ItemEvents_10_PropertyChangeEventHandler PropertyChange;
    }

    public interface ExplorerEvents_10_Event
    {
        event ExplorerEvents_10_SelectionChangeEventHandler SelectionChange;
    }

    /// <summary>The Outlook application: its session, open inspectors and the main (explorer) window.</summary>
    public class _Application : ApplicationEvents_11_Event
    {
        private readonly Explorer _explorer;
        private ApplicationEvents_11_QuitEventHandler _quit;

        public _Application(string version, NameSpace session)
        {
            Version = version;
            Session = session;
            Inspectors = new Inspectors();
            _explorer = new Explorer();
        }

        public string Version { get; private set; }
        public NameSpace Session { get; private set; }
        public Inspectors Inspectors { get; private set; }

        public Explorer ActiveExplorer()
        {
            return _explorer;
        }

        public NameSpace GetNamespace(string Type)
        {
            return Session;
        }

        /// <summary>
        /// ItemType is ignored and a MailItem is returned for any value, whereas Outlook creates an
        /// item of the requested type.
        /// </summary>
        public object CreateItem(OlItemType ItemType)
        {
            return new MailItem(this);
        }

        event ApplicationEvents_11_QuitEventHandler ApplicationEvents_11_Event.Quit
        {
            add { _quit += value; }
            remove { _quit -= value; }
        }

        /// <summary>
        /// Only raises Quit: the inspectors, the explorer and its selection are left as they are,
        /// whereas Outlook closes its windows when it quits.
        /// </summary>
        public void Quit()
        {
            if (_quit != null) _quit();
        }
    }

    public class Application : _Application
    {
        public Application(string version, NameSpace session) : base(version, session)
        {
        }
    }

    /// <summary>The MAPI session: the signed-in user, the profile's accounts and the default folders.</summary>
    public class NameSpace
    {
        private readonly Dictionary<OlDefaultFolders, MAPIFolder> _folders = new Dictionary<OlDefaultFolders, MAPIFolder>();
        private readonly Dictionary<string, AddressEntry> _addressBook = new Dictionary<string, AddressEntry>(StringComparer.OrdinalIgnoreCase);

        public NameSpace(Recipient currentUser)
        {
            CurrentUser = currentUser;
            Accounts = new Accounts();
            _folders[OlDefaultFolders.olFolderInbox] = new Folder("Inbox");
            _folders[OlDefaultFolders.olFolderSentMail] = new Folder("Sent Items");
            if (currentUser != null && currentUser.AddressEntry != null)
            {
                _addressBook[currentUser.AddressEntry.ID] = currentUser.AddressEntry;
            }
        }

        public Recipient CurrentUser { get; private set; }
        public Accounts Accounts { get; private set; }

        public MAPIFolder GetDefaultFolder(OlDefaultFolders FolderType)
        {
            return _folders[FolderType];
        }

        public AddressEntry GetAddressEntryFromID(string ID)
        {
            AddressEntry entry;
            if (!_addressBook.TryGetValue(ID, out entry))
            {
                throw new COMException("The address book entry could not be found.");
            }
            return entry;
        }
    }

    public class Accounts : IEnumerable
    {
        private readonly List<Account> _accounts = new List<Account>();

        public int Count { get { return _accounts.Count; } }

        /// <summary>1-based, as in Outlook.</summary>
        public Account this[object Index] { get { return _accounts[(int)Index - 1]; } }

        public void Add(Account account)
        {
            _accounts.Add(account);
        }

        public IEnumerator GetEnumerator()
        {
            return _accounts.GetEnumerator();
        }
    }

    public class Account
    {
        public string SmtpAddress { get; set; }
        public string DisplayName { get; set; }
    }

    public class Recipient
    {
        public AddressEntry AddressEntry { get; set; }
    }

    public class AddressEntry
    {
        public string ID { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }
        public OlAddressEntryUserType AddressEntryUserType { get; set; }
        public ExchangeUser ExchangeUser { get; set; }

        public ExchangeUser GetExchangeUser()
        {
            return ExchangeUser;
        }
    }

    public class ExchangeUser
    {
        public string Name { get; set; }
        public string PrimarySmtpAddress { get; set; }
    }

    public class MAPIFolder
    {
        public MAPIFolder(string name)
        {
            Name = name;
            EntryID = Guid.NewGuid().ToString("N").ToUpperInvariant();
            Items = new List<object>();
        }

        public string Name { get; private set; }
        public string EntryID { get; private set; }
        public List<object> Items { get; private set; }
    }

    public class Folder : MAPIFolder
    {
        public Folder(string name) : base(name)
        {
        }
    }

    /// <summary>The open item windows; a new one raises NewInspector.</summary>
    public class Inspectors : IEnumerable
    {
        private readonly List<Inspector> _inspectors = new List<Inspector>();

        public event InspectorsEvents_NewInspectorEventHandler NewInspector;

        public int Count { get { return _inspectors.Count; } }

        public Inspector Add(object Item)
        {
            var inspector = new Inspector(this, Item);
            _inspectors.Add(inspector);
            if (NewInspector != null) NewInspector(inspector);
            return inspector;
        }

        internal void Remove(Inspector inspector)
        {
            _inspectors.Remove(inspector);
        }

        public IEnumerator GetEnumerator()
        {
            return _inspectors.ToArray().GetEnumerator();
        }
    }

    /// <summary>A window an item is composed or read in.</summary>
    public class Inspector : InspectorEvents_10_Event
    {
        private readonly Inspectors _owner;
        private InspectorEvents_10_CloseEventHandler _close;

        internal Inspector(Inspectors owner, object item)
        {
            _owner = owner;
            CurrentItem = item;
            WindowState = OlWindowState.olNormalWindow;
            Height = 600;
            Width = 800;
            var mailItem = item as MailItem;
            if (mailItem != null)
            {
                Session = mailItem.Application.Session;
                mailItem.GetInspector = this;
            }
        }

        public object CurrentItem { get; private set; }
        public NameSpace Session { get; private set; }
        public OlWindowState WindowState { get; set; }
        public int Height { get; set; }
        public int Width { get; set; }

        event InspectorEvents_10_CloseEventHandler InspectorEvents_10_Event.Close
        {
            add { _close += value; }
            remove { _close -= value; }
        }

        /// <summary>
        /// SaveMode is ignored, so nothing is ever saved or prompted for; in Outlook olSave saves
        /// the item and olPromptForSave asks the user.
        /// </summary>
        public void Close(OlInspectorClose SaveMode)
        {
            _owner.Remove(this);
            var mailItem = CurrentItem as MailItem;
            if (mailItem != null) mailItem.GetInspector = null;
            if (_close != null) _close();
        }
    }

    /// <summary>The main window: the selected items of the current folder.</summary>
    public class Explorer : ExplorerEvents_10_Event
    {
        private ExplorerEvents_10_SelectionChangeEventHandler _selectionChange;

        public Explorer()
        {
            Selection = new Selection();
        }

        public Selection Selection { get; private set; }

        event ExplorerEvents_10_SelectionChangeEventHandler ExplorerEvents_10_Event.SelectionChange
        {
            add { _selectionChange += value; }
            remove { _selectionChange -= value; }
        }

        public void ClearSelection()
        {
            Selection.Items.Clear();
            if (_selectionChange != null) _selectionChange();
        }

        public void AddToSelection(object Item)
        {
            Selection.Items.Add(Item);
            if (_selectionChange != null) _selectionChange();
        }
    }

    public class Selection : IEnumerable
    {
        internal readonly List<object> Items = new List<object>();

        public int Count { get { return Items.Count; } }

        /// <summary>1-based, as in Outlook.</summary>
        public object this[object Index] { get { return Items[(int)Index - 1]; } }

        public IEnumerator GetEnumerator()
        {
            return Items.ToArray().GetEnumerator();
        }
    }

    /// <summary>Named MAPI properties of an item, by schema name; reading one that is not set fails as in Outlook.</summary>
    public class PropertyAccessor
    {
        private readonly Dictionary<string, object> _properties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public object GetProperty(string SchemaName)
        {
            object value;
            if (!_properties.TryGetValue(SchemaName, out value))
            {
                throw new COMException(string.Format("The property \"{0}\" is unknown or cannot be found.", SchemaName));
            }
            return value;
        }

        public void SetProperty(string SchemaName, object Value)
        {
            _properties[SchemaName] = Value;
        }

        public void DeleteProperty(string SchemaName)
        {
            _properties.Remove(SchemaName);
        }

        public string BinaryToString(object Value)
        {
            var bytes = Value as byte[];
            if (bytes == null)
            {
                return Convert.ToString(Value);
            }
            var text = new StringBuilder(bytes.Length * 2);
            foreach (var b in bytes)
            {
                text.Append(b.ToString("X2"));
            }
            return text.ToString();
        }
    }

    /// <summary>A mail item. Send moves it to Sent Items as sent by its account and closes its window.</summary>
    public class MailItem : ItemEvents_10_Event
    {
        private ItemEvents_10_PropertyChangeEventHandler _propertyChange;
        private Account _sendUsingAccount;

        public MailItem(_Application application)
        {
            Application = application;
            PropertyAccessor = new PropertyAccessor();
        }

        public _Application Application { get; private set; }
        public PropertyAccessor PropertyAccessor { get; private set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public string To { get; set; }
        public bool Sent { get; private set; }
        public string EntryID { get; private set; }
        public string ConversationIndex { get; set; }
        public string ConversationTopic { get; set; }
        public string SenderEmailAddress { get; private set; }
        public string SenderEmailType { get; private set; }
        public string ReceivedByName { get; set; }
        public object Parent { get; private set; }
        public Inspector GetInspector { get; internal set; }

        public Account SendUsingAccount
        {
            get { return _sendUsingAccount; }
            // Only this setter raises PropertyChange; in Outlook, setting Subject, Body, To and
            // other built-in properties raises it as well.
            set
            {
                _sendUsingAccount = value;
                if (_propertyChange != null) _propertyChange("SendUsingAccount");
            }
        }

        event ItemEvents_10_PropertyChangeEventHandler ItemEvents_10_Event.PropertyChange
        {
            add { _propertyChange += value; }
            remove { _propertyChange -= value; }
        }

        /// <summary>Opens the item in a new inspector.</summary>
        public void Display()
        {
            Application.Inspectors.Add(this);
        }

        /// <summary>
        /// Completes at once: the sender fields, Sent and a new EntryID are filled in, and this
        /// same object joins Sent Items and stays readable. In Outlook the item goes through the
        /// Outbox, and the object that was sent can no longer be read afterwards.
        /// </summary>
        public void Send()
        {
            var account = SendUsingAccount ?? Application.Session.Accounts[1];
            SenderEmailAddress = account.SmtpAddress;
            SenderEmailType = "SMTP";
            Sent = true;
            EntryID = Guid.NewGuid().ToString("N").ToUpperInvariant();
            var sentItems = Application.Session.GetDefaultFolder(OlDefaultFolders.olFolderSentMail);
            sentItems.Items.Add(this);
            Parent = sentItems;
            if (GetInspector != null) GetInspector.Close(OlInspectorClose.olDiscard);
        }
    }

    /// <summary>A meeting request item.</summary>
    public class MeetingItem
    {
        public MeetingItem()
        {
            PropertyAccessor = new PropertyAccessor();
        }

        public PropertyAccessor PropertyAccessor { get; private set; }
        public string Subject { get; set; }
        public bool Sent { get; set; }
        public string EntryID { get; set; }
        public string ConversationIndex { get; set; }
        public string ConversationTopic { get; set; }
    }

    public class AppointmentItem
    {
    }

    public class TaskItem
    {
    }

    public class TaskRequestItem
    {
    }
}
