// Own engine code: the console's main window (menus, toolbar, console windows) and
// the console window (tree, view, action pane).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraNavBar;
using Melmeto.Console.Elements;
using Melmeto.Console.Host.Interfaces;
using Melmeto.ManagementConsole;
using Melmeto.ManagementConsole.Internal;
using Action = Melmeto.Console.Elements.Action;
using ActionGroup = Melmeto.Console.Elements.ActionGroup;
using ActionSeparator = Melmeto.Console.Elements.ActionSeparator;
using View = Melmeto.ManagementConsole.View;
using Localize = Melmeto.Console.Host.Engine.Resources.Localize;

namespace Melmeto.Console.Host.Engine
{
    /// <summary>
    /// The main window: File, Action, Window and Help menus, the Back/Forward/Up toolbar with the
    /// tree and action pane toggles, and the console windows inside.
    /// </summary>
    public class MelmetoConsoleMDI : Form, IConsoleWindow
    {
        private readonly ConsoleHost m_Host;
        private readonly MMCSnapIn m_SnapIn;
        private readonly MenuStrip m_Menu;
        private readonly ToolStripMenuItem btnMenuAction;
        private readonly ToolStripButton btnTBBack;
        private readonly ToolStripButton btnTBForward;
        private readonly ToolStripButton btnTBGoUp;

        /// <summary>
        /// The panels are laid out for a font of 6 x 13 pixels (their AutoScaleDimensions) and scale by their font.
        /// Mono's default font (8.25pt DejaVu Sans) measures 7 x 14, so every panel grew by a sixth; and a panel made
        /// inside another (019's Auto-Response groups, 008's operation list on the Sent Items status tab) scaled
        /// itself as it was made, before its host gave it its designed size, and kept that size around its grown
        /// controls (a small box with scroll bars, a grid short of its tab). The default font, which Mono keeps in
        /// its theme, becomes 028 MelmetoForm's dialog font (the default family at 7.5pt, 6 x 13): nothing scales,
        /// and the panels keep the layout they were made with.
        /// </summary>
        static MelmetoConsoleMDI()
        {
            Type theme = typeof(Control).Assembly.GetType("System.Windows.Forms.Theme");
            Type engine = typeof(Control).Assembly.GetType("System.Windows.Forms.ThemeEngine");
            if (theme != null && engine != null)
                theme.GetField("default_font", BindingFlags.NonPublic | BindingFlags.Instance)
                    .SetValue(engine.GetProperty("Current").GetValue(null, null), Melmeto.Common.UI.MelmetoForm.DialogFont);
        }

