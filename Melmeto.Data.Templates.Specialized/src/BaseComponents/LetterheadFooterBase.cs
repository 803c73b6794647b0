/*
 * Arranges a letterhead footer zone's grid of assets according to a chosen design type and offers
 * that type as a set of design variants. Setting Type marks the zone for layout and rebuilds its
 * assets with that type's fonts. OnLayout later disconnects the assets and places them per type,
 * holding change notifications back while it works. The footer reuses the header's LetterheadType
 * enum, so it offers all five values, but only Plain and Classic have a footer layout. Variants
 * are produced by iterating Type over every enum value, and one of them can be copied back into
 * this zone through AdoptVariant.
 */
using Melmeto.Common;
using Melmeto.Data.Converters;
using Melmeto.Data.Converters.FormatWriters;
using static Melmeto.Data.Templates.Components.StructuredLayout;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Xml.Serialization;

namespace Melmeto.Data.Templates.Specialized.BaseComponents
{
    public abstract class LetterheadFooterBase : ZoneBase, ICopy<LetterheadFooterBase>, IProvideClassDesignVariants, IProvidePermutedDesignVariants, ICanAdoptDesignVariant
    {
        /// <summary>
        /// Backing field for Type; CopyFrom writes it directly, so copying skips the setter's
        /// relayout and change event.
        /// </summary>
        LetterheadHeaderBase.LetterheadType _letterheadFooterType;

        protected abstract override void InternalCopyFrom(object other);

        /// <summary>
        /// Only PersonalBlock is given a cell here, at row 1, column 0.
        /// </summary>
        private void LayoutPlain()
        {
            Assets[(int)AssetIndex.PersonalBlock].Row = 1;
            Assets[(int)AssetIndex.PersonalBlock].Column = 0;
        }

        /// <summary>
        /// Places PersonalBlock and ContactBlock side by side in row 0. r++ yields 0 before
        /// incrementing, so ContactBlock also lands in row 0, in column 1. Logo.ColorSwatch[0]
        /// colours the borders and ContactBlock's constant text, so the logo's swatch needs at
        /// least one entry.
        /// </summary>
        private void LayoutClassic()
        {
            int r = 0;
            Assets[(int)AssetIndex.PersonalBlock].Row = r;
            Assets[(int)AssetIndex.PersonalBlock].Column = 0;
            Assets[(int)AssetIndex.PersonalBlock].CellFormat.Alignment.Vertical = Align.VerticalAlignment.top;
            // Clearing Same lets the sides differ, so only the top and right edges get the 1-wide
            // solid line set below.
            Assets[(int)AssetIndex.PersonalBlock].CellFormat.Border.Same = false;
            Assets[(int)AssetIndex.PersonalBlock].CellFormat.Border.Top = new BorderFormat(1, BorderFormat.BorderStyle.Solid, Logo.ColorSwatch[0]);
            Assets[(int)AssetIndex.PersonalBlock].CellFormat.Border.Right = new BorderFormat(1, BorderFormat.BorderStyle.Solid, Logo.ColorSwatch[0]);
            Assets[(int)AssetIndex.PersonalBlock].CellFormat.Padding.Same = false;
            Assets[(int)AssetIndex.PersonalBlock].CellFormat.Padding.Top = new SizedFormat(1);
            Assets[(int)AssetIndex.PersonalBlock].CellFormat.Padding.Right = new SizedFormat(1);
            // Keeps the personal block's text unwrapped within its cell; its grey text contrasts
            // with the swatch-coloured border.
            Assets[(int)AssetIndex.PersonalBlock].CellFormat.NoWrap = true;
            PersonalBlock.CharacterStyle.ForegroundColor = Color.Gray;

            Assets[(int)AssetIndex.ContactBlock].Row = r++;
            Assets[(int)AssetIndex.ContactBlock].Column = 1;
            ContactBlock.CharacterStyle.ForegroundColor = Color.Gray;
            ContactBlock.ConstantStyle.ForegroundColor = Logo.ColorSwatch[0];
        }

        /// <summary>
        /// Does nothing until the zone sits in a part that has a designer, or when CustomLayout
        /// says the user has taken over the placement.
        /// </summary>
        protected override void OnLayout()
        {
            if (Part == null)
                return;
            if (Part.Designer == null) return;
            if (CustomLayout) return;

            // Notifications are held while many asset properties change. The finally block resumes
            // them and grows the grid even when the layout throws, so notifications are
            // never left suspended.
            SuspendChangeNotifications();
            try
            {
                DisconnectAssetsFromGrid();
                switch (Type)
                {
                    case LetterheadHeaderBase.LetterheadType.Plain:
                        LayoutPlain();
                        break;
                    case LetterheadHeaderBase.LetterheadType.Classic:
                        LayoutClassic();
                        break;
                    default:
                        // Reached by Sidebar, Elegant and Boxed, since only Plain and Classic have
                        // footer layouts; these fall back to the plain placement.
                        LayoutPlain();
                        break;
                }
            }
            finally
            {
                ResumeChangeNotifications();
                EnsureGridIsLargeEnough();
            }
        }

