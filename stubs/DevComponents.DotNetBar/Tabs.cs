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
        public bool Visible { get; set; } = true;
        public Image Image { get; set; }
        public object Tag { get; set; }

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
}
