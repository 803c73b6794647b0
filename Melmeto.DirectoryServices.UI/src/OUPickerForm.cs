/*
 * Lets the user pick directory containers from a tree that loads one level at a time. OnLoad adds
 * the root node and expands it; every node starts with one untagged placeholder child, which
 * Tree_BeforeExpand swaps for a name-sorted query of child containers, including built-in ones if
 * the static Builtin flag was set when the form was built. Callers preset SelectedDirectoryEntry
 * or SelectedDirectoryEntries before showing the form, AddNode selects or checks matching nodes as
 * they are created, and Ok_Click writes the chosen entry or a new set of checked entries back.
 * MultiSelect must be set before load, since OnLoad copies it to CheckBoxes.
 */
using System;
using System.Collections.Specialized;
using System.DirectoryServices;
using System.Drawing;
using System.Windows.Forms;

namespace Melmeto.DirectoryServices.UI
{
    /// <summary>
    /// Picks one organizational unit or container (or several, with <see cref="MultiSelect"/>) from
    /// a tree of the domain, filled one level at a time as nodes are expanded.
    /// </summary>
    public class OUPickerForm : Form
    {
        /// <summary>
        /// Null means OnLoad creates a root from a null DirectoryEntry.
        /// </summary>
        private readonly LocalDirectoryEntry _root;
        private readonly TreeView _tree = new TreeView();
        private readonly Button _ok = new Button();
        private readonly Button _cancel = new Button();
        /// <summary>
        /// Both selections are inputs before the form is shown and results after OK.
        /// </summary>
        private LocalDirectoryEntry _selectedEntry;
        private LocalDirectoryEntrySet _selectedEntries;

        /// <summary>
        /// Also offer the built-in containers (the next picker built reads it).
        /// </summary>
        public static bool Builtin { get; set; }

        public OUPickerForm()
            : this(null)
        {
        }

        /// <summary>
        /// A picker below the root (null: the domain).
        /// </summary>
        public OUPickerForm(LocalDirectoryEntry root)
        {
            _root = root;
            Text = Resources.Localize.OUPickerForm_Text;
            ClientSize = new Size(360, 420);
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            FormBorderStyle = FormBorderStyle.SizableToolWindow;

            _tree.Location = new Point(0, 0);
            _tree.Size = new Size(360, 376);
            _tree.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _tree.HideSelection = false;
            _tree.BeforeExpand += Tree_BeforeExpand;
            // With checkboxes, OK stays enabled without a selected node, because the checked nodes
            // are what count.
            _tree.AfterSelect += (s, e) => _ok.Enabled = MultiSelect || e.Node != null;

            _ok.Text = Resources.Localize.OUPickerForm_btnOK_Text;
            _ok.Location = new Point(194, 388);
            _ok.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            _ok.Click += Ok_Click;
            _cancel.Text = Resources.Localize.OUPickerForm_btnCancel_Text;
            _cancel.Location = new Point(276, 388);
            _cancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            _cancel.DialogResult = DialogResult.Cancel;

            Controls.Add(_tree);
            Controls.Add(_ok);
            Controls.Add(_cancel);
            AcceptButton = _ok;
            CancelButton = _cancel;
            // Read once here, so changing Builtin later does not affect this form.
            _includeBuiltin = Builtin;
        }

        private readonly bool _includeBuiltin;

        public bool MultiSelect { get; set; }

        public LocalDirectoryEntry SelectedDirectoryEntry
        {
            get { return _selectedEntry; }
            set { _selectedEntry = value; }
        }

        public LocalDirectoryEntrySet SelectedDirectoryEntries
        {
            get { return _selectedEntries; }
            set { _selectedEntries = value; }
        }

