/*
 * Defines an abstract layout zone that keeps six fragment assets at fixed slots in the inherited
 * Assets collection and exposes them as typed properties. The constructor that takes a part builds
 * those assets through CreateAssets, using subclass-supplied types for the three information
 * blocks, and then lets the subclass run InitializeAssets. A handler on the logo fragment calls
 * the subclass's PostSerializeSwatch and marks the zone for layout whenever the logo changes while
 * AutoColor is on. Copying, XML deserialisation and replacing the logo each attach that handler
 * again, because it is subscribed on the fragment instance rather than on the zone.
 */
using System.Drawing;
using Melmeto.Data.Templates.Components;
using Melmeto.Data.Converters;
using Melmeto.Data.Templates.Interfaces;
using Melmeto.Data.Templates.Specialized.UI;
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using Melmeto.Common;
using Melmeto.Common.Gallery;

namespace Melmeto.Data.Templates.Specialized.BaseComponents
{
    [Serializable]
    public abstract class ZoneBase : StructuredLayout, IHandlePostXmlSerialize, ICopy<ZoneBase>, ICanHandleCorporateAssets, IProvideDynamicProperties
    {
        /// <summary>
        /// Slot positions in Assets. CreateAssets adds the fragments in exactly this order, so each
        /// typed property below reads the slot it names, and a change to the order must be made in
        /// both places.
        /// </summary>
        protected class AssetIndex
        {
            public static readonly int PersonalBlock = 0;
            public static readonly int AddressBlock = 1;
            public static readonly int ContactBlock = 2;
            public static readonly int Logo = 3;
            public static readonly int Strapline = 4;
            public static readonly int ExpandableField = 5;
        }

        #region private variables
        /// <summary>
        /// When true, logo changes trigger PostSerializeSwatch. It starts true, matching the
        /// DefaultValue attribute on AutoColor.
        /// </summary>
        private bool _autoColor = true;
        private bool _showLogo = true;

        #endregion

        #region constructor

        protected abstract void InitializeAssets();
        protected abstract void PostSerializeSwatch();

        /// <summary>
        /// Creates no assets, so the slots come from serialised data, and the logo handler is
        /// attached later in PostXmlSerialize.
        /// </summary>
        public ZoneBase()
        {
            DisplayName = DefaultDisplayName;
        }

        /// <summary>
        /// Order matters: base setup first, then all six assets, then subclass initialisation,
        /// which can rely on every slot being filled.
        /// </summary>
        public ZoneBase(IInsertableObject insertableObject, PartBase part)
            : base(insertableObject, part)
        {
            DisplayName = DefaultDisplayName;
            CreateAssets(part);
            InitializeAssets();
        }

        /// <summary>
        /// Defers entirely to the base. The zone's own flags and the logo handler are carried over
        /// only by CopyFrom.
        /// </summary>
        public ZoneBase(ZoneBase other)
            : base(other)
        {
        }

        /// <summary>
        /// The shared recolour path, which does nothing while AutoColor is off. It never reads
        /// sender or e, so other members call it with this and a null or empty EventArgs.
        /// </summary>
        private void Logo_FragmentChanged(object sender, EventArgs e)
        {
            if (AutoColor)
            {
                PostSerializeSwatch();
                this.NeedsLayout = true;
            }
        }

