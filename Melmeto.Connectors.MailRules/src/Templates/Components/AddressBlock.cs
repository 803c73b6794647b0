using System;
using System.CodeDom;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Drawing;
using System.Xml.Serialization;
using Melmeto.Data.Templates;
using Melmeto.Data.Templates.Components;
using Melmeto.Diagnostics;
using Melmeto.Messaging.TemplateIntegration;
using Melmeto.Common;
using Melmeto.Connectors.MailRules.Resources;
using System.Drawing.Design;
using ExpandableFieldPart = Melmeto.Data.Templates.ExpandableFieldPart;

namespace Melmeto.Connectors.MailRules.Templates.Components
{
	/// <summary>
	/// A compound field representing a common multi-line address block containing the Street address, City, State, Zip and Country
	/// </summary>
	[Serializable]
	[Obsolete("Use the newer class 'NewAddressBlock' (if it has been implemented) instead")]
	public class AddressBlock : ExpandableField
	{
		#region Constructors

		private const string DefaultDisplayName = "Address Block";
		private string _singleLineFieldSeparator = ", ";

		/// <summary>Initializes a new instance of the <see cref="AddressBlock"/> class.</summary>
		public AddressBlock()
		{
			_singleLineFieldSeparator = ", ";
			DisplayName = DefaultDisplayName;
		}

		/// <summary>Initializes a new instance of the <see cref="AddressBlock"/> class using the specified IInsertableObject and PartBase objects.</summary>
		/// <param name="insertableObject">An object implementing the IInsertableObject interface.</param>
		/// <param name="part">The PartBase to use.</param>
		public AddressBlock(IInsertableObject insertableObject, PartBase part)
			: base(insertableObject, part)
		{
			_singleLineFieldSeparator = ", ";
			DisplayName = DefaultDisplayName;
			// Only this constructor lays out fields. LayoutFields returns early without a Part and
			// its Designer, so the other constructors would do nothing by calling it.
			LayoutFields();
		}

		/// <summary>Copy Constructor</summary>
		/// <param name="other"></param>
		public AddressBlock(AddressBlock other)
			: base(other)
		{
			// Each setter below runs LayoutFields again. Format goes first so a copied Custom
			// format leaves the content copied by the base constructor untouched; otherwise the
			// final layout uses the copied SingleLine and separator.
			Format = other.Format;
			SingleLine = other.SingleLine;
			SinglelineFieldSeparator = other.SinglelineFieldSeparator;
			IncludeCountry = other.IncludeCountry;
		}

		#endregion

		/// <summary>Specifies the AddressFormat</summary>
		public enum AddressFormat
		{
			/// <summary>US Style</summary>
			[Description("US Style")]
			USEnglish,
			/// <summary>UK Style</summary>
			[Description("UK Style")]
			UKEnglish,
			/// <summary>Custom Style</summary>
			Custom = 9999
		}

		/// <summary>Control whether the separator between the fields should be a line break or a comma ","</summary>
		[BrowsableAttribute(false)]
		public bool SingleLine
		{
			get { return _singleLine; }
			set
			{
				_singleLine = value;
				LayoutFields();
				FireChanged();
			}
		}

		private bool _singleLine;

		/// <summary>Returns the field separator based on whether the component is single- or multi-line</summary>
		private string FieldSeparator
		{
			get
			{
				// SinglelineFieldSeparator is used only here and in FixAddressFragment. In
				// multi-line mode every gap is a line break.
				if (SingleLine) return SinglelineFieldSeparator;
				return Environment.NewLine;
			}
		}

		private AddressFormat _addressFormat;
		private bool _includeCountry = false;

		/// <summary>
		/// Control the regional format of the Address Block
		/// </summary>
		[DefaultValue(AddressFormat.USEnglish)]
		[Description("Control the regional format of the Address Block")]
		[TypeConverter(typeof(EnumConverter<AddressFormat>))]
		[DisplayName("Regional Format")]
		[Category("Appearance")]
		public AddressFormat Format
		{
			get { return _addressFormat; }
			set
			{
				_addressFormat = value;
				LayoutFields();
				FireChanged();
			}
		}

		/// <summary>
		/// Control whether the Address Block spans more than one line
		/// </summary>
		[Category("Appearance")]
		[Description("Control whether the Address Block spans more than one line")]
		[DisplayName("Multi-line")]
		[XmlIgnore]
		[DefaultValue(true)]
		public bool Multiline
		{
			get { return !SingleLine; }
			// Inverse view of SingleLine for the property grid. It is XmlIgnore, so only
			// SingleLine is stored.
			set { SingleLine = !value; }
		}

		/// <summary>
		/// Fixes the address fragment if we're in a single line address block
		/// </summary>
		/// <param name="addressFragment">the sting block to fix</param>
		private void FixAddressFragment(IFragment addressFragment)
		{
            FormatableStringFragment addressFragmentCast = addressFragment as FormatableStringFragment;
			// Trimming both ends stops blank space around the street text from showing up beside
			// the separators.
			addressFragmentCast.Trim = FormatableStringFragment.EnumTrim.Both;

			// The street address can hold its own line breaks. In single-line mode they become the
			// field separator, so "1 Main St" + newline + "Apt 2" with ", " outputs "1 Main St,
			// Apt 2".
			if (SingleLine)
			{
				addressFragmentCast.LineBreakReplacement = SinglelineFieldSeparator;
			}
		}

