using System;

namespace Melmeto.Common.Gallery.UI
{
    /// <summary>How the gallery browser shows its items.</summary>
    public enum BrowseMode
    {
        ThumbnailsWithLabels,
        Thumbnails,
        List,
    }

    /// <summary>The item a browser event is about; null for empty space.</summary>
    public class ItemSelectedEventArgs : EventArgs
    {
        public ItemSelectedEventArgs(IGalleryEntry selectedItem)
        {
            SelectedItem = selectedItem;
        }

        public IGalleryEntry SelectedItem { get; private set; }
    }
}
