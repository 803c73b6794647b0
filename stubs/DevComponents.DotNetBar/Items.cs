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
    /// <summary>Ordered list of items; the bar that owns it is told when it changes.</summary>
    public class SubItemsCollection : List<BaseItem>
    {
        internal Action Changed;

        public new void Add(BaseItem item) { base.Add(item); if (Changed != null) Changed(); }
        public void AddRange(BaseItem[] items) { base.AddRange(items); if (Changed != null) Changed(); }
        public new bool Remove(BaseItem item) { bool removed = base.Remove(item); if (Changed != null) Changed(); return removed; }
        public new void Clear() { base.Clear(); if (Changed != null) Changed(); }
    }

    /// <summary>An item on a bar or in a menu.</summary>
    [ToolboxItem(false), DesignTimeVisible(false)]
    public class BaseItem : Component
    {
        private readonly SubItemsCollection subItems = new SubItemsCollection();
        private string text;
        private bool visible = true;
        public string Name { get; set; }

        public virtual string Text
        {
            get { return text; }
            set { text = value; OnDisplayChanged(); }
        }

        public object Tag { get; set; }

        public bool Visible
        {
            get { return visible; }
            set { visible = value; OnDisplayChanged(); }
        }

        public bool BeginGroup { get; set; }
        public bool CanCustomize { get; set; }
        public bool Stretch { get; set; }
        private bool enabled = true;

        public virtual bool Enabled
        {
            get { return enabled; }
            set { enabled = value; OnDisplayChanged(); }
        }
        public string Tooltip { get; set; }
        public string GlobalName { get; set; }
        public string KeyTips { get; set; }
        public bool GlobalItem { get; set; }
        public SubItemsCollection SubItems { get { return subItems; } }
        public event EventHandler Click;

        /// <summary>Raises Click as if the user chose the item.</summary>
        public virtual void RaiseClick()
        {
            if (Enabled && Click != null) Click(this, EventArgs.Empty);
        }

        /// <summary>A new item of the same type with this item's settings.</summary>
        public virtual BaseItem Copy()
        {
            BaseItem copy = (BaseItem)Activator.CreateInstance(GetType());
            CopyToItem(copy);
            return copy;
        }

        protected virtual void CopyToItem(BaseItem item)
        {
            if (item == null) return;
            item.Name = Name;
            item.Text = Text;
            item.Tag = Tag;
            item.Visible = Visible;
            item.Enabled = Enabled;
            item.BeginGroup = BeginGroup;
            item.Tooltip = Tooltip;
        }

        protected virtual bool ShouldSerializeSubItems() { return SubItems.Count > 0; }

        /// <summary>Closes the item's open popup.</summary>
        public static void CollapseAll(BaseItem item)
        {
            ButtonItem button = item as ButtonItem;
            if (button != null && button.openMenu != null) button.openMenu.Close();
        }

        /// <summary>Called when the item's command changes (the stand-in has no commands).</summary>
        protected virtual void OnCommandChanged() { }

        /// <summary>Raised when what a bar shows of the item (text, image, state) changes.</summary>
        internal event EventHandler DisplayChanged;

        protected void OnDisplayChanged()
        {
            if (DisplayChanged != null) DisplayChanged(this, EventArgs.Empty);
        }

        /// <summary>Shows the item's state on the tool strip item made for it; false when that item must be made again.</summary>
        internal virtual bool UpdateToolStripItem(ToolStripItem stripItem) { return false; }

        /// <summary>The tool strip items that show this item on a bar.</summary>
        internal virtual IEnumerable<ToolStripItem> CreateToolStripItems()
        {
            ToolStripLabel label = new ToolStripLabel(Text);
            label.Enabled = Enabled;
            yield return label;
        }

        /// <summary>Adds the visible sub items to a menu, as menu items that raise their Click.</summary>
        internal void AddSubItems(ToolStripItemCollection menu)
        {
            foreach (BaseItem item in SubItems)
            {
                if (!item.Visible) continue;
                if (item.BeginGroup && menu.Count > 0) menu.Add(new ToolStripSeparator());
                BaseItem source = item;
                ToolStripMenuItem menuItem = new ToolStripMenuItem(item.Text, (item as ButtonItem) != null ? ((ButtonItem)item).Image : null);
                menuItem.Enabled = item.Enabled;
                menuItem.Click += delegate { source.RaiseClick(); };
                menu.Add(menuItem);
            }
        }
    }

    public enum eItemAlignment { Near, Center, Far }
    public enum eMenuVisibility { VisibleAlways, VisibleIfRecentlyUsed }

    /// <summary>A button, or a menu with SubItems that Popup shows as a context menu; on a bar, a button with
    /// SubItems drops them down, and with AutoExpandOnClick its click (RaiseClick) opens them.</summary>
    public class ButtonItem : BaseItem
    {
        private Image image;
        private bool isChecked;

        public ButtonItem() { }
        public ButtonItem(string name) { Name = name; }
        public ButtonItem(string name, string text) { Name = name; Text = text; }

        public Image Image
        {
            get { return image; }
            set { image = value; OnDisplayChanged(); }
        }

        public bool Checked
        {
            get { return isChecked; }
            set { isChecked = value; OnDisplayChanged(); }
        }
        public bool AutoExpandOnClick { get; set; }
        public eButtonStyle ButtonStyle { get; set; }
        public eItemAlignment ItemAlignment { get; set; }
        public ShortcutsCollection Shortcuts { get; } = new ShortcutsCollection();
        public int ImagePaddingHorizontal { get; set; }
        public int ImagePaddingVertical { get; set; }
        public eImagePosition ImagePosition { get; set; }
        public int SubItemsExpandWidth { get; set; }
        public string AlternateShortCutText { get; set; }
        public ePopupSide PopupSide { get; set; }
        public eHotTrackingStyle HotTrackingStyle { get; set; }
        public Color ForeColor { get; set; }
        public Color HotForeColor { get; set; }
        public bool HotFontUnderline { get; set; }

        /// <summary>Called before the sub items pop up; setting Cancel keeps them closed.</summary>
        protected virtual void OnPopupOpen(PopupOpenEventArgs e) { }

        /// <summary>Shows the sub items as a context menu at a screen location.</summary>
        public void Popup(Point screenLocation)
        {
            PopupOpenEventArgs open = new PopupOpenEventArgs();
            OnPopupOpen(open);
            if (open.Cancel) return;
            ContextMenuStrip menu = new ContextMenuStrip();
            openMenu = menu;
            AddSubItems(menu.Items);
            menu.Closed += delegate { openMenu = null; menu.BeginInvoke((MethodInvoker)menu.Dispose); };
            menu.Show(screenLocation);
        }

        public void Popup(int x, int y) { Popup(new Point(x, y)); }

        internal ContextMenuStrip openMenu;

        /// <summary>Draws attention to the button a number of times (the tool strip button has no
        /// pulse animation; the request is kept in PulseCount).</summary>
        public void Pulse(int count) { PulseCount = count; }

        public int PulseCount { get; private set; }

        /// <summary>The drop-down button that shows the item on a bar, if it has sub items.</summary>
        private ToolStripDropDownButton shownDropDown;

        /// <summary>With AutoExpandOnClick, a button with sub items opens them instead of raising Click.</summary>
        public override void RaiseClick()
        {
            if (!Enabled || !AutoExpandOnClick || SubItems.Count == 0)
                base.RaiseClick();
            else if (shownDropDown != null && shownDropDown.Owner != null && shownDropDown.Owner.Visible)
                shownDropDown.ShowDropDown();
            else
                Popup(Cursor.Position);
        }

        internal override bool UpdateToolStripItem(ToolStripItem stripItem)
        {
            // As the bar draws a button: the text's markup line breaks as lines, the image above them with ImagePosition Top.
            stripItem.Text = Text == null ? null : Text.Replace("<br/>", "\n");
            if (ImagePosition == eImagePosition.Top) stripItem.TextImageRelation = TextImageRelation.ImageAboveText;
            stripItem.Image = Image;
            stripItem.Enabled = Enabled;
            stripItem.ToolTipText = Tooltip;
            ToolStripButton button = stripItem as ToolStripButton;
            if (button != null) button.Checked = Checked;
            return true;
        }

        internal override IEnumerable<ToolStripItem> CreateToolStripItems()
        {
            ToolStripItem shown;
            if (SubItems.Count > 0)
            {
                ToolStripDropDownButton dropDown = new ToolStripDropDownButton();
                AddSubItems(dropDown.DropDownItems);
                dropDown.DropDownOpening += delegate { dropDown.DropDownItems.Clear(); AddSubItems(dropDown.DropDownItems); };
                dropDown.Click += delegate { if (!AutoExpandOnClick) RaiseClick(); };
                shown = shownDropDown = dropDown;
            }
            else
            {
                shown = new ToolStripButton();
                shown.Click += delegate { RaiseClick(); };
            }
            shown.Tag = this;
            UpdateToolStripItem(shown);
            yield return shown;
        }
    }

    public delegate void CheckBoxChangeEventHandler(object sender, CheckBoxChangeEventArgs e);

    /// <summary>The check state of a check box item changed.</summary>
    public class CheckBoxChangeEventArgs : EventArgs
    {
        public CheckBoxChangeEventArgs(CheckBoxItem item, eEventSource source) { Item = item; EventSource = source; }
        public CheckBoxItem Item { get; private set; }
        public eEventSource EventSource { get; private set; }
    }

    /// <summary>A check box on a bar.</summary>
    public class CheckBoxItem : BaseItem
    {
        private bool isChecked;

        public CheckBoxItem() { }
        public CheckBoxItem(string name, string text) { Name = name; Text = text; }

        public bool Checked
        {
            get { return isChecked; }
            set
            {
                if (isChecked == value) return;
                isChecked = value;
                if (CheckedChanged != null) CheckedChanged(this, new CheckBoxChangeEventArgs(this, eEventSource.Code));
            }
        }

        public event CheckBoxChangeEventHandler CheckedChanged;

        internal override IEnumerable<ToolStripItem> CreateToolStripItems()
        {
            CheckBox box = new CheckBox { Text = Text, Checked = isChecked, Enabled = Enabled, AutoSize = true, BackColor = Color.Transparent };
            box.CheckedChanged += delegate { Checked = box.Checked; };
            yield return new Bar.ItemControlHost(box) { OwnsControl = true };
        }
    }

    /// <summary>A text label item; on a bar its text shows as markup, each link a link label.</summary>
    public class LabelItem : BaseItem
    {
        public LabelItem() { }
        public LabelItem(string name, string text) { Name = name; Text = text; }
        public eBorderSide BorderSide { get; set; }
        public eBorderType BorderType { get; set; }
        public Color SingleLineColor { get; set; }

        /// <summary>Raised when a link of the label's text is clicked on a bar, or by RaiseMarkupLinkClick.</summary>
        public event MarkupLinkClickEventHandler MarkupLinkClick;

        internal override IEnumerable<ToolStripItem> CreateToolStripItems()
        {
            foreach (KeyValuePair<string, MarkupLinkClickEventArgs> run in new MarkupText(Text).Runs())
            {
                MarkupLinkClickEventArgs link = run.Value;
                ToolStripLabel label = new ToolStripLabel(run.Key) { Enabled = Enabled, IsLink = link != null };
                if (link != null) label.Click += delegate { RaiseMarkupLinkClick(link.Name, link.HRef); };
                yield return label;
            }
        }

        public void RaiseMarkupLinkClick(string name, string hRef)
        {
            if (MarkupLinkClick != null) MarkupLinkClick(this, new MarkupLinkClickEventArgs(name, hRef));
        }
        public Color ForeColor { get; set; }
        public Color BackColor { get; set; }
        public StringAlignment TextAlignment { get; set; }
        public Image Image { get; set; }
        public int PaddingLeft { get; set; }
        public int PaddingRight { get; set; }
        public int PaddingTop { get; set; }
        public int PaddingBottom { get; set; }
    }

    /// <summary>An item holding a combo box, with an optional caption before it.</summary>
    public class ComboBoxItem : BaseItem
    {
        private readonly ToolStripComboBox combo = new ToolStripComboBox();

        public ComboBoxItem()
        {
            // Its control goes only with an explicit dispose, as Bar.ItemControlHost's: a finalizer's dispose runs after
            // the display may be gone and ends the process in Mono's X11 driver.
            GC.SuppressFinalize(combo);
            combo.DropDownStyle = ComboBoxStyle.DropDownList;
            combo.SelectedIndexChanged += delegate { if (SelectedIndexChanged != null) SelectedIndexChanged(this, EventArgs.Empty); };
        }

        public ComboBoxItem(string name, string caption) : this() { Name = name; Caption = caption; }

        public string Caption { get; set; }
        public bool AlwaysShowCaption { get; set; }
        public int ComboWidth { get { return combo.Width; } set { combo.Width = value; } }
        public int DropDownHeight { get { return combo.DropDownHeight; } set { combo.DropDownHeight = value; } }
        public int DropDownWidth { get { return combo.DropDownWidth; } set { combo.DropDownWidth = value; } }
        public int ItemHeight { get; set; }
        public ComboBox.ObjectCollection Items { get { return combo.Items; } }
        public int SelectedIndex { get { return combo.SelectedIndex; } set { combo.SelectedIndex = value; } }
        public object SelectedItem { get { return combo.SelectedItem; } set { combo.SelectedItem = value; } }

        /// <summary>The text shown in the combo box.</summary>
        public string ControlText { get { return combo.Text; } set { combo.Text = value; } }

        public override bool Enabled
        {
            get { return base.Enabled; }
            set { base.Enabled = value; combo.Enabled = value; }
        }

        public event EventHandler SelectedIndexChanged;

        internal override IEnumerable<ToolStripItem> CreateToolStripItems()
        {
            if (AlwaysShowCaption && !string.IsNullOrEmpty(Caption))
                yield return new ToolStripLabel(Caption);
            yield return combo;
        }
    }

    /// <summary>An item holding a text box.</summary>
    public class TextBoxItem : BaseItem
    {
        private readonly Controls.TextBoxX textBox = new Controls.TextBoxX();

        public TextBoxItem()
        {
            textBox.ButtonCustomClick += (s, e) => { if (ButtonCustomClick != null) ButtonCustomClick(this, e); };
        }

        public TextBox TextBox { get { return textBox; } }
        public override string Text { get { return textBox.Text; } set { textBox.Text = value; } }
        public int TextBoxWidth { get { return textBox.Width; } set { textBox.Width = value; } }
        public string Caption { get; set; }
        public bool AlwaysShowCaption { get; set; }
        public Color WatermarkColor { get { return textBox.WatermarkColor; } set { textBox.WatermarkColor = value; } }

        /// <summary>The text shown in the text box.</summary>
        public string ControlText { get { return textBox.Text; } set { textBox.Text = value; } }

#if MELMETO_DOTNETBAR
        public global::Melmeto.Common.UI.Editors.InputButtonSettings ButtonCustom { get { return textBox.ButtonCustom; } }
#else
        public global::DevComponents.Editors.InputButtonSettings ButtonCustom { get { return textBox.ButtonCustom; } }
#endif
        /// <summary>Raised with this item as sender when the text box's custom button is clicked.</summary>
        public event EventHandler ButtonCustomClick;

        internal override IEnumerable<ToolStripItem> CreateToolStripItems()
        {
            if (AlwaysShowCaption && !string.IsNullOrEmpty(Caption))
                yield return new ToolStripLabel(Caption);
            yield return new Bar.ItemControlHost(textBox);
        }
    }

    /// <summary>An item that hosts a control.</summary>
    public class ControlContainerItem : BaseItem
    {
        public ControlContainerItem() { }
        public ControlContainerItem(string name) { Name = name; }

        /// <summary>Lays the hosted control out again after it changed size.</summary>
        public void RecalcSize() { if (Control != null) Control.PerformLayout(); }
        private Control control;

        public Control Control
        {
            get { return control; }
            set { control = value; OnDisplayChanged(); }
        }
        public bool AllowItemResize { get; set; }
        public eMenuVisibility MenuVisibility { get; set; }
        public eItemAlignment ItemAlignment { get; set; }

        internal override IEnumerable<ToolStripItem> CreateToolStripItems()
        {
            if (Control != null)
                yield return new Bar.ItemControlHost(Control) { AutoSize = false, Stretch = Stretch };
        }
    }

    /// <summary>A group of items laid out together.</summary>
    public class ItemContainer : BaseItem
    {
        public eOrientation LayoutOrientation { get; set; }
        public int ItemSpacing { get; set; }
    }

    /// <summary>The colours of the items; GetColor reads an RRGGBB hex string.</summary>
    public class ColorScheme
    {
        public static Color GetColor(string rgb)
        {
            return Color.FromArgb(255, Color.FromArgb(int.Parse(rgb, System.Globalization.NumberStyles.HexNumber)));
        }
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

        public Bar()
        {
            items.Changed = RebuildItems;
        }

        /// <summary>An item's change shows on its tool strip item, or the items are shown again.</summary>
        private void Item_DisplayChanged(object sender, EventArgs e)
        {
            BaseItem item = (BaseItem)sender;
            if (!items.Contains(item)) return;
            foreach (ToolStripItem stripItem in base.Items)
                if (stripItem.Tag == item && item.Visible && item.UpdateToolStripItem(stripItem)) return;
            RebuildItems();
        }

        public Bar(string text) : this() { Text = text; }

        public new SubItemsCollection Items { get { return items; } }

        /// <summary>Set between BeginInit and EndInit: the items show once, as the designer leaves them.</summary>
        private bool initializing;

        /// <summary>Shows each visible item as tool strip items.</summary>
        private void RebuildItems()
        {
            if (initializing) return;
            List<ToolStripItem> old = new List<ToolStripItem>();
            foreach (ToolStripItem stripItem in base.Items) old.Add(stripItem);
            base.Items.Clear();
            foreach (BaseItem item in items)
            {
                item.DisplayChanged -= Item_DisplayChanged;
                item.DisplayChanged += Item_DisplayChanged;
                if (!item.Visible) continue;
                if (item.BeginGroup && base.Items.Count > 0) base.Items.Add(new ToolStripSeparator());
                foreach (ToolStripItem stripItem in item.CreateToolStripItems())
                    base.Items.Add(stripItem);
            }
            // A control made for the old layout (a check box's) goes with it: left to the finalizer, its disposal runs
            // after the display is gone and ends the process. An item's own control (a text box's, a combo box's, a
            // container's) stays.
            foreach (ToolStripItem stripItem in old)
            {
                ItemControlHost host = stripItem as ItemControlHost;
                if (host != null && host.OwnsControl)
                    host.Dispose();
            }
        }

        /// <summary>
        /// Hosts an item's control on the bar. Its control goes only with an explicit dispose: a finalizer's dispose
        /// runs after the display may be gone and ends the process in Mono's X11 driver.
        /// </summary>
        internal class ItemControlHost : ToolStripControlHost
        {
            public ItemControlHost(Control control) : base(control) { }

            /// <summary>Whether the control was made for this host alone.</summary>
            public bool OwnsControl { get; set; }

            /// <summary>The bar's background behind the control (the control's own colour would fill the whole item).</summary>
            public override Color BackColor { get { return Control.DefaultBackColor; } set { base.BackColor = value; } }

            /// <summary>Whether the host takes the room the bar's other items leave (a stretched item's).</summary>
            public bool Stretch { get; set; }

            /// <summary>The tool strip lays its items out at this size: a host not sized automatically keeps its own.</summary>
            public override Size GetPreferredSize(Size constrainingSize)
            {
                if (AutoSize) return base.GetPreferredSize(constrainingSize);
                if (!Stretch || Owner == null) return Size;
                int room = Owner.DisplayRectangle.Width - Margin.Horizontal;
                foreach (ToolStripItem item in Owner.Items)
                    if (item != this && item.Available) room -= item.GetPreferredSize(Size.Empty).Width + item.Margin.Horizontal;
                return new Size(Math.Max(room, 0), Size.Height);
            }

            /// <summary>A stretched host's control is as wide as the room it takes.</summary>
            protected override void OnBoundsChanged()
            {
                if (Stretch) Control.Width = Width;
                base.OnBoundsChanged();
            }

            protected override void Dispose(bool disposing)
            {
                // A control its form disposed first stays as it is: taken off the bar, Mono's text box draws itself and throws.
                if (disposing && !Control.IsDisposed)
                    base.Dispose(disposing);
            }
        }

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
        public bool AutoCreateCaptionMenu { get; set; }
        public bool CanAutoHide { get; set; }
        public bool CanDockBottom { get; set; }
        public bool CanDockLeft { get; set; }
        public bool CanDockRight { get; set; }
        public bool CanDockTab { get; set; }
        public bool CanDockTop { get; set; }
        public bool CanReorderTabs { get; set; }
        public bool AutoSyncBarCaption { get; set; }
        public bool FadeEffect { get; set; }
        public int ItemSpacing { get; set; }

        /// <summary>Lays the bar out again after its items changed.</summary>
        public void RecalcLayout()
        {
            RebuildItems();
            PerformLayout();
        }
        public void BeginInit() { initializing = true; }

        /// <summary>Shows the items as the designer left them.</summary>
        public void EndInit()
        {
            initializing = false;
            RebuildItems();
        }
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
        public bool AllowUserBarCustomize { get; set; }
        public string DefinitionName { get; set; }
        public bool UseGlobalColorScheme { get; set; }
    }
}
