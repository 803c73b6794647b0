/*
 * Wraps one directory entry to work out its display text (name, path, alias, type label, mail
 * address) and its icon index from the entry's property values. It also builds a lazily loaded
 * tree of forest, domains and organizational units in an AdvTree control. Each tree node's Tag
 * holds its presentation object and the presentation keeps its Node, so the two point at each
 * other. A node whose children are not yet loaded holds a single placeholder child with a null
 * Tag; ExpandTreeNode swaps that placeholder for real children fetched from the directory. Static
 * helpers walk the loaded tree to read or set checked and selected entries, expanding ancestors as
 * needed to reach an entry.
 */
using System;
using System.Text;
using System.Collections.Specialized;
using System.Windows.Forms;
using Melmeto.DirectoryServices;
using Melmeto.Common.UI;
using System.Reflection;

namespace Melmeto.DirectoryServices.UI
{
    /// <summary>
    /// Instances are cheap and often throwaway: SetToString and PathName create one per entry only
    /// to read its Name. Only instances placed in a tree keep a Node.
    /// </summary>
    public class LocalDirectoryEntryPresentation
    {
        /// <summary>
        /// Set only by the constructor. No derived text is cached, so every property read goes back
        /// to this entry's PropertyValues.
        /// </summary>
        private LocalDirectoryEntry _lde;
        /// <summary>
        /// Null until AddToAdvTree runs. ExpandOnDemand and ExpandTreeNode dereference it, so they
        /// need the instance to have been added to a tree first.
        /// </summary>
        private Melmeto.Common.UI.DotNetBar.AdvTree.Node _Node;
        public LocalDirectoryEntryPresentation(LocalDirectoryEntry lde)
        {
            this._lde = lde;
        }
        /// <summary>
        /// Joins the set into an English list, using the full PathName for organizational units and
        /// Name for any other entry. The separator depends on position: " and " after the
        /// second-to-last item and ", " after earlier ones. Example with A, B, C (Count 3): index 0
        /// is below 2 and gets ", ", index 1 equals 1 and gets " and ", index 2 gets nothing,
        /// giving "A, B and C". Two entries give "A and B", one gives just its name, and an empty
        /// set gives "".
        /// </summary>
        public static string SetToString(LocalDirectoryEntrySet ldeSet)
        {
            StringBuilder returnValue = new StringBuilder();
            int index = 0;
            foreach (LocalDirectoryEntry lde in ldeSet)
            {
                if ((lde as OrganizationalUnit) != null)
                {
                    returnValue.Append(new LocalDirectoryEntryPresentation(lde).PathName);
                }
                else
                {
                    returnValue.Append(new LocalDirectoryEntryPresentation(lde).Name);
                }
                if (index == ldeSet.Count - 2)
                    returnValue.Append(" and ");
                else if (index < ldeSet.Count - 1)
                    returnValue.Append(", ");
                index++;
            }
            return returnValue.ToString();
        }

        /// <summary>
        /// Maps a tree node's Tag back to its directory entry for the selection and search helpers.
        /// </summary>
        public LocalDirectoryEntry LDE
        {
            get
            {
                return _lde;
            }
        }
        /// <summary>
        /// The entry's display path and its parent's (domain name first), as the directory
        /// presentation base gives them.
        /// </summary>
        public string FullDisplayPath
        {
            get { return new LocalDirectoryEntryPresentationBase(_lde).FullDisplayPath; }
        }

