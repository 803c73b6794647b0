/*
 * Holds the values a template reads during a real render, taken from an actual message envelope.
 * UpdateProperties has to run first: it replaces the cache, passes this object's settings to a
 * PropertyStoreController and stores each non-null value under the key that controller reports.
 * The typed getters then turn a PropertyInfo into a key and read the cache back using as casts. A
 * missing entry or a value of another type gives an empty result. SetValue adds or overwrites
 * single entries once the cache exists.
 */
using Melmeto.Common;
using Melmeto.Common.Imaging;
using Melmeto.Data.Converters;
using Melmeto.Data.Converters.DOM;
using Melmeto.Data.Templates.RenderProperties;
using Melmeto.DirectoryServices;
using Melmeto.Messaging;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Melmeto.Data.Templates.Renderer
{
    internal class FinalRenderProperties : IRenderProperties, IDisposable
    {
        /// <summary>
        /// Created anew by each UpdateProperties call, so values from an earlier envelope never
        /// carry over; it is null before the first call and after Dispose.
        /// </summary>
        private RenderPropertyCache _properties;

        /// <summary>
        /// These settings are read only when UpdateProperties builds its controller, so they must
        /// be set before that call; changing them later does not alter values already cached.
        /// </summary>
        public CategorizerBase<string, MailUser> Categorizer { get; set; }

        public DOMSplitter DomSplitter { get; set; }

        public Guid UniqueIdentifier { get; set; }

        public bool UseSenderAsFrom { get; set; }

        public MailUser Recipient { get; set; }

        public bool UseOriginalBody { get; set; }

        public void UpdateProperties(IEnvelope envelope, IEnumerable<PropertyInfo> usedProperties)
        {
            _properties = new RenderPropertyCache();

            PropertyStoreController storeController = new PropertyStoreController(envelope)
            {
                DomSplitter = DomSplitter,
                Categorizer = Categorizer,
                Recipient = Recipient,
                UniqueIdentifier = UniqueIdentifier,
                UseSenderAsFrom = UseSenderAsFrom,
                UseOriginalBody = UseOriginalBody,
            };

            // Null entries in usedProperties are skipped; for the rest the cache key comes from
            // the controller's out parameter, not from ExtractKey.
            foreach (PropertyInfo propInfo in usedProperties)
            {
                if (propInfo != null)
                {
                    RenderSourceKeyPair key;
                    object data = storeController.GetValue(propInfo, out key);
                    // A null value is not stored, so GetString later gives an empty string and the
                    // other getters give null, just as for a property that was never requested.
                    if (data != null)
                    {
                        _properties.SetValue(key, data);
                    }
                }
            }
        }

        public void SetValue(PropertyInfo propInfo, object value)
        {
            // Writes straight into the current cache and replaces any value UpdateProperties
            // stored under the same key; the cache must already exist.
            RenderSourceKeyPair key = RenderedImprintHelpers.ExtractKey(propInfo);
            _properties.SetValue(key, value);
        }

        public string GetString(PropertyInfo propInfo)
        {
            RenderSourceKeyPair key = RenderedImprintHelpers.ExtractKey(propInfo);
            // A property with no key and an uncached one both give an empty string, but a cached
            // value that is not a string gives null.
            if (key == null) return string.Empty;

            if (!_properties.Contains(key))
                return string.Empty;

            return _properties.GetValue(key) as string;
        }

        public MarkupImage GetImage(PropertyInfo propInfo)
        {
            RenderSourceKeyPair key = RenderedImprintHelpers.ExtractKey(propInfo);
            // MarkupImage is returned as null on the other paths, so this default is null too and
            // every miss ends the same way.
            if (key == null) return default(MarkupImage);

            if (!_properties.Contains(key))
                return null;

            // Only System.Drawing.Image values are wrapped; any other cached object gives null.
            System.Drawing.Image image = _properties.GetValue(key) as System.Drawing.Image;

            if (image != null)
                return new MarkupImage(image);

            return null;
        }

        public DateTime? GetDateTime(PropertyInfo propInfo)
        {
            RenderSourceKeyPair key = RenderedImprintHelpers.ExtractKey(propInfo);
            if (key == null) return null;

            if (!_properties.Contains(key))
                return null;

            // The as cast to a nullable type yields null unless the stored object is a boxed
            // DateTime.
            return _properties.GetValue(key) as DateTime?;
        }

        public IFormatWriter GetFormatWriter(PropertyInfo propInfo)
        {
            RenderSourceKeyPair key = RenderedImprintHelpers.ExtractKey(propInfo);
            if (key == null) return null;

            if (!_properties.Contains(key))
                return null;

            return _properties.GetValue(key) as IFormatWriter;
        }

        public bool? GetBoolean(PropertyInfo propInfo)
        {
            RenderSourceKeyPair key = RenderedImprintHelpers.ExtractKey(propInfo);
            if (key == null) return default(bool?);

            if (!_properties.Contains(key))
                return null;

            return _properties.GetValue(key) as bool?;
        }

        public int? GetInteger(PropertyInfo propInfo)
        {
            RenderSourceKeyPair key = RenderedImprintHelpers.ExtractKey(propInfo);
            if (key == null) return default(int?);

            if (!_properties.Contains(key))
                return null;

            // No conversion is attempted: a boxed long or a numeric string gives null, and only a
            // boxed int comes back.
            return _properties.GetValue(key) as int?;
        }

        public List<IInsertableObject> GetFields(List<Type> specifiedTypes, List<string> specifiedSources)
        {
            // Built with a null envelope and none of this instance's settings, so the field list
            // depends on the controller alone and on no message.
            PropertyStoreController controller = new PropertyStoreController(null);
            return controller.GetFields(specifiedTypes, specifiedSources);
        }

        public void Dispose()
        {
            // Only drops references and disposes none of the objects; afterwards UpdateProperties
            // must run again before any getter is used.
            if (Categorizer != null)
                Categorizer = null;

            if (_properties != null)
                _properties = null;

            if (DomSplitter != null)
                DomSplitter = null;

            if (Recipient != null)
                Recipient = null;
        }
    }
}
