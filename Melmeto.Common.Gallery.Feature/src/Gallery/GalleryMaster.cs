using System;
using System.Collections.Generic;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Common.Gallery
{
    /// <summary>
    /// The service provider that knows every gallery provider of the declaration: each service
    /// provider that is an IGalleryProvider, under its service provider id.
    /// </summary>
    public class GalleryMaster : IPPEServiceProvider
    {
        public static readonly Guid Id = new Guid("{3F0B6E2A-9C41-4D57-8B1E-6A2D7C5E9F10}");

        private readonly Dictionary<Guid, IGalleryProvider> _providers = new Dictionary<Guid, IGalleryProvider>();

        public void Initialize(MelmetoDeclaration melmetoDeclaration)
        {
            _providers.Clear();
            foreach (KeyValuePair<Guid, IPPEServiceProvider> serviceProvider in melmetoDeclaration.ServiceProviders)
            {
                IGalleryProvider provider = serviceProvider.Value as IGalleryProvider;
                if (provider != null)
                {
                    _providers[serviceProvider.Key] = provider;
                }
            }
        }

        public void RegisterGalleryProvider(Guid id, IGalleryProvider provider)
        {
            _providers[id] = provider;
        }

        /// <summary>The provider with the given id, or null.</summary>
        public IGalleryProvider GetGalleryProvider(Guid id)
        {
            IGalleryProvider provider;
            return _providers.TryGetValue(id, out provider) ? provider : null;
        }

        /// <summary>The providers of one kind of item.</summary>
        public IList<IGalleryProvider> GetGalleryProviders(Guid itemType)
        {
            var providers = new List<IGalleryProvider>();
            foreach (IGalleryProvider provider in _providers.Values)
            {
                if (provider.ItemType == itemType)
                {
                    providers.Add(provider);
                }
            }
            return providers;
        }
    }
}