        /// <summary>
        /// Replaces every asset with a new fragment bound to part. Change notifications are
        /// suspended across the clear, the six additions, the import and the style resets, so these
        /// don't each raise change events.
        /// </summary>
        protected void CreateAssets(PartBase part)
        {
            if (part == null)
            {
                throw new ArgumentNullException("Part cannot be null");
            }

            this.SuspendChangeNotifications();
            Assets.Clear();

            // The three information blocks are built by reflection from subclass-supplied types.
            // Each type needs a constructor taking a null first argument and the part.
            Assets.Add(new Asset { Fragment = (ReplaceableFragment)Activator.CreateInstance(PersonalBlockType, null, part) });
            Assets.Add(new Asset { Fragment = (ReplaceableFragment)Activator.CreateInstance(AddressBlockType, null, part) });
            Assets.Add(new Asset { Fragment = (ReplaceableFragment)Activator.CreateInstance(ContactBlockType, null, part) });

            Assets.Add(new Asset { Fragment = new Logo(null, part) });
            Assets.Add(new Asset { Fragment = new TextBlock(null, part) });
            Assets.Add(new Asset { Fragment = new ExpandableField(null, part) });
            // Subscribed once the logo exists at slot 3, so any logo change from here on reaches
            // the recolour handler.
            Logo.FragmentChanged += Logo_FragmentChanged;

            // Corporate assets are applied only if the designer has some, and only after every
            // slot exists.
            if (part.Designer.CurrentAssets != null)
            {
                ((ICanHandleCorporateAssets)this).ImportAssets(part.Designer.CurrentAssets);
            }

            // Each rebuild resets the three styles to new FragmentStyle instances.
            CharacterStyle = new FragmentStyle();
            FieldStyle = new FragmentStyle();
            ConstantStyle = new FragmentStyle();

            this.ResumeChangeNotifications();
        }
        #endregion

        #region overriden methods

        protected abstract override void InternalCopyFrom(object other);

        /// <summary>
        /// Copies base state, then the zone's flags. AutoColor is copied through the field, so no
        /// recolour runs. ShowLogo goes through its setter, so it may mark layout and fire a
        /// change. The handler is then attached to whatever logo now sits in slot 3.
        /// </summary>
        public void CopyFrom(ZoneBase other)
        {
            base.CopyFrom((StructuredLayout)other);
            _autoColor = other._autoColor;
            ShowLogo = other.ShowLogo;
            Logo.FragmentChanged += Logo_FragmentChanged;
        }

        #endregion

        #region abstract methods and properties

        public abstract override string Category { get; }
        public abstract override string CategorySort { get; }
        public abstract override string Sort { get; }
        public abstract override string Description { get; }
        public abstract override Icon Icon { get; }
        public abstract override IFragment CreateFragment(PartBase part);
        public abstract override object Clone();

        protected abstract string DefaultDisplayName { get; }

        protected abstract Type ImprintType { get; }

        protected abstract Type ReplyToSenderType { get; }

        protected abstract Type PersonalBlockType { get; }

        protected abstract Type AddressBlockType { get; }

        protected abstract Type ContactBlockType { get; }
        #endregion

        #region properties

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new FragmentCollection<StructuredLayout.Asset> Assets
        {
            get { return base.Assets; }
            set { base.Assets = value; }
        }

        [DisplayName("Show Logo")]
        [Browsable(false)]
        [Description("Should the logo be shown on this business card")]
        [Category("Appearance")]
        public bool ShowLogo
        {
            get { return _showLogo; }
            set
            {
                // Only a real change re-lays out and notifies, so assigning the current value is
                // silent.
                if (value != _showLogo)
                {
                    _showLogo = value;
                    this.NeedsLayout = true; this.FireChanged();
                }
            }
        }

        [Description("The logo on this business card")]
        [Browsable(false)]
        [XmlIgnore]
        [DisplayName("Logo")]
        [Category("Content")]
        public Logo Logo
        {
            get { return Assets[AssetIndex.Logo].Fragment as Logo; }
            set
            {
                // Moves the recolour handler from the old fragment to the new one, then runs it
                // once so the zone recolours for the new logo when AutoColor is on.
                Assets[AssetIndex.Logo].Fragment.FragmentChanged -= Logo_FragmentChanged;
                Assets[AssetIndex.Logo].Fragment = value;
                Assets[AssetIndex.Logo].Fragment.FragmentChanged += Logo_FragmentChanged;
                Logo_FragmentChanged(this, new EventArgs());
            }
        }

        [Browsable(false)]
        [Category("Content")]
        [XmlIgnore]
        [DisplayName("Strap line")]
        [Description("The strapline")]
        public TextBlock StrapLine
        {
            // Like the other typed slot properties, the getter casts with as and gives null if the
            // slot holds another fragment type. The setter swaps the fragment without touching any
            // handler.
            get { return Assets[AssetIndex.Strapline].Fragment as TextBlock; }
            set { Assets[AssetIndex.Strapline].Fragment = value; }
        }

