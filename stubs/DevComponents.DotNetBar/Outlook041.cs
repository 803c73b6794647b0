// Stand-in for the DotNetBar ribbon (RibbonControl, RibbonTabItem, RibbonPanel, RibbonBar, RibbonBarMergeContainer),
// DockContainerItem and ExplorerBarGroupItem, as the template editor forms and the Outlook settings panels (041, 019) use
// them: the ribbon is a strip of tab buttons over the selected tab's panel; a merge container lends its ribbon bars to a
// tab's panel and takes them back.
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
    public enum eVerticalItemsAlignment { Top, Middle, Bottom }

    /// <summary>A ribbon tab: a button on the tab strip that shows its Panel.</summary>
    public class RibbonTabItem : ButtonItem
    {
        public RibbonPanel Panel { get; set; }
    }

    /// <summary>The body of a ribbon tab; ribbon bars are laid out from the left.</summary>
    [ToolboxItem(false)]
    public class RibbonPanel : PanelEx
    {
    }

    /// <summary>A ribbon: the tab strip on top, the selected tab's panel below.</summary>
    public class RibbonControl : Control
    {
        private readonly SubItemsCollection items = new SubItemsCollection();
        private readonly ToolStrip tabStrip = new ToolStrip();
        private RibbonTabItem selected;

        public RibbonControl()
        {
            tabStrip.Dock = DockStyle.Top;
            tabStrip.GripStyle = ToolStripGripStyle.Hidden;
            Controls.Add(tabStrip);
            items.Changed = RebuildTabs;
        }

        public SubItemsCollection Items { get { return items; } }
        public bool AutoExpand { get; set; }
        public bool CanCustomize { get; set; }
        public bool EnableQatPlacement { get; set; }
        public Font KeyTipsFont { get; set; }
        public eDotNetBarStyle Style { get; set; }
        public int TabGroupHeight { get; set; }
        public bool UseCustomizeDialog { get; set; }
        public event EventHandler SelectedRibbonTabChanged;

        /// <summary>The selected tab; setting it shows that tab's panel only and raises SelectedRibbonTabChanged.</summary>
        public RibbonTabItem SelectedRibbonTabItem
        {
            get { return selected; }
            set
            {
                if (value == selected) return;
                selected = value;
                foreach (BaseItem item in items)
                {
                    RibbonTabItem tab = item as RibbonTabItem;
                    if (tab != null && tab.Panel != null)
                    {
                        tab.Panel.Dock = DockStyle.Fill;
                        tab.Panel.Visible = tab == selected;
                        if (tab == selected) tab.Panel.BringToFront();
                    }
                }
                RebuildTabs();
                if (SelectedRibbonTabChanged != null) SelectedRibbonTabChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>The tab named so, or null.</summary>
        internal RibbonTabItem FindTab(string name)
        {
            foreach (BaseItem item in items)
            {
                RibbonTabItem tab = item as RibbonTabItem;
                if (tab != null && tab.Name == name) return tab;
            }
            return null;
        }

        private void RebuildTabs()
        {
            tabStrip.Items.Clear();
            foreach (BaseItem item in items)
            {
                RibbonTabItem tab = item as RibbonTabItem;
                if (tab == null || !tab.Visible) continue;
                ToolStripButton button = new ToolStripButton(tab.Text);
                button.Checked = tab == selected;
                button.Click += delegate { SelectedRibbonTabItem = tab; };
                tabStrip.Items.Add(button);
            }
        }
    }

    /// <summary>A group of items on a ribbon panel with its title below (the items as a tool strip).</summary>
    [ToolboxItem(false)]
    public class RibbonBar : PanelEx
    {
        private readonly Bar bar = new Bar();
        private readonly Label title = new Label();

        public RibbonBar()
        {
            bar.Dock = DockStyle.Fill;
            bar.GripStyle = ToolStripGripStyle.Hidden;
            title.Dock = DockStyle.Bottom;
            title.TextAlign = ContentAlignment.MiddleCenter;
            title.Height = 16;
            Controls.Add(bar);
            Controls.Add(title);
            Width = 150;
            // As the ribbon lays its bars out: a bar is at least as wide as its items need.
            bar.Layout += delegate { Width = Math.Max(Width, bar.PreferredSize.Width); };
        }

        public SubItemsCollection Items { get { return bar.Items; } }
        public bool AutoOverflowEnabled { get; set; }
        public eDotNetBarStyle Style { get; set; }
        public eVerticalItemsAlignment VerticalItemAlignment { get; set; }

        public override string Text
        {
            get { return title.Text; }
            set { title.Text = value; }
        }

        /// <summary>Shows the items again after they changed.</summary>
        public void RecalcLayout() { bar.RecalcLayout(); }
    }

    /// <summary>Holds ribbon bars (hidden) that are merged onto the ribbon tab MergeIntoRibbonTabItemName names.</summary>
    [ToolboxItem(false)]
    public class RibbonBarMergeContainer : PanelEx
    {
        private readonly List<Control> merged = new List<Control>();
        private Control mergedInto;

        public int MergeRibbonTabItemIndex { get; set; }
        public string MergeIntoRibbonTabItemName { get; set; }

        /// <summary>Moves the container's ribbon bars to the start of the target tab's panel.</summary>
        public void MergeInsertRibbonBars(RibbonControl ribbon) { Merge(ribbon, true); }

        /// <summary>Moves the container's ribbon bars to the end of the target tab's panel.</summary>
        public void MergeRibbonBars(RibbonControl ribbon) { Merge(ribbon, false); }

        private void Merge(RibbonControl ribbon, bool atStart)
        {
            RemoveMergedRibbonBars(ribbon);
            RibbonTabItem tab = ribbon.FindTab(MergeIntoRibbonTabItemName);
            if (tab == null || tab.Panel == null) return;
            List<Control> bars = new List<Control>();
            foreach (Control control in Controls) bars.Add(control);
            foreach (Control bar in bars)
            {
                Controls.Remove(bar);
                bar.Dock = DockStyle.Left;
                tab.Panel.Controls.Add(bar);
                // Left-docked controls lay out from the last in the collection: the front ones go leftmost.
                if (atStart) bar.SendToBack(); else bar.BringToFront();
                merged.Add(bar);
            }
            mergedInto = tab.Panel;
        }

        /// <summary>Takes the merged ribbon bars back from the tab panel they were lent to.</summary>
        public void RemoveMergedRibbonBars(RibbonControl ribbon)
        {
            foreach (Control bar in merged)
            {
                if (mergedInto != null) mergedInto.Controls.Remove(bar);
                Controls.Add(bar);
            }
            merged.Clear();
            mergedInto = null;
        }
    }

    /// <summary>A dock window item: a name and a caption for the control it docks.</summary>
    public class DockContainerItem : BaseItem
    {
        public DockContainerItem() { }
        public DockContainerItem(string name, string text) { Name = name; Text = text; }
        public Control Control { get; set; }
        public Image Image { get; set; }
        public Size DefaultFloatingSize { get; set; }
    }

    /// <summary>An explorer bar group: a titled group of sub items that can be expanded.</summary>
    public class ExplorerBarGroupItem : BaseItem
    {
        private readonly ElementStyle backStyle = new ElementStyle();
        private readonly ElementStyle titleStyle = new ElementStyle();
        private readonly ElementStyle titleHotStyle = new ElementStyle();

        public ElementStyle BackStyle { get { return backStyle; } }
        public ElementStyle TitleStyle { get { return titleStyle; } }
        public ElementStyle TitleHotStyle { get { return titleHotStyle; } }
        public Cursor Cursor { get; set; }
        public Color ExpandBorderColor { get; set; }
        public Color ExpandForeColor { get; set; }
        public Color ExpandHotBorderColor { get; set; }
        public Color ExpandHotForeColor { get; set; }
        public bool ExpandButtonVisible { get; set; }
        public bool Expanded { get; set; }
        public bool HeaderExpands { get; set; }
    }

    public enum ePopupSide { Default, Left, Right, Top, Bottom }
    public enum eHotTrackingStyle { Default, None, Color, Image }
}
