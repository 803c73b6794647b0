/*
 * Builds a composite email layout from twelve content fragments kept in one list and addressed by
 * fixed positions. Depending on the layout type, it arranges some of those fragments into a
 * single-column grid between an upper and a lower message separator. Setting Type rebuilds every
 * fragment through CreateAssets and applies that type's starting defaults. OnLayout then assigns
 * rows, adding a disclaimer row when ShowDisclaimer is on. The typed content properties all read
 * and write the shared Assets list, so the order of the Add calls in CreateAssets must match
 * AssetIndex. Design variants and editable property lists are derived from the current Type and
 * from the child fragment that defines it.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Xml.Serialization;
using Melmeto.Common;
using Melmeto.Data.Converters.FormatWriters;
using Melmeto.Data.Templates.Components;
using Melmeto.Data.Templates;
using Melmeto.Data.Templates.ComponentExtenders;
using Melmeto.Data.Templates.Specialized.BaseComponents;
using Melmeto.Connectors.MailRules.Resources;

namespace Melmeto.Connectors.MailRules.Templates.Components
{
    /// <summary>
    /// The typed fragment properties are marked XmlIgnore, so in XML only the Assets list carries
    /// the fragments. After reading XML, PostXmlSerialize has to hook the logo change handler
    /// again, because CreateAssets does not run on that path.
    /// </summary>
    [Serializable]
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "This is how it was designed")]
    public class MailRulesLayout : StructuredLayout, ICopy<MailRulesLayout>, IProvideClassDesignVariants, IProvidePermutedDesignVariants, 
        ICanAdoptDesignVariant, IHandlePostXmlSerialize, ICanHandleCorporateAssets, IProvideDynamicProperties
    {
        /// <summary>
        /// For letterhead, business card and signature layouts, this adds a disclaimer row between
        /// the content block and the lower separator. The disclaimer layout places its disclaimer
        /// whatever this flag says.
        /// </summary>
        private bool _showDisclaimer;
        /// <summary>
        /// Also used in the DefaultValue attribute on DisplayName, so the designer treats this name
        /// as the unchanged default.
        /// </summary>
        private const string DefaultDisplayName = "Mail Rules Layout";

        /// <summary>
        /// Creates no assets because there is no part. Until Assets is filled, the typed content
        /// properties have nothing at their indices.
        /// </summary>
        public MailRulesLayout()
        {
            _autoColor = true;
            DisplayName = DefaultDisplayName;
        }

        /// <summary>
        /// Used by Clone. It adds no layout-specific steps of its own beyond the base copy.
        /// </summary>
        public MailRulesLayout(MailRulesLayout other) : base(other)
        {
        }

        /// <summary>
        /// Used by CreateFragment, and by ClassDesignVariants with a null insertable object, to
        /// build a working instance with its own asset set. CreateAssets throws
        /// ArgumentNullException for a null part, so a part is required here.
        /// </summary>
        public MailRulesLayout(IInsertableObject insertableObject, PartBase part)
            : base(insertableObject, part)
        {
            _autoColor = true;
            DisplayName = DefaultDisplayName;
            CreateAssets(part);
        }

        /// <summary>
        /// Starts as the first enum member, Disclaimer, which matches the DefaultValue declared on
        /// Type.
        /// </summary>
        private LayoutType _layoutType;
        private bool _autoColor = true;

        /// <summary>
        /// Fixed slots in Assets. Each value must equal the position of the matching Add call in
        /// CreateAssets, because every typed property reads its fragment by these numbers. For
        /// example, Logo is the fourth Add, so its slot is 3.
        /// </summary>
        private class AssetIndex
        {
            public static readonly int PersonalBlock = 0;
            public static readonly int AddressBlock = 1;
            public static readonly int ContactBlock = 2;
            public static readonly int Logo = 3;
            public static readonly int Strapline = 4;
            public static readonly int Disclaimer = 5;
            public static readonly int MessageAbove = 6;
            public static readonly int MessageBelow = 7;
            public static readonly int BusinessCard = 8;
            public static readonly int Signature = 9;
            public static readonly int LetterheadHeader = 10;
            public static readonly int LetterheadFooter = 11;
        }

        /// <summary>
        /// Expects a MailRulesLayout, because CopyFrom reads the argument's fields directly.
        /// </summary>
        protected override void InternalCopyFrom(object other)
        {
            CopyFrom(other as MailRulesLayout);
        }

        /// <summary>
        /// Copies the base state first, then the three layout-specific fields. It does not rebuild
        /// assets or raise a change itself; AdoptVariant raises the change afterwards.
        /// </summary>
        public void CopyFrom(MailRulesLayout other)
        {
            base.CopyFrom(other);
            _layoutType = other._layoutType;
            _autoColor = other._autoColor;
            _showDisclaimer = other._showDisclaimer;
        }

        /// <summary>
        /// Hides the base property from the property grid and from designer serialization, while
        /// still passing reads and writes straight through to the base list.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new FragmentCollection<StructuredLayout.Asset> Assets
        {
            get
            {
                return base.Assets;
            }
            set
            {
                base.Assets = value;
            }
        }

        /// <summary>
        /// Type drives several things: which assets OnLayout places, which variants and properties
        /// are offered, and which starting defaults InitializeAssets applies.
        /// </summary>
        [Category("Appearance")]
        [Description("Type of layout")]
        [DefaultValue(LayoutType.Disclaimer)]
        [DisplayName("Layout Type")]
        [TypeConverter(typeof(EnumConverter<LayoutType>))]
        public LayoutType Type
        {
            get { return _layoutType; }
            set
            {
                // Assigning the current value again does nothing, so fragment edits survive a
                // repeated assignment. On a real change, NeedsLayout is flagged, the fragments are
                // rebuilt with the new type's defaults, and only then is the change announced.
                if (value != _layoutType)
                {
                    _layoutType = value;
                    NeedsLayout = true;
                    // Replaces all twelve fragments, so content edited on the old fragments is not
                    // carried over. The rebuild is skipped when Part or its Designer is null, or
                    // when CustomLayout is on.
                    InitializeAssets();
                    FireChanged();
                }
            }
        }

        [Description("Type of letterhead layout")]
        [TypeConverter(typeof(EnumConverter<LetterheadHeaderBase.LetterheadType>))]
        [DefaultValue(LetterheadHeaderBase.LetterheadType.ChickenFootRight)]
        [DisplayName("Letterhead Type")]
        [Category("Appearance")]
        public LetterheadHeaderBase.LetterheadType LetterheadType
        {
            get
            {
                return LetterheadHeader.Type;
            }
            set
            {
                // Header and footer are always given the same type. The getter reads only the
                // header, so the two stay in step only when set through this property.
                LetterheadHeader.Type = LetterheadFooter.Type = value;
            }
        }

        /// <summary>
        /// Passes straight through to the signature fragment. Unlike Type, it requests no re-layout
        /// from here.
        /// </summary>
        [Description("Type of signature layout")]
        [TypeConverter(typeof(EnumConverter<SignatureBase.SignatureType>))]
        [DefaultValue(SignatureBase.SignatureType.ChickenFootRight)]
        [DisplayName("Signature Type")]
        [Category("Appearance")]
        public SignatureBase.SignatureType SignatureType
        {
            get
            {
                return Signature.Type;
            }
            set
            {
                Signature.Type = value;
            }
        }

        /// <summary>
        /// XmlIgnore, because the value is held by the disclaimer fragment rather than by this
        /// layout.
        /// </summary>
        [Description("Which type of disclaimer is in this layout")]
        [TypeConverter(typeof(EnumConverter<DisclaimerBase.DisclaimerType>))]
        [DisplayName("Disclaimer Type")]
        [Category("Variant")]
        [XmlIgnore]
        public DisclaimerBase.DisclaimerType DisclaimerType
        {
            get { return Disclaimer.Type; }
            set { Disclaimer.Type = value; }
        }

        [Description("Which type of business card is in this layout")]
        [TypeConverter(typeof(EnumConverter<BusinessCardBase.BusinessCardType>))]
        [DisplayName("Business Card Type")]
        [Category("Variant")]
        [XmlIgnore]
        public BusinessCardBase.BusinessCardType BusinessCardType
        {
            get { return BusinessCard.Type; }
            set { BusinessCard.Type = value; }
        }

        /// <summary>
        /// A change flags NeedsLayout so the rows are recomputed. It also changes which entries
        /// LayoutProperties and AppearanceProperties offer. InitializeDisclaimer and
        /// InitializeLetterhead turn it on.
        /// </summary>
        [Description("Should the layout contain a disclaimer. Value is ignored if the type is disclaimer.")]
        [DisplayName("Show disclaimer")]
        [Category("Layout")]
        [DefaultValue(false)]
        [Browsable(false)]
        public bool ShowDisclaimer
        {
            get
            {
                return _showDisclaimer;
            }
            set
            {
                if (value != _showDisclaimer)
                {
                    _showDisclaimer = value;
                    NeedsLayout = true;
                    FireChanged();
                }
            }
        }

        /// <summary>
        /// Stored, copied and compared here. A change only requests a re-layout and raises the
        /// change event. Every constructor that sets it sets it to true.
        /// </summary>
        [Description("Should the layout update when the logo colors change.")]
        [DisplayName("Auto Color")]
        [Category("Appearance")]
        [DefaultValue(true)]
        [Browsable(false)]
        public bool AutoColor
        {
            get
            {
                return _autoColor;
            }
            set
            {
                if (value != _autoColor)
                {
                    _autoColor = value;
                    NeedsLayout = true;
                    FireChanged();
                }
            }
        }

        /// <summary>
        /// Like the other content properties, reads the fragment at a fixed AssetIndex slot and
        /// casts it with as. A slot holding any other type therefore reads as null.
        /// </summary>
        [Description("The disclaimer text in this layout")]
        [DisplayName("Disclaimer")]
        [Category("Content")]
        [XmlIgnore]
        [Browsable(false)]
        public Disclaimer Disclaimer
        {
            get
            {
                return Assets[AssetIndex.Disclaimer].Fragment as Disclaimer;
            }
            set
            {
                Assets[AssetIndex.Disclaimer].Fragment = value;
            }
        }

        [Description("The logo on this layout")]
        [DisplayName("Logo")]
        [Category("Content")]
        [XmlIgnore]
        [Browsable(false)]
        public Logo Logo
        {
            get
            {
                return Assets[AssetIndex.Logo].Fragment as Logo;
            }
            set
            {
                // Moves the handler from the old fragment to the new one, so the layout only
                // reacts to the logo it currently holds.
                Assets[AssetIndex.Logo].Fragment.FragmentChanged -= Logo_FragmentChanged;
                Assets[AssetIndex.Logo].Fragment = value;
                Assets[AssetIndex.Logo].Fragment.FragmentChanged += Logo_FragmentChanged;                
                // Runs the handler once by hand, so replacing the logo triggers a re-layout and a
                // change just as an edit to the logo does.
                Logo_FragmentChanged(this, new EventArgs());
            }
        }

        [Description("The strapline on this layout")]
        [DisplayName("Strap line")]
        [Category("Content")]
        [XmlIgnore]
        [Browsable(false)]
        public TextBlock StrapLine
        {
            get
            {
                return Assets[AssetIndex.Strapline].Fragment as TextBlock;
            }
            set
            {
                Assets[AssetIndex.Strapline].Fragment = value;
            }
        }

        [Description("The personal block in this layout")]
        [DisplayName("Personal Block")]
        [Category("Content")]
        [XmlIgnore]
        [Browsable(false)]
        public PersonalBlock PersonalBlock
        {
            get
            {
                return Assets[AssetIndex.PersonalBlock].Fragment as PersonalBlock;
            }
            set
            {
                Assets[AssetIndex.PersonalBlock].Fragment = value;
            }
        }

        [Description("The address block in this layout")]
        [DisplayName("Address Block")]
        [Category("Content")]
        [XmlIgnore]
        [Browsable(false)]
        public NewAddressBlock AddressBlock
        {
            get
            {
                return Assets[AssetIndex.AddressBlock].Fragment as NewAddressBlock;
            }
            set
            {
                Assets[AssetIndex.AddressBlock].Fragment = value;
            }
        }

        [Description("The contact block in this layout")]
        [DisplayName("Contact Block")]
        [Category("Content")]
        [XmlIgnore]
        [Browsable(false)]
        public NewContactBlock ContactBlock
        {
            get
            {
                return Assets[AssetIndex.ContactBlock].Fragment as NewContactBlock;
            }
            set
            {
                Assets[AssetIndex.ContactBlock].Fragment = value;
            }
        }

        [Description("The business card in this layout")]
        [DisplayName("Business Card")]
        [Category("Content")]
        [XmlIgnore]
        [Browsable(false)]
        public BusinessCard BusinessCard
        {
            get { return Assets[AssetIndex.BusinessCard].Fragment as BusinessCard; }
            set { Assets[AssetIndex.BusinessCard].Fragment = value; }
        }

        [Description("The signature in this layout")]
        [DisplayName("Signature")]
        [Category("Content")]
        [XmlIgnore]
        [Browsable(false)]
        public Signature Signature
        {
            get
            {
                return Assets[AssetIndex.Signature].Fragment as Signature;
            }
            set
            {
                Assets[AssetIndex.Signature].Fragment = value;
            }
        }

        [Description("The letterhead header in this layout")]
        [DisplayName("Letterhead header")]
        [Category("Content")]
        [XmlIgnore]
        [Browsable(false)]
        public LetterheadHeader LetterheadHeader
        {
            get { return Assets[AssetIndex.LetterheadHeader].Fragment as LetterheadHeader; }
            set { Assets[AssetIndex.LetterheadHeader].Fragment = value; }
        }

        [Description("The letterhead footer in this layout")]
        [DisplayName("Letterhead footer")]
        [Category("Content")]
        [XmlIgnore]
        [Browsable(false)]
        public LetterheadFooter LetterheadFooter
        {
            get { return Assets[AssetIndex.LetterheadFooter].Fragment as LetterheadFooter; }
            set { Assets[AssetIndex.LetterheadFooter].Fragment = value; }
        }

        /// <summary>
        /// Overridden only to attach the DefaultValue attribute; storage stays in the base.
        /// </summary>
        [DefaultValue(DefaultDisplayName)]
        public override string DisplayName
        {
            get
            {
                return base.DisplayName;
            }
            set
            {
                base.DisplayName = value;
            }
        }

        public override string Category
        {
            get { return "Message Sender.General"; }
        }

        public override string CategorySort
        {
            get { return "002"; }
        }

        public override string Sort
        {
            get { return "0001"; }
        }

        public override string Description
        {
            get { return "A compound field containing for a full layout"; }
        }

        /// <summary>
        /// Returns a fresh instance bound to part, with a newly built asset set, and uses this
        /// object as the insertable source.
        /// </summary>
        public override IFragment CreateFragment(PartBase part)
        {
            return new MailRulesLayout(this, part);
        }

        public override object Clone()
        {
            return new MailRulesLayout(this);
        }

        /// <summary>
        /// Builds one variant per LayoutType value, each around a new instance with its own assets,
        /// so Part must be set. Each variant is named by the value's Description attribute, so the
        /// four enum values give four variants: Disclaimer, Letterhead, Business Card and
        /// Signature.
        /// </summary>
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public DesignVariantCollection ClassDesignVariants
        {
            get
            {
                DesignVariantCollection result = new DesignVariantCollection();

                foreach (LayoutType layoutType in Enum.GetValues(typeof(LayoutType)))
                {
                    MailRulesDesignVariant variant = new MailRulesDesignVariant(new MailRulesLayout(null, Part), Part.Designer)
                    {
                        Name = EnumDescriptionAttribute.GetDescription(layoutType),
                        Category = "Layout Type"
                    };
                    // Imports corporate assets into the variant's root only when the designer has
                    // them; a null CurrentAssets is skipped.
                    if (Part.Designer.CurrentAssets != null)
                    {
                        variant.RootObject.ImportAssets(Part.Designer.CurrentAssets);
                    }
                    // Records Type as an initializer, so applying the variant switches the layout
                    // type.
                    variant.AddInitializer("Type", layoutType);
                    result.Add(variant);
                }

                return result;
            }
        }

        private DesignVariantCollection LogoTweaks
        {
            get
            {
                switch (Type)
                {
                    case LayoutType.BusinessCard:
                        break;
                    case LayoutType.Disclaimer:
                        break;
                    case LayoutType.Letterhead:
                        break;
                    case LayoutType.Signature:
                        break;
                }
                return null;
            }
        }

        /// <summary>
        /// Starts from a single variant of this layout and permutes it against the variants of the
        /// child fragment that defines the current type, under that child's property name. For
        /// letterhead, the footer permutation is applied to the result of the header permutation. A
        /// Type outside the four cases yields an empty collection.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [XmlIgnore]
        [Browsable(false)]
        public DesignVariantCollection PermutedDesignVariants
        {
            get
            {
                DesignVariantCollection result = new DesignVariantCollection();

                DesignVariant<MailRulesLayout> base_variant = new DesignVariant<MailRulesLayout>(this, Part.Designer);
                switch (Type)
                {
                    case LayoutType.BusinessCard:
                        result.Add(base_variant);
                        result = result.PermuteWithRespectTo<MailRulesLayout>("BusinessCard", BusinessCard.PermutedDesignVariants);
                        break;
                    case LayoutType.Letterhead:
                        result.Add(base_variant);
                        result = result.PermuteWithRespectTo<MailRulesLayout>("LetterheadHeader", LetterheadHeader.PermutedDesignVariants);
                        result = result.PermuteWithRespectTo<MailRulesLayout>("LetterheadFooter", LetterheadFooter.PermutedDesignVariants);
                        break;
                    case LayoutType.Disclaimer:
                        result.Add(base_variant);
                        result = result.PermuteWithRespectTo<MailRulesLayout>("Disclaimer", Disclaimer.PermutedDesignVariants);
                        break;
                    case LayoutType.Signature:
                        result.Add(base_variant);
                        result = result.PermuteWithRespectTo<MailRulesLayout>("Signature", Signature.PermutedDesignVariants);
                        break;
                }

                return result;
            }
        }

        /// <summary>
        /// This and the other Initialize methods are type defaults that InitializeAssets applies
        /// right after CreateAssets. Turning ShowDisclaimer on here also flags another layout.
        /// </summary>
        private void InitializeDisclaimer()
        {
            ShowDisclaimer = true;
        }

        /// <summary>
        /// Places three rows in column 0: the upper separator, the disclaimer, then the lower
        /// separator. Every other asset stays as DisconnectAssetsFromGrid left it.
        /// </summary>
        private void LayoutDisclaimer()
        {
            Assets[AssetIndex.MessageAbove].Row = 0;
            Assets[AssetIndex.MessageAbove].Column = 0;
            Assets[AssetIndex.Disclaimer].Row = 1;
            Assets[AssetIndex.Disclaimer].Column = 0;
            Assets[AssetIndex.MessageBelow].Row = 2;
            Assets[AssetIndex.MessageBelow].Column = 0;
        }

        private void InitializeLetterhead()
        {
            ShowDisclaimer = true;
        }

        /// <summary>
        /// Rows are numbered by post-increment, so the optional disclaimer pushes the lower
        /// separator down. The order is header 0, upper separator 1, footer 2, then disclaimer 3
        /// and lower separator 4. Without the disclaimer, the lower separator takes row 3.
        /// </summary>
        private void LayoutLetterhead()
        {
            int row = 0;

            Assets[AssetIndex.LetterheadHeader].Row = row++;
            Assets[AssetIndex.LetterheadHeader].Column = 0;

            Assets[AssetIndex.MessageAbove].Row = row++;
            Assets[AssetIndex.MessageAbove].Column = 0;

            Assets[AssetIndex.LetterheadFooter].Row = row++;
            Assets[AssetIndex.LetterheadFooter].Column = 0;

            if (ShowDisclaimer)
            {
                Assets[AssetIndex.Disclaimer].Row = row++;
                Assets[AssetIndex.Disclaimer].Column = 0;
            }

            Assets[AssetIndex.MessageBelow].Row = row++;
            Assets[AssetIndex.MessageBelow].Column = 0;
        }

        private void InitializeBusinessCard()
        {
            // Applied to the freshly created card, so 80 percent becomes the starting text size of
            // every newly chosen business card layout.
            BusinessCard.CharacterStyle.FontPercentage = 80f;
        }

        /// <summary>
        /// Uses the same scheme as the letterhead. The upper separator takes row 0 and the card row
        /// 1. The disclaimer takes row 2 when shown, and the lower separator then takes row 2 or 3.
        /// </summary>
        private void LayoutBusinessCard()
        {
            int row = 0;

            Assets[AssetIndex.MessageAbove].Row = row++;
            Assets[AssetIndex.MessageAbove].Column = 0;

            Assets[AssetIndex.BusinessCard].Row = row++;
            Assets[AssetIndex.BusinessCard].Column = 0;

            if (ShowDisclaimer)
            {
                Assets[AssetIndex.Disclaimer].Row = row++;
                Assets[AssetIndex.Disclaimer].Column = 0;
            }

            Assets[AssetIndex.MessageBelow].Row = row++;
            Assets[AssetIndex.MessageBelow].Column = 0;
        }

        private void InitializeSignature()
        {
            // Like the business card, a newly created signature starts at 80 percent text size.
            Signature.CharacterStyle.FontPercentage = 80f;
        }

        /// <summary>
        /// The upper separator takes row 0 and the signature row 1. The disclaimer takes row 2 when
        /// shown, and the lower separator then takes row 2 or 3.
        /// </summary>
        private void LayoutSignature()
        {
            int row = 0;

            Assets[AssetIndex.MessageAbove].Row = row++;
            Assets[AssetIndex.MessageAbove].Column = 0;

            Assets[AssetIndex.Signature].Row = row++;
            Assets[AssetIndex.Signature].Column = 0;

            if (ShowDisclaimer)
            {
                Assets[AssetIndex.Disclaimer].Row = row++;
                Assets[AssetIndex.Disclaimer].Column = 0;
            }

            Assets[AssetIndex.MessageBelow].Row = row++;
            Assets[AssetIndex.MessageBelow].Column = 0;
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "This is how it was designed")]
        protected override void OnLayout()
        {
            // Leaves the grid untouched without a part or designer, and also when CustomLayout is
            // on, so a hand-arranged grid is kept.
            if (Part == null)
            {
                return;
            }

            if (Part.Designer == null)
            {
                return;
            }

            if (CustomLayout)
            {
                return;
            }

            // Notifications stay suspended while the many Row and Column values are set. The
            // finally block resumes them and grows the grid even if a layout step throws.
            SuspendChangeNotifications();
            try
            {
                // Each placement starts from a cleared grid, so assets not placed by the chosen
                // type stay out of it.
                DisconnectAssetsFromGrid();
                switch (Type)
                {
                    case LayoutType.Disclaimer:
                        LayoutDisclaimer();
                        break;
                    case LayoutType.Letterhead:
                        LayoutLetterhead();
                        break;
                    case LayoutType.BusinessCard:
                        LayoutBusinessCard();
                        break;
                    case LayoutType.Signature:
                        LayoutSignature();
                        break;
                }
            }
            finally
            {
                ResumeChangeNotifications();
                EnsureGridIsLargeEnough();
            }
        }

        /// <summary>
        /// Uses the same guards as OnLayout, then rebuilds all fragments and applies the current
        /// type's defaults.
        /// </summary>
        private void InitializeAssets()
        {
            if (Part == null)
            {
                return;
            }

            if (Part.Designer == null)
            {
                return;
            }

            if (CustomLayout)
            {
                return;
            }

            CreateAssets(Part);

            switch (Type)
            {
                // A value outside the enum keeps the rebuilt fragments but applies no type
                // defaults.
                default:
                    return;
                case LayoutType.Disclaimer:
                    InitializeDisclaimer();
                    break;
                case LayoutType.Letterhead:
                    InitializeLetterhead();
                    break;
                case LayoutType.BusinessCard:
                    InitializeBusinessCard();
                    break;
                case LayoutType.Signature:
                    InitializeSignature();
                    break;
            }
        }

        /// <summary>
        /// Any change to the logo fragment flags a re-layout and raises this layout's own change.
        /// </summary>
        private void Logo_FragmentChanged(object sender, EventArgs e)
        {
            NeedsLayout = true;
            FireChanged();
        }

        /// <summary>
        /// Replaces the whole asset list. The Add order defines the AssetIndex slots and must stay
        /// in step with it. Each fragment is created with a null insertable object and the given
        /// part.
        /// </summary>
        private void CreateAssets(PartBase part)
        {
            if (part == null)
            {
                throw new ArgumentNullException("Part cannot be null");
            }

            SuspendChangeNotifications();

            Assets.Clear();
            Assets.Add(new StructuredLayout.Asset { Fragment = new PersonalBlock(null, part) });
            Assets.Add(new StructuredLayout.Asset { Fragment = new NewAddressBlock(null, part) });
            Assets.Add(new StructuredLayout.Asset { Fragment = new NewContactBlock(null, part) });
            Assets.Add(new StructuredLayout.Asset { Fragment = new Logo(null, part) });
            Assets.Add(new StructuredLayout.Asset { Fragment = new TextBlock(null, part) });
            Assets.Add(new StructuredLayout.Asset { Fragment = new Disclaimer(null, part) });
            Assets.Add(new StructuredLayout.Asset { Fragment = new MessageAboveSeparator(null, part) });
            Assets.Add(new StructuredLayout.Asset { Fragment = new MessageBelowSeparator(null, part) });
            Assets.Add(new StructuredLayout.Asset { Fragment = new BusinessCard(null, part) });
            Assets.Add(new StructuredLayout.Asset { Fragment = new Signature(null, part) });
            Assets.Add(new StructuredLayout.Asset { Fragment = new LetterheadHeader(null, part) });
            Assets.Add(new StructuredLayout.Asset { Fragment = new LetterheadFooter(null, part) });

            // The typed Logo property reads slot 3 of the new list, so the handler is attached to
            // the logo that was just created.
            Logo.FragmentChanged += Logo_FragmentChanged;

            // Imported last, so this layout's ImportAssets override can set CharacterStyle from
            // the corporate default font after all fragments exist.
            if (part.Designer.CurrentAssets != null)
            {
                ImportAssets(part.Designer.CurrentAssets);
            }

            ResumeChangeNotifications();
        }


        /// <summary>
        /// Only a typed variant is copied. Any other variant just raises the change event, which
        /// fires in every case. The copy goes through CopyFrom and not through the Type setter, so
        /// adopting a variant never rebuilds the assets.
        /// </summary>
        public void AdoptVariant(IDesignVariant variantToAdopt)
        {
            DesignVariant<MailRulesLayout> variantAsType = variantToAdopt as DesignVariant<MailRulesLayout>;

            if (variantAsType != null)
            {
                CopyFrom(variantAsType.TypedDesignClone);
            }

            FireChanged();
        }

        void IHandlePostXmlSerialize.PostXmlSerialize()
        {
            base.PostXmlSerialize();

            // The count check attaches the handler only when slot 3 exists. With three or fewer
            // entries there is no logo to hook.
            if(Assets.Count > AssetIndex.Logo)
                Logo.FragmentChanged += Logo_FragmentChanged;
        }

        /// <summary>
        /// After the base import, this layout's CharacterStyle becomes a clone of the corporate
        /// default font rather than the shared instance. theAssets must not be null, because
        /// DefaultFont is read from it.
        /// </summary>
        public override void ImportAssets(CorporateAssets theAssets)
        {
            base.ImportAssets(theAssets);
            CharacterStyle = theAssets.DefaultFont.Clone() as FragmentStyle;
        }

        /// <summary>
        /// Every type except Disclaimer offers ShowDisclaimer, and offers ShowRegisteredDetails
        /// only while the disclaimer is shown. Disclaimer layouts always offer
        /// ShowRegisteredDetails. Each type then adds the properties of its content fragment; the
        /// letterhead adds the address block's layout properties instead.
        /// </summary>
        private DesignPropertyCollection LayoutProperties
        {
            get
            {
                DesignPropertyCollection result = new DesignPropertyCollection();
                switch (Type)
                {
                    case LayoutType.BusinessCard:
                        {
                            result.AddProperty(this, "ShowDisclaimer");
                            if (ShowDisclaimer)
                            {
                                result.AddProperty(Disclaimer, "ShowRegisteredDetails");
                            }
                            result.AddRange(BusinessCard.DynamicProperties);
                        }
                        break;
                    case LayoutType.Disclaimer:
                        {
                            result.AddProperty(Disclaimer, "ShowRegisteredDetails");
                        }
                        break;
                    case LayoutType.Letterhead:
                        {
                            result.AddProperty(this, "ShowDisclaimer");
                            if (ShowDisclaimer)
                            {
                                result.AddProperty(Disclaimer, "ShowRegisteredDetails");
                            }
                            result.AddRange(AddressBlock.LayoutProperties);
                        }
                        break;
                    case LayoutType.Signature:
                        {
                            result.AddProperty(this, "ShowDisclaimer");
                            if (ShowDisclaimer)
                            {
                                result.AddProperty(Disclaimer, "ShowRegisteredDetails");
                            }
                            result.AddRange(Signature.DynamicProperties);
                        }
                        break;
                }
                return result;
            }
        }

        /// <summary>
        /// The disclaimer's CharacterStyle is offered exactly when a disclaimer is part of the
        /// layout: always for Disclaimer, and otherwise only while ShowDisclaimer is on.
        /// </summary>
        private DesignPropertyCollection AppearanceProperties
        {
            get
            {
                DesignPropertyCollection result = new DesignPropertyCollection();
                switch (Type)
                {
                    case LayoutType.BusinessCard:
                        if (ShowDisclaimer)
                        {
                            result.AddProperty(Disclaimer, "CharacterStyle");
                        }
                        break;
                    case LayoutType.Disclaimer:
                        result.AddProperty(Disclaimer, "CharacterStyle");
                        break;
                    case LayoutType.Letterhead:
                        if (ShowDisclaimer)
                        {
                            result.AddProperty(Disclaimer, "CharacterStyle");
                        }
                        break;
                    case LayoutType.Signature:
                        if (ShowDisclaimer)
                        {
                            result.AddProperty(Disclaimer, "CharacterStyle");
                        }
                        break;
                }
                return result;
            }
        }

        /// <summary>
        /// Builds on base.DynamicProperties, adding the layout entries and then the appearance
        /// entries, so they follow the base entries in that order.
        /// </summary>
        DesignPropertyCollection IProvideDynamicProperties.DynamicProperties
        {
            get
            {
                DesignPropertyCollection result = base.DynamicProperties;

                result.AddRange(LayoutProperties);

                result.AddRange(AppearanceProperties);

                return result;
            }
        }
        /// <summary>
        /// Disclaimer comes first, so it is the zero value that _layoutType starts with. The member
        /// order also sets the order of ClassDesignVariants, and the Description texts become the
        /// variant names.
        /// </summary>
        public enum LayoutType
        {
            [Description("Disclaimer")]
            Disclaimer,
            [Description("Letterhead")]
            Letterhead,
            [Description("Business Card")]
            BusinessCard,
            [Description("Signature")]
            Signature
        }
        

        /// <summary>
        /// The variant type built by ClassDesignVariants. It adds a preview image chosen by the
        /// layout type of the variant's clone.
        /// </summary>
        public class MailRulesDesignVariant : DesignVariant<MailRulesLayout>
        {
            public MailRulesDesignVariant(MailRulesLayout rootObject, TemplateDesigner designer) : base(rootObject, designer)
            {
            }

            public MailRulesDesignVariant(MailRulesDesignVariant other) : base(other)
            {
            }

            public override Image PreviewImage
            {
                get
                {
                    // Any value outside the four cases gives no preview image.
                    switch (TypedDesignClone.Type)
                    {
                        case LayoutType.BusinessCard:
                            return Icons.PreviewBusinessCard;
                        case LayoutType.Disclaimer:
                            return Icons.PreviewDisclaimer;
                        case LayoutType.Letterhead:
                            return Icons.PreviewLetterhead;
                        case LayoutType.Signature:
                            return Icons.PreviewLetterhead;
                        default:
                            return null;
                    }
                }
            }
        }
    }
}
