// Stand-in for DevComponents DotNetBar items (BaseItem, ButtonItem, LabelItem, TextBoxItem, ControlContainerItem,
// ItemContainer) and the bar/dock pieces; a ButtonItem pops its sub items up as a WinForms context menu.
using System;
using System.Collections;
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
    /// <summary>Ordered list of items.</summary>
    public class SubItemsCollection : List<BaseItem>
    {
        public void AddRange(BaseItem[] items) { base.AddRange(items); }
    }

    /// <summary>An item on a bar or in a menu.</summary>
    [ToolboxItem(false), DesignTimeVisible(false)]
    public class BaseItem : Component
    {
        private readonly SubItemsCollection subItems = new SubItemsCollection();
        public string Name { get; set; }
        public virtual string Text { get; set; }
        public object Tag { get; set; }
        public bool Visible { get; set; } = true;
        public bool Enabled { get; set; } = true;
        public bool BeginGroup { get; set; }
        public string Tooltip { get; set; }
        public string GlobalName { get; set; }
        public SubItemsCollection SubItems { get { return subItems; } }
        public event EventHandler Click;

        /// <summary>Raises Click as if the user chose the item.</summary>
        public virtual void RaiseClick()
        {
            if (Enabled && Click != null) Click(this, EventArgs.Empty);
        }
    }

    public enum eItemAlignment { Near, Center, Far }

    /// <summary>A button, or a menu with SubItems that Popup shows as a context menu.</summary>
    public class ButtonItem : BaseItem
    {
        public ButtonItem() { }
        public ButtonItem(string name) { Name = name; }
        public ButtonItem(string name, string text) { Name = name; Text = text; }
        public Image Image { get; set; }
        public bool Checked { get; set; }
        public bool AutoExpandOnClick { get; set; }
        public eButtonStyle ButtonStyle { get; set; }
        public eItemAlignment ItemAlignment { get; set; }
        public eShortcut[] Shortcuts { get; set; }

        /// <summary>Shows the sub items as a context menu at a screen location.</summary>
        public void Popup(Point screenLocation)
        {
            ContextMenuStrip menu = new ContextMenuStrip();
            foreach (BaseItem item in SubItems)
            {
                if (!item.Visible) continue;
                if (item.BeginGroup && menu.Items.Count > 0) menu.Items.Add(new ToolStripSeparator());
                BaseItem source = item;
                ToolStripMenuItem menuItem = new ToolStripMenuItem(item.Text, (item as ButtonItem) != null ? ((ButtonItem)item).Image : null);
                menuItem.Enabled = item.Enabled;
                menuItem.Click += delegate { source.RaiseClick(); };
                menu.Items.Add(menuItem);
            }
            menu.Closed += delegate { menu.BeginInvoke((MethodInvoker)menu.Dispose); };
            menu.Show(screenLocation);
        }

        public void Popup(int x, int y) { Popup(new Point(x, y)); }
    }

    /// <summary>A text label item.</summary>
    public class LabelItem : BaseItem
    {
        public LabelItem() { }
        public LabelItem(string name, string text) { Name = name; Text = text; }
        public Color ForeColor { get; set; }
        public Color BackColor { get; set; }
        public StringAlignment TextAlignment { get; set; }
        public Image Image { get; set; }
    }

    /// <summary>An item holding a text box.</summary>
    public class TextBoxItem : BaseItem
    {
        private readonly TextBox textBox = new TextBox();
        public TextBox TextBox { get { return textBox; } }
        public override string Text { get { return textBox.Text; } set { textBox.Text = value; } }
        public int TextBoxWidth { get { return textBox.Width; } set { textBox.Width = value; } }
    }

    /// <summary>An item that hosts a control.</summary>
    public class ControlContainerItem : BaseItem
    {
        public ControlContainerItem() { }
        public ControlContainerItem(string name) { Name = name; }
        public Control Control { get; set; }
        public bool AllowItemResize { get; set; }
    }

    /// <summary>A group of items laid out together.</summary>
    public class ItemContainer : BaseItem
    {
        public eOrientation LayoutOrientation { get; set; }
        public int ItemSpacing { get; set; }
    }

    /// <summary>Arguments of a popup that is about to open.</summary>
    public class PopupOpenEventArgs : EventArgs
    {
        public bool Cancel { get; set; }
    }

    /// <summary>A tool bar; the items are shown as a tool strip.</summary>
    public class Bar : ToolStrip, ISupportInitialize
    {
        private readonly SubItemsCollection items = new SubItemsCollection();
        public new SubItemsCollection Items { get { return items; } }
        public string AccessibleDescriptionEx { get; set; }
        public eDotNetBarStyle Style { get; set; }
        public bool CanHide { get; set; }
        public bool CanUndock { get; set; }
        public bool CanCustomize { get; set; }
        public int DockLine { get; set; }
        public int DockOffset { get; set; }
        public eBarType BarType { get; set; }
        public eDockSide DockSide { get; set; }
        public eGrabHandleStyle GrabHandleStyle { get; set; }
        public bool RoundCorners { get; set; }
        public void BeginInit() { }
        public void EndInit() { }
    }

    public enum eBarType { Toolbar, MenuBar, StatusBar, DockWindow }
    public enum eDockSide { None, Left, Right, Top, Bottom, Document }
    public enum eGrabHandleStyle { None, Office2003, StripeFlat, Office2007 }

    /// <summary>Container of dock windows.</summary>
    public class DocumentDockContainer
    {
    }

    /// <summary>A dock site: a docked panel that holds bars.</summary>
    public class DockSite : Panel
    {
        public DocumentDockContainer DocumentDockContainer { get; set; }
    }

    /// <summary>Keyboard shortcuts dispatched by the manager.</summary>
    public class ShortcutsCollection : List<eShortcut>
    {
    }

    /// <summary>Manager of the bars and dock sites of a form or user control.</summary>
    public class DotNetBarManager : Component
    {
        private readonly ShortcutsCollection autoDispatchShortcuts = new ShortcutsCollection();
        public DotNetBarManager() { }
        public DotNetBarManager(IContainer container) { if (container != null) container.Add(this); }
        public ShortcutsCollection AutoDispatchShortcuts { get { return autoDispatchShortcuts; } }
        public DockSite BottomDockSite { get; set; }
        public DockSite LeftDockSite { get; set; }
        public DockSite RightDockSite { get; set; }
        public DockSite TopDockSite { get; set; }
        public DockSite ToolbarBottomDockSite { get; set; }
        public DockSite ToolbarLeftDockSite { get; set; }
        public DockSite ToolbarRightDockSite { get; set; }
        public DockSite ToolbarTopDockSite { get; set; }
        public DockSite FillDockSite { get; set; }
        public bool EnableFullSizeDock { get; set; }
        public Form ParentForm { get; set; }
        public UserControl ParentUserControl { get; set; }
        public bool ShowCustomizeContextMenu { get; set; }
        public eDotNetBarStyle Style { get; set; }
    }
}
