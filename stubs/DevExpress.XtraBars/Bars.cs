// Stand-in for DevExpress XtraBars bar items: each item makes WinForms tool strip items for the places
// it is linked to (ribbon groups, pop-up menus, sub menus) and keeps their caption, image, enabled and
// checked state in step. A click raises ItemClick (a check item toggles first); an edit item shows its
// repository editor (text box, check box, combo box) and raises EditValueChanged when its value changes.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraBars
{
    /// <summary>
    /// Builds WinForms tool strip items from bar item links and keeps each item's caption, hint,
    /// enabled state and image in step through Update, which re-applies the state to every strip
    /// item created so far. Clicks go back through PerformClick, where a check item toggles first.
    /// An edit item's text box, check box or combo box writes EditValue, and an updating flag stops
    /// Update's own writes to those controls from setting EditValue again.
    /// </summary>
    public enum BarItemPaintStyle { Standard, Caption, CaptionInMenu, CaptionGlyph }

    public enum BarButtonStyle { Default, Check, DropDown, CheckDropDown }

    public enum MenuDrawMode { Default, LargeImagesText, SmallImagesText, LargeImagesTextDescription }

    public class ItemClickEventArgs : EventArgs
    {
        public ItemClickEventArgs(BarItem item, BarItemLink link) { Item = item; Link = link; }
        public BarItem Item { get; private set; }
        public BarItemLink Link { get; private set; }
    }

    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    public class BarShortcut
    {
        public BarShortcut(Keys key) { Key = key; }
        public Keys Key { get; private set; }
    }

    /// <summary>An item placed somewhere (a group, a menu).</summary>
    public class BarItemLink
    {
        public BarItemLink(BarItem item, bool beginGroup) { Item = item; BeginGroup = beginGroup; }
        public BarItem Item { get; private set; }
        public bool BeginGroup { get; set; }
    }

    public class BarItemLinkCollection : List<BarItemLink>
    {
        public BarItemLink Add(BarItem item) { return Add(item, false); }

        public BarItemLink Add(BarItem item, bool beginGroup)
        {
            var link = new BarItemLink(item, beginGroup);
            base.Add(link);
            return link;
        }

        /// <summary>Tool strip items for the links, with separators where a group begins.</summary>
        internal List<ToolStripItem> CreateStripItems(bool inMenu)
        {
            var items = new List<ToolStripItem>();
            foreach (var link in this)
            {
                if (link.BeginGroup && items.Count > 0) items.Add(new ToolStripSeparator());
                items.Add(link.Item.CreateStripItem(link, inMenu));
            }
            return items;
        }
    }

    public class LinkPersistInfo
    {
        public LinkPersistInfo(BarItem item) : this(item, false) { }
        public LinkPersistInfo(BarItem item, bool beginGroup) { Item = item; BeginGroup = beginGroup; }
        public BarItem Item { get; private set; }
        public bool BeginGroup { get; private set; }
    }

    public class LinksInfo : List<LinkPersistInfo>
    {
    }

    /// <summary>An item of a bar, ribbon or menu.</summary>
    public class BarItem : Component
    {
        private readonly List<ToolStripItem> stripItems = new List<ToolStripItem>();
        private string caption;
        private bool enabled = true;
        private Image glyph;
        private Image largeGlyph;
        private string hint;

        public string Caption { get { return caption; } set { caption = value; Update(); } }
        public string Hint { get { return hint; } set { hint = value; Update(); } }
        public string Description { get; set; }
        public int Id { get; set; }
        public string Name { get; set; }
        public BarItemPaintStyle PaintStyle { get; set; }
        public Ribbon.RibbonItemStyles RibbonStyle { get; set; }
        /// <summary>
        /// ItemShortcut is only stored and no key handling is attached, so pressing the shortcut
        /// raises nothing in this stub, unlike the library, where the shortcut invokes the item.
        /// </summary>
        public BarShortcut ItemShortcut { get; set; }
        public string ShortcutKeyDisplayString { get; set; }
        public object Tag { get; set; }
        public bool Enabled { get { return enabled; } set { enabled = value; Update(); } }
        public Image Glyph { get { return glyph; } set { glyph = value; Update(); } }
        public Image LargeGlyph { get { return largeGlyph; } set { largeGlyph = value; Update(); } }

        public event ItemClickEventHandler ItemClick;
        public event ItemClickEventHandler ItemPress;

        /// <summary>What a user's click does: raises ItemPress and ItemClick.</summary>
        public virtual void PerformClick(BarItemLink link)
        {
            if (!Enabled) return;
            var args = new ItemClickEventArgs(this, link);
            if (ItemPress != null) ItemPress(this, args);
            if (ItemClick != null) ItemClick(this, args);
        }

        internal ToolStripItem CreateStripItem(BarItemLink link, bool inMenu)
        {
            ToolStripItem item = CreateStripItemCore(link, inMenu);
            item.Tag = this;
            stripItems.Add(item);
            UpdateStripItem(item);
            return item;
        }

        protected virtual ToolStripItem CreateStripItemCore(BarItemLink link, bool inMenu)
        {
            ToolStripItem item = inMenu ? (ToolStripItem)new ToolStripMenuItem() : new ToolStripButton();
            item.Click += (s, e) => PerformClick(link);
            return item;
        }

        protected IEnumerable<ToolStripItem> StripItems { get { return stripItems; } }

        protected void Update()
        {
            foreach (var item in stripItems) UpdateStripItem(item);
        }

        protected virtual void UpdateStripItem(ToolStripItem item)
        {
            item.Text = (Caption ?? string.Empty).Trim();
            item.ToolTipText = Hint;
            item.Enabled = Enabled;
            // The image depends only on the owner: LargeGlyph (if set) outside drop-down menus and
            // Glyph inside them. RibbonStyle and PaintStyle are never read here, whereas the
            // library's ribbon picks a large or small image from RibbonStyle.
            item.Image = (item.Owner is ToolStripDropDownMenu ? Glyph : (LargeGlyph ?? Glyph));
            item.TextImageRelation = TextImageRelation.ImageAboveText;
            if (item.Owner is ToolStripDropDownMenu) item.TextImageRelation = TextImageRelation.ImageBeforeText;
        }
    }

    public class BarButtonItem : BarItem
    {
        public BarButtonStyle ButtonStyle { get; set; }
        public PopupMenu DropDownControl { get; set; }

        protected override ToolStripItem CreateStripItemCore(BarItemLink link, bool inMenu)
        {
            if (ButtonStyle == BarButtonStyle.DropDown && DropDownControl != null && !inMenu)
            {
                var split = new ToolStripSplitButton();
                split.ButtonClick += (s, e) => PerformClick(link);
                split.DropDownItems.AddRange(DropDownControl.ItemLinks.CreateStripItems(true).ToArray());
                return split;
            }
            return base.CreateStripItemCore(link, inMenu);
        }
    }

    /// <summary>A button that is checked or not; a click toggles it.</summary>
    public class BarCheckItem : BarItem
    {
        private bool isChecked;

        public bool Checked
        {
            get { return isChecked; }
            set
            {
                if (isChecked == value) return;
                isChecked = value;
                Update();
                if (CheckedChanged != null) CheckedChanged(this, new ItemClickEventArgs(this, null));
            }
        }

        public event ItemClickEventHandler CheckedChanged;

        public override void PerformClick(BarItemLink link)
        {
            if (!Enabled) return;
            Checked = !Checked;
            base.PerformClick(link);
        }

        protected override void UpdateStripItem(ToolStripItem item)
        {
            base.UpdateStripItem(item);
            var button = item as ToolStripButton;
            if (button != null) button.Checked = Checked;
            var menuItem = item as ToolStripMenuItem;
            if (menuItem != null) menuItem.Checked = Checked;
        }
    }

    /// <summary>A menu of other items.</summary>
    public class BarSubItem : BarItem
    {
        private readonly LinksInfo linksPersistInfo = new LinksInfo();

        public LinksInfo LinksPersistInfo { get { return linksPersistInfo; } }
        /// <summary>
        /// MenuDrawMode is stored but unused, so the sub menu always draws as a plain tool strip
        /// menu in this stub, unlike the library, which sets image size and description display by
        /// this mode.
        /// </summary>
        public MenuDrawMode MenuDrawMode { get; set; }

        protected override ToolStripItem CreateStripItemCore(BarItemLink link, bool inMenu)
        {
            var links = new BarItemLinkCollection();
            foreach (var info in linksPersistInfo) links.Add(info.Item, info.BeginGroup);
            ToolStripDropDownItem item = inMenu ? (ToolStripDropDownItem)new ToolStripMenuItem() : new ToolStripDropDownButton();
            item.DropDownItems.AddRange(links.CreateStripItems(true).ToArray());
            return item;
        }
    }

    /// <summary>A text that can't be clicked.</summary>
    public class BarStaticItem : BarItem
    {
        /// <summary>
        /// TextAlignment is stored, but the label keeps its default alignment in this stub, unlike
        /// the library, which aligns the static item's text by it.
        /// </summary>
        public StringAlignment TextAlignment { get; set; }

        protected override ToolStripItem CreateStripItemCore(BarItemLink link, bool inMenu)
        {
            return new ToolStripLabel();
        }
    }

    /// <summary>An item that shows an editor (its Edit); EditValue is the editor's value.</summary>
    public class BarEditItem : BarItem
    {
        private object editValue;
        private bool updating;

        public RepositoryItem Edit { get; set; }
        public bool CanOpenEdit { get; set; } = true;
        public int Width { get; set; }

        public object EditValue
        {
            get { return editValue; }
            set
            {
                if (Equals(editValue, value)) return;
                editValue = value;
                Update();
                if (EditValueChanged != null) EditValueChanged(this, EventArgs.Empty);
            }
        }

        public event EventHandler EditValueChanged;

        protected override ToolStripItem CreateStripItemCore(BarItemLink link, bool inMenu)
        {
            if (Edit is RepositoryItemCheckEdit)
            {
                var check = new CheckBox { Text = (Caption ?? string.Empty).Trim(), AutoSize = true, BackColor = Color.Transparent, AutoCheck = false };
                check.Click += (s, e) =>
                {
                    if (CanOpenEdit) EditValue = !(EditValue is bool && (bool)EditValue);
                    PerformClick(link);
                };
                return new ToolStripControlHost(check);
            }
            if (Edit is RepositoryItemComboBox)
            {
                var combo = new ToolStripComboBox { DropDownStyle = ComboBoxStyle.DropDownList, ToolTipText = Hint, AutoSize = false, Width = 70 };
                combo.Items.AddRange(((RepositoryItemComboBox)Edit).Items.ToArray());
                combo.SelectedIndexChanged += (s, e) => { if (!updating) EditValue = combo.SelectedItem; };
                return combo;
            }
            var text = new ToolStripTextBox { Width = 40, ToolTipText = Hint };
            text.Leave += (s, e) => { if (!updating) EditValue = text.Text; };
            text.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter && !updating) EditValue = text.Text; };
            return text;
        }

        protected override void UpdateStripItem(ToolStripItem item)
        {
            updating = true;
            try
            {
                item.Enabled = Enabled;
                item.ToolTipText = Hint;
                var host = item as ToolStripControlHost;
                var check = host == null ? null : host.Control as CheckBox;
                if (check != null)
                {
                    check.Text = (Caption ?? string.Empty).Trim();
                    check.Checked = EditValue is bool && (bool)EditValue;
                    return;
                }
                var combo = item as ToolStripComboBox;
                if (combo != null)
                {
                    combo.SelectedItem = EditValue;
                    return;
                }
                var text = item as ToolStripTextBox;
                if (text != null) text.Text = EditValue == null ? string.Empty : EditValue.ToString();
            }
            finally
            {
                updating = false;
            }
        }
    }

    public class BarItems : List<BarItem>
    {
    }

    public class BarManagerProperties
    {
        public bool AllowLinkLighting { get; set; }
    }

    /// <summary>Look and feel shared by bars and ribbons.</summary>
    public class BarAndDockingController : Component, ISupportInitialize
    {
        private readonly UserLookAndFeel lookAndFeel = new UserLookAndFeel();
        private readonly BarManagerProperties propertiesBar = new BarManagerProperties();

        public BarAndDockingController() { }
        public BarAndDockingController(IContainer container) { if (container != null) container.Add(this); }

        public UserLookAndFeel LookAndFeel { get { return lookAndFeel; } }
        public BarManagerProperties PropertiesBar { get { return propertiesBar; } }

        public void BeginInit() { }
        public void EndInit() { }
    }

    /// <summary>A pop-up menu of item links (shown as a drop-down of a button).</summary>
    public class PopupMenu : Component, ISupportInitialize
    {
        private readonly BarItemLinkCollection itemLinks = new BarItemLinkCollection();

        public PopupMenu() { }
        public PopupMenu(IContainer container) { if (container != null) container.Add(this); }

        public BarItemLinkCollection ItemLinks { get { return itemLinks; } }
        public string Name { get; set; }
        public Ribbon.RibbonControl Ribbon { get; set; }

        public void ShowPopup(Point position)
        {
            var menu = new ContextMenuStrip();
            menu.Items.AddRange(itemLinks.CreateStripItems(true).ToArray());
            menu.Show(position);
        }

        public void BeginInit() { }
        public void EndInit() { }
    }
}
