/*
 * Builds a template field's content as an ordered run of address fields and constant separators,
 * and rebuilds it whenever a layout option changes. Each option setter stores its value, sets
 * NeedsLayout and fires a change. OnLayout then copies the current fragments, clears them and runs
 * the layout routine for the chosen regional format, passing the saved copy to every AddField and
 * AddComponent call. Subclasses supply the bound types and property names. The designer only sees
 * the options that LayoutProperties returns.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using Melmeto.Data.Templates.Components;
using Melmeto.Data.Converters;

namespace Melmeto.Data.Templates.Specialized.BaseComponents
{
	[XmlType("AddressBlockBase2")]
	[XmlRoot("AddressBlockBase2")]
	[Serializable]
	public abstract class AddressBlockBase : ExpandableField, ICopy<AddressBlockBase>, IProvideDynamicProperties
	{
		#region Constants

		private const string DefaultDisplayName = "Address Block";

		#endregion Constants

		#region Enumeration

		/// <summary>
		/// OnLayout sends Dutch, German, French and European to one shared routine, so these seven
		/// styles produce only four distinct layouts.
		/// </summary>
		public enum AddressFormat2
		{
			[Description("US Style")]
			USEnglish,
			[Description("UK Style")]
			UKEnglish,
			[Description("Dutch Style")]
			Dutch,
			[Description("German Style")]
			German,
			[Description("French Style")]
			French,
			[Description("European Style")]
			European,
			[Description("Australian Style")]
			Aussie
		}

		#endregion Enumeration

		#region Variables

		/// <summary>
		/// Defaults to false, so a new block is multi-line; this matches the DefaultValue(true) on
		/// Multiline.
		/// </summary>
		private bool _singleLine;
		private AddressFormat2 _addressFormat;
		private bool _includeCountry;
		private bool _includeWebAddress;
		/// <summary>
		/// Used in two places in single-line mode: between fields, and in place of line breaks
		/// inside the street address.
		/// </summary>
		private string _singleLineFieldSeparator = ", ";
		private bool _includeCompany;

		#endregion Variables

		#region Construction and Destruction

		/// <summary>
		/// Turns CustomLayout off so that OnLayout builds the regional layout instead of leaving
		/// Content as the user edited it.
		/// </summary>
		public AddressBlockBase()
		{
			DisplayName = DefaultDisplayName;
			CustomLayout = false;
		}

		public AddressBlockBase(IInsertableObject insertableObject, PartBase part)
			: base(insertableObject, part)
		{
			DisplayName = DefaultDisplayName;
			CustomLayout = false;
		}

		public AddressBlockBase(AddressBlockBase other)
			: base(other)
		{
		}

		#endregion Construction and Destruction

		#region Methods

		protected abstract override void InternalCopyFrom(object other);

		/// <summary>
		/// The street address can hold line breaks of its own. The fragment is trimmed at both
		/// ends, and its line breaks are replaced with the single-line separator or with an empty
		/// string. With ", " as the separator, "12 High St" and "Unit 4" on two lines become "12
		/// High St, Unit 4". The fragment must be a FormatableStringFragment: for any other type
		/// the cast yields null and the next line throws.
		/// </summary>
		private void FixAddressFragment(IFragment addressFragment)
		{
			var formattableStringFragment = addressFragment as FormatableStringFragment;
			formattableStringFragment.Trim = FormatableStringFragment.EnumTrim.Both;
			if (SingleLine)
			{
				formattableStringFragment.LineBreakReplacement = SinglelineFieldSeparator;
			}
			else
			{
				formattableStringFragment.LineBreakReplacement = string.Empty;
			}
		}

		public abstract override string Category { get; }

		public abstract override string CategorySort { get; }

		public abstract override string Sort { get; }

		public abstract override string Description { get; }

		public abstract override Icon Icon { get; }

		public abstract override IFragment CreateFragment(PartBase part);

		public abstract override object Clone();

		#region Layout stuff

		/// <summary>
		/// The US order is company, street, city, then state and zip joined by a space. In
		/// single-line mode with ", " this gives "1 Main St, Springfield, IL 62701". Optional parts
		/// place their separator on the side next to the street block, so a skipped part never
		/// leaves a stray separator.
		/// </summary>
		private void LayoutUSEnglish(FragmentCollection<Fragment> previousFragments)
		{
			// company
			if (IncludeCompany)
			{
				AddField(previousFragments, ImprintType, CompanyPropName);
				AddConstant(FieldSeparator);
			}

			// street
			FixAddressFragment(AddField(previousFragments, ImprintType, StreetAddressPropName));
			AddConstant(FieldSeparator);

			// city
			AddField(previousFragments, ImprintType, CityPropName);
			AddConstant(FieldSeparator);

			// state
			AddField(previousFragments, ImprintType, StatePropName);
			AddConstant(" ");

			// zip
			AddField(previousFragments, ImprintType, ZipPropName);

			// country
			if (IncludeCountry)
			{
				AddConstant(FieldSeparator);
				AddField(previousFragments, ImprintType, CountryStringPropName);
			}

			// web address
			if (IncludeWebAddress)
			{
				AddConstant(FieldSeparator);
				AddComponent(previousFragments, HomePageType);
			}
		}

		/// <summary>
		/// The same fields as the US layout, but state and zip are separated by FieldSeparator
		/// instead of a space, so in multi-line mode each field gets its own line.
		/// </summary>
		private void LayoutUKEnglish(FragmentCollection<Fragment> previousFragments)
		{
			// company
			if (IncludeCompany)
			{
				AddField(previousFragments, ImprintType, CompanyPropName);
				AddConstant(FieldSeparator);
			}

			// street
			FixAddressFragment(AddField(previousFragments, ImprintType, StreetAddressPropName));
			AddConstant(FieldSeparator);

			// city
			AddField(previousFragments, ImprintType, CityPropName);
			AddConstant(FieldSeparator);

			// state
			AddField(previousFragments, ImprintType, StatePropName);
			AddConstant(FieldSeparator);

			// zip
			AddField(previousFragments, ImprintType, ZipPropName);

			// country
			if (IncludeCountry)
			{
				AddConstant(FieldSeparator);
				AddField(previousFragments, ImprintType, CountryStringPropName);
			}

			// web address
			if (IncludeWebAddress)
			{
				AddConstant(FieldSeparator);
				AddComponent(previousFragments, HomePageType);
			}
		}

		/// <summary>
		/// Puts the zip before the city with a single space and has no state field. Single-line
		/// with ", " gives "Kerkstraat 1, 1017 Amsterdam".
		/// </summary>
		private void LayoutEuropean(FragmentCollection<Fragment> previousFragments)
		{
			// company
			if (IncludeCompany)
			{
				AddField(previousFragments, ImprintType, CompanyPropName);
				AddConstant(FieldSeparator);
			}

			// street
			FixAddressFragment(AddField(previousFragments, ImprintType, StreetAddressPropName));
			AddConstant(FieldSeparator);

			// zip
			AddField(previousFragments, ImprintType, ZipPropName);
			AddConstant(" ");

			// city
			AddField(previousFragments, ImprintType, CityPropName);

			// country
			if (IncludeCountry)
			{
				AddConstant(FieldSeparator);
				AddField(previousFragments, ImprintType, CountryStringPropName);
			}

			// web address
			if (IncludeWebAddress)
			{
				AddConstant(FieldSeparator);
				AddComponent(previousFragments, HomePageType);
			}
		}

		/// <summary>
		/// City, state and zip share one line joined by spaces, for example "Sydney NSW 2000".
		/// Company, street, country and web address are separated by FieldSeparator.
		/// </summary>
		private void LayoutAussie(FragmentCollection<Fragment> previousFragments)
		{
			// company
			if (IncludeCompany)
			{
				AddField(previousFragments, ImprintType, CompanyPropName);
				AddConstant(FieldSeparator);
			}

			// street
			FixAddressFragment(AddField(previousFragments, ImprintType, StreetAddressPropName));
			AddConstant(FieldSeparator);

			// city
			AddField(previousFragments, ImprintType, CityPropName);
			AddConstant(" ");

			// state
			AddField(previousFragments, ImprintType, StatePropName);
			AddConstant(" ");

			// zip
			AddField(previousFragments, ImprintType, ZipPropName);

			// country
			if (IncludeCountry)
			{
				AddConstant(FieldSeparator);
				AddField(previousFragments, ImprintType, CountryStringPropName);
			}

			// web address
			if (IncludeWebAddress)
			{
				AddConstant(FieldSeparator);
				AddComponent(previousFragments, HomePageType);
			}
		}

		protected override void OnLayout()
		{
			// With no part there is nothing to bind fields to, so layout is skipped.
			if (Part == null)
			{
				return;
			}

			if (Part.Designer == null)
			{
				// We're still being created by the designer - don't mess 
				// with anything just yet
				return;
			}

			// In custom layout the user edits Content directly. Rebuilding it here would throw
			// away those edits.
			if (CustomLayout)
			{
				return;
			}


			// Suspends change notifications so the dozen or so Add calls do not each raise a
			// change. The finally block resumes them even if a layout routine throws.
			SuspendChangeNotifications();
			try
			{
				// The copy must be taken before Clear, because the layout routines receive it
				// after Content has been emptied.
				var previousFragments = Content.Fragments.Duplicate();

				Content.Fragments.Clear();

				switch (Format)
				{
					case AddressFormat2.USEnglish:
						LayoutUSEnglish(previousFragments);
						break;
					case AddressFormat2.UKEnglish:
						LayoutUKEnglish(previousFragments);
						break;
					case AddressFormat2.Dutch:
					case AddressFormat2.German:
					case AddressFormat2.French:
					case AddressFormat2.European:
						LayoutEuropean(previousFragments);
						break;
					case AddressFormat2.Aussie:
						LayoutAussie(previousFragments);
						break;
					default:
						// Reached only by values outside the declared enum members, such as an
						// integer cast to AddressFormat2.
						throw new NotImplementedException();
				}
			}
			finally
			{
				ResumeChangeNotifications();
			}
		}

		#endregion Layout stuff

		/// <summary>
		/// Each assignment goes through its setter. Only values that differ from the current ones
		/// mark the block for layout and fire a change.
		/// </summary>
		public void CopyFrom(AddressBlockBase other)
		{
			base.CopyFrom(other);

			SingleLine = other.SingleLine;
			SinglelineFieldSeparator = other.SinglelineFieldSeparator;
			Format = other.Format;
			IncludeCompany = other.IncludeCompany;
			IncludeCountry = other.IncludeCountry;
			IncludeWebAddress = other.IncludeWebAddress;
		}

		#endregion Methods

		#region Properties

		[DisplayName("Regional Format")]
		[Description("Control the regional format of the Address Block")]
		[Category("Appearance")]
        [TypeConverter(typeof(Melmeto.Common.EnumConverter<AddressFormat2>))]
		[DefaultValue(AddressFormat2.USEnglish)]
		[Browsable(false)]
		public AddressFormat2 Format
		{
			get { return _addressFormat; }
			set
			{
				// The equality check stops repeated assignments of the same value from causing
				// extra layouts and change events.
				if (value != _addressFormat)
				{
					_addressFormat = value;

					NeedsLayout = true;
					FireChanged();
				}
			}
		}

		protected abstract Type ImprintType { get; }

		protected abstract Type HomePageType { get; }

		protected abstract string StreetAddressPropName { get; }
		protected abstract string CityPropName { get; }
		protected abstract string StatePropName { get; }
		protected abstract string ZipPropName { get; }
		protected abstract string CountryStringPropName { get; }
        protected abstract string CompanyPropName { get; }
        
        /// <summary>
        /// Separates consecutive fields: the user's separator in single-line mode, otherwise
        /// Environment.NewLine.
        /// </summary>
        private string FieldSeparator
		{
			get
			{
				if (SingleLine)
				{
					return SinglelineFieldSeparator;
				}
				else
				{
					return Environment.NewLine;
				}
			}
		}


		/// <summary>
		/// An inverted view of SingleLine for the designer. It is excluded from XML, so SingleLine
		/// is the value that gets persisted. RefreshProperties.All makes the grid query again,
		/// which shows or hides the separator option.
		/// </summary>
		[Browsable(false)]
		[Category("Appearance")]
		[DefaultValue(true)]
		[XmlIgnore]
		[DisplayName("Multi-line")]
		[RefreshProperties(RefreshProperties.All)]
		[Description("Control whether the Address Block spans more than one line")]
		public bool Multiline
		{
			get { return !SingleLine; }
			set { SingleLine = !value; }
		}


		[Browsable(false)]
		public bool SingleLine
		{
			get { return _singleLine; }
			set
			{
				if (value != _singleLine)
				{
					_singleLine = value;

					NeedsLayout = true;
					FireChanged();
				}
			}
		}


		[Category("Content")]
		[DisplayName("Show company")]
		[DefaultValue(false)]
		[Browsable(false)]
		[Description("Control whether the company name should be included in the Address Block")]
		[RefreshProperties(RefreshProperties.All)]
		public bool IncludeCompany
		{
			get { return _includeCompany; }
			set
			{
				if (value != _includeCompany)
				{
					_includeCompany = value;

					NeedsLayout = true;
					FireChanged();
				}
			}
		}


		[Category("Content")]
		[DisplayName("Show country")]
		[DefaultValue(false)]
		[Browsable(false)]
		[Description("Control whether the Country should be included in the Address Block")]
		[RefreshProperties(RefreshProperties.All)]
		public bool IncludeCountry
		{
			get { return _includeCountry; }
			set
			{
				if (value != _includeCountry)
				{
					_includeCountry = value;

					NeedsLayout = true;
					FireChanged();
				}
			}
		}


		[Category("Content")]
		[DisplayName("Show web address")]
		[DefaultValue(false)]
		[Browsable(false)]
		[Description("Control whether the web address should be included in the Address Block")]
		[RefreshProperties(RefreshProperties.All)]
		public bool IncludeWebAddress
		{
			get { return _includeWebAddress; }
			set
			{
				if (value != _includeWebAddress)
				{
					_includeWebAddress = value;

					NeedsLayout = true;
					FireChanged();
				}
			}
		}


		[Category("Content")]
		[DisplayName("Field separator")]
		[DefaultValue(", ")]
		[Browsable(false)]
		[Description("The text string that appears between each field when the Address Block is not multi-line")]
		public string SinglelineFieldSeparator
		{
			get { return _singleLineFieldSeparator; }
			set
			{
				// A change triggers a relayout even in multi-line mode, where the separator is not
				// used.
				if (value != _singleLineFieldSeparator)
				{
					_singleLineFieldSeparator = value;

					NeedsLayout = true;
					FireChanged();
				}
			}
		}

		[DefaultValue(DefaultDisplayName)]
		public override string DisplayName
		{
			get { return base.DisplayName; }
			set { base.DisplayName = value; }
		}

		/// <summary>
		/// Hides the base property with new only to keep it out of the property browser; reads and
		/// writes still go to the base value.
		/// </summary>
		[Browsable(false)]
		public new bool TreatConstantsAsMarkup
		{
			get { return base.TreatConstantsAsMarkup; }
			set { base.TreatConstantsAsMarkup = value; }
		}

		[Browsable(false)]
		[XmlIgnore]
		public override ExpandableFieldPart Content
		{
			get { return base.Content; }
			set { base.Content = value; }
		}

		[Browsable(false)]
		[XmlIgnore]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DesignPropertyCollection LayoutProperties
		{
			get
			{
				// Builds a new collection on every read. Custom layout exposes only Content.
				// Otherwise the regional options are listed, and the separator only when the block
				// is single-line.
				var designProperties = new DesignPropertyCollection();

				if (CustomLayout)
				{
					designProperties.AddProperty(this, "Content");
				}
				else
				{
					designProperties.AddProperty(this, "Format");
					designProperties.AddProperty(this, "Multiline");
					designProperties.AddProperty(this, "IncludeCompany");
					designProperties.AddProperty(this, "IncludeCountry");
					designProperties.AddProperty(this, "IncludeWebAddress");

					if (!Multiline)
					{
						designProperties.AddProperty(this, "SinglelineFieldSeparator");
					}
				}

				return designProperties;
			}
		}

		[Browsable(false)]
		[XmlIgnore]
		public override DesignPropertyCollection DynamicProperties
		{
			get
			{
				// Appends this block's layout options to whatever the base class already exposes,
				// so the designer shows both sets.
				var designProperties = base.DynamicProperties;

				designProperties.AddRange(LayoutProperties);

				return designProperties;
			}
		}

		#endregion Properties
	}
}
