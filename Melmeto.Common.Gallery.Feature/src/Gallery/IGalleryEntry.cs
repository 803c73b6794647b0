using System;
using System.Drawing;
using Melmeto.Common.Gallery.Feature;
using Melmeto.PolicyProcessingEngine.Export;

namespace Melmeto.Common.Gallery
{
    /// <summary>
    /// An item kept in a gallery (a template package). The gallery finds it by its moniker and
    /// leaves reading and writing the package to the entry itself.
    /// </summary>
    public interface IGalleryEntry : ICloneable
    {
        ItemMoniker Moniker { get; }

        Guid Id { get; }

        /// <summary>Name shown in galleries.</summary>
        string DisplayName { get; set; }

        /// <summary>A read-only entry (a shipped design) can be cloned but not edited or deleted.</summary>
        bool ReadOnly { get; }

        /// <summary>Holder (or other provider) that tells the entry where it is stored.</summary>
        ITemplateMonikerProvider TemplateMonikerProvider { get; set; }

        /// <summary>Writes the entry to the location its moniker provider names.</summary>
        void Serialize(bool updateIcon);

        void Export(string fileName, IPayloadHandlerFactory payloadHandlerFactory);

        void Import(string fileName, IPayloadHandlerFactory payloadHandlerFactory);
    }

    /// <summary>A gallery entry that shows an image of itself in gallery lists.</summary>
    public interface IGalleryEntry2 : IGalleryEntry
    {
        Image Image { get; }
    }
}
