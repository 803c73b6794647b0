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
            view.AfterSelect += (s, e) => { if (AfterNodeSelect != null) AfterNodeSelect(this, new AdvTreeNodeEventArgs(lastAction, Node.Of(e.Node))); lastAction = eTreeAction.Mouse; };
            Controls.Add(view);
            nodes = new NodeCollection(this, null);
        }

        public event EventHandler<AdvTreeNodeCancelEventArgs> BeforeExpand;
        public event AdvTreeNodeEventHandler AfterNodeSelect;

        private eTreeAction lastAction = eTreeAction.Mouse;
        private readonly ColumnHeaderCollection columns = new ColumnHeaderCollection();
#if MELMETO_DOTNETBAR
        private readonly global::Melmeto.Common.UI.DotNetBar.ElementStyle backgroundStyle = new global::Melmeto.Common.UI.DotNetBar.ElementStyle();
        private readonly List<global::Melmeto.Common.UI.DotNetBar.ElementStyle> styles = new List<global::Melmeto.Common.UI.DotNetBar.ElementStyle>();
        public global::Melmeto.Common.UI.DotNetBar.ElementStyle BackgroundStyle { get { return backgroundStyle; } }
        public List<global::Melmeto.Common.UI.DotNetBar.ElementStyle> Styles { get { return styles; } }
        public global::Melmeto.Common.UI.DotNetBar.ElementStyle NodeStyle { get; set; }
        public global::Melmeto.Common.UI.DotNetBar.ElementStyle GroupNodeStyle { get; set; }
#else
        private readonly global::DevComponents.DotNetBar.ElementStyle backgroundStyle = new global::DevComponents.DotNetBar.ElementStyle();
        private readonly List<global::DevComponents.DotNetBar.ElementStyle> styles = new List<global::DevComponents.DotNetBar.ElementStyle>();
        public global::DevComponents.DotNetBar.ElementStyle BackgroundStyle { get { return backgroundStyle; } }
        public List<global::DevComponents.DotNetBar.ElementStyle> Styles { get { return styles; } }
        public global::DevComponents.DotNetBar.ElementStyle NodeStyle { get; set; }
        public global::DevComponents.DotNetBar.ElementStyle GroupNodeStyle { get; set; }
#endif
        /// <summary>The columns (the tree shows one line per node; the columns are kept).</summary>
        public ColumnHeaderCollection Columns { get { return columns; } }
        public bool ColumnsVisible { get; set; }
        public bool AllowUserToResizeColumns { get; set; }
        public bool DragDropEnabled { get; set; }
        public System.Drawing.Size ExpandButtonSize { get; set; }
        public int ExpandWidth { get; set; }
        public bool GridColumnLines { get; set; }
        public bool HotTracking { get; set; }
        public int NodeSpacing { get; set; }
        public string PathSeparator { get { return view.PathSeparator; } set { view.PathSeparator = value; } }
        public bool SelectionFocusAware { get; set; }
        public NodeConnector NodesConnector { get; set; }

        /// <summary>Selects a node, telling AfterNodeSelect handlers what selected it.</summary>
        public void SelectNode(Node node, eTreeAction action)
        {
            lastAction = action;
            SelectedNode = node;
            lastAction = eTreeAction.Mouse;
        }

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
        public string Name { get; set; }
        public System.Drawing.Image Image { get; set; }
        public eNodeExpandVisibility ExpandVisibility { get; set; }
        public bool HasChildNodes { get { return nodes.Count > 0; } }
#if MELMETO_DOTNETBAR
        public global::Melmeto.Common.UI.DotNetBar.ElementStyle Style { get; set; }
#else
        public global::DevComponents.DotNetBar.ElementStyle Style { get; set; }
#endif
        public CellCollection Cells { get { return cells; } }
        public bool Visible { get; set; } = true;

        internal void UpdateText()
        {
            TreeNode.Text = string.Join("    ", cells.Select(c => c.Text ?? string.Empty).ToArray());
        }
        public int ImageIndex { get { return TreeNode.ImageIndex; } set { TreeNode.ImageIndex = value; TreeNode.SelectedImageIndex = value; } }
        public object Tag { get; set; }
        public bool Checked { get { return TreeNode.Checked; } set { TreeNode.Checked = value; } }
        public bool Expanded { get { return TreeNode.IsExpanded; } set { if (value) TreeNode.Expand(); else TreeNode.Collapse(); } }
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

    public enum eNodeExpandVisibility { Auto, Visible, Hidden }
    public enum eTreeAction { Code, Mouse, Keyboard, Expand, Collapse }

    public delegate void AdvTreeNodeEventHandler(object sender, AdvTreeNodeEventArgs e);

    /// <summary>A node selected (or otherwise acted on), and what did it.</summary>
    public class AdvTreeNodeEventArgs : EventArgs
    {
        public AdvTreeNodeEventArgs(eTreeAction action, Node node) { Action = action; Node = node; }
        public eTreeAction Action { get; private set; }
        public Node Node { get; private set; }
    }

    /// <summary>The width of a column: absolute pixels or a percentage of the tree.</summary>
    public class ColumnWidth
    {
        public int Absolute { get; set; }
        public int Relative { get; set; }
    }

    /// <summary>A column of the tree.</summary>
    public class ColumnHeader
    {
        private readonly ColumnWidth width = new ColumnWidth();
        public ColumnHeader() { }
        public ColumnHeader(string text) { Text = text; }
        public string Name { get; set; }
        public string Text { get; set; }
        public ColumnWidth Width { get { return width; } }
    }

    public class ColumnHeaderCollection : List<ColumnHeader>
    {
    }

    /// <summary>How the lines between nodes are drawn (kept; the tree view draws its own lines).</summary>
    public class NodeConnector
    {
        public System.Drawing.Drawing2D.DashStyle DashStyle { get; set; }
        public System.Drawing.Color LineColor { get; set; }
        public int LineWidth { get; set; }
    }
}