        [Browsable(false)]
        [Description("The personal block")]
        [Category("Content")]
        [DisplayName("Personal Block")]
        [XmlIgnore]
        public PersonalBlockBase PersonalBlock
        {
            get { return Assets[AssetIndex.PersonalBlock].Fragment as PersonalBlockBase; }
            set { Assets[AssetIndex.PersonalBlock].Fragment = value; }
        }

        [Browsable(false)]
        [Description("The address block")]
        [Category("Content")]
        [XmlIgnore]
        [DisplayName("Address Block")]
        public AddressBlockBase AddressBlock
        {
            get { return Assets[AssetIndex.AddressBlock].Fragment as AddressBlockBase; }
            set { Assets[AssetIndex.AddressBlock].Fragment = value; }
        }

        [Description("The contact block")]
        [Category("Content")]
        [XmlIgnore]
        [DisplayName("Contact Block")]
        [Browsable(false)]
        public ContactBlockBase ContactBlock
        {
            get { return Assets[AssetIndex.ContactBlock].Fragment as ContactBlockBase; }
            set { Assets[AssetIndex.ContactBlock].Fragment = value; }
        }

        [Category("Content")]
        [Description("Miscellaneous content used for various layouts")]
        [DisplayName("Misc")]
        [XmlIgnore]
        [TypeConverter(typeof(ExpandableFieldTypeConverter))]
        [Browsable(false)]
        public ExpandableField ExpandableField
        {
            get { return Assets[AssetIndex.ExpandableField].Fragment as ExpandableField; }
            set { Assets[AssetIndex.ExpandableField].Fragment = value; }
        }

        [Browsable(false)]
        [DefaultValue(true)]
        [Category("Appearance")]
        [Description("Re colour the object if the logo colours change")]
        [DisplayName("Auto Color")]
        public bool AutoColor
        {
            get { return _autoColor; }
            set
            {
                // Turning AutoColor on marks layout and recolours at once from the current logo.
                // Turning it off only stops future recolours. Either real change fires Changed.
                if (value != _autoColor)
                {
                    _autoColor = value;
                    if (value)
                    {
                        this.NeedsLayout = true;
                        Logo_FragmentChanged(this, null);
                    }

                    this.FireChanged();
                }
            }
        }

        [Browsable(false)]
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
        #endregion

        protected override void OnAssetsChanged(object sender, EventArgs e)
        {
            // While IgnoreChanges is set, asset-change events stop here and never reach the base
            // handling.
            if (!IgnoreChanges)
            {
                base.OnAssetsChanged(sender, e);
            }
        }

        /// <summary>
        /// Runs after XML deserialisation. Base fix-up comes first. The logo handler is attached
        /// only when Assets has more than three entries, since fewer means slot 3 does not exist.
        /// The swatch is then refreshed whatever AutoColor is.
        /// </summary>
        void IHandlePostXmlSerialize.PostXmlSerialize()
        {
            base.PostXmlSerialize();


            if (Assets.Count > AssetIndex.Logo)
            {
                Logo.FragmentChanged += Logo_FragmentChanged;
            }
            PostSerializeSwatch();
        }

        void ICanHandleCorporateAssets.ImportAssets(CorporateAssets theAssets)
        {
            // A null or empty strapline leaves the existing text in place. The strapline is set
            // before the base import runs.
            if (!String.IsNullOrEmpty(theAssets.Strapline))
            {
                StrapLine.Content = theAssets.Strapline;
            }
            base.ImportAssets(theAssets);
        }

        [XmlIgnore]
        [Browsable(false)]
        DesignPropertyCollection LayoutProperties
        {
            // Builds a new collection on each read. ShowLogo is offered only when CustomLayout is
            // off, followed by the address block's layout properties and then the personal
            // block's, in that order.
            get
            {
                var properties = new DesignPropertyCollection();
                if (!CustomLayout)
                {
                    properties.AddProperty(this, "ShowLogo");
                }
                properties.AddRange(AddressBlock.LayoutProperties);
                properties.AddRange(PersonalBlock.LayoutProperties);

                return properties;

            }
        }

        [XmlIgnore]
        [Browsable(false)]
        public override DesignPropertyCollection DynamicProperties
        {
            get
            {
                return base.DynamicProperties;
            }
        }
    }
}
