using System;
using System.Drawing;
using System.Windows.Forms;
using Melmeto.Common.Gallery;
using Melmeto.PolicyProcessingEngine.Export;

namespace Melmeto.Common.Gallery.Feature
{
    /// <summary>
    /// Settings of a connector or capability that keep a template library: they name the folder,
    /// the kind of template, and create, open, edit, save, export and import its entries.
    /// </summary>
    public interface ITemplateGalleryHost
    {
        IGalleryEntry CreateNewGalleryEntry(ITemplateMonikerProvider provider);

        DialogResult EditGalleryEntry(TemplateHolder templateHolder, IWin32Window parentWindow);

        void Serialize(TemplateHolder templateHolder, bool fUpdateIcon);

        Guid ItemType { get; }

        string ItemDescription { get; }

        string GalleryFolder { get; }

        IGalleryEntry OpenGalleryEntry(ITemplateMonikerProvider provider, ItemMoniker moniker);

        void Export(TemplateHolder holder, string fileName);

        void Export(TemplateHolder holder, string fileName, IPayloadHandlerFactory payloadHandlerFactory);

        bool Import(TemplateHolder holder, string importLocation);

        bool Import(TemplateHolder holder, string importLocation, IPayloadHandlerFactory payloadHandlerFactory);
    }

    /// <summary>A host that draws a preview picture of an entry.</summary>
    public interface ITemplateGalleryHost2 : ITemplateGalleryHost
    {
        Bitmap GetPreview(TemplateHolder holder);
    }

    /// <summary>A host whose library holds several kinds of template.</summary>
    public interface ITemplateGalleryHost3 : ITemplateGalleryHost
    {
        Guid[] ItemTypes { get; }

        IGalleryEntry CreateNewGalleryEntry(ITemplateMonikerProvider provider, Type type);

        void TGENTemplate(TemplateHolder holder);
    }

    /// <summary>A policy configuration that uses a template of the gallery, by id.</summary>
    public interface ITemplateConsumer
    {
        bool IsTemplateInUse(Guid templateId);
    }
}
