/*
 * Orders the user list: by the text of the sorted column, within each OU group when grouping, and
 * the group headers themselves, ascending or descending.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Melmeto.Products.OutlookPictures.UI
{
    /// <summary>Items by the text of one column.</summary>
    public class ListViewItemSorter : IComparer<ListViewItem>
    {
        private readonly int _column;
        private readonly bool _ascending;

        public ListViewItemSorter(int column, bool ascending)
        {
            _column = column;
            _ascending = ascending;
        }

        public int Compare(ListViewItem x, ListViewItem y)
        {
            int result = string.Compare(ColumnText(x, _column), ColumnText(y, _column), StringComparison.CurrentCultureIgnoreCase);
            return _ascending ? result : -result;
        }

        internal static string ColumnText(ListViewItem item, int column)
        {
            return column < item.SubItems.Count ? item.SubItems[column].Text : string.Empty;
        }
    }

    /// <summary>Items by group (the header order), then by the text of one column inside the group.</summary>
    public class ListViewItemWithinHeaderSorter : IComparer<ListViewItem>
    {
        private readonly ListViewItemSorter _itemSorter;
        private readonly ListViewGroupHeaderSorter _groupSorter;

        public ListViewItemWithinHeaderSorter(int column, bool ascending, Dictionary<string, ListViewGroup> groups)
        {
            _itemSorter = new ListViewItemSorter(column, ascending);
            _groupSorter = new ListViewGroupHeaderSorter(column, ascending);
        }

        public int Compare(ListViewItem x, ListViewItem y)
        {
            int result = _groupSorter.Compare(x.Group, y.Group);
            return result != 0 ? result : _itemSorter.Compare(x, y);
        }
    }

    /// <summary>Groups by header text.</summary>
    public class ListViewGroupHeaderSorter : IComparer<ListViewGroup>
    {
        private readonly bool _ascending;

        public ListViewGroupHeaderSorter(int column, bool ascending)
        {
            _ascending = ascending;
        }

        public int Compare(ListViewGroup x, ListViewGroup y)
        {
            int result = string.Compare(x == null ? string.Empty : x.Header, y == null ? string.Empty : y.Header, StringComparison.CurrentCultureIgnoreCase);
            return _ascending ? result : -result;
        }
    }
}
