using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Xml.Serialization;
using Melmeto.Common;
using Melmeto.Common.Attributes;
using Melmeto.Common.Imaging;
using Melmeto.Data.Converters;
using Melmeto.Data.Converters.Attributes;
using Melmeto.Data.Templates.Renderer.Helpers;
using Melmeto.Data.Templates.Resources;

namespace Melmeto.Data.Templates.Components
{
    /// <summary>
    /// Renders a set of pre-defined social media icons.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(HyperlinkedImage))]
    [SupportedProducts(SupportedProductFlags.AllProducts)]
    [Renderer.Helpers.InsertableComponent("SocialMediaStrip", "Melmeto.Data.Templates.Components.SocialMediaStrip")]
    public sealed class SocialMediaStrip : ListOfFields, ICopy<SocialMediaStrip>
    {
        #region Private instance fields

        private readonly string _defaultDisplayName = Localize.SocialMediaStrip_DefaultDisplayName_Social_Media_Strip;

        #endregion

        #region Constructors and Destructor

        /// <summary>
        /// Default constructor.
        /// Prefer this constructor for Serialization and in contexts that don't need an IPart (e.g WebConsole)
        /// otherwise use the constructor that accepts an IPart
        /// </summary>
        public SocialMediaStrip()
        {
            // The base setter is called even though the DisplayName getter below always returns
            // the localized default.
            DisplayName = _defaultDisplayName;
            CustomLayout = false;
        }

        /// <summary>
        /// For use in DesignTime.
        /// </summary>
        /// <param name="part"></param>
        public SocialMediaStrip(PartBase part)
            : base(part)
        {
            DisplayName = _defaultDisplayName;
            CustomLayout = false;

            //create a sample version of this component with default properties
            LabeledFieldCollection labeledFieldCollection = new LabeledFieldCollection(part);

            // The sample icons are looked up by key in the helper's default image table, so each
            // key must exist there or construction throws.
            SocialMediaStripHelpers.AddSocialMediaIcon(SocialMediaStripHelpers.DefaultImagePaths["Facebook"],
                                                       "Facebook",
                                                       "http://www.facebook.com",
                                                       part,
                                                      labeledFieldCollection);

            SocialMediaStripHelpers.AddSocialMediaIcon(SocialMediaStripHelpers.DefaultImagePaths["Twitter"],
                                                       "Twitter",
                                                       "http://www.twitter.com",
                                                       part,
                                                       labeledFieldCollection);

            SocialMediaStripHelpers.AddSocialMediaIcon(SocialMediaStripHelpers.DefaultImagePaths["LinkedIn"],
                                                       "LinkedIn",
                                                       "http://www.linkedin.com",
                                                       part,
                                                       labeledFieldCollection);

            SocialMediaStripHelpers.AddSocialMediaIcon(SocialMediaStripHelpers.DefaultImagePaths["YouTube"],
                                                       "YouTube",
                                                       "http://www.youtube.com",
                                                       part,
                                                       labeledFieldCollection);


            Fields = labeledFieldCollection;
            Layout = FieldLayout.Grid;
            // One column per icon lays the four sample icons out in a single row.
            GridColumnsBacking = Fields.Count;
        }

        /// <summary>
        /// Copy Constructor.
        /// </summary>
        /// <param name="other"></param>
        public SocialMediaStrip(SocialMediaStrip other)
            : base(other)
        {
        }

        /// <summary>
        /// CopyFrom InternalCopyFrom.
        /// </summary>
        /// <param name="other"></param>
        protected override void InternalCopyFrom(object other)
        {
            // A non-SocialMediaStrip argument becomes null here, so CopyFrom receives null.
            CopyFrom(other as SocialMediaStrip);
        }

        #endregion

        #region ICopy<SocialMediaStrip> Members

        /// <summary>
        /// CopyFrom.
        /// </summary>
        /// <param name="other"></param>
        public void CopyFrom(SocialMediaStrip other)
        {
            base.CopyFrom(other);
        }

        #endregion

        #region Public instance properties

