using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Melmeto.Common.Gallery
{
    /// <summary>
    /// A gallery of one kind of item (ItemType): it lists, loads, creates, edits, imports,
    /// exports and deletes its items. Providers are service providers of the declaration and are
    /// found through the GalleryMaster.
    /// </summary>
    public interface IGalleryProvider
    {
        /// <summary>Id of the provider (its service provider id in the declaration).</summary>
        Guid Id { get; }

        Guid ItemType { get; }

        string ItemsTypeDescription { get; }

        /// <summary>Raised when an item moves to another moniker or is deleted (new moniker null).</summary>
        event EventHandler<MonikerChangedEventArgs> MonikerChanged;

        /// <summary>The monikers of the items the gallery holds.</summary>
        IList<ItemMoniker> GetItems();

        bool CanLoad(ItemMoniker moniker);

        /// <summary>The item the moniker names; writable asks for a copy that may be saved back.</summary>
        IGalleryEntry Load(ItemMoniker moniker, bool writable);

        IGalleryEntry CreateNewGalleryEntry();

        /// <summary>Opens the item in its editor and saves it on OK; editParameter is kept by the caller between edits.</summary>
        bool Edit(IGalleryEntry entry, IWin32Window owner, ref string editParameter);

        bool EditProperties(IGalleryEntry entry, IWin32Window owner);

        bool ImportGalleryEntry(IGalleryEntry entry, string fileName);

        void ExportGalleryEntry(IGalleryEntry entry, string fileName);

        void Delete(IGalleryEntry entry);

        /// <summary>Makes pending changes of an item final (the policy using it was saved).</summary>
        void CommitChanges(IGalleryEntry entry);

        /// <summary>Drops pending changes of an item (the policy using it was reverted).</summary>
        void UndoChanges(IGalleryEntry entry);
    }
}
