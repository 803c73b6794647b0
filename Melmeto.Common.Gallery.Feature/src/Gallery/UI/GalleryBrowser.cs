/*
 * Gathers the items of every gallery provider the GalleryMaster returns for one item type and
 * shows them in a ListView. Each item's Tag holds its IGalleryEntry, and entries that are
 * IGalleryEntry2 with an image get a 96x96 thumbnail. Nothing is listed until SetupGalleryBrowser
 * stores the master and type, fills the list through RefreshItems and then applies Mode, which
 * sets the view and the captions. Selection made by code through SelectedGalleryEntry raises
 * _settingSelection, so SelectedItemChanged reports only the user's choices. A double click and a
 * right-button release raise their events with the entry concerned; the right-button event gets
 * null off any item.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Melmeto.Common.UI.DotNetBar;

namespace Melmeto.Common.Gallery.UI
{
    /// <summary>
    /// Lists the items of every gallery provider of one item type, as thumbnails or as a list.
    /// Raises SelectedItemChanged, ItemDoubleClicked and ContextMenuPopup (right click) with the
    /// item concerned; ViewButton switches the browse mode.
    /// </summary>
    public class GalleryBrowser : UserControl
    {
        private readonly ListView _listView = new ListView();
        private readonly ImageList _thumbnails = new ImageList();
        private readonly ButtonItem _viewButton = new ButtonItem("viewButton", "View");
        /// <summary>
        /// Null until SetupGalleryBrowser runs; while it is null, RefreshItems lists nothing.
        /// </summary>
        private GalleryMaster _master;
        private Guid _itemType;
        private BrowseMode _mode;
        /// <summary>
        /// True only while the SelectedGalleryEntry setter runs, which keeps the
        /// SelectedIndexChanged handler quiet.
        /// </summary>
        private bool _settingSelection;

        public event EventHandler<ItemSelectedEventArgs> SelectedItemChanged;
        public event EventHandler<ItemSelectedEventArgs> ItemDoubleClicked;
        public event EventHandler<ItemSelectedEventArgs> ContextMenuPopup;

        public GalleryBrowser()
        {
            _thumbnails.ImageSize = new Size(96, 96);
            _thumbnails.ColorDepth = ColorDepth.Depth32Bit;
            _listView.Dock = DockStyle.Fill;
            _listView.MultiSelect = false;
            // Keeps the selected item highlighted while the list does not have focus.
            _listView.HideSelection = false;
            _listView.LargeImageList = _thumbnails;
            _listView.SelectedIndexChanged += (sender, e) =>
            {
                // Only a choice of the user with an item selected is reported.
                if (!_settingSelection && _listView.SelectedItems.Count > 0)
                {
                    OnItemEvent(SelectedItemChanged, SelectedGalleryEntry);
                }
            };
            // Reports the selected entry, or null when nothing is selected.
            _listView.DoubleClick += (sender, e) => OnItemEvent(ItemDoubleClicked, SelectedGalleryEntry);
            _listView.MouseUp += ListViewMouseUp;
            Controls.Add(_listView);

            // Adds one sub-button for each BrowseMode value, tagged with its mode; clicking it
            // sets Mode.
            foreach (BrowseMode mode in Enum.GetValues(typeof(BrowseMode)))
            {
                var item = new ButtonItem(mode.ToString(), mode.ToString()) { Tag = mode };
                item.Click += (sender, e) => Mode = (BrowseMode)((ButtonItem)sender).Tag;
                _viewButton.SubItems.Add(item);
            }
        }

        /// <summary>The button whose menu switches between the browse modes.</summary>
        public ButtonItem ViewButton
        {
            get { return _viewButton; }
        }

        public BrowseMode Mode
        {
            get { return _mode; }
            set
            {
                _mode = value;
                // List mode uses View.List; every other mode shows large icons.
                _listView.View = value == BrowseMode.List ? View.List : View.LargeIcon;
                foreach (ListViewItem item in _listView.Items)
                {
                    // Thumbnails mode clears the captions so only pictures show; the other modes
                    // show each entry's DisplayName.
                    item.Text = value == BrowseMode.Thumbnails ? string.Empty : ((IGalleryEntry)item.Tag).DisplayName;
                }
                // Checks the sub-button of the current mode and unchecks the rest; the casts rely
                // on the sub-items the constructor added.
                foreach (BaseItem item in _viewButton.SubItems)
                {
                    ((ButtonItem)item).Checked = (BrowseMode)item.Tag == value;
                }
            }
        }

        /// <summary>Lists the items of the master's providers of the given item type.</summary>
        public void SetupGalleryBrowser(GalleryMaster master, Guid itemType, BrowseMode mode)
        {
            _master = master;
            _itemType = itemType;
            // The items are filled before Mode is set, so Mode can set the captions of the new
            // items.
            RefreshItems();
            Mode = mode;
        }

        /// <summary>Reads the items of the providers again.</summary>
        public void RefreshItems()
        {
            _listView.BeginUpdate();
            _listView.Items.Clear();
            // Images are cleared together with the items, so the indices AddItem assigns start at
            // 0 again and match.
            _thumbnails.Images.Clear();
            if (_master != null)
            {
                foreach (IGalleryProvider provider in _master.GetGalleryProviders(_itemType))
                {
                    foreach (ItemMoniker moniker in provider.GetItems())
                    {
                        // Items a provider cannot load are skipped; the others are loaded
                        // read-only (writable false).
                        if (provider.CanLoad(moniker))
                        {
                            AddItem(provider.Load(moniker, false));
                        }
                    }
                }
            }
            _listView.EndUpdate();
        }

        private ListViewItem AddItem(IGalleryEntry entry)
        {
            var item = new ListViewItem(entry.DisplayName) { Tag = entry };
            var entry2 = entry as IGalleryEntry2;
            if (entry2 != null && entry2.Image != null)
            {
                _thumbnails.Images.Add(entry2.Image);
                // The index of the image just appended.
                item.ImageIndex = _thumbnails.Images.Count - 1;
            }
            _listView.Items.Add(item);
            return item;
        }

        /// <summary>The selected item; setting an item not listed yet adds it.</summary>
        public IGalleryEntry SelectedGalleryEntry
        {
            get { return _listView.SelectedItems.Count > 0 ? (IGalleryEntry)_listView.SelectedItems[0].Tag : null; }
            set
            {
                _settingSelection = true;
                try
                {
                    // The finally block resets the flag even when Select throws.
                    Select(value);
                }
                finally
                {
                    _settingSelection = false;
                }
            }
        }

        private void Select(IGalleryEntry value)
        {
            {
                ListViewItem found = null;
                foreach (ListViewItem item in _listView.Items)
                {
                    var entry = (IGalleryEntry)item.Tag;
                    // Items match by moniker, meaning the same full path ignoring case, not by
                    // object. An entry without a moniker never matches, so it is added as a new
                    // item.
                    if (value != null && entry.Moniker != null && value.Moniker != null && entry.Moniker.CompareTo(value.Moniker) == 0)
                    {
                        // The listed item takes the given object, so later reads return it, and
                        // its current DisplayName is shown.
                        item.Tag = value;
                        item.Text = _mode == BrowseMode.Thumbnails ? string.Empty : value.DisplayName;
                        found = item;
                    }
                    // Every item is deselected, the match included, which is then selected again
                    // below; a null value just clears the selection.
                    item.Selected = false;
                }
                if (found == null && value != null)
                {
                    // An entry not listed yet is appended, with its thumbnail when it has one.
                    found = AddItem(value);
                }
                if (found != null)
                {
                    found.Selected = true;
                    found.EnsureVisible();
                }
            }
        }

        /// <summary>Shows the item enlarged in a window of its own.</summary>
        public void ShowPreview(IGalleryEntry entry)
        {
            if (entry == null)
            {
                return;
            }
            // The modal window is disposed when it closes.
            using (var form = new Form())
            {
                var preview = new PreviewControl { Dock = DockStyle.Fill };
                preview.SetupPreviewControl(null, entry);
                form.Text = entry.DisplayName;
                form.ClientSize = new Size(480, 640);
                form.StartPosition = FormStartPosition.CenterParent;
                form.Controls.Add(preview);
                form.ShowDialog(FindForm());
            }
        }

        private void ListViewMouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
            {
                return;
            }
            // Right-clicking an item selects it first, so handlers see it selected; right-clicking
            // off any item leaves the selection unchanged.
            ListViewItem item = _listView.GetItemAt(e.X, e.Y);
            if (item != null)
            {
                item.Selected = true;
            }
            OnItemEvent(ContextMenuPopup, item != null ? (IGalleryEntry)item.Tag : null);
        }

        private void OnItemEvent(EventHandler<ItemSelectedEventArgs> handler, IGalleryEntry entry)
        {
            // With no subscribers, nothing is raised.
            if (handler != null)
            {
                handler(this, new ItemSelectedEventArgs(entry));
            }
        }
    }
}