        protected override void PostSerializeSwatch()
        {
            SuspendChangeNotifications();
            ResumeChangeNotifications();
        }

        /// <summary>
        /// Has the same guards as OnLayout, so a zone with CustomLayout keeps its current assets.
        /// Otherwise the assets are rebuilt from the part, and Classic then sets both text blocks
        /// to Verdana 7.5. Plain, like any unlisted type, keeps the fonts CreateAssets gave.
        /// </summary>
        protected override void InitializeAssets()
        {
            if (Part == null)
                return;
            if (Part.Designer == null) return;
            if (CustomLayout) return;

            CreateAssets(Part);

            switch (Type)
            {
                case LetterheadHeaderBase.LetterheadType.Plain:
                    // Nothing to do here.
                    break;
                case LetterheadHeaderBase.LetterheadType.Classic:
                    PersonalBlock.CharacterStyle.FontFace = "Verdana";
                    PersonalBlock.CharacterStyle.FontSizeFloat = 7.5f;
                    ContactBlock.CharacterStyle.FontFace = "Verdana";
                    ContactBlock.CharacterStyle.FontSizeFloat = 7.5f;
                    break;
            }
        }

        protected override string DefaultDisplayName { get { return "Letterhead Footer"; } }

        public LetterheadFooterBase()
        {
        }

        public LetterheadFooterBase(IInsertableObject insertableObject, PartBase part)
            : base(insertableObject, part)
        {
        }

        public LetterheadFooterBase(LetterheadFooterBase other)
            : base(other)
        {
        }

        public void CopyFrom(LetterheadFooterBase other)
        {
            base.CopyFrom(other);
            // Assigned straight into the field after base.CopyFrom, so no layout or change event
            // fires here; AdoptVariant raises the event afterwards.
            _letterheadFooterType = other._letterheadFooterType;
        }

        [DisplayName("Letterhead Footer Type")]
        [Description("Type of letterhead footer")]
        [Category("Appearance")]
        [DefaultValue(LetterheadHeaderBase.LetterheadType.Plain)]
        [TypeConverter(typeof(EnumConverter<LetterheadHeaderBase.LetterheadType>))]
        public LetterheadHeaderBase.LetterheadType Type
        {
            get { return _letterheadFooterType; }
            set
            {
                // Setting the current value again does nothing. A real change requests layout,
                // rebuilds the assets, then signals. Example: Plain to Classic recreates the
                // assets and sets both blocks to Verdana 7.5 before OnLayout puts them in row 0.
                if (value != _letterheadFooterType)
                {
                    _letterheadFooterType = value;

                    NeedsLayout = true;
                    InitializeAssets();

                    FireChanged();
                }
            }
        }

        [XmlIgnore]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DesignVariantCollection ClassDesignVariants
        {
            get
            {
                // The source is a factory that builds a new fragment for this part through
                // CreateFragment, not this zone itself. The variants are keyed on "Type" across
                // every LetterheadType value and its description. Part must be non-null here
                // because Part.Designer is read.
                DesignVariantCollection list = new DesignVariantCollection();

                list.IterateProperty(
                     (func) => (LetterheadFooterBase)CreateFragment(Part)
                     , Part.Designer
                     , "Type"
                     , typeof(LetterheadHeaderBase.LetterheadType).GetEnumValues()
                     , EnumDescriptionAttribute.GetDescriptions(typeof(LetterheadHeaderBase.LetterheadType))
                     , "Letterhead Footer"
                     );

                return list;
            }
        }

        private DesignVariantCollection LogoTweaks(int significantColours)
        {
            return new DesignVariantCollection();
        }

        [Browsable(false)]
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DesignVariantCollection PermutedDesignVariants
        {
            get
            {
                // Unlike ClassDesignVariants, the iteration starts from this zone. Each resulting
                // Type variant is then permuted against "Logo", using what LogoTweaks(3) returns
                // for that variant's design clone.
                DesignVariantCollection list = new DesignVariantCollection();

                list.IterateProperty<LetterheadFooterBase>(
                     this
                     , Part.Designer
                     , "Type"
                     , typeof(LetterheadHeaderBase.LetterheadType).GetEnumValues()
                     , EnumDescriptionAttribute.GetDescriptions(typeof(LetterheadHeaderBase.LetterheadType))
                     , "Letterhead Footer"
                     );

                return list.PermuteWithRespectTo<LetterheadFooterBase>("Logo", (thisVariant) =>
                    ((LetterheadFooterBase)thisVariant.DesignClone).LogoTweaks(3)
                    );
            }
        }

        /// <summary>
        /// Only a DesignVariant typed for LetterheadFooterBase is copied in, and any other variant
        /// is ignored. FireChanged runs in both cases.
        /// </summary>
        public void AdoptVariant(IDesignVariant variantToAdopt)
        {
            var variant = variantToAdopt as DesignVariant<LetterheadFooterBase>;
            if (variant != null)
                CopyFrom(variant.TypedDesignClone);
            FireChanged();
        }
    }
}
