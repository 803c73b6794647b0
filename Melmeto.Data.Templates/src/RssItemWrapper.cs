/*
 * Adapts an RssItem so it can be offered as an insertable component, adding display metadata that
 * is excluded from XML serialization, so only the RssItem members are written.
 */
using System.Drawing;
using System.Xml.Serialization;
using Melmeto.Common;
using Melmeto.Common.Attributes;
using Melmeto.Common.Rss;
using Melmeto.Data.Templates.Renderer.Helpers;
using Melmeto.Data.Templates.Renderer.Interfaces;

namespace Melmeto.Data.Templates
{
    [InsertableComponent("RssItem", "Melmeto.Common.Rss.RssItem")]
    [SupportedProducts(SupportedProductFlags.None)]
    public class RssItemWrapper : RssItem, IInsertableComponent
    {
        /// <summary>
        /// Leaves DisplayName null; XmlSerializer needs a parameterless constructor to create
        /// instances.
        /// </summary>
        public RssItemWrapper()
        {
        }

        public RssItemWrapper(string displayName)
        {
            DisplayName = displayName;
        }

        [XmlIgnore]
        public string DisplayName { get; private set; }
        
        /// <summary>
        /// Exposes RssItem's own Description through the interface explicitly.
        /// </summary>
        string IInsertableObject.Description
        {
            get { return base.Description; }
        }

        [XmlIgnore] public string Category { get; private set; }

        [XmlIgnore]
        public string CategorySort { get; private set; }

        [XmlIgnore] public Icon Icon { get; private set; }

        [XmlIgnore]
        public string Key { get; private set; }

        [XmlIgnore]
        public string Sort { get; private set; }

        /// <summary>
        /// Returns 0 for every other item, including itself. Sorting with it
        /// therefore does not give a meaningful order.
        /// </summary>
        public int CompareTo(IInsertableObject other)
        {
            // A null other sorts after this item.
            if (other == null)
            {
                return -1;
            }
            return 0;
        }
    }
}
