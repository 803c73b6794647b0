using Melmeto.Common.Gallery;

namespace Melmeto.Common.Gallery.Feature
{
    /// <summary>
    /// Tells a template where it is stored: its moniker in the library and the host that owns the
    /// library folder.
    /// </summary>
    public interface ITemplateMonikerProvider
    {
        ItemMoniker Moniker { get; }

        ITemplateGalleryHost Host { get; }
    }
}
