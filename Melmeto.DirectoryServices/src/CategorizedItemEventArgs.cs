/*
 * Event data carrying the single item that was classified or looked up, for CategorizerBase's
 * ItemClassified and ItemLookup events.
 */
using System;

namespace Melmeto.DirectoryServices
{
    public sealed class CategorizedItemEventArgs<TKey, TItem> : EventArgs
        where TItem : class, ICategorizable<TKey>
    {
        public CategorizedItemEventArgs(TItem item)
        {
            this.m_Item = item;
        }

        public TItem Item
        {
            get { return this.m_Item; }
        }

        private readonly TItem m_Item;
    }
}