        public MelmetoConsoleMDI(ConsoleHost host, MMCSnapIn snapIn)
        {
            m_Host = host;
            m_SnapIn = snapIn;
            IsMdiContainer = true;
            Text = Localize.MelmetoConsoleMDI_Text;
            Size = new Size(1024, 720);
            // Centred on the screen, as the wizards it shows centre themselves (028 Wizard), so they show over it.
            StartPosition = FormStartPosition.CenterScreen;
            // When the snap-in has no icon, the form keeps its default icon.
            if (snapIn.Icon != null)
                Icon = snapIn.Icon;

            m_Menu = new MenuStrip();
            ToolStripMenuItem btnMenuFile = new ToolStripMenuItem(Localize.MelmetoConsoleMDI_btnMenuFile_Text);
            btnMenuFile.DropDownItems.Add(Localize.MelmetoConsoleMDI_btnFileSave_Text, null, delegate { Save(); });
            btnMenuFile.DropDownItems.Add(new ToolStripSeparator());
            btnMenuFile.DropDownItems.Add(Localize.MelmetoConsoleMDI_btnFileExit_Text, null, delegate { Close(); });
            btnMenuAction = new ToolStripMenuItem(Localize.MelmetoConsoleMDI_btnMenuAction_Text);
            // The Action menu is rebuilt each time it opens, so it lists the actions of whichever
            // console is active at that moment.
            btnMenuAction.DropDownOpening += delegate { FillActionMenu(); };
            ToolStripMenuItem btnMenuWindow = new ToolStripMenuItem(Localize.MelmetoConsoleMDI_btnMenuWindow_Text);
            btnMenuWindow.DropDownItems.Add(Localize.MelmetoConsoleMDI_btnWindowNewWindow_Text, null, delegate { NewWindow(); });
            btnMenuWindow.DropDownItems.Add(Localize.MelmetoConsoleMDI_btnWindowCascade_Text, null, delegate { LayoutMdi(MdiLayout.Cascade); });
            btnMenuWindow.DropDownItems.Add(Localize.MelmetoConsoleMDI_btnWindowTileHorizontally_Text, null, delegate { LayoutMdi(MdiLayout.TileHorizontal); });
            ToolStripMenuItem btnMenuHelp = new ToolStripMenuItem(Localize.MelmetoConsoleMDI_btnMenuHelp_Text);
            btnMenuHelp.DropDownItems.Add(Localize.MelmetoConsoleMDI_btnHelpContents_Text, null, delegate { });
            btnMenuHelp.DropDownItems.Add(Localize.MelmetoConsoleMDI_btnHelpAbout_Text, null, delegate { m_SnapIn.ShowAboutDialog(); });
            m_Menu.Items.AddRange(new ToolStripItem[] { btnMenuFile, btnMenuAction, btnMenuWindow, btnMenuHelp });
            // With MdiWindowListItem set, Windows Forms appends the open console windows to the
            // Window menu and checks the active one.
            m_Menu.MdiWindowListItem = btnMenuWindow;

            ToolStrip toolbar = new ToolStrip();
            btnTBBack = new ToolStripButton("<") { ToolTipText = Localize.MelmetoConsoleMDI_btnTBBack_Tooltip };
            btnTBForward = new ToolStripButton(">") { ToolTipText = Localize.MelmetoConsoleMDI_btnTBForward_Tooltip };
            btnTBGoUp = new ToolStripButton("^") { ToolTipText = Localize.MelmetoConsoleMDI_btnTBGoUp_Tooltip };
            ToolStripButton btnTBToggleConsoleTree = new ToolStripButton("Tree") { ToolTipText = Localize.MelmetoConsoleMDI_btnTBToggleConsoleTree_Tooltip };
            ToolStripButton btnTBToggleActions = new ToolStripButton("Actions") { ToolTipText = Localize.MelmetoConsoleMDI_btnTBToggleActions_Tooltip };
            btnTBBack.Click += delegate { GoBack(); };
            btnTBForward.Click += delegate { GoForward(); };
            btnTBGoUp.Click += delegate { GoUp(); };
            // These toggles read the active console's state and flip it, so each console window
            // keeps its own tree and action pane visibility.
            btnTBToggleConsoleTree.Click += delegate { TreeVisible = !TreeVisible; };
            btnTBToggleActions.Click += delegate { ActionsVisible = !ActionsVisible; };
            toolbar.Items.AddRange(new ToolStripItem[] { btnTBBack, btnTBForward, btnTBGoUp, new ToolStripSeparator(), btnTBToggleConsoleTree, btnTBToggleActions });

            Controls.Add(toolbar);
            Controls.Add(m_Menu);
            MainMenuStrip = m_Menu;
            // The host is handed this form as its window, so calls the host routes through
            // IConsoleWindow reach the active console.
            m_Host.Window = this;
        }

        public MMCSnapIn SnapIn
        {
            get { return m_SnapIn; }
        }

        /// <summary>
        /// The active console window.
        /// </summary>
        public MelmetoConsole ActiveConsole
        {
            // Falls back to the first MDI child when none is active, for example while focus is
            // outside the form; gives null when there are no children or that child is not a
            // MelmetoConsole.
            get { return ActiveMdiChild as MelmetoConsole ?? (MdiChildren.Length > 0 ? MdiChildren[0] as MelmetoConsole : null); }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Runs after base.OnLoad, so the first console window opens maximized inside a form
            // that has already loaded.
            NewWindow().WindowState = FormWindowState.Maximized;
        }

        /// <summary>
        /// Opens another console window on the same tree.
        /// </summary>
        public MelmetoConsole NewWindow()
        {
            MelmetoConsole console = new MelmetoConsole(m_Host, m_SnapIn) { MdiParent = this };
            // Whichever console raises NavigationChanged, the toolbar re-reads its state from
            // ActiveConsole.
            console.NavigationChanged += delegate { UpdateNavigation(); };
            console.Show();
            // Called after Show, so the Back, Forward and Up buttons are re-read once the new
            // window is shown.
            UpdateNavigation();
            return console;
        }

