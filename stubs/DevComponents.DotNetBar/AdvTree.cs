// Stand-in for DevComponents AdvTree (the tree control of DotNetBar): AdvTree, Node and NodeCollection
// over a WinForms TreeView, each Node keeping its TreeNode in step. Called members only.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

#if MELMETO_DOTNETBAR
namespace Melmeto.Common.UI.DotNetBar.AdvTree
#else
namespace DevComponents.AdvTree
#endif
{
    /// <summary>A tree of <see cref="Node"/>s shown by a TreeView filling the control.</summary>
    [ToolboxItem(true)]
    public class AdvTree : Control, ISupportInitialize
    {
        private readonly TreeView view = new TreeView();
        private readonly NodeCollection nodes;

        public AdvTree()
        {
            view.Dock = DockStyle.Fill;
            view.HideSelection = false;
            view.BeforeExpand += (s, e) =>
            {
                if (BeforeExpand != null)
                {
                    Node node = Node.Of(e.Node);
                    if (node != null) BeforeExpand(this, new AdvTreeNodeCancelEventArgs(node));
                }
            };
            view.AfterSelect += (s, e) => { if (AfterNodeSelect != null) AfterNodeSelect(this, EventArgs.Empty); };
            Controls.Add(view);
            nodes = new NodeCollection(this, null);
        }

        public event EventHandler<AdvTreeNodeCancelEventArgs> BeforeExpand;
        public event EventHandler AfterNodeSelect;

        public NodeCollection Nodes { get { return nodes; } }

        public Node SelectedNode
        {
            get { return Node.Of(view.SelectedNode); }
            set { view.SelectedNode = value == null ? null : value.TreeNode; }
        }

        /// <summary>The images of the nodes (Node.ImageIndex).</summary>
        public ImageList ImageList
        {
            get { return view.ImageList; }
            set { view.ImageList = value; }
        }

        public void BeginInit() { }

        public void EndInit() { }

        public void BeginUpdate() { view.BeginUpdate(); }

        public void EndUpdate() { view.EndUpdate(); }

        internal TreeView View { get { return view; } }
    }

    public class AdvTreeNodeCancelEventArgs : CancelEventArgs
    {
        public AdvTreeNodeCancelEventArgs(Node node) { Node = node; }
        public Node Node { get; private set; }
    }

    /// <summary>A node: text, image index, tag, an optional check box and child nodes. Its cells (the first
    /// holds Text) are shown side by side in the node's line.</summary>
    public class Node
    {
        internal readonly TreeNode TreeNode = new TreeNode();
        private readonly NodeCollection nodes;
        private readonly CellCollection cells;
        private bool checkBoxVisible;

        public Node()
        {
            TreeNode.Tag = this;
            nodes = new NodeCollection(null, this);
            cells = new CellCollection(this);
            cells.Add(new Cell());
        }

        public Node(string text) : this() { Text = text; }

        internal static Node Of(TreeNode treeNode) { return treeNode == null ? null : treeNode.Tag as Node; }

        public string Text { get { return cells[0].Text; } set { cells[0].Text = value; } }
        public CellCollection Cells { get { return cells; } }
        public bool Visible { get; set; } = true;

        internal void UpdateText()
        {
            TreeNode.Text = string.Join("    ", cells.Select(c => c.Text ?? string.Empty).ToArray());
        }
        public int ImageIndex { get { return TreeNode.ImageIndex; } set { TreeNode.ImageIndex = value; TreeNode.SelectedImageIndex = value; } }
        public object Tag { get; set; }
        public bool Checked { get { return TreeNode.Checked; } set { TreeNode.Checked = value; } }
        public bool Expanded { get { return TreeNode.IsExpanded; } }
        public NodeCollection Nodes { get { return nodes; } }
        public Node Parent { get { return Of(TreeNode.Parent); } }

        /// <summary>The tree shows check boxes once any of its nodes asks for one.</summary>
        public bool CheckBoxVisible
        {
            get { return checkBoxVisible; }
            set { checkBoxVisible = value; UpdateCheckBoxes(); }
        }

        internal void UpdateCheckBoxes()
        {
            if (checkBoxVisible && TreeNode.TreeView != null) TreeNode.TreeView.CheckBoxes = true;
        }

        public void Expand() { TreeNode.Expand(); }

        public void Collapse() { TreeNode.Collapse(); }
    }

    /// <summary>A column of a node's line.</summary>
    public class Cell
    {
        private string text;

        public Cell() { }
        public Cell(string text) { this.text = text; }

        internal Node Parent { get; set; }
        public bool MarkupEnabled { get; set; } = true;
        public object Tag { get; set; }

        public string Text
        {
            get { return text; }
            set { text = value; if (Parent != null) Parent.UpdateText(); }
        }
    }

    /// <summary>The cells of a node.</summary>
    public class CellCollection : IEnumerable<Cell>
    {
        private readonly List<Cell> list = new List<Cell>();
        private readonly Node owner;

        internal CellCollection(Node owner) { this.owner = owner; }

        public int Count { get { return list.Count; } }

        public Cell this[int index] { get { return list[index]; } }

        public int Add(Cell cell)
        {
            cell.Parent = owner;
            list.Add(cell);
            owner.UpdateText();
            return list.Count - 1;
        }

        public IEnumerator<Cell> GetEnumerator() { return list.GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    /// <summary>The child nodes of a tree or a node, mirrored into the TreeView.</summary>
    public class NodeCollection : IEnumerable<Node>
    {
        private readonly List<Node> list = new List<Node>();
        private readonly AdvTree tree;
        private readonly Node owner;

        internal NodeCollection(AdvTree tree, Node owner)
        {
            this.tree = tree;
            this.owner = owner;
        }

        private TreeNodeCollection TreeNodes { get { return tree != null ? tree.View.Nodes : owner.TreeNode.Nodes; } }

        public int Count { get { return list.Count; } }

        public Node this[int index] { get { return list[index]; } }

        public int Add(Node node)
        {
            list.Add(node);
            TreeNodes.Add(node.TreeNode);
            node.UpdateCheckBoxes();
            return list.Count - 1;
        }

        public void Remove(Node node)
        {
            list.Remove(node);
            TreeNodes.Remove(node.TreeNode);
        }

        public void Clear()
        {
            list.Clear();
            TreeNodes.Clear();
        }

        public IEnumerator<Node> GetEnumerator() { return list.GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
