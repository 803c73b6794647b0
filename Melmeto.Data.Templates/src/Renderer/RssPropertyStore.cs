/*
 * Property store registered under the "RSS" source. It describes RSS item fields through
 * attributes on its properties and answers value lookups from a private dictionary keyed by
 * property key. GetPropertyInfo reflects over the type's own instance properties, public and
 * non-public. The attributes on each property supply category, display name, description, user
 * property name and sort order.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Melmeto.Common;
using Melmeto.Common.Attributes;
using Melmeto.Common.Rss;
using Melmeto.Messaging;

namespace Melmeto.Data.Templates.Renderer
{
	[PropertyStoreSource("RSS")]
    [SupportedProducts()]
	internal class RssPropertyStore : IPropertyStore
	{
        public IEnvelope Envelope { get; set; }

        private readonly Dictionary<string, object> _properties = new Dictionary<string, object>();

        public RssPropertyStore()
        {
        }

        public object GetValue(RenderProperties.RenderSourceKeyPair sourceKeyPair)
        {
            // Only the key of the pair is used; the source is not checked. The dictionary's
            // default comparer makes the match exact and case-sensitive, and a key that is not
            // found returns null.
            if (this._properties.ContainsKey(sourceKeyPair.Key))
            {
                return this._properties[sourceKeyPair.Key];
            }
            return null;
        }

        public PropertyInfo[] GetPropertyInfo()
        {
            // Envelope is a public instance property too, so it is returned alongside the
            // attributed fields even though it carries none of those attributes.
            return this.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic);
        }


        /// <summary>
        /// The sort strings rank the fields Title 0010, Description 0020, Author 0030, PubDate
        /// 0040, Comments 0050, LinkAsString 0060, which differs from the order they are declared
        /// in.
        /// </summary>
        [LocalizedCategory(typeof(RssItem), "RssItem_Title_Category")]
        [LocalizedDisplayName(typeof(RssItem), "RssItem_Title_DisplayName")]
        [LocalizedDescription(typeof(RssItem), "RssItem_Title_Description")]
        [UserPropertyName("RSS", "RSSTitle")]
        [Sort("0010")]
        [SupportedProducts()]
        public string Title { get; set; }

		/// <summary>
		/// The second UserPropertyName argument carries an "RSS" prefix, so the key differs from
		/// the C# property name.
		/// </summary>
		[LocalizedCategory(typeof(RssItem), "RssItem_LinkAsString_Category")]
        [LocalizedDisplayName(typeof(RssItem), "RssItem_LinkAsString_DisplayName")]
        [LocalizedDescription(typeof(RssItem), "RssItem_LinkAsString_Description")]
		[UserPropertyName("RSS", "RSSLinkAsString")]
		[Sort("0060")]
        [SupportedProducts()]
		public string LinkAsString { get; set; }

		[LocalizedCategory(typeof(RssItem), "RssItem_Description_Category")]
        [LocalizedDisplayName(typeof(RssItem), "RssItem_Description_DisplayName")]
        [LocalizedDescription(typeof(RssItem), "RssItem_Description_Description")]
		[UserPropertyName("RSS", "RSSDescription")]
		[Sort("0020")]
        [SupportedProducts()]
	    public string Description { get; set; }

		[LocalizedCategory(typeof(RssItem), "RssItem_Author_Category")]
		[LocalizedDisplayName(typeof(RssItem), "RssItem_Author_DisplayName")]
		[LocalizedDescription(typeof(RssItem), "RssItem_Author_Description")]
		[UserPropertyName("RSS", "RSSAuthor")]
		[Sort("0030")]
        [SupportedProducts()]
		public string Author { get; set; }
		
		[LocalizedCategory(typeof(RssItem), "RssItem_Comments_Category")]
		[LocalizedDisplayName(typeof(RssItem), "RssItem_Comments_DisplayName")]
		[LocalizedDescription(typeof(RssItem), "RssItem_Comments_Description")]
		[UserPropertyName("RSS", "RSSComments")]
		[Sort("0050")]
        [SupportedProducts()]
		public string Comments { get; set; }
		
		[LocalizedCategory(typeof(RssItem), "RssItem_PubDate_Category")]
		[LocalizedDisplayName(typeof(RssItem), "RssItem_PubDate_DisplayName")]
		[LocalizedDescription(typeof(RssItem), "RssItem_PubDate_Description")]
		[UserPropertyName("RSS", "RSSPubDate")]
		[Sort("0040")]
        [SupportedProducts()]
		public DateTime PubDate { get; set; }
	}
}
