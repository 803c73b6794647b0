/*
 * Lists the templates of one category as large icons that all share a single template icon, with
 * each item's Tag holding its TemplateHolder. Setting Category rebuilds the items from the
 * category's Templates, and the Properties menu entry sets it again after the dialog is accepted
 * so that new names and moves show. In-place renaming checks the new name against the category
 * through TemplateLibraryHelper.GenerateUniqueName before the holder's Name is changed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Melmeto.Common.Gallery.Feature.UI
{
    /// <summary>
    /// Lists the templates of one gallery category. Renaming an item renames its template; the
    /// context menu (rename, properties) shows when ContextMenuVisible is set.
    /// </summary>
    public class GalleryListView : ListView
    {
        /// <summary>
        /// The listed category; OnAfterLabelEdit also checks new names against it.
        /// </summary>
        private Category _category;
        private readonly ContextMenuStrip _contextMenu = new ContextMenuStrip();
        private readonly ImageList _images = new ImageList();

        public GalleryListView()
        {
            View = View.LargeIcon;
            _images.ImageSize = new Size(32, 32);
            _images.ColorDepth = ColorDepth.Depth32Bit;
            // The only image, so every item uses image index 0.
            _images.Images.Add(Melmeto.Common.Gallery.Resources.Icons.Template);
            LargeImageList = _images;

            // Starts an in-place edit of the first selected item's label; OnAfterLabelEdit handles
            // the result.
            _contextMenu.Items.Add("&Rename", null, (sender, e) => { if (SelectedItems.Count > 0) SelectedItems[0].BeginEdit(); });
            _contextMenu.Items.Add("&Properties...", null, (sender, e) =>
            {
                if (SelectedTemplate != null && TemplateLibraryHelper.ShowPropertiesDialog(SelectedTemplate, FindForm()))
                {
                    // The dialog may rename the template or move it to another category's
                    // Templates, so rebuilding from the same category shows the new name or drops
                    // the moved item.
                    Category = _category;
                }
            });
            ContextMenuVisible = true;
        }

        public bool ContextMenuVisible
        {
            // True only while this control's own menu is attached; a menu set from outside reads
            // as false.
            get { return ContextMenuStrip == _contextMenu; }
            set { ContextMenuStrip = value ? _contextMenu : null; }
        }

        /// <summary>The category listed; setting it fills the list with its templates.</summary>
        public Category Category
        {
            get { return _category; }
            set
            {
                _category = value;
                BeginUpdate();
                // Clearing first makes setting the same category again a refresh; a null category
                // leaves the list empty.
                Items.Clear();
                if (_category != null)
                {
                    foreach (TemplateHolder holder in _category.Templates)
                    {
                        // The caption is Name as read now; later renames elsewhere show only after
                        // Category is set again.
                        Items.Add(new ListViewItem(holder.Name, 0) { Tag = holder });
                    }
                }
                EndUpdate();
            }
        }

        /// <summary>The template of the first selected item; setting it selects its item.</summary>
        public TemplateHolder SelectedTemplate
        {
            get { return SelectedItems.Count > 0 ? SelectedItems[0].Tag as TemplateHolder : null; }
            set
            {
                foreach (ListViewItem item in Items)
                {
                    // Deselects every other item, so null clears the selection.
                    item.Selected = value != null && item.Tag == value;
                    if (item.Selected)
                    {
                        item.EnsureVisible();
                    }
                }
            }
        }

        protected override void OnAfterLabelEdit(LabelEditEventArgs e)
        {
            base.OnAfterLabelEdit(e);
            // A null Label means the edit ended without a new text.
            if (e.CancelEdit || e.Label == null)
            {
                return;
            }

            var holder = Items[e.Item].Tag as TemplateHolder;
            string name = e.Label.Trim();
            // Names compare ignoring case, and the holder's own name counts, so a case-only rename
            // such as "Invoice" to "INVOICE" is refused: GenerateUniqueName returns "INVOICE (1)".
            if (holder == null || name.Length == 0 ||
                (name != holder.Name && TemplateLibraryHelper.GenerateUniqueName(_category, name) != name))
            {
                // Cancelling makes the ListView keep the old label.
                e.CancelEdit = true;
                return;
            }
            // Only the holder's Name changes; nothing is written to the package here.
            holder.Name = name;
        }
    }
}