        private void UpdateNavigation()
        {
            btnTBBack.Enabled = CanGoBack;
            btnTBForward.Enabled = CanGoForward;
            btnTBGoUp.Enabled = CanGoUp;
        }

        private void FillActionMenu()
        {
            // Old items are cleared first, so they do not pile up across openings; with no console
            // the menu stays empty.
            btnMenuAction.DropDownItems.Clear();
            MelmetoConsole console = ActiveConsole;
            if (console == null)
                return;
            foreach (Action action in console.CurrentActions)
            {
                // Separators in the action list become menu separators and run nothing.
                if (action is ActionSeparator)
                {
                    btnMenuAction.DropDownItems.Add(new ToolStripSeparator());
                    continue;
                }
                // A per-iteration copy, so each menu item's handler captures its own action rather
                // than the shared loop variable.
                Action item = action;
                // Enabled is copied when the menu opens; a later change to the action does not
                // update an item that is already shown.
                btnMenuAction.DropDownItems.Add(item.Name, item.Icon == null ? null : item.Icon.ToBitmap(), delegate { m_SnapIn.RunAction(item); }).Enabled = item.Enabled;
            }
        }

        /// <summary>
        /// Takes every open panel's values and saves the configuration.
        /// </summary>
        public bool Save()
        {
            // Each console writes its panels' values back first, so Save stores what is on screen
            // in every window, not just the active one.
            foreach (Form child in MdiChildren)
            {
                MelmetoConsole console = child as MelmetoConsole;
                if (console != null)
                    console.TakeValues();
            }
            m_SnapIn.IsModified = true;
            try
            {
                // Returns the result of the notification's Save; an exception is shown in an error
                // box captioned with the Save menu text, and the method then returns false.
                return new ConsoleNotification(m_Host).Save(m_SnapIn);
            }
            catch (Exception e)
            {
                m_Host.ShowDialog(e.Message, Localize.MelmetoConsoleMDI_btnFileSave_Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            // The base runs first so that any other handler can cancel; the user is asked to
            // confirm saving only when nobody has cancelled, and a false answer keeps the window
            // open.
            if (!e.Cancel && !ConsoleHostApplication.ConfirmSave(this))
                e.Cancel = true;
        }

        #region IConsoleWindow Members

        /// <summary>
        /// These IConsoleWindow members forward to the active console; with no console the
        /// properties read false, and the setters and navigation calls do nothing.
        /// </summary>
        public bool CanGoBack
        {
            get { return ActiveConsole != null && ActiveConsole.CanGoBack; }
        }

        public bool CanGoForward
        {
            get { return ActiveConsole != null && ActiveConsole.CanGoForward; }
        }

        public bool CanGoUp
        {
            get { return ActiveConsole != null && ActiveConsole.CanGoUp; }
        }

        public bool TreeVisible
        {
            get { return ActiveConsole != null && ActiveConsole.TreeVisible; }
            set { if (ActiveConsole != null) ActiveConsole.TreeVisible = value; }
        }

        public bool ActionsVisible
        {
            get { return ActiveConsole != null && ActiveConsole.ActionsVisible; }
            set { if (ActiveConsole != null) ActiveConsole.ActionsVisible = value; }
        }

        public void GoBack()
        {
            if (ActiveConsole != null) ActiveConsole.GoBack();
        }

        public void GoForward()
        {
            if (ActiveConsole != null) ActiveConsole.GoForward();
        }

        public void GoUp()
        {
            if (ActiveConsole != null) ActiveConsole.GoUp();
        }

        /// <summary>
        /// Only the active console receives the actions, and they last only until that console
        /// moves to another node, because ShowNode resets its extra actions.
        /// </summary>
        public void MergeActions(System.Collections.IList actionList, ActionContext context)
        {
            if (ActiveConsole != null)
                ActiveConsole.MergeActions(actionList);
        }

        #endregion
    }

    /// <summary>
    /// A console window: the tree of the configuration on the left, the selected node's view in
    /// the middle and its actions on the right.
    /// </summary>
    public class MelmetoConsole : Form
    {
        private readonly ConsoleHost m_Host;
        private readonly MMCSnapIn m_SnapIn;
        private readonly TreeView tvConsole;
        private readonly Panel pnlView;
        private readonly NavBarControl itpActions;
        private readonly Splitter splTree;
        private readonly Splitter splActions;
        /// <summary>
        /// Views are cached per node for the life of the window, so a node's panel and its edits
        /// survive navigating away and back.
        /// </summary>
        private readonly Dictionary<ScopeNode, View> m_Views = new Dictionary<ScopeNode, View>();
        /// <summary>
        /// The Back and Forward history; each holds nodes, with the most recently left node on top.
        /// </summary>
        private readonly Stack<ScopeNode> m_Back = new Stack<ScopeNode>();
        private readonly Stack<ScopeNode> m_Forward = new Stack<ScopeNode>();
        private ScopeNode m_Current;
        /// <summary>
        /// Set while Back or Forward drives a selection, so ShowNode does not record that move as
        /// new history.
        /// </summary>
        private bool m_Navigating;
        /// <summary>
        /// Actions merged in from outside for the current node; they are replaced by an empty list
        /// on every node change.
        /// </summary>
        private ConsoleActionList m_ExtraActions = new ConsoleActionList();
        /// <summary>
        /// The actions last put in the pane, kept so their ActionChanged handlers can be detached
        /// on the next refresh.
        /// </summary>
        private ConsoleActionList m_Shown = new ConsoleActionList();

        public event EventHandler NavigationChanged;

        public MelmetoConsole(ConsoleHost host, MMCSnapIn snapIn)
        {
            m_Host = host;
            m_SnapIn = snapIn;
            Text = Localize.MelmetoConsole_Text;
            tvConsole = new TreeView { Dock = DockStyle.Left, Width = 240, HideSelection = false };
            splTree = new Splitter { Dock = DockStyle.Left };
            itpActions = new NavBarControl { Dock = DockStyle.Right, Width = 200 };
            splActions = new Splitter { Dock = DockStyle.Right };
            pnlView = new Panel { Dock = DockStyle.Fill };
            // Docked controls are laid out in reverse order of adding, so the tree docks leftmost
            // with its splitter beside it, the action pane docks rightmost with its splitter, and
            // the view panel fills what remains.
            Controls.Add(pnlView);
            Controls.Add(splActions);
            Controls.Add(itpActions);
            Controls.Add(splTree);
            Controls.Add(tvConsole);
            tvConsole.AfterSelect += TreeView_AfterSelect;
            // The handler is detached in OnFormClosed, so the snap-in does not keep a closed
            // window alive or rebuild its tree.
            m_SnapIn.TurnedTo += SnapIn_TurnedTo;
            BuildTree();
        }

        public TreeView Tree
        {
            get { return tvConsole; }
        }

        public NavBarControl ActionPane
        {
            get { return itpActions; }
        }

        public ScopeNode CurrentNode
        {
            get { return m_Current; }
        }

        /// <summary>
        /// The view shown for the current node.
        /// </summary>
        public View CurrentView
        {
            get
            {
                View view;
                // Null when no node is shown, when the node has no view description, or when the
                // view failed to create; failures are cached as null.
                return m_Current != null && m_Views.TryGetValue(m_Current, out view) ? view : null;
            }
        }

        /// <summary>
        /// The actions of the current node and view.
        /// </summary>
        public ConsoleActionList CurrentActions
        {
            get
            {
                // Without a view, the snap-in's actions for the node are used; with a view, the
                // view's own actions come first, then the context-insensitive ones. Example: a
                // view with 3 actions and 1 merged action yields its 3, then the
                // context-insensitive ones, then the merged one last.
                ConsoleActionList actions = CurrentView == null ? m_SnapIn.GetActions(m_Current) : ViewActions(CurrentView);
                if (CurrentView != null)
                    m_SnapIn.AddContextInsensitiveActions(actions);
                actions.AddRange(m_ExtraActions);
                // Every action in the result, merged ones included, is bound to this snap-in
                // before it is shown or run.
                foreach (Action action in actions)
                    action.SnapIn = m_SnapIn;
                return actions;
            }
        }

        private static ConsoleActionList ViewActions(View view)
        {
            // The view's public Actions property is looked up by name at run time; a view type
            // without one yields an empty list.
            System.Reflection.PropertyInfo property = view.GetType().GetProperty("Actions");
            return property == null ? new ConsoleActionList() : new ConsoleActionList((ConsoleActionList)property.GetValue(view, null));
        }

        /// <summary>
        /// Builds the tree from the snap-in's root node.
        /// </summary>
        public void BuildTree()
        {
            // BeginUpdate and EndUpdate keep the tree from repainting for every node added.
            tvConsole.BeginUpdate();
            tvConsole.Nodes.Clear();
            // A fresh image list is made on each build, so icons from an earlier build are not
            // kept.
            ImageList images = new ImageList { ImageSize = new Size(16, 16), ColorDepth = ColorDepth.Depth32Bit };
            tvConsole.ImageList = images;
            if (m_SnapIn.RootNode != null)
            {
                TreeNode root = AddNode(tvConsole.Nodes, m_SnapIn.RootNode, images);
                // Only the root is expanded; deeper levels start collapsed.
                root.Expand();
            }
            tvConsole.EndUpdate();
        }

        private static TreeNode AddNode(TreeNodeCollection nodes, ScopeNode scopeNode, ImageList images)
        {
            TreeNode treeNode = new TreeNode(scopeNode.DisplayName) { Tag = scopeNode };
            Icon icon = null;
            try
            {
                // An icon getter that throws is ignored, and the node is shown without an image.
                icon = scopeNode.Icon;
            }
            catch (Exception)
            {
            }
            if (icon != null)
            {
                images.Images.Add(icon);
                // Each icon is appended, so its index is the list's last. Example: the root with
                // an icon gets 0, and its first child with an icon gets 1.
                treeNode.ImageIndex = treeNode.SelectedImageIndex = images.Images.Count - 1;
            }
            nodes.Add(treeNode);
            // Depth-first: the node is added before its children, and its whole subtree is added
            // before its next sibling.
            foreach (ScopeNode child in scopeNode.Children)
                AddNode(treeNode.Nodes, child, images);
            return treeNode;
        }

        private TreeNode FindTreeNode(TreeNodeCollection nodes, ScopeNode scopeNode)
        {
            foreach (TreeNode node in nodes)
            {
                // Matches by reference on the node's Tag, searching depth-first; returns null when
                // the scope node is not in the tree.
                if (node.Tag == scopeNode)
                    return node;
                TreeNode found = FindTreeNode(node.Nodes, scopeNode);
                if (found != null)
                    return found;
            }
            return null;
        }

        private void SnapIn_TurnedTo(object sender, ScopeNodeEventArgs e)
        {
            // Built again: the action that turns to a node may have added, removed or renamed policies.
            BuildTree();
            // The rebuild replaced every tree node, so the node is looked up again by its scope
            // node.
            Select(e.Node);
        }

        /// <summary>
        /// Selects a node of the tree and shows its view.
        /// </summary>
        public void Select(ScopeNode scopeNode)
        {
            // When the node is not in the tree, the tree's selection is left as it was, but the
            // view still changes.
            TreeNode node = FindTreeNode(tvConsole.Nodes, scopeNode);
            if (node != null)
                tvConsole.SelectedNode = node;
            // The tree's AfterSelect does not always follow (Mono's tree, before its window shows).
            ShowNode(scopeNode);
        }

        private void TreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            ShowNode((ScopeNode)e.Node.Tag);
        }

        private void ShowNode(ScopeNode scopeNode)
        {
            // Makes repeated calls harmless, such as AfterSelect and Select's direct call for the
            // same node.
            if (scopeNode == m_Current)
                return;
            // Only user moves record history, and a new move clears Forward. Example: A to B to C,
            // then Back gives Back [A] and Forward [C]; choosing D then gives Back [A, B] and an
            // empty Forward.
            if (!m_Navigating && m_Current != null)
            {
                m_Back.Push(m_Current);
                m_Forward.Clear();
            }
            m_Current = scopeNode;
            m_SnapIn.SelectedNode = scopeNode;
            m_ExtraActions = new ConsoleActionList();
            pnlView.Controls.Clear();
            View view = GetView(scopeNode);
            FormView formView = view as FormView;
            // CurrentViews ends up holding at most the current form view; any other kind of view
            // leaves the panel empty.
            m_SnapIn.CurrentViews.Clear();
            if (formView != null)
            {
                pnlView.Controls.Add(formView.Control);
                m_SnapIn.CurrentViews.Add(formView);
            }
            // The actions are refreshed before NavigationChanged is raised, so the main window
            // reads the new node's state.
            RefreshActions();
            EventHandler handler = NavigationChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        private View GetView(ScopeNode scopeNode)
        {
            View view;
            // Only the node's first view description is used; a node without descriptions returns
            // null and is not cached.
            if (!m_Views.TryGetValue(scopeNode, out view) && scopeNode.ViewDescriptions.Count > 0)
            {
                try
                {
                    view = new SnapInLoader(m_Host).CreateView(scopeNode.ViewDescriptions[0], m_SnapIn, scopeNode);
                }
                catch (Exception ex)
                {
                    m_Host.ShowDialog(ex.Message, scopeNode.DisplayName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    view = null;
                }
                // Cached even when null, so a failed view is not created again and its error is
                // shown once per window.
                m_Views[scopeNode] = view;
                if (view is FormView)
                    m_SnapIn.Views.Add((FormView)view);
                ViewControl control = view is FormView ? ((FormView)view).Control as ViewControl : null;
                if (control != null)
                    control.Tabs.SelectedTabChanged += delegate { if (CurrentView == view) RefreshActions(); };
            }
            return view;
        }

        /// <summary>
        /// Fills the action pane for the current node.
        /// </summary>
        public void RefreshActions()
        {
            // Old handlers are detached before the new list is attached, so each shown action has
            // one handler from this window and earlier actions no longer trigger refreshes.
            foreach (Action action in m_Shown)
                action.ActionChanged -= Action_ActionChanged;
            m_Shown = CurrentActions;
            foreach (Action action in m_Shown)
                action.ActionChanged += Action_ActionChanged;
            m_SnapIn.FillActionList(itpActions, m_Current, m_Shown);
        }

        /// <summary>
        /// A shown action was enabled or disabled (e.g. on a grid's selection): the pane shows it so.
        /// </summary>
        private void Action_ActionChanged(object sender, EventArgs e)
        {
            // An action may change off the UI thread; BeginInvoke queues the refresh on the
            // window's thread without waiting.
            if (InvokeRequired)
                BeginInvoke(new MethodInvoker(RefreshActions));
            else
                RefreshActions();
        }

        /// <summary>
        /// Takes the values of every panel shown so far.
        /// </summary>
        public void TakeValues()
        {
            // Every cached view is visited, not only the current one, so panels seen earlier are
            // saved too; null entries and non-form views are skipped.
            foreach (View view in m_Views.Values)
            {
                FormView formView = view as FormView;
                ViewControl control = formView == null ? null : formView.Control as ViewControl;
                if (control != null)
                    control.SaveAll();
            }
        }

        internal void MergeActions(System.Collections.IList actionList)
        {
            foreach (object action in actionList)
            {
                // Items that are not Action are ignored.
                if (action is Action)
                    m_ExtraActions.Add((Action)action);
            }
            RefreshActions();
        }

        public bool CanGoBack
        {
            get { return m_Back.Count > 0; }
        }

        public bool CanGoForward
        {
            get { return m_Forward.Count > 0; }
        }

        public bool CanGoUp
        {
            get { return m_Current != null && m_Current.Parent != null; }
        }

        public bool TreeVisible
        {
            get { return tvConsole.Visible; }
            // The splitter hides and shows with its pane, so no bare splitter bar is left.
            set { tvConsole.Visible = splTree.Visible = value; }
        }

        public bool ActionsVisible
        {
            get { return itpActions.Visible; }
            set { itpActions.Visible = splActions.Visible = value; }
        }

        public void GoBack()
        {
            if (!CanGoBack)
                return;
            // The current node goes onto Forward before Back is popped, so Forward can return to
            // it.
            m_Forward.Push(m_Current);
            Navigate(m_Back.Pop());
        }

        public void GoForward()
        {
            if (!CanGoForward)
                return;
            m_Back.Push(m_Current);
            Navigate(m_Forward.Pop());
        }

        public void GoUp()
        {
            // Goes through Select, not Navigate, so moving up counts as a new move: the current
            // node is pushed onto Back and Forward is cleared.
            if (CanGoUp)
                Select(m_Current.Parent);
        }

        private void Navigate(ScopeNode node)
        {
            m_Navigating = true;
            try
            {
                Select(node);
            }
            finally
            {
                // Reset in finally, so a failing Select cannot leave later moves unrecorded.
                m_Navigating = false;
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            m_SnapIn.TurnedTo -= SnapIn_TurnedTo;
            base.OnFormClosed(e);
        }
    }
}
