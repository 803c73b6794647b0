/*
 * Implements IRenderProperties for the design preview, where no real values exist. String lookups
 * return the property's display name wrapped in braces as a placeholder. Image, date, format
 * writer, boolean and integer lookups return null, and the update and set calls do nothing.
 * Display names are read from DisplayNameAttribute through CustomAttributesCache and kept in a
 * static dictionary that all instances share.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using Melmeto.Common.Imaging;
using Melmeto.Data.Converters;
using Melmeto.Data.Converters.DOM;
using Melmeto.DirectoryServices;
using Melmeto.Messaging;
using Melmeto.Data.Templates.RenderProperties;

namespace Melmeto.Data.Templates.Renderer
{
    // This class generates the correct format of the selected 
    // properties required by the UI minus the actual values
	internal class DesignRenderProperties : IRenderProperties, IDisposable
    {
        /// <summary>
        /// Shared by every instance for the life of the process. Only properties that carry a
        /// DisplayNameAttribute get an entry, so a property without one is looked up again on every
        /// call.
        /// </summary>
        private static readonly Dictionary<PropertyInfo, string> DisplayNameCache = new Dictionary<PropertyInfo, string>();
        
        public CategorizerBase<string, MailUser> Categorizer { get; set; }
        public DOMSplitter DomSplitter { get; set; }
        public Guid UniqueIdentifier { get; set; }
        public bool UseSenderAsFrom { get; set; }
		public MailUser Recipient { get; set; }
        public bool UseOriginalBody { get; set; }

        public void UpdateProperties(IEnvelope envelope, IEnumerable<PropertyInfo> usedProperties)
        {
            // N/A in Render Preview.
        }

		public void SetValue(PropertyInfo propInfo, object value)
		{
			// N/A in Render Preview.
		}

        public string GetString(PropertyInfo propInfo)
        {
            // The display name is resolved first. A null propInfo, or a property without a
            // DisplayNameAttribute, gives an empty key, and that becomes an empty string below.
            return GetString(GetDisplayName(propInfo));
        }

        public string GetString(string propertyKey)
        {
            if (string.IsNullOrEmpty(propertyKey))
            {
                return string.Empty;
            }

            // Doubled braces are escapes in string.Format, so the key "Title" becomes "{Title}".
            // That placeholder is what the preview shows in place of a value.
            return string.Format("{{{0}}}", propertyKey);
        }

        public MarkupImage GetImage(PropertyInfo propInfo)
        {
            // Preview supplies no images, so null comes back. The date, format writer, boolean and
            // integer getters below behave the same way.
            return null;
        }

        public MarkupImage GetImage(string propertyKey)
        {
            return null;
        }

        public DateTime? GetDateTime(PropertyInfo propInfo)
        {
            return null;
        }

        public IFormatWriter GetFormatWriter(PropertyInfo propInfo)
        {
            return null;
        }

        public bool? GetBoolean(PropertyInfo propInfo)
        {
            return null;
        }

        public int? GetInteger(PropertyInfo propInfo)
        {
            return null;
        }

        private static string GetDisplayName(PropertyInfo propInfo)
        {
            if (propInfo == null)
            {
                return string.Empty;
            }

            // A hit returns the stored name, which may be an empty string if the attribute's
            // DisplayName was empty.
            if (DisplayNameCache.ContainsKey(propInfo))
            {
                return DisplayNameCache[propInfo];
            }
            
            object attribute = CustomAttributesCache.GetCustomAttribute<DisplayNameAttribute>(propInfo);

            if (attribute != null)
            {
                // The cache helper returns object, so it is cast here. A non-null result that is
                // not a DisplayNameAttribute is cached as an empty string.
                var displayNameAttribute = attribute as DisplayNameAttribute;
                string displayName = displayNameAttribute == null
                                         ? string.Empty
                                         : displayNameAttribute.DisplayName;

                DisplayNameCache.Add(propInfo, displayName);

                return displayName;
            }
            
            return string.Empty;
        }

        public List<IInsertableObject> GetFields(List<Type> specifiedTypes, List<string> specifiedSources)
        {
            // A new controller is built with a null argument on each call. The field list comes
            // entirely from it, not from this class's own properties.
            var propertyStoreController = new PropertyStoreController(null);
            return propertyStoreController.GetFields(specifiedTypes, specifiedSources);
        }

        #region Implementation of IDisposable

        public void Dispose()
        {
            // References are only dropped here, not disposed. UniqueIdentifier and the two flags
            // keep their values.
            Categorizer = null;
            DomSplitter = null;
            Recipient = null;
        }

        #endregion
    }
}
