// Stand-in for DevExpress XtraTab: XtraTabControl shows its XtraTabPages in a WinForms TabControl (a page's
// Image is its header image); look settings are plain properties. Only the members the callers use.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraTab
{
    public enum ClosePageButtonShowMode { Default, InActiveTabPageHeader, InAllTabPageHeaders }

    public enum TabHeaderLocation { Top, Bottom, Left, Right }

    public class TabPageChangedEventArgs : EventArgs
    {
        public TabPageChangedEventArgs(XtraTabPage prevPage, XtraTabPage page)
        {
            PrevPage = prevPage;
            Page = page;
        }

        public XtraTabPage PrevPage { get; private set; }
        public XtraTabPage Page { get; private set; }
    }

    public delegate void TabPageChangedEventHandler(object sender, TabPageChangedEventArgs e);

    public class XtraTabPage : TabPage
    {
        public Image Image { get; set; }
    }

    /// <summary>The pages of a tab control; adding or removing a page updates the control.</summary>
    public class XtraTabPageCollection
    {
        private readonly XtraTabControl owner;

        internal XtraTabPageCollection(XtraTabControl owner)
        {
            this.owner = owner;
        }

        public int Count
        {
            get { return owner.Tabs.TabPages.Count; }
        }

        public void Add(XtraTabPage page)
        {
            // The image is copied into the 32×32 ImageList only when the page is added, so an
            // Image set later is never shown, and any image is scaled to 32×32.
            if (page.Image != null)
            {
                owner.Tabs.ImageList.Images.Add(page.Image);
                page.ImageIndex = owner.Tabs.ImageList.Images.Count - 1;
            }
            owner.Tabs.TabPages.Add(page);
        }

        public System.Collections.IEnumerator GetEnumerator()
        {
            return owner.Tabs.TabPages.GetEnumerator();
        }

        public void Clear()
        {
            owner.Tabs.TabPages.Clear();
            owner.Tabs.ImageList.Images.Clear();
        }
    }

    public class XtraTabControl : UserControl
    {
        private readonly TabControl tabs = new TabControl { Dock = DockStyle.Fill };
        private readonly XtraTabPageCollection tabPages;
        private readonly AppearanceObject appearance = new AppearanceObject();
        private XtraTabPage hotTrackedPage;

        public event EventHandler CloseButtonClick;
        public event TabPageChangedEventHandler HotTrackedPageChanged;

        public XtraTabControl()
        {
            tabPages = new XtraTabPageCollection(this);
            tabs.ImageList = new ImageList { ImageSize = new Size(32, 32) };
            Controls.Add(tabs);
            tabs.Click += delegate(object sender, EventArgs e) { OnClick(e); };
            tabs.MouseMove += delegate(object sender, MouseEventArgs e)
            {
                XtraTabPage page = null;
                for (int i = 0; i < tabs.TabCount; i++)
                    if (tabs.GetTabRect(i).Contains(e.Location))
                        page = tabs.TabPages[i] as XtraTabPage;
                if (page == hotTrackedPage)
                    return;
                XtraTabPage previous = hotTrackedPage;
                hotTrackedPage = page;
                if (HotTrackedPageChanged != null)
                    HotTrackedPageChanged(this, new TabPageChangedEventArgs(previous, page));
            };
            // Unlike DevExpress, which raises CloseButtonClick from a close button on a tab
            // header, this stub raises it on any double-click in the tab control. It ignores
            // ClosePageButtonShowMode.
            tabs.MouseDoubleClick += delegate
            {
                if (CloseButtonClick != null)
                    CloseButtonClick(this, EventArgs.Empty);
            };
        }

        internal TabControl Tabs
        {
            get { return tabs; }
        }

        public XtraTabPageCollection TabPages
        {
            get { return tabPages; }
        }

        public int SelectedTabPageIndex
        {
            get { return tabs.SelectedIndex; }
            set { tabs.SelectedIndex = value; }
        }

        public TabHeaderLocation HeaderLocation
        {
            get { return tabs.Alignment == TabAlignment.Bottom ? TabHeaderLocation.Bottom : TabHeaderLocation.Top; }
            // Left and Right become Top here, so only Top and Bottom take effect, unlike
            // DevExpress, which places headers on any of the four sides.
            set { tabs.Alignment = value == TabHeaderLocation.Bottom ? TabAlignment.Bottom : TabAlignment.Top; }
        }

        public new AppearanceObject Appearance { get { return appearance; } }
        public new BorderStyles BorderStyle { get; set; }
        public BorderStyles BorderStylePage { get; set; }
        public ClosePageButtonShowMode ClosePageButtonShowMode { get; set; }
        public DefaultBoolean HeaderAutoFill { get; set; }
        public DefaultBoolean MultiLine { get; set; }
        public string PaintStyleName { get; set; }
        public int TabPageWidth { get; set; }
    }
}
