// Stand-in for DevExpress XtraBars Ribbon: RibbonForm is a Form; RibbonControl is a tool strip docked at
// the top showing the selected page's groups (separated) with their item links.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraBars.Ribbon
{
    /// <summary>
    /// Turns a ribbon into a single tool strip docked at the top. On first creation ForceInitialize
    /// lays out one page, the selected one or else the first, with a separator between its groups.
    /// A right mouse-up raises ShowCustomizationMenu.
    /// </summary>
    [Flags]
    public enum RibbonItemStyles { Default = 0, Large = 1, SmallWithText = 2, SmallWithoutText = 4, All = 7 }

    public enum RibbonControlStyle { Default, Office2007, Office2010, MacOffice, Office2013 }

    public enum RibbonQuickAccessToolbarLocation { Default, Above, Below, Hidden }

    public enum ShowPageHeadersMode { Default, Show, Hide, ShowOnMultiplePages }

    public class RibbonCustomizationMenuEventArgs : EventArgs
    {
        public bool ShowCustomizationMenu { get; set; } = true;
    }

    public delegate void RibbonCustomizationMenuEventHandler(object sender, RibbonCustomizationMenuEventArgs e);

    public class RibbonPageGroup : Component
    {
        private readonly BarItemLinkCollection itemLinks = new BarItemLinkCollection();

        public BarItemLinkCollection ItemLinks { get { return itemLinks; } }
        public string Text { get; set; }
        public string Name { get; set; }
        public string KeyTip { get; set; }
        public bool ShowCaptionButton { get; set; } = true;
        public bool AllowMinimize { get; set; } = true;
    }

    public class RibbonPageGroupCollection : List<RibbonPageGroup>
    {
    }

    public class RibbonPage : Component
    {
        private readonly RibbonPageGroupCollection groups = new RibbonPageGroupCollection();

        public RibbonPageGroupCollection Groups { get { return groups; } }
        public string Text { get; set; }
        public string Name { get; set; }
        public string KeyTip { get; set; }
    }

    public class RibbonPageCollection : List<RibbonPage>
    {
    }

    public class RepositoryItemCollection : List<RepositoryItem>
    {
    }

    public class RibbonQuickAccessToolbar
    {
        private readonly BarItemLinkCollection itemLinks = new BarItemLinkCollection();

        public BarItemLinkCollection ItemLinks { get { return itemLinks; } }
        public bool ShowCustomizeItem { get; set; }
    }

    /// <summary>The ribbon: the selected page's groups as one tool strip.</summary>
    public class RibbonControl : ToolStrip, ISupportInitialize
    {
        private readonly BarItems items = new BarItems();
        private readonly RibbonPageCollection pages = new RibbonPageCollection();
        private readonly RepositoryItemCollection repositoryItems = new RepositoryItemCollection();
        private readonly RibbonQuickAccessToolbar toolbar = new RibbonQuickAccessToolbar();
        private readonly BarButtonItem expandCollapseItem = new BarButtonItem();
        private bool built;

        public RibbonControl()
        {
            Dock = DockStyle.Top;
            GripStyle = ToolStripGripStyle.Hidden;
            ImageScalingSize = new System.Drawing.Size(32, 32);
        }

        public BarItems Items { get { return items; } }
        public RibbonPageCollection Pages { get { return pages; } }
        public RepositoryItemCollection RepositoryItems { get { return repositoryItems; } }
        public RibbonQuickAccessToolbar Toolbar { get { return toolbar; } }
        public BarButtonItem ExpandCollapseItem { get { return expandCollapseItem; } }
        public BarAndDockingController Controller { get; set; }
        public string ApplicationButtonText { get; set; }
        public bool AutoSizeItems { get; set; }
        public int MaxItemId { get; set; }
        public bool ShowToolbarCustomizeItem { get; set; }
        public RibbonControlStyle RibbonStyle { get; set; }
        public RibbonPage SelectedPage { get; set; }
        public bool ShowCategoryInCaption { get; set; }
        public DefaultBoolean ShowExpandCollapseButton { get; set; }
        public ShowPageHeadersMode ShowPageHeadersMode { get; set; }
        public RibbonQuickAccessToolbarLocation ToolbarLocation { get; set; }
        public bool TransparentEditors { get; set; }

        public event RibbonCustomizationMenuEventHandler ShowCustomizationMenu;

        /// <summary>Builds the tool strip items of the selected page now.</summary>
        public void ForceInitialize()
        {
            // The strip is built only once, so pages, groups or a SelectedPage set after the first
            // build never appear. The library's ribbon shows page tabs and switches between pages,
            // and it shows quick access toolbar links, which this stub never does.
            if (built) return;
            built = true;
            RibbonPage page = SelectedPage ?? (pages.Count > 0 ? pages[0] : null);
            if (page == null) return;
            SuspendLayout();
            foreach (RibbonPageGroup group in page.Groups)
            {
                if (base.Items.Count > 0) base.Items.Add(new ToolStripSeparator());
                base.Items.AddRange(group.ItemLinks.CreateStripItems(false).ToArray());
            }
            ResumeLayout();
        }

        protected override void OnCreateControl()
        {
            ForceInitialize();
            base.OnCreateControl();
        }

        protected override void OnMouseUp(MouseEventArgs mea)
        {
            base.OnMouseUp(mea);
            if (mea.Button == MouseButtons.Right && ShowCustomizationMenu != null)
                ShowCustomizationMenu(this, new RibbonCustomizationMenuEventArgs());
        }

        public void BeginInit() { }
        public void EndInit() { }
    }

    /// <summary>A form with a ribbon.</summary>
    public class RibbonForm : Form
    {
        private readonly AppearanceObject appearance = new AppearanceObject();

        public RibbonControl Ribbon { get; set; }
        public AppearanceObject Appearance { get { return appearance; } }
    }
}