        /// <summary>
        /// Like FullDisplayPath, this builds a new presentation base on every read and delegates to
        /// it.
        /// </summary>
        public string FullParentDisplayPath
        {
            get { return new LocalDirectoryEntryPresentationBase(_lde).FullParentDisplayPath; }
        }
        /// <summary>
        /// Returns the first naming attribute found, in a fixed order. Server configuration entries
        /// use their first CN value and domains their first DC value, with no presence check, so
        /// that attribute must have been loaded. Every other entry tries displayName, then name, ou
        /// and cn, each only if the key exists with at least one value, and falls back to "".
        /// Example: an OU loaded with name and ou but no displayName shows its name value.
        /// </summary>
        public string Name
        {
            get
            {
                if (this.Type == ADObjectPresentationType.ServerConfiguration)
                {
                    return _lde.PropertyValues[DirectoryAttributes.CN][0].ToString();
                }
                if (this.Type == ADObjectPresentationType.Domain)
                {
                    return _lde.PropertyValues[DirectoryAttributes.DC][0].ToString();
                }
                if (_lde.PropertyValues.ContainsKey(DirectoryAttributes.DisplayName) && _lde.PropertyValues[DirectoryAttributes.DisplayName].Count > 0)
                {
                    return _lde.PropertyValues[DirectoryAttributes.DisplayName][0].ToString();
                }
                if (_lde.PropertyValues.ContainsKey(DirectoryAttributes.Name) && _lde.PropertyValues[DirectoryAttributes.Name].Count > 0)
                {
                    return _lde.PropertyValues[DirectoryAttributes.Name][0].ToString();
                }
                if (_lde.PropertyValues.ContainsKey(DirectoryAttributes.OU) && _lde.PropertyValues[DirectoryAttributes.OU].Count > 0)
                {
                    return _lde.PropertyValues[DirectoryAttributes.OU][0].ToString();
                }
                if (_lde.PropertyValues.ContainsKey(DirectoryAttributes.CN) && _lde.PropertyValues[DirectoryAttributes.CN].Count > 0)
                {
                    return _lde.PropertyValues[DirectoryAttributes.CN][0].ToString();
                }
                return "";
            }
        }
        /// <summary>
        /// Only domains and organizational units get a path. Each container's Name is put in front
        /// of the text so far until GetContainer returns null. Example: OU "Sales" whose container
        /// is domain "corp", which has no container, gives "corp\Sales". Other types return Name
        /// alone.
        /// </summary>
        public string PathName
        {
            get
            {
                string parentPath;
                string returnValue = Name;
                try
                {
                    if (this.Type == ADObjectPresentationType.Domain ||
                        this.Type == ADObjectPresentationType.OrganizationalUnit)
                    {
                        LocalDirectoryEntry parent = _lde.GetContainer(null);
                        while (parent != null)
                        {
                            parentPath = new LocalDirectoryEntryPresentation(parent).Name;
                            // Prepending keeps the outermost container first.
                            returnValue = String.Format(@"{0}\{1}", parentPath, returnValue);
                            parent = parent.GetContainer(null);
                        }
                    }
                }
                catch (Exception)
                {
                    //Catching exceptions due to DS issues
                }
                // Any exception while climbing is swallowed, so the result can be a partial path
                // ending at the last container reached.
                return returnValue;
            }
        }
        /// <summary>
        /// Returns the first mailNickname value or "" when its value list is empty. Unlike Name,
        /// there is no ContainsKey check, so the attribute must be among those loaded.
        /// </summary>
        public string Alias
        {
            get
            {
                if (_lde.PropertyValues[DirectoryAttributes.MailNickname].Count > 0)
                    return _lde.PropertyValues[DirectoryAttributes.MailNickname][0].ToString();
                return "";
            }
        }
        /// <summary>
        /// Takes the distinguished name, moves four characters past its first comma (the comma plus
        /// three more), and returns the text up to the next comma or the end. Example: for
        /// "CN=Ann,OU=Sales,DC=corp" the first comma is at 6, so commaPos is 10, the next comma is
        /// at 15, and the result is "Sales". With no comma at all, IndexOf gives -1 and the text
        /// from index 3 is returned.
        /// </summary>
        public string OUName
        {
            get
            {
                string distinguishedName = LDE.PropertyValues[DirectoryAttributes.DistinguishedName][0].ToString();
                int commaPos = distinguishedName.IndexOf(",") + 4;
                int secondCommaPos = distinguishedName.IndexOf(',', commaPos);
                if (secondCommaPos != -1)
                    return distinguishedName.Substring(commaPos, secondCommaPos - commaPos);
                else
                    return distinguishedName.Substring(commaPos);
            }
        }
        /// <summary>
        /// Maps the entry's ObjectType to a presentation type. Groups are further split by
        /// groupType bits and by whether mail has a value. Computers are shown as server
        /// configuration, persons as mailboxes, and any type not listed as Unknown. The result also
        /// serves as the image index in both the tree and the list view.
        /// </summary>
        public ADObjectPresentationType Type
        {
            get
            {
                ObjectType type = _lde.ObjectType;
                switch (type)
                {
                    case ObjectType.Contact:
                        return ADObjectPresentationType.Contact;
                    case ObjectType.Domain:
                        return ADObjectPresentationType.Domain;
                    case ObjectType.Group:
                        {
                            #region case ObjectType.Group
                            ADGroupPresentationType type2;
                            // Needs at least one groupType value stored as a boxed int, because
                            // the cast unboxes it directly.
                            int groupType = (int)_lde.PropertyValues[DirectoryAttributes.GroupType][0];
                            // When bit 0x80000000 is set, the low bits are tested in order and the
                            // first match wins. 0x1, 0x2 or 0x4 give a non-universal group, 0x8 a
                            // universal security group, and the mail-enabled variant is chosen
                            // when mail has a value. No low bit gives a plain non-universal group.
                            // Example: 0x80000008 with a mail value gives
                            // MailEnabledUniversalSecurityGroup, but 0x8000000A matches 0x2 first
                            // and gives a non-universal group.
                            if ((groupType & 0x80000000) == 0x80000000)
                            {
                                if ((groupType & 0x00000001) == 0x00000001)
                                {
                                    if (_lde.PropertyValues[DirectoryAttributes.Mail].Count > 0)
                                        type2 = ADGroupPresentationType.MailEnabledNonUniversalGroup;
                                    else
                                        type2 = ADGroupPresentationType.NonUniversalGroup;
                                }
                                else if ((groupType & 0x00000002) == 0x00000002)
                                {
                                    if (_lde.PropertyValues[DirectoryAttributes.Mail].Count > 0)
                                        type2 = ADGroupPresentationType.MailEnabledNonUniversalGroup;
                                    else
                                        type2 = ADGroupPresentationType.NonUniversalGroup;
                                }
                                else if ((groupType & 0x00000004) == 0x00000004)
                                {
                                    if (_lde.PropertyValues[DirectoryAttributes.Mail].Count > 0)
                                        type2 = ADGroupPresentationType.MailEnabledNonUniversalGroup;
                                    else
                                        type2 = ADGroupPresentationType.NonUniversalGroup;
                                }
                                else if ((groupType & 0x00000008) == 0x00000008)
                                {
                                    if (_lde.PropertyValues[DirectoryAttributes.Mail].Count > 0)
                                        type2 = ADGroupPresentationType.MailEnabledUniversalSecurityGroup;
                                    else
                                        type2 = ADGroupPresentationType.UniversalSecurityGroup;
                                }
                                else
                                    type2 = ADGroupPresentationType.NonUniversalGroup;
                            }
                            else
                            {
                                // Without the high bit, only 0x8 with 0x1 to 0x4 all clear gives
                                // UniversalDistributionGroup. Every other value gives
                                // DistributionGroup, and mail is not consulted.
                                if ((groupType & 0x00000001) == 0x00000001)
                                    type2 = ADGroupPresentationType.DistributionGroup;
                                else if ((groupType & 0x00000002) == 0x00000002)
                                    type2 = ADGroupPresentationType.DistributionGroup;
                                else if ((groupType & 0x00000004) == 0x00000004)
                                    type2 = ADGroupPresentationType.DistributionGroup;
                                else if ((groupType & 0x00000008) == 0x00000008)
                                    type2 = ADGroupPresentationType.UniversalDistributionGroup;
                                else
                                    type2 = ADGroupPresentationType.DistributionGroup;
                            }
                            return type2;
                            #endregion
                        }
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
                    default:
                        return ADObjectPresentationType.Unknown;
                }
            }
        }
        /// <summary>
        /// Uses reflection to find the enum field named after Type and reads its
        /// RecipientTypeDescription attribute. If the field carries none, the enum member's name is
        /// returned.
        /// </summary>
        public string TypeName
        {
            get
            {
                ADObjectPresentationType recipientType = this.Type;
                string returnval = recipientType.ToString();
                FieldInfo fi = recipientType.GetType().GetField(returnval);
                RecipientTypeDescription[] attributes = (RecipientTypeDescription[])fi.GetCustomAttributes(typeof(RecipientTypeDescription), false);
                if (attributes != null && attributes.Length > 0)
                {
                    returnval = attributes[0].recipientTypeDescription;
                }
                return returnval;
            }
        }
        /// <summary>
        /// Returns the first mail value or "" when the list is empty. As with Alias, the key is
        /// read without a ContainsKey check.
        /// </summary>
        public string PrimarySMTPAddress
        {
            get
            {
                if (_lde.PropertyValues[DirectoryAttributes.Mail].Count > 0)
                    return _lde.PropertyValues[DirectoryAttributes.Mail][0].ToString();
                return "";
            }
        }
        /// <summary>
        /// Adds this entry as a root node of the tree.
        /// </summary>
        internal void AddToAdvTree(Melmeto.Common.UI.DotNetBar.AdvTree.AdvTree AdvTree, bool multiSelect)
        {
            this.AddToAdvTree(AdvTree, null, multiSelect);
        }
        /// <summary>
        /// Follows the placeholder rule: exactly one child with a null Tag means the children are
        /// not loaded yet, while real children always carry their presentation in Tag. The setter
        /// acts only when the requested state differs from the current one. So setting false on a
        /// node that already has real children leaves them alone.
        /// </summary>
        private bool ExpandOnDemand
        {
            get
            {
                return Node.Nodes.Count == 1 && Node.Nodes[0].Tag == null;
            }
            set
            {
                if (value && !this.ExpandOnDemand)
                {
                    // Clearing first discards any real children, so turning the flag back on drops
                    // the node's loaded subtree.
                    Node.Nodes.Clear();
                    Node.Nodes.Add(new Melmeto.Common.UI.DotNetBar.AdvTree.Node());
                }
                else if (!value && this.ExpandOnDemand)
                {
                    Node.Nodes.Clear();
                }
            }
        }
        /// <summary>
        /// Collects entries depth-first. A checked node adds its own entry and its descendants are
        /// not visited, so a checked container stands for its whole subtree. An unchecked node is
        /// searched through its children, and placeholder children add nothing because their Tag is
        /// null.
        /// </summary>
        private static void GetSelectedDirectoryEntries(Melmeto.Common.UI.DotNetBar.AdvTree.Node node, LocalDirectoryEntrySet set)
        {
            if (node.Checked)
            {
                LocalDirectoryEntryPresentation ldeP = node.Tag as LocalDirectoryEntryPresentation;
                if (ldeP != null)
                {
                    set.Add(ldeP.LDE);
                }
            }
            else
            {
                foreach (Melmeto.Common.UI.DotNetBar.AdvTree.Node childNode in node.Nodes)
                {
                    GetSelectedDirectoryEntries(childNode, set);
                }
            }
        }
        /// <summary>
        /// Starts a new set on each call and fills it from every root node in tree order.
        /// </summary>
        internal static LocalDirectoryEntrySet GetSelectedDirectoryEntries(Melmeto.Common.UI.DotNetBar.AdvTree.AdvTree tree)
        {
            LocalDirectoryEntrySet set = new LocalDirectoryEntrySet();
            foreach (Melmeto.Common.UI.DotNetBar.AdvTree.Node node in tree.Nodes)
            {
                GetSelectedDirectoryEntries(node, set);
            }
            return set;
        }
        /// <summary>
        /// Returns null when nothing is selected. Otherwise it relies on the selected node's Tag
        /// being a presentation.
        /// </summary>
        internal static LocalDirectoryEntry GetSelectedDirectoryEntry(Melmeto.Common.UI.DotNetBar.AdvTree.AdvTree AdvTree)
        {
            if (AdvTree.SelectedNode != null)
            {
                LocalDirectoryEntryPresentation ldep = AdvTree.SelectedNode.Tag as LocalDirectoryEntryPresentation;
                return ldep.LDE;
            }
            return null;
        }
        /// <summary>
        /// Searches depth-first, visiting each node before its children, and compares with
        /// entry.Equals. Only loaded nodes are searched, and the first match is returned.
        /// Placeholders never match because their Tag is null.
        /// </summary>
        private static Melmeto.Common.UI.DotNetBar.AdvTree.Node FindNode(Melmeto.Common.UI.DotNetBar.AdvTree.NodeCollection nodes, LocalDirectoryEntry entry)
        {
            foreach (Melmeto.Common.UI.DotNetBar.AdvTree.Node node in nodes)
            {
                LocalDirectoryEntryPresentation ldep = node.Tag as LocalDirectoryEntryPresentation;
                if (ldep != null && entry.Equals(ldep.LDE))
                    return node;
                Melmeto.Common.UI.DotNetBar.AdvTree.Node foundNode = LocalDirectoryEntryPresentation.FindNode(node.Nodes, entry);
                if (foundNode != null)
                    return foundNode;
            }

            return null;
        }
        /// <summary>
        /// Returns the entry's node if it is already loaded. If not, it recurses on the container
        /// to get that node, expands it, and then searches only that node's children. The climb
        /// stops at the first ancestor found in the tree, or returns null once GetContainer gives
        /// null. Example: to reach OU "Sales" when only root domain "corp" is loaded, the recursion
        /// returns corp's node, Expand is called on it, and Sales is found only if that expansion
        /// loaded corp's children.
        /// </summary>
        private static Melmeto.Common.UI.DotNetBar.AdvTree.Node EnsureEntryExpanded(Melmeto.Common.UI.DotNetBar.AdvTree.AdvTree advTree, LocalDirectoryEntry entry)
        {
            if (entry != null)
            {
                Melmeto.Common.UI.DotNetBar.AdvTree.Node node = FindNode(advTree.Nodes, entry);
                if (node == null)
                {
                    node = EnsureEntryExpanded(advTree, entry.GetContainer(null));
                    if (node != null)
                    {
                        node.Expand();
                        node = FindNode(node.Nodes, entry);
                    }
                }
                return node;
            }
            return null;
        }
        /// <summary>
        /// Checks each entry that can be reached and silently skips those that can't. Nodes that
        /// are already checked are left checked.
        /// </summary>
        internal static void SetSelectedDirectoryEntries(Melmeto.Common.UI.DotNetBar.AdvTree.AdvTree tree, LocalDirectoryEntrySet set)
        {
            foreach (LocalDirectoryEntry entry in set)
            {
                Melmeto.Common.UI.DotNetBar.AdvTree.Node node = LocalDirectoryEntryPresentation.EnsureEntryExpanded(tree, entry);
                if (node != null)
                {
                    node.Checked = true;
                }
            }
        }
        /// <summary>
        /// Selects the entry's node, expanding its ancestors along the way. If the entry can't be
        /// reached, the current selection is unchanged.
        /// </summary>
        internal static void SetSelectedDirectoryEntry(Melmeto.Common.UI.DotNetBar.AdvTree.AdvTree AdvTree, LocalDirectoryEntry entry)
        {
            Melmeto.Common.UI.DotNetBar.AdvTree.Node node = LocalDirectoryEntryPresentation.EnsureEntryExpanded(AdvTree, entry);
            if (node != null)
            {
                AdvTree.SelectedNode = node;
            }
        }
        /// <summary>
        /// Builds the node and links it both ways through Tag and Node. The image index is the Type
        /// value cast to int. Every new node starts with a placeholder whatever its type, so even
        /// leaf entries show as expandable until ExpandTreeNode runs on them.
        /// </summary>
        internal void AddToAdvTree(Melmeto.Common.UI.DotNetBar.AdvTree.AdvTree AdvTree, LocalDirectoryEntryPresentation parent, bool multiSelect)
        {
            Node = new Melmeto.Common.UI.DotNetBar.AdvTree.Node();
            Node.Text = Name;
            Node.ImageIndex = (int)Type;
            Node.Tag = this;
            Node.CheckBoxVisible = multiSelect;

            ExpandOnDemand = true;
            if (parent == null)
            {
                AdvTree.Nodes.Add(Node);
            }
            else
            {
                // Removes the parent's placeholder before the first real child goes in, so it
                // isn't left beside real children. For later children the flag is already false
                // and nothing is cleared.
                parent.ExpandOnDemand = false;
                parent.Node.Nodes.Add(Node);
            }
        }
        /// <summary>
        /// Adds each entry of the set as a child of this node and reports whether the set had any
        /// entries.
        /// </summary>
        private bool AddSetToTree(Melmeto.Common.UI.DotNetBar.AdvTree.AdvTree AdvTree, LocalDirectoryEntrySet set, bool multiSelect)
        {
            foreach (LocalDirectoryEntry childEntry in set)
            {
                LocalDirectoryEntryPresentation childLDP = new LocalDirectoryEntryPresentation(childEntry);
                childLDP.AddToAdvTree(AdvTree, this, multiSelect);
            }
            return !set.IsEmptySet;
        }
        private bool ExpandOU(Melmeto.Common.UI.DotNetBar.AdvTree.AdvTree AdvTree, OrganizationalUnit ou, bool multiSelect)
        {
            // Asks only for name and ou on the children, which is what Name needs for
            // organizational units when displayName is absent.
            return AddSetToTree(AdvTree, ou.GetChildren(LocalDirectoryEntryPresentation.OURequiredProperties), multiSelect);
        }
        /// <summary>
        /// Always fetches and adds both the child domains and the containers, child domains first,
        /// even when the first set is not empty. The result is true if either set had entries.
        /// </summary>
        private bool ExpandDomain(Melmeto.Common.UI.DotNetBar.AdvTree.AdvTree AdvTree, LocalDirectoryDomain domain, bool multiSelect)
        {
            bool foundDomain = this.AddSetToTree(AdvTree, domain.GetChildDomains(LocalDirectoryEntryPresentation.DomainRequiredProperties), multiSelect);
            bool foundOU = this.AddSetToTree(AdvTree, domain.GetContainers(LocalDirectoryEntryPresentation.OURequiredProperties), multiSelect);
            if (foundDomain)
            {
                return true;
            }
            else
            {
                return foundOU;
            }
        }
        public static void ExpandForest(Melmeto.Common.UI.DotNetBar.AdvTree.AdvTree AdvTree, LocalDirectoryForest forest)
        {
            ExpandForest(AdvTree, forest, false);
        }
        /// <summary>
        /// Adds each root domain of the forest as a top-level node with a placeholder. Nodes
        /// already in the tree are not removed first.
        /// </summary>
        public static void ExpandForest(Melmeto.Common.UI.DotNetBar.AdvTree.AdvTree AdvTree, LocalDirectoryForest forest, bool multiSelect)
        {
            foreach (LocalDirectoryDomain domain in forest.GetRootDomains(LocalDirectoryEntryPresentation.DomainRequiredProperties))
            {
                LocalDirectoryEntryPresentation ldeDomain = new LocalDirectoryEntryPresentation(domain);
                ldeDomain.AddToAdvTree(AdvTree, multiSelect);
            }
        }
        public static bool ExpandTreeNode(Melmeto.Common.UI.DotNetBar.AdvTree.AdvTree AdvTree, Melmeto.Common.UI.DotNetBar.AdvTree.Node Node)
        {
            return ExpandTreeNode(AdvTree, Node, false);
        }
        /// <summary>
        /// Loads a node's children the first time it is expanded. The placeholder is cleared and
        /// the OU or domain children are fetched between BeginUpdate and EndUpdate, so the control
        /// is not redrawn while rows are added. EndUpdate runs in finally, even if a directory call
        /// throws. Returns true when children were added or were already loaded. Returns false when
        /// the fetch came back empty or the entry is neither an OU nor a domain, and the node is
        /// then left with no children.
        /// </summary>
        public static bool ExpandTreeNode(Melmeto.Common.UI.DotNetBar.AdvTree.AdvTree AdvTree, Melmeto.Common.UI.DotNetBar.AdvTree.Node Node, bool multiSelect)
        {
            bool foundExpansion = false;
            LocalDirectoryEntryPresentation ldeTreeNode = Node.Tag as LocalDirectoryEntryPresentation;
            if (ldeTreeNode.ExpandOnDemand)
            {
                AdvTree.BeginUpdate();
                try
                {
                    // The placeholder goes before the fetch. If the fetch throws, later calls see
                    // no placeholder, do not fetch again, and return true.
                    ldeTreeNode.ExpandOnDemand = false;
                    LocalDirectoryEntry lde = ldeTreeNode.LDE;
                    OrganizationalUnit olde = lde as OrganizationalUnit;
                    LocalDirectoryDomain domain = lde as LocalDirectoryDomain;

                    if (olde != null)
                    {
                        foundExpansion = ldeTreeNode.ExpandOU(AdvTree, olde, multiSelect);

                    }
                    else if (domain != null)
                    {
                        foundExpansion = ldeTreeNode.ExpandDomain(AdvTree, domain, multiSelect);
                    }
                }
                finally
                {
                    AdvTree.EndUpdate();
                }
            }
            else
            {
                foundExpansion = true;
            }
            return foundExpansion;
        }
        /// <summary>
        /// Appends one row with Name as its text and sub-items for alias, type label and SMTP
        /// address, in that order. The image index is the same Type value used for tree nodes.
        /// </summary>
        public void AddToListView(ListView listView)
        {
            ListViewItem item = new ListViewItem();
            item.ImageIndex = (int)Type;
            item.Text = Name;
            item.SubItems.Add(Alias);
            item.SubItems.Add(TypeName);
            item.SubItems.Add(PrimarySMTPAddress);
            listView.Items.Add(item);
        }
        #region Icons
        /// <summary>
        /// One library shared by all instances. Its own instance also serves as the lock object for
        /// its lazy fill.
        /// </summary>
        static IconLibrary iconLibrary = new IconLibrary();
        static bool initIconLibrary = false;
        /// <summary>
        /// Fills the icon map, keyed by presentation type, under the lock on the first read only,
        /// so concurrent first reads fill it once. Later reads return the same filled instance.
        /// </summary>
        public static IconLibrary IconLibrary
        {
            get
            {
                lock (iconLibrary)
                {
                    if (!initIconLibrary)
                    {
                        iconLibrary.Icons.Add(ADObjectPresentationType.AddressList, Melmeto.DirectoryServices.UI.Resources.Icons.AddressList);
                        iconLibrary.Icons.Add(ADObjectPresentationType.AirSyncMailboxPolicy, Melmeto.DirectoryServices.UI.Resources.Icons.AirSyncMailboxPolicy);
                        iconLibrary.Icons.Add(ADObjectPresentationType.AutoAttendant, Melmeto.DirectoryServices.UI.Resources.Icons.AutoAttendant);
                        iconLibrary.Icons.Add(ADObjectPresentationType.ConferenceRoomMailbox, Melmeto.DirectoryServices.UI.Resources.Icons.ConferenceRoomMailbox);
                        iconLibrary.Icons.Add(ADObjectPresentationType.Contact, Melmeto.DirectoryServices.UI.Resources.Icons.Contact);
                        iconLibrary.Icons.Add(ADObjectPresentationType.DialPlan, Melmeto.DirectoryServices.UI.Resources.Icons.DialPlan);
                        iconLibrary.Icons.Add(ADObjectPresentationType.DistributionGroup, Melmeto.DirectoryServices.UI.Resources.Icons.DistributionGroup);
                        iconLibrary.Icons.Add(ADObjectPresentationType.DynamicDL, Melmeto.DirectoryServices.UI.Resources.Icons.DynamicDL);
                        iconLibrary.Icons.Add(ADObjectPresentationType.ELCFoldersAllMailboxFolders, Melmeto.DirectoryServices.UI.Resources.Icons.ELCFoldersAllMailboxFolders);
                        iconLibrary.Icons.Add(ADObjectPresentationType.ELCFoldersCalendar, Melmeto.DirectoryServices.UI.Resources.Icons.ELCFoldersCalendar);
                        iconLibrary.Icons.Add(ADObjectPresentationType.ELCFoldersContacts, Melmeto.DirectoryServices.UI.Resources.Icons.ELCFoldersContacts);
                        iconLibrary.Icons.Add(ADObjectPresentationType.ELCFoldersContentSettings, Melmeto.DirectoryServices.UI.Resources.Icons.ELCFoldersContentSettings);
                        iconLibrary.Icons.Add(ADObjectPresentationType.ELCFoldersCustomOrgFolder, Melmeto.DirectoryServices.UI.Resources.Icons.ELCFoldersCustomOrgFolder);
                        iconLibrary.Icons.Add(ADObjectPresentationType.ELCFoldersDeletedItems, Melmeto.DirectoryServices.UI.Resources.Icons.ELCFoldersDeletedItems);
                        iconLibrary.Icons.Add(ADObjectPresentationType.ELCFoldersDrafts, Melmeto.DirectoryServices.UI.Resources.Icons.ELCFoldersDrafts);
                        iconLibrary.Icons.Add(ADObjectPresentationType.ELCFoldersInbox, Melmeto.DirectoryServices.UI.Resources.Icons.ELCFoldersInbox);
                        iconLibrary.Icons.Add(ADObjectPresentationType.ELCFoldersInfoPathForms, Melmeto.DirectoryServices.UI.Resources.Icons.ELCFoldersInfoPathForms);
                        iconLibrary.Icons.Add(ADObjectPresentationType.ELCFoldersJournal, Melmeto.DirectoryServices.UI.Resources.Icons.ELCFoldersJournal);
                        iconLibrary.Icons.Add(ADObjectPresentationType.ELCFoldersJunkEmail, Melmeto.DirectoryServices.UI.Resources.Icons.ELCFoldersJunkEmail);
                        iconLibrary.Icons.Add(ADObjectPresentationType.ELCFoldersNotes, Melmeto.DirectoryServices.UI.Resources.Icons.ELCFoldersNotes);
                        iconLibrary.Icons.Add(ADObjectPresentationType.ELCFoldersOutbox, Melmeto.DirectoryServices.UI.Resources.Icons.ELCFoldersOutbox);
                        iconLibrary.Icons.Add(ADObjectPresentationType.ELCFoldersRSSSubscriptions, Melmeto.DirectoryServices.UI.Resources.Icons.ELCFoldersRSSSubscriptions);
                        iconLibrary.Icons.Add(ADObjectPresentationType.ELCFoldersSentItems, Melmeto.DirectoryServices.UI.Resources.Icons.ELCFoldersSentItems);
                        iconLibrary.Icons.Add(ADObjectPresentationType.ELCFoldersSyncIssues, Melmeto.DirectoryServices.UI.Resources.Icons.ELCFoldersSyncIssues);
                        iconLibrary.Icons.Add(ADObjectPresentationType.ELCFoldersTasks, Melmeto.DirectoryServices.UI.Resources.Icons.ELCFoldersTasks);
                        iconLibrary.Icons.Add(ADObjectPresentationType.ELCMailboxPolicy, Melmeto.DirectoryServices.UI.Resources.Icons.ELCMailboxPolicy);
                        iconLibrary.Icons.Add(ADObjectPresentationType.EquipmentMailbox, Melmeto.DirectoryServices.UI.Resources.Icons.EquipmentMailbox);
                        iconLibrary.Icons.Add(ADObjectPresentationType.LegacyMailbox, Melmeto.DirectoryServices.UI.Resources.Icons.LegacyMailbox);
                        iconLibrary.Icons.Add(ADObjectPresentationType.LinkedMailbox, Melmeto.DirectoryServices.UI.Resources.Icons.LinkedMailbox);
                        iconLibrary.Icons.Add(ADObjectPresentationType.Mailbox, Melmeto.DirectoryServices.UI.Resources.Icons.Mailbox);
                        iconLibrary.Icons.Add(ADObjectPresentationType.MailboxDatabase, Melmeto.DirectoryServices.UI.Resources.Icons.MailboxDatabase);
                        iconLibrary.Icons.Add(ADObjectPresentationType.MailEnabledContact, Melmeto.DirectoryServices.UI.Resources.Icons.MailEnabledContact);
                        iconLibrary.Icons.Add(ADObjectPresentationType.MailEnabledNonUniversalGroup, Melmeto.DirectoryServices.UI.Resources.Icons.MailEnabledNonUniversalGroup);
                        iconLibrary.Icons.Add(ADObjectPresentationType.MailEnabledUniversalSecurityGroup, Melmeto.DirectoryServices.UI.Resources.Icons.MailEnabledUniversalSecurityGroup);
                        iconLibrary.Icons.Add(ADObjectPresentationType.MailUser, Melmeto.DirectoryServices.UI.Resources.Icons.MailUser);
                        iconLibrary.Icons.Add(ADObjectPresentationType.NonUniversalGroup, Melmeto.DirectoryServices.UI.Resources.Icons.NonUniversalGroup);
                        iconLibrary.Icons.Add(ADObjectPresentationType.OfflineAddressBookDistributionPoint, Melmeto.DirectoryServices.UI.Resources.Icons.OfflineAddressBookDistributionPoint);
                        iconLibrary.Icons.Add(ADObjectPresentationType.OfflineAddressList, Melmeto.DirectoryServices.UI.Resources.Icons.OfflineAddressList);
                        iconLibrary.Icons.Add(ADObjectPresentationType.OrganizationalUnit, Melmeto.DirectoryServices.UI.Resources.Icons.OrganizationalUnit);
                        iconLibrary.Icons.Add(ADObjectPresentationType.PublicFolder, Melmeto.DirectoryServices.UI.Resources.Icons.PublicFolder);
                        iconLibrary.Icons.Add(ADObjectPresentationType.PublicFolderDatabase, Melmeto.DirectoryServices.UI.Resources.Icons.PublicFolderDatabase);
                        iconLibrary.Icons.Add(ADObjectPresentationType.ServerConfiguration, Melmeto.DirectoryServices.UI.Resources.Icons.ServerConfiguration);
                        iconLibrary.Icons.Add(ADObjectPresentationType.SharedMailbox, Melmeto.DirectoryServices.UI.Resources.Icons.SharedMailbox);
                        iconLibrary.Icons.Add(ADObjectPresentationType.StorageGroup, Melmeto.DirectoryServices.UI.Resources.Icons.StorageGroup);
                        iconLibrary.Icons.Add(ADObjectPresentationType.UMMailboxPolicy, Melmeto.DirectoryServices.UI.Resources.Icons.UMMailboxPolicy);
                        iconLibrary.Icons.Add(ADObjectPresentationType.UniversalDistributionGroup, Melmeto.DirectoryServices.UI.Resources.Icons.UniversalDistributionGroup);
                        iconLibrary.Icons.Add(ADObjectPresentationType.UniversalSecurityGroup, Melmeto.DirectoryServices.UI.Resources.Icons.UniversalSecurityGroup);
                        iconLibrary.Icons.Add(ADObjectPresentationType.User, Melmeto.DirectoryServices.UI.Resources.Icons.User);
                        iconLibrary.Icons.Add(ADObjectPresentationType.UserDisabled, Melmeto.DirectoryServices.UI.Resources.Icons.UserDisabled);
                        iconLibrary.Icons.Add(ADObjectPresentationType.Domain, Melmeto.DirectoryServices.UI.Resources.Icons.Domain);
                        iconLibrary.Icons.Add(ADObjectPresentationType.Unknown, Melmeto.DirectoryServices.UI.Resources.Icons.Unknown);
                        initIconLibrary = true;
                    }
                    return iconLibrary;
                }
            }
        }
        #endregion
        #region RequiredPropertySets
        /// <summary>
        /// Each of these getters builds a new collection on every call, so a caller can change the
        /// returned list without affecting other callers.
        /// </summary>
        public static StringCollection OURequiredProperties
        {
            get
            {
                StringCollection ret = new StringCollection();
                ret.Add(DirectoryAttributes.Name);
                ret.Add(DirectoryAttributes.OU);
                return ret;
            }
        }
        /// <summary>
        /// dc is included because Name reads the first DC value of a domain without checking that
        /// it exists.
        /// </summary>
        public static StringCollection DomainRequiredProperties
        {
            get
            {
                StringCollection ret = new StringCollection();
                ret.Add(DirectoryAttributes.DC);
                ret.Add(DirectoryAttributes.Name);
                return ret;
            }
        }
        /// <summary>
        /// Includes the attributes read by key in Name, Alias, Type and PrimarySMTPAddress:
        /// displayName, name, ou, mail, mailNickname and groupType.
        /// </summary>
        public static StringCollection RequiredProperties
        {
            get
            {
                StringCollection ret = new StringCollection();
                ret.Add(DirectoryAttributes.DisplayName);
                ret.Add(DirectoryAttributes.Name);
                ret.Add(DirectoryAttributes.OU);
                ret.Add(DirectoryAttributes.Mail);
                ret.Add(DirectoryAttributes.MailNickname);
                ret.Add(DirectoryAttributes.GroupType);
                return ret;
            }
        }
        #endregion
        /// <summary>
        /// Assigned by AddToAdvTree and read by the tree helpers to reach this entry's node.
        /// </summary>
        internal Melmeto.Common.UI.DotNetBar.AdvTree.Node Node
        {
            get { return _Node; }
            set { _Node = value; }
        }
    }
}
