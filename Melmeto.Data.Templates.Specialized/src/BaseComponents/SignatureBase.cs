/*
 * Places a signature zone's assets on a grid according to one of two design types and offers those
 * types as design variants. Changing Type rebuilds the assets through InitializeAssets, which also
 * sets type-specific fonts, and flags a relayout. OnLayout then detaches the assets from the grid,
 * places the personal and contact blocks for the type, and makes sure the grid fits them. Adopting
 * a variant copies its type into this signature.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Xml.Serialization;

using Melmeto.Common;
using Melmeto.Data.Converters.FormatWriters;

using Melmeto.Data.Templates;
using static Melmeto.Data.Templates.Components.StructuredLayout;

namespace Melmeto.Data.Templates.Specialized.BaseComponents
{
	public abstract class SignatureBase : ZoneBase, ICopy<SignatureBase>, IProvideClassDesignVariants, IProvidePermutedDesignVariants, ICanAdoptDesignVariant
	{
		#region Constructors and finalizers

		public SignatureBase()
			: base()
		{
		}

		public SignatureBase(IInsertableObject insertableObject, PartBase part)
			: base(insertableObject, part)
		{
		}

		public SignatureBase( SignatureBase other )
			: base(other)
		{
		}

		#endregion


		#region Copying

		public void CopyFrom(SignatureBase other)
		{
			base.CopyFrom( other );
			_signatureType = other._signatureType;
		}

		protected abstract override void InternalCopyFrom(object other);

		#endregion


		#region Property: SignatureType

		public enum SignatureType
		{
			[Description( "Plain" )]
			Plain,
			[Description( "Tee Bar" )]
			TeeBar
		}

		private SignatureType _signatureType = SignatureType.Plain;
		[Category( "Appearance" )]
		[DisplayName( "Signature Type" )]
		[Description( "Type of signature" )]
		[TypeConverter( typeof( EnumConverter<SignatureType> ) )]
		[DefaultValue( SignatureType.Plain )]
		[Browsable( false )]
		public SignatureType Type
		{
			get { return _signatureType; }
			set
			{
				if (value != _signatureType)
				{
					_signatureType = value;
					NeedsLayout = true;
					// The assets are rebuilt here, and not only at layout, because TeeBar's fonts
					// are applied when the assets are created.
					InitializeAssets();

					// Tell people we've changed
					FireChanged();
				}
			}
		}
		#endregion




		#region Layouts

		private void LayoutPlain()
		{
			Assets[AssetIndex.PersonalBlock].Row = 1;
			Assets[AssetIndex.PersonalBlock].Column = 0;
		}

		/// <summary>
		/// Row = rowIndex++ stores 0 before incrementing, so both blocks share row 0, with the
		/// personal block in column 0 and the contact block in column 1. The contact block's
		/// constants take the logo swatch's first colour, so the swatch needs at least one entry.
		/// </summary>
		private void LayoutTeeBar()
		{
			int rowIndex = 0;

			// "First name, Surname"
			Assets[AssetIndex.PersonalBlock].Row = rowIndex;
			Assets[AssetIndex.PersonalBlock].Column = 0;
			PersonalBlock.CharacterStyle.ForegroundColor = Color.Gray;

			// "Director | Company"
			Assets[AssetIndex.ContactBlock].Row = rowIndex++;
			Assets[AssetIndex.ContactBlock].Column = 1;
			ContactBlock.CharacterStyle.ForegroundColor = Color.Gray;
			ContactBlock.ConstantStyle.ForegroundColor = Logo.ColorSwatch[0];
		}


		protected override void OnLayout()
		{
            if (Part == null)
                return;

            if (Part.Designer == null)
                return;

			// If there is a custom format then the rest of this structure has
			// nothing to do.
			if (CustomLayout)
				return;

			SuspendChangeNotifications();
			try
			{
				// Assets are detached first so only the positions set by the chosen layout apply.
				// The grid is sized in the finally, after notifications resume, even if layout
				// throws.
				DisconnectAssetsFromGrid();

				switch (Type)
				{
					case SignatureType.Plain:
						LayoutPlain();
						break;

					case SignatureType.TeeBar:
						LayoutTeeBar();
						break;

					default:
						throw new NotImplementedException();
				}
			}
			finally
			{
				ResumeChangeNotifications();
				EnsureGridIsLargeEnough();
			}
		}

		#endregion


		#region Serialization

		protected override void PostSerializeSwatch()
		{
			SuspendChangeNotifications();
			ResumeChangeNotifications();
		}

		#endregion



		#region Property: ClassDesignVariants

		[Browsable( false )]
		[XmlIgnore]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public DesignVariantCollection ClassDesignVariants
		{
			get
			{
				DesignVariantCollection permutationDesignVariants = new DesignVariantCollection();

				// Makes one variant per SignatureType value, labelled by its Description text,
				// each from a fresh fragment created for Part. The delegate ignores its argument,
				// and Part must be set here.
				permutationDesignVariants.IterateProperty<SignatureBase>(
					delegate(object func) { return (SignatureBase)CreateFragment( Part ); },
					Part.Designer, "Type",
					Enum.GetValues( typeof( SignatureType ) ),
					EnumDescriptionAttribute.GetDescriptions( typeof( SignatureType ) ),
                    "Signature"
					);

				return permutationDesignVariants;
			}
		}

		#endregion



		#region Left zone variants

		/// <summary>
		/// Returns an empty collection for every Type.
		/// </summary>
		private DesignVariantCollection LogoTweaks(int significantColours)
		{
			switch (Type)
			{
                default:
                    return new DesignVariantCollection();
			}
		}

		#endregion


		#region Right zone variants

		#region Property: PermutedDesignVariants
		[Browsable( false )]
		[XmlIgnore]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public DesignVariantCollection PermutedDesignVariants
		{
			get
			{
				DesignVariantCollection permutationDesignVariants = new DesignVariantCollection();

				// Iterates Type on this signature itself rather than on fresh fragments. It then
				// permutes each variant against its Logo, using the tweaks from that variant's own
				// design clone.
				permutationDesignVariants.IterateProperty<SignatureBase>(
					this, Part.Designer, "Type",
					Enum.GetValues( typeof( SignatureType ) ),
					EnumDescriptionAttribute.GetDescriptions( typeof( SignatureType ) ),					
					"Signature" );

				return permutationDesignVariants.PermuteWithRespectTo<SignatureBase>(
					"Logo",
					delegate(IDesignVariant thisVariant)
					{
						return ((SignatureBase) thisVariant.DesignClone).LogoTweaks( 3 );
					} );
			}
		}
		#endregion


		/// <summary>
		/// A variant of any other kind is ignored, yet FireChanged runs either way. CopyFrom
		/// assigns the type field directly, so unlike the Type setter it neither sets NeedsLayout
		/// nor rebuilds the assets.
		/// </summary>
		public void AdoptVariant(IDesignVariant variantToAdopt)
		{
			// Assign it
			DesignVariant<SignatureBase> variant = (variantToAdopt as DesignVariant<SignatureBase>);
			if (variant != null)
				this.CopyFrom( variant.TypedDesignClone );

			// Fire the change notification
			FireChanged();
		}

		#endregion

		/// <summary>
		/// Recreates the assets for Part under the same guards as OnLayout. Plain keeps their
		/// defaults, while TeeBar sets both blocks to Verdana at 7.5 points.
		/// </summary>
		protected override void InitializeAssets()
		{
			if (Part == null)
				return;

			if (Part.Designer == null)
				return;

			if (CustomLayout)
				return;

			// Assets:
			CreateAssets( Part );

			switch (Type)
			{
				case SignatureType.Plain:
					break;

				case SignatureType.TeeBar:
					PersonalBlock.CharacterStyle.FontFace = "Verdana";
					PersonalBlock.CharacterStyle.FontSizeFloat = 7.5f;
					ContactBlock.CharacterStyle.FontFace = "Verdana";
					ContactBlock.CharacterStyle.FontSizeFloat = 7.5f;
					break;
			}
		}

        protected override string DefaultDisplayName
        {
            get
            {
                return "Signature";
            }
        }

	}
}
