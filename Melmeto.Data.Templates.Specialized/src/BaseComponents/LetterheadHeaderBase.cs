/*
 * Declares the letterhead design types shared by header and footer zones, and arranges a header
 * zone's assets to match the chosen one. Changing Type rebuilds the assets with per-type fonts and
 * flags the zone for layout. OnLayout then places Logo and AddressBlock for Plain, or the personal
 * and contact blocks for Classic, with notifications paused. The same Type property drives the
 * design variants the designer lists, and AdoptVariant copies a chosen variant, including its
 * type, back into this zone.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Xml.Serialization;
using Melmeto.Common;
using Melmeto.Data.Converters.FormatWriters;
using static Melmeto.Data.Templates.Components.StructuredLayout;

namespace Melmeto.Data.Templates.Specialized.BaseComponents
{
    public abstract class LetterheadHeaderBase : ZoneBase, ICopy<LetterheadHeaderBase>, IProvideClassDesignVariants, IProvidePermutedDesignVariants, ICanAdoptDesignVariant
    {
        /// <summary>
        /// Backing field for Type; CopyFrom assigns it without going through the setter.
        /// </summary>
        LetterheadType _letterheadHeaderType;

        /// <summary>
        /// Declaration order makes Plain the value 0, which matches both the field's initial value
        /// and the property's DefaultValue. The footer uses this enum as well. Only Plain and
        /// Classic have layouts of their own, so Sidebar, Elegant and Boxed are laid out as Plain.
        /// </summary>
        public enum LetterheadType
        {
            Plain
          , Classic
          , Sidebar
          , Elegant
          , Boxed
        }

        protected abstract override void InternalCopyFrom(object other);

        /// <summary>
        /// Puts the logo and the address block side by side: row++ yields 0 before incrementing, so
        /// both land in row 0, in columns 0 and 1.
        /// </summary>
        private void LayoutPlain()
        {
            int row = 0;

            Assets[(int)AssetIndex.Logo].Row = row;
            Assets[(int)AssetIndex.Logo].Column = 0;

            Assets[(int)AssetIndex.AddressBlock].Row = row++;
            Assets[(int)AssetIndex.AddressBlock].Column = 1;
        }

        /// <summary>
        /// Same placement as the footer's Classic layout, both blocks in row 0, but with no
        /// borders, padding or alignment. Only the colours change, and ContactBlock's constant text
        /// takes Logo.ColorSwatch[0], so that swatch must not be empty.
        /// </summary>
        private void LayoutClassic()
        {
            int r = 0;

            Assets[(int)AssetIndex.PersonalBlock].Row = r;
            Assets[(int)AssetIndex.PersonalBlock].Column = 0;
            PersonalBlock.CharacterStyle.ForegroundColor = Color.Gray;

            Assets[(int)AssetIndex.ContactBlock].Row = r++;
            Assets[(int)AssetIndex.ContactBlock].Column = 1;
            ContactBlock.CharacterStyle.ForegroundColor = Color.Gray;
            ContactBlock.ConstantStyle.ForegroundColor = Logo.ColorSwatch[0];
        }

        /// <summary>
        /// Returns early without a part, a designer, or when CustomLayout is set. Otherwise every
        /// asset is first disconnected from the grid, so the type's placements start from a clear
        /// grid.
        /// </summary>
        protected override void OnLayout()
        {
            if (Part == null)
                return;
            if (Part.Designer == null) return;
            if (CustomLayout) return;

            SuspendChangeNotifications();
            try
            {
                DisconnectAssetsFromGrid();
                switch (Type)
                {
                    case LetterheadType.Plain:
                        LayoutPlain();
                        break;
                    case LetterheadType.Classic:
                        LayoutClassic();
                        break;
                    default:
                        // Sidebar, Elegant and Boxed have no header layout of their own; they fall
                        // back to the plain placement.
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
        /// Rebuilds the assets whenever the guards pass. Only Classic changes fonts, setting
        /// Verdana 7.5 on both text blocks, and types without a case here fall through untouched
        /// rather than throwing.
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
                case LetterheadType.Plain:
                    // Nothing to do here.
                    break;
                case LetterheadType.Classic:
                    PersonalBlock.CharacterStyle.FontFace = "Verdana";
                    PersonalBlock.CharacterStyle.FontSizeFloat = 7.5f;
                    ContactBlock.CharacterStyle.FontFace = "Verdana";
                    ContactBlock.CharacterStyle.FontSizeFloat = 7.5f;
                    break;
            }
        }

        protected override string DefaultDisplayName { get { return "Letterhead Header"; } }

        public LetterheadHeaderBase()
        {
        }

        public LetterheadHeaderBase(IInsertableObject insertableObject, PartBase part)
            : base(insertableObject, part)
        {
        }

        public LetterheadHeaderBase(LetterheadHeaderBase other)
            : base(other)
        {
        }

        /// <summary>
        /// The type is copied after the base state and straight into the field, so no relayout or
        /// change event happens until the caller raises one.
        /// </summary>
        public void CopyFrom(LetterheadHeaderBase other)
        {
            base.CopyFrom(other);
            _letterheadHeaderType = other._letterheadHeaderType;
        }

        [DisplayName("Letterhead Header Type")]
        [DefaultValue(LetterheadType.Plain)]
        [Category("Appearance")]
        [TypeConverter(typeof(EnumConverter<LetterheadType>))]
        [Description("Type of letterhead header")]
        public LetterheadType Type
        {
            get { return _letterheadHeaderType; }
            set
            {
                // Re-assigning the same value does nothing. A change flags layout, rebuilds assets
                // with the new type's fonts, then fires the change event.
                if (value != _letterheadHeaderType)
                {
                    _letterheadHeaderType = value;

                    NeedsLayout = true;
                    InitializeAssets();

                    FireChanged();

                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [XmlIgnore]
        [Browsable(false)]
        public DesignVariantCollection ClassDesignVariants
        {
            get
            {
                // Variants come from new fragments built by CreateFragment for this part, one per
                // LetterheadType value and labelled by its description, so this zone's own
                // settings are not the starting point.
                DesignVariantCollection list = new DesignVariantCollection();

                list.IterateProperty(
                     (func) => (LetterheadHeaderBase)CreateFragment(Part)
                     , Part.Designer
                     , "Type"
                     , typeof(LetterheadType).GetEnumValues()
                     , EnumDescriptionAttribute.GetDescriptions(typeof(LetterheadType))
                     , "Letterhead Header"
                     );

                return list;
            }
        }

        private DesignVariantCollection LogoTweaks(int significantColours)
        {
            return new DesignVariantCollection();
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [XmlIgnore]
        public DesignVariantCollection PermutedDesignVariants
        {
            get
            {
                // Iterates Type starting from this zone, then permutes each resulting variant
                // against "Logo" using LogoTweaks(3) on that variant's design clone.
                DesignVariantCollection list = new DesignVariantCollection();

                list.IterateProperty<LetterheadHeaderBase>(
                     this
                     , Part.Designer
                     , "Type"
                     , typeof(LetterheadType).GetEnumValues()
                     , EnumDescriptionAttribute.GetDescriptions(typeof(LetterheadType))
                     , "Letterhead Header"
                     );

                return list.PermuteWithRespectTo<LetterheadHeaderBase>("Logo", (thisVariant) =>
                    ((LetterheadHeaderBase)thisVariant.DesignClone).LogoTweaks(3)
                    );
            }
        }

        /// <summary>
        /// A variant of any other generic type is silently skipped, yet FireChanged still runs.
        /// </summary>
        public void AdoptVariant(IDesignVariant variantToAdopt)
        {
            var variant = variantToAdopt as DesignVariant<LetterheadHeaderBase>;
            if (variant != null)
                CopyFrom(variant.TypedDesignClone);
            FireChanged();
        }
    }
}
