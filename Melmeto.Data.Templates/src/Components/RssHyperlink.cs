/*
 * Declares a hyperlink component for RSS items. Its link text and link are expandable fields bound
 * to "RSSTitle" and "RSSLinkAsString" of the "RSS" source. The part constructor creates the three
 * RssExpandableField instances, and CopyFrom replaces them with the results of cloning the other
 * object's fields rather than sharing its references. Smart tags are switched off, the content
 * properties are hidden from property grids and XML serialization, and the display name getter
 * returns a fixed localized default.
 */
using Melmeto.Common;
using Melmeto.Common.Attributes;
using Melmeto.Data.Templates.Renderer.Helpers;
using Melmeto.Data.Templates.Renderer.Interfaces;
using Melmeto.Data.Templates.Resources;
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Melmeto.Data.Templates.Components
{
    [InsertableComponentAttribute("RssHyperlink", "Melmeto.Data.Templates.Components.RssHyperlink")]
    [Serializable]
    [SupportedProducts(default(SupportedProductFlags))]
    public class RssHyperlink : Hyperlink, ICopy<RssHyperlink>
    {
        /// <summary>
        /// The field initializer runs for each instance before any constructor body, so both
        /// constructors can read it.
        /// </summary>
        private readonly string _defaultDisplayName = Localize.RssHyperlink_DefaultDisplayName_RSS_Title__as_hyperlink_;

        /// <summary>
        /// This constructor sets only the display name. LinkText, Link and Title are created only
        /// by the part constructor.
        /// </summary>
        public RssHyperlink()
        {
            DisplayName = _defaultDisplayName;
        }

        #region Constructors

        [XmlIgnore]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override bool ShowSmartTagOnNew
        {
            get
            {
                return false;
            }
        }

        [XmlIgnore]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override bool HasSmartTag
        {
            get
            {
                return false;
            }
        }

        public RssHyperlink(PartBase part)
            : base(part)
        {
            DisplayName = _defaultDisplayName;
            // LinkText and Link each get one bound field, while Title is created with no AddField
            // call.
            LinkText = new RssExpandableField(part);
            LinkText.AddField("RSS", "RSSTitle");
            Link = new RssExpandableField(part);
            Link.AddField("RSS", "RSSLinkAsString");
            Title = new RssExpandableField(part);
        }
        public RssHyperlink(RssHyperlink other)
            : base(other)
        {
            other.DisplayName = _defaultDisplayName;
        }
        protected override void InternalCopyFrom(object other)
        {
            CopyFrom(other as RssHyperlink);
        }

        /// <summary>
        /// other must not be null, because after base.CopyFrom each line dereferences its fields.
        /// Each as cast yields null if a clone is not an RssExpandableField.
        /// </summary>
        public void CopyFrom(RssHyperlink other)
        {
            base.CopyFrom(other);
            LinkText = other.LinkText.Clone() as RssExpandableField;
            Link = other.Link.Clone() as RssExpandableField;
            Title = other.Title.Clone() as RssExpandableField;
        }
        #endregion

        /// <summary>
        /// Both overrides only forward to the base, and they exist to attach XmlIgnore and
        /// Browsable(false) to these members.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public override ExpandableFieldPart LinkTextContent
        {
            get
            {
                return base.LinkTextContent;
            }
            set
            {
                base.LinkTextContent = value;
            }
        }

        [XmlIgnore]
        [Browsable(false)]
        public override ExpandableFieldPart LinkContent
        {
            get
            {
                return base.LinkContent;
            }
            set
            {
                base.LinkContent = value;
            }
        }

        /// <summary>
        /// The getter always returns _defaultDisplayName. Values the constructors assign to
        /// DisplayName go to the inherited setter and are not what this getter reports.
        /// </summary>
        [LocalizedDefaultValue(typeof(RssExpandableField), "RssHyperlink_DefaultDisplayName_RSS_Title__as_hyperlink_")]
        [Browsable(false)]
        public override string DisplayName
        {
            get { return _defaultDisplayName; }
        }

        [XmlIgnore]
        public override string Category
        {
            get { return Localize.RssHyperlink_Category_RSS_Item_Fields; }
        }

        [XmlIgnore]
        public override string Description
        {
            get { return Localize.RssHyperlink_Description_The_Title_of_the_RSS_item_as_a_hyperlink; }
        }

        public override string Sort { get { return "0015"; } }

        /// <summary>
        /// Returning Category makes the sort key the localized category text rather than a fixed
        /// digit string.
        /// </summary>
        public override string CategorySort { get { return Category; } }

        public override IFragment CreateFragment(PartBase part)
        {
            return new RssHyperlink(part);
        }

        public override object Clone()
        {
            return new RssHyperlink(this);
        }
    }
}
