/*
 * Immutable result that pairs an item with the key derived for it and the directory entry found
 * for it. The shorter constructors fill in default(TKey) and a null entry. CategorizerBase treats
 * a null entry as not found and a default key as having no cache key.
 */
namespace Melmeto.DirectoryServices
{
    public struct CategorizedItem<TKey, TItem>
        where TItem : ICategorizable<TKey>
    {
        public CategorizedItem(TItem item)
            : this(item, default(TKey))
        {
        }
        public CategorizedItem(TItem item, TKey key)
            : this(item, key, null)
        {
        }
            
        public CategorizedItem(TItem item, TKey key, LocalDirectoryEntry entry)
        {
            this.m_Item = item;
            this.m_Key = key;
            this.m_Entry = entry;
        }

        public TKey Key
        {
            get { return this.m_Key; }
        }
        public LocalDirectoryEntry Entry
        {
            get { return this.m_Entry; }
        }
        public TItem Item
        {
            get { return this.m_Item; }
        }

        private readonly TItem m_Item;
        private readonly TKey m_Key;
        private readonly LocalDirectoryEntry m_Entry;
    }
}
