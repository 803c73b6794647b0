// Stand-in for DevComponents DotNetBar's TabControl, TabControlPanel and TabItem over a WinForms TabControl.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

#if MELMETO_DOTNETBAR
namespace Melmeto.Common.UI.DotNetBar
#else
namespace DevComponents.DotNetBar
#endif
{
    /// <summary>Tabs over panels: each TabItem shows its AttachedControl (a TabControlPanel) on its page.</summary>
    public class TabControl : System.Windows.Forms.TabControl, ISupportInitialize
    {
        private readonly TabItemCollection tabs;

        public TabControl()
        {
            tabs = new TabItemCollection(this);
        }

        public TabItemCollection Tabs { get { return tabs; } }
        public eTabStripStyle Style { get; set; }
        public eTabLayoutType TabLayoutType { get; set; }
        public eTabStripAlignment TabAlignment { get; set; }
        public bool CanReorderTabs { get; set; }
        public bool CloseButtonVisible { get; set; }
        public bool ThemeAware { get; set; }
        public bool ShowFocusRectangle { get; set; }
        public Font SelectedTabFont { get; set; }
        public TabColorScheme ColorScheme { get; } = new TabColorScheme();

        public new TabItem SelectedTab
        {
            get { foreach (TabItem t in tabs) if (t.Page == base.SelectedTab) return t; return null; }
            set { if (value != null) base.SelectedTab = value.Page; }
        }

        public int SelectedTabIndex
        {
            get { return base.SelectedIndex; }
            set { if (value >= 0 && value < TabPages.Count) base.SelectedIndex = value; }
        }

        public void BeginInit() { }
        public void EndInit() { }

        private TabItem lastSelected;

        public event TabStrip.SelectedTabChangingEventHandler SelectedTabChanging;
        public event TabStrip.SelectedTabChangedEventHandler SelectedTabChanged;

        private TabItem TabOf(TabPage page)
        {
            foreach (TabItem t in tabs) if (t.Page == page) return t;
            return null;
        }

        protected override void OnSelecting(TabControlCancelEventArgs e)
        {
            base.OnSelecting(e);
            if (!e.Cancel && SelectedTabChanging != null)
            {
                TabStripTabChangingEventArgs args = new TabStripTabChangingEventArgs(SelectedTab, TabOf(e.TabPage), eEventSource.Mouse);
                SelectedTabChanging(this, args);
                e.Cancel = args.Cancel;
            }
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            TabItem newTab = SelectedTab;
            TabItem oldTab = lastSelected;
            lastSelected = newTab;
            if (SelectedTabChanged != null && !ReferenceEquals(oldTab, newTab))
                SelectedTabChanged(this, new TabStripTabChangedEventArgs(oldTab, newTab, eEventSource.Mouse));
        }

        protected override Control.ControlCollection CreateControlsInstance()
        {
            return new TabControlControls(this);
        }

        /// <summary>Takes the tab panels the designer adds: they go onto their tab's page instead.</summary>
        private sealed class TabControlControls : System.Windows.Forms.TabControl.ControlCollection
        {
            public TabControlControls(TabControl owner) : base(owner) { }

            public override void Add(Control value)
            {
                if (value is TabControlPanel)
                    return;
                base.Add(value);
            }
        }

        internal static void Attach(TabItem item)
        {
            Control panel = item.AttachedControl;
            if (panel == null || panel.Parent == item.Page) return;
            panel.Dock = DockStyle.Fill;
            item.Page.Controls.Add(panel);
        }
    }

    /// <summary>Colours of the tab strip (kept; the WinForms tabs draw in system colours).</summary>
    public class TabColorScheme
    {
        public Color TabBackground { get; set; }
        public Color TabBackground2 { get; set; }
        public Color TabPanelBackground { get; set; }
        public Color TabPanelBackground2 { get; set; }
        public Color TabItemBackground { get; set; }
        public Color TabItemBackground2 { get; set; }
        public Color TabItemBorder { get; set; }
        public Color TabPanelBorder { get; set; }
        public BackgroundColorBlendCollection TabItemBackgroundColorBlend { get; } = new BackgroundColorBlendCollection();
        public BackgroundColorBlendCollection TabItemHotBackgroundColorBlend { get; } = new BackgroundColorBlendCollection();
        public BackgroundColorBlendCollection TabItemSelectedBackgroundColorBlend { get; } = new BackgroundColorBlendCollection();
    }

    /// <summary>The tabs of a TabControl.</summary>
    public class TabItemCollection : List<TabItem>
    {
        private readonly TabControl owner;

        internal TabItemCollection(TabControl owner) { this.owner = owner; }

        public new void Add(TabItem item)
        {
            base.Add(item);
            item.Owner = owner;
            owner.TabPages.Add(item.Page);
            TabControl.Attach(item);
        }

        public new void Insert(int index, TabItem item)
        {
            base.Insert(index, item);
            item.Owner = owner;
            owner.TabPages.Insert(index, item.Page);
            TabControl.Attach(item);
        }

        public new bool Remove(TabItem item)
        {
            owner.TabPages.Remove(item.Page);
            return base.Remove(item);
        }
    }

    /// <summary>A tab.</summary>
    public class TabItem : Component
    {
        private readonly TabPage page = new TabPage();
        private Control attachedControl;

        public TabItem() { }
        public TabItem(IContainer container) { if (container != null) container.Add(this); }

        internal TabPage Page { get { return page; } }
        internal TabControl Owner { get; set; }
        public string Name { get; set; }
        public string Text { get { return page.Text; } set { page.Text = value; } }
        private bool visible = true;

        /// <summary>A hidden tab's page leaves the strip; shown again, it goes back in its place among the shown tabs.</summary>
        public bool Visible
        {
            get { return visible; }
            set
            {
                visible = value;
                if (Owner == null) return;
                if (!value) Owner.TabPages.Remove(page);
                else if (!Owner.TabPages.Contains(page)) Owner.TabPages.Insert(Owner.Tabs.FindAll(t => t.visible).IndexOf(this), page);
            }
        }
        public Image Image { get; set; }
        public object Tag { get; set; }
        public bool IsSelected { get { return Owner != null && Owner.SelectedTab == this; } }

        public Control AttachedControl
        {
            get { return attachedControl; }
            set
            {
                attachedControl = value;
                TabControl.Attach(this);
            }
        }
    }

    /// <summary>The panel shown for a tab.</summary>
    public class TabControlPanel : PanelEx
    {
        public TabItem TabItem { get; set; }
    }

    public enum eEventSource { Code, Mouse, Keyboard }

    /// <summary>Holds the delegate types of the tab events.</summary>
    public class TabStrip : Control
    {
        public delegate void SelectedTabChangedEventHandler(object sender, TabStripTabChangedEventArgs e);
        public delegate void SelectedTabChangingEventHandler(object sender, TabStripTabChangingEventArgs e);
    }

    /// <summary>The selected tab changed.</summary>
    public class TabStripTabChangedEventArgs : EventArgs
    {
        public TabStripTabChangedEventArgs(TabItem oldTab, TabItem newTab, eEventSource source) { OldTab = oldTab; NewTab = newTab; EventSource = source; }
        public TabItem OldTab { get; private set; }
        public TabItem NewTab { get; private set; }
        public eEventSource EventSource { get; private set; }
    }

    /// <summary>The selected tab is about to change; Cancel keeps the old one.</summary>
    public class TabStripTabChangingEventArgs : EventArgs
    {
        public TabStripTabChangingEventArgs(TabItem oldTab, TabItem newTab, eEventSource source) { OldTab = oldTab; NewTab = newTab; EventSource = source; }
        public TabItem OldTab { get; private set; }
        public TabItem NewTab { get; private set; }
        public eEventSource EventSource { get; private set; }
        public bool Cancel { get; set; }
    }
}
