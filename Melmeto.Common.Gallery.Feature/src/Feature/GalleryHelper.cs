using System;
using System.IO;
using Melmeto.Common.Gallery;
using Melmeto.PolicyProcessingEngine.Export;
using Melmeto.TemplateEditor.Templates;

namespace Melmeto.Common.Gallery.Feature
{
    /// <summary>
    /// The common work of a template gallery host: it creates and opens entries of the host's
    /// template type and hands saving, export and import on to the entry, which knows its package.
    /// </summary>
    public static class GalleryHelper
    {
        /// <summary>A new, unsaved entry of the given type, stored where the provider says.</summary>
        public static IGalleryEntry CreateNewGalleryEntry(ITemplateMonikerProvider provider, ITemplateGalleryHost host, Type type)
        {
            return (IGalleryEntry)Activator.CreateInstance(type, provider);
        }

        /// <summary>
        /// The entry of the given type read from the package the moniker names; with no moniker,
        /// from the provider's own.
        /// </summary>
        public static IGalleryEntry OpenGalleryEntry(ITemplateMonikerProvider provider, ItemMoniker moniker, ITemplateGalleryHost host, Type type)
        {
            if (moniker == null)
            {
                moniker = provider.Moniker;
            }
            return (IGalleryEntry)Activator.CreateInstance(type, provider, moniker);
        }

        /// <summary>Writes the holder's entry into its package in the host's library folder.</summary>
        public static void Serialize(TemplateHolder templateHolder, ITemplateGalleryHost host, bool fUpdateIcon)
        {
            IGalleryEntry entry = templateHolder.GalleryEntry;
            entry.TemplateMonikerProvider = templateHolder;
            Directory.CreateDirectory(host.GalleryFolder);
            entry.Serialize(fUpdateIcon);
        }

        public static void Export(TemplateHolder holder, string fileName, IPayloadHandlerFactory payloadHandlerFactory)
        {
            IGalleryEntry entry = holder.GalleryEntry;
            if (entry != null)
            {
                entry.Export(fileName, payloadHandlerFactory);
            }
        }

        /// <summary>Reads an exported template into the holder's entry and saves it in the library.</summary>
        public static bool Import(TemplateHolder holder, string importLocation, IPayloadHandlerFactory payloadHandlerFactory)
        {
            IGalleryEntry entry = holder.GalleryEntry;
            if (entry == null)
            {
                return false;
            }
            entry.Import(importLocation, payloadHandlerFactory);
            entry.TemplateMonikerProvider = holder;
            entry.Serialize(false);
            return true;
        }

        /// <summary>
        /// Publishes a package of the host's library for the template editor: its latest version
        /// becomes the live one and the editor's action log records it.
        /// </summary>
        public static void TGENTemplate(ITemplateGalleryHost host, string fileName)
        {
            string location = Path.Combine(host.GalleryFolder, fileName);
            var reader = new TemplateReader(location);
            new TemplatePublisher(host.GalleryFolder).Publish(location, false, reader);
        }
    }
}