		/// <summary>
		/// US English specific layout
		/// </summary>
		private void LayoutUSEnglish()
		{
            FixAddressFragment(AddField(typeof(MailRulesImprint), "StreetAddress"));
			AddConstant(FieldSeparator);
            AddField(typeof(MailRulesImprint), "City");
			AddConstant(SingleLine ? FieldSeparator : ", ");
            AddField(typeof(MailRulesImprint), "State");
			// US style keeps State and Zip on one line joined by a space. With ", " this gives "12
			// Oak Rd, Springfield, IL 62701".
			AddConstant(" ");
            AddField(typeof(MailRulesImprint), "Zip");
			if (IncludeCountry)
			{
				AddConstant(FieldSeparator);
                AddField(typeof(MailRulesImprint), "CountryString");
			}
		}

		/// <summary>
		/// UK English specific layout
		/// </summary>
		private void LayoutUKEnglish()
		{
            FixAddressFragment(AddField(typeof(MailRulesImprint), "StreetAddress"));
			AddConstant(FieldSeparator);
            AddField(typeof(MailRulesImprint), "City");
			AddConstant(FieldSeparator);
            AddField(typeof(MailRulesImprint), "State");
			// UK style puts State and Zip in separate segments, so multi-line output gives each
			// its own line.
			AddConstant(FieldSeparator);
            AddField(typeof(MailRulesImprint), "Zip");
			if (IncludeCountry)
			{
				AddConstant(FieldSeparator);
                AddField(typeof(MailRulesImprint), "CountryString");
			}
		}

		/// <summary>
		/// Generate the components of this expandable field to match the requirements of the selected type of <see cref="AddressFormat"/>
		/// </summary>
		private void LayoutFields()
		{
			// Layout needs the Part and its Designer. Custom means the content was set directly,
			// and rebuilding it would discard that content.
			if (Part == null) return;
			if (Part.Designer == null) return;
			if (Format == AddressFormat.Custom) return;

			// Every setter rebuilds from scratch. Without this clear, each property change would
			// append another full copy of the address fragments.
			Content.Fragments.Clear();

			switch (this.Format)
			{
				case AddressFormat.USEnglish:
					LayoutUSEnglish();
					break;
				case AddressFormat.UKEnglish:
					LayoutUKEnglish();
					break;
				default:
					// This is a debug-only assertion. In a release build an unrecognised format
					// leaves the content empty after the clear above.
					Debug.Assert(false, "Unknown AddressBlock.AddressFormat passed", "");
					break;
			}
		}

		/// <summary>
		/// Control whether the Country should be included in the Address Block
		/// </summary>
		[Description("Control whether the Country should be included in the Address Block")]
		[Category("Content")]
		[DefaultValue(false)]
		[DisplayName("Include country")]
		public bool IncludeCountry
		{
			get
			{
				return _includeCountry;
			}
			set
			{
				// Adding or removing the country means a relayout, because the country segment is
				// only added during layout.
				_includeCountry = value;
				LayoutFields();
				FireChanged();
			}
		}

		/// <summary>
		/// The text string that appears between each field when the Address Block is not multi-line
		/// </summary>
		[DisplayName("Field separator")]
		[Category("Content")]
		[DefaultValue(", ")]
		[Description("The text string that appears between each field when the Address Block is not multi-line")]
		public string SinglelineFieldSeparator
		{
			get { return _singleLineFieldSeparator; }
			set
			{
				_singleLineFieldSeparator = value;
				LayoutFields();
				FireChanged();
			}
		}
		#region Overrides

		/// <summary>
		/// human readable, friendly name
		/// </summary>
		[DefaultValue("Address Block")]
		public override string DisplayName
		{
			get { return base.DisplayName; }
			set { base.DisplayName = value; }
		}

		/// <summary>
		/// The inner content of this expandable field
		/// </summary>
		[XmlIgnore]
		public new ExpandableFieldPart Content
		{
			get { return base.Content; }
			set
			{
				// we're fundamentally changing the content here, so change our format (otherwise 
				// our draw code will override this change)
				base.Content = value;
				// After this, LayoutFields leaves the assigned content alone until Format is set
				// back to a regional style.
				Format = AddressFormat.Custom;
			}
		}

		/// <summary>
		/// Keep embedded marup (ie. HTML so it applies only to the part in which it is entered)
		/// </summary>
		[BrowsableAttribute(false)]
		public new bool TreatConstantsAsMarkup
		{
			get
			{
				return base.TreatConstantsAsMarkup;
			}
			set
			{
				base.TreatConstantsAsMarkup = value;
			}
		}

		/// <summary>
		/// the category of this component
		/// </summary>
		/// <returns></returns>
		public override string Category
		{
			get { return "Message Sender.Address"; }
		}

		/// <summary>
		/// Gets the category sort to use when displaying the insertable component
		/// </summary>
		public override string CategorySort
		{
			// These sort keys are strings, so they compare as text. Keep the zero padding so that,
			// for example, "002" sorts before "010".
			get { return "002"; }
		}

		/// <summary>
		/// Gets the sort order of the insertable component
		/// </summary>
		public override string Sort
		{
			get { return "0000"; }
		}

		/// <summary>
		/// description text to describe this component to end users
		/// </summary>
		/// <returns></returns>
		public override string Description
		{
			get { return "A compound field containing address information"; }
		}

		/// <summary>
		/// icon to represent this component to end users
		/// </summary>
		/// <returns></returns>
		public override Icon Icon
		{
			get { return Icons.AddressBlock; }
		}

		/// <summary>
		/// create a new fragment of this type, with the given parent PartBase
		/// </summary>
		/// <param name="part"></param>
		/// <returns></returns>
		public override IFragment CreateFragment(PartBase part)
		{
			return new AddressBlock(this, part);
		}

		/// <summary>
		/// Clone this component
		/// </summary>
		public override object Clone()
		{
			return new AddressBlock(this);
		}

		#endregion
	}
}