        private static StringCollection RequiredProperties
        {
            // A new collection on every read, so no caller shares or changes another's list.
            get { return new StringCollection { DirectoryAttributes.Name, DirectoryAttributes.OU, DirectoryAttributes.CN, DirectoryAttributes.DC }; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            _tree.CheckBoxes = MultiSelect;
            LocalDirectoryEntry root = _root ?? LocalDirectoryEntry.Create((DirectoryEntry)null, RequiredProperties);
            // If no root results, the tree stays empty and OK is enabled only in multi-select
            // mode.
            if (root != null)
            {
                TreeNode node = AddNode(_tree.Nodes, root);
                node.Expand();
                // Expanding the root has already run AddNode for its children, which may have
                // selected a preset entry; the root is selected only when nothing was preset or
                // the preset is the root itself.
                if (_selectedEntry == null || root.Equals(_selectedEntry))
                {
                    _tree.SelectedNode = node;
                }
            }
            _ok.Enabled = MultiSelect || _tree.SelectedNode != null;
        }

        private TreeNode AddNode(TreeNodeCollection nodes, LocalDirectoryEntry entry)
        {
            TreeNode node = nodes.Add(entry.ToString());
            // The first value of the name attribute is shown, e.g. "Sales" rather than the full
            // string from ToString, which is the fallback when the attribute is missing or empty.
            string name = entry.PropertyValues.ContainsKey(DirectoryAttributes.Name) && entry.PropertyValues[DirectoryAttributes.Name].Count > 0
                ? entry.PropertyValues[DirectoryAttributes.Name][0].ToString()
                : entry.ToString();
            node.Text = name;
            node.Tag = entry;
            // A placeholder until the node is first expanded.
            node.Nodes.Add(new TreeNode());
            // Check marks are restored only as nodes are created, so a preset entry below a node
            // never expanded stays unchecked.
            if (MultiSelect && _selectedEntries != null && _selectedEntries.Contains(entry))
            {
                node.Checked = true;
            }
            if (!MultiSelect && _selectedEntry != null && _selectedEntry.Equals(entry))
            {
                _tree.SelectedNode = node;
            }
            return node;
        }

        private void Tree_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            // Loads only when the sole child is the untagged placeholder; after loading, a node
            // has tagged children or none, e.g. a container with no sub-containers has zero
            // children and returns here on every later expand.
            if (e.Node.Nodes.Count != 1 || e.Node.Nodes[0].Tag != null)
            {
                return;
            }
            e.Node.Nodes.Clear();
            using (new Melmeto.Common.UI.WaitCursor())
            {
                // The query runs below the entry stored in the expanding node's Tag.
                LocalDirectoryEntrySet children = LocalDirectoryEntrySet.Create((LocalDirectoryEntry)e.Node.Tag,
                    _includeBuiltin ? StandardQueries.ContainersOrBuiltin : StandardQueries.Containers,
                    RequiredProperties, false, new SortOption(DirectoryAttributes.Name, SortDirection.Ascending));
                foreach (LocalDirectoryEntry child in children)
                {
                    AddNode(e.Node.Nodes, child);
                }
            }
        }

        private void Ok_Click(object sender, EventArgs e)
        {
            if (MultiSelect)
            {
                LocalDirectoryEntrySet set = LocalDirectoryEntrySet.Create(RequiredProperties);
                AddChecked(_tree.Nodes, set);
                _selectedEntries = set;
            }
            else
            {
                // Enter can trigger OK through AcceptButton with nothing selected; returning keeps
                // the dialog open.
                if (_tree.SelectedNode == null)
                {
                    return;
                }
                _selectedEntry = (LocalDirectoryEntry)_tree.SelectedNode.Tag;
            }
            DialogResult = DialogResult.OK;
            Close();
        }

        private static void AddChecked(TreeNodeCollection nodes, LocalDirectoryEntrySet set)
        {
            foreach (TreeNode node in nodes)
            {
                // Skips the untagged placeholders of nodes never expanded; only loaded nodes are
                // walked, so the result holds only checked entries that were loaded.
                if (node.Tag == null)
                {
                    continue;
                }
                if (node.Checked)
                {
                    set.Add((LocalDirectoryEntry)node.Tag);
                }
                AddChecked(node.Nodes, set);
            }
        }
    }
}