        /// <summary>
        /// The default display name used for new instances of SocialMediaStrip.
        /// </summary>
        [LocalizedDefaultValue(typeof (SocialMediaStrip), "SocialMediaStrip_DefaultDisplayName_Social_Media_Strip")]
        [Browsable(false)]
        public override string DisplayName
        {
            // Always the localized default, whatever was assigned through the base setter.
            get
            {
                return _defaultDisplayName;
            }
        }

        /// <summary>
        /// Category for this object (used by the designer)
        /// </summary>
        public override string Category
        {
            get
            {
                return Localize.SocialMediaStrip_Category_Dynamic_Content;
            }
        }

        /// <summary>
        /// Determines where in the list of available controls this one is shown
        /// </summary>
        public override string CategorySort
        {
            get
            {
                // Sort key compared as a string, so it is zero padded to order correctly against
                // keys of other lengths.
                return "006";
            }
        }

        /// <summary>
        /// Shown as a tip for the inserted control.
        /// </summary>
        public override string Description
        {
            get
            {
                return Localize.SocialMediaStrip_Description_Social_media_links__pre_loaded_with_Facebook__Linked_In__Twitter_and_YouTube_;
            }
        }

        /// <summary>
        /// Image for this object.
        /// </summary>
        public override Icon Icon
        {
            get
            {
                return Icons.ImageStrip;
            }
        }

        /// <summary>
        /// CreateFragment.
        /// </summary>
        /// <param name="part"></param>
        /// <returns></returns>
        public override IFragment CreateFragment(PartBase part)
        {
            return new SocialMediaStrip(part);
        }

        //overridden to return a new copy rather than copying the original pointer
        //which is needed since the class is used by refrence rather than by value
        /// <summary>
        /// Clone this instance of the SocialMediaStrip.
        /// </summary>
        /// <returns>Returns a clone of this instance of the SocialMediaStrip.</returns>
        public override object Clone()
        {
            return new SocialMediaStrip(this);
        }

        /// <summary>
        /// Gets the type that this object will create.
        /// </summary>
        public override Type ComponentType
        {
            get
            {
                // The strip reports MarkupImage as the type it creates, not its own type.
                return typeof (MarkupImage);
            }
        }

        /// <summary>
        /// Get or set the _fields property.
        /// </summary>
        [LocalizedDisplayName(typeof(ListOfFields), "ListOfFields_Fields_DisplayName")]
        [LocalizedDescription(typeof(ListOfFields), "ListOfFields_Fields_Description")]
        [LocalizedCategory(typeof(ListOfFields), "ListOfFields_Fields_Category")]
        [Editor("Melmeto.Common.UI.Editors.SocialMediaStripUITypeEditor, Melmeto.Common.UI.Editors, Culture=neutral",
                typeof(UITypeEditor))]
        [XmlIgnore]
        [Browsable(false)]
        public override LabeledFieldCollection Fields
        {
            get
            {
                return base.Fields;
            }
            set
            {
                // A null collection is ignored, so Fields never goes back to null once it has been
                // set.
                if (value == null) return;

                // The old field count is taken before the base setter runs; on a first assignment
                // with no fields yet, the new count stands in, so the check below always resizes.
                int count = value.Count;
                if (base.Fields != null)
                {
                    count = base.Fields.Count;
                }

                base.Fields = value;

                // Only a column count that matched the old field count is resized, so a strip
                // whose columns track its icons still shows one row after icons are added or
                // removed; a column count set by hand is kept. Example: 4 icons and 4 columns, set
                // to 5 icons, gives 5 columns; 4 icons and 2 columns stays at 2.
                if (GridColumnsBacking == count)
                    GridColumnsBacking = base.Fields.Count;

                // Refreshes cached property descriptors so the property grid rebuilds against the
                // new collection.
                TypeDescriptor.Refresh(this);
            }
        }

        #endregion

        #region Public instance methods

        /// <summary>
        /// We need to do this manually
        /// </summary>
        /// <returns></returns>
        public override DialogResult ShowSmartTag()
        {
            // Layout is ensured before the Fields editor opens; declining the editor maps to
            // Cancel.
            EnsureLayout();

            // The property is looked up by name, so renaming Fields would make this lookup return
            // null.
            if (!Fragment.EditProperty(this, typeof (SocialMediaStrip).GetProperty("Fields")))
                return DialogResult.Cancel;

            return DialogResult.OK;
        }

        #endregion
    }
}
