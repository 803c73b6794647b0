/*
 * Builds the sender's personal block as a regenerated run of fragments. The name comes first in
 * one of five formats, with optional qualifications, followed by an optional job title, company,
 * reply link and mobile, joined by a line break or a chosen separator. Each option setter marks
 * the block for relayout and raises a change. OnLayout later rebuilds Content from scratch, and
 * the field accessors force that rebuild before searching. Subclasses name the data type, the
 * property names, and the qualification and reply-link types. With CustomLayout on, the generated
 * layout is left alone and the designer offers Content instead of the options.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Drawing;
using System.ComponentModel;
using System.Xml.Serialization;

using Melmeto.Common;
using Melmeto.Data.Converters.FormatWriters;
using Melmeto.DirectoryServices.UI;

using Melmeto.Data.Templates;
using Melmeto.Data.Templates.Components;
using Melmeto.Data.Templates.Specialized.BaseComponents;
using Melmeto.Data.Converters;

namespace Melmeto.Data.Templates.Specialized.BaseComponents
{
    [Serializable]
    public abstract class PersonalBlockBase : ExpandableField, ICopy<PersonalBlockBase>, IProvideDynamicProperties
    {
        #region Constants

        private const string DefaultDisplayName = "Personal Block";

        #endregion


        #region Construction and finalization

        public PersonalBlockBase()
            : base()
        {
            DisplayName = DefaultDisplayName;
            // CustomLayout starts off, so OnLayout generates the content from the option
            // properties.
            CustomLayout = false;
        }

        public PersonalBlockBase(IInsertableObject insertableObject, PartBase part)
            : base(insertableObject, part)
        {
            DisplayName = DefaultDisplayName;
            CustomLayout = false;
        }

        public PersonalBlockBase(PersonalBlockBase other)
            : base(other)
        {
        }

        #endregion


        #region Copying

        /// <summary>
        /// Copies each layout option through its setter, so every value that differs marks the
        /// block for relayout and fires a change, while equal values do nothing.
        /// </summary>
        public void CopyFrom(PersonalBlockBase other)
        {
            //Netload base
            base.CopyFrom(other);

            SingleLine = other.SingleLine;
            SinglelineFieldSeparator = other.SinglelineFieldSeparator;
            ShowJobTitle = other.ShowJobTitle;
            ShowCompanyName = other.ShowCompanyName;
            ShowEmailAddress = other.ShowEmailAddress;
            ShowQualifications = other.ShowQualifications;
			ShowMobile = other.ShowMobile;
			QualificationFieldName = other.QualificationFieldName;
			NameFormat = other.NameFormat;
        }

        protected abstract override void InternalCopyFrom(object other);

        #endregion


        #region Property: displayName

        [Browsable(false)]
        [DefaultValue(DefaultDisplayName)]
        public override string DisplayName
        {
            get { return base.DisplayName; }
            set { base.DisplayName = value; }
        }

        #endregion

        #region String property: TreatConstantsAsMarkup

        [Browsable(false)]
        public new bool TreatConstantsAsMarkup
        {
            get { return base.TreatConstantsAsMarkup; }
            set { base.TreatConstantsAsMarkup = value; }
        }

		#endregion

		
		#region Identifying the fragments

		/// <summary>
		/// Each accessor runs EnsureLayout before searching so it sees the block rebuilt for the
		/// current options. The display-name field is laid out only when NameFormat is DisplayName.
		/// </summary>
		[Browsable(false)]
		[XmlIgnore]
		public FormatableStringFragment DisplayNameField
		{
			get 
			{
				EnsureLayout();
				return FindFragmentWithTemplateField<FormatableStringFragment>( this, ImprintType, DisplayNameProp );
			}
		}

		/// <summary>
		/// The first name is laid out by every name format except DisplayName.
		/// </summary>
		[Browsable(false)]
		[XmlIgnore]
		public FormatableStringFragment FirstNameField
		{
			get 
			{
				EnsureLayout();
				return FindFragmentWithTemplateField<FormatableStringFragment>( this, ImprintType, FirstNameProp );
			}
		}

		[Browsable(false)]
		[XmlIgnore]
		public FormatableStringFragment LastNameField
		{
			get 
			{
				EnsureLayout();
				return FindFragmentWithTemplateField<FormatableStringFragment>( this, ImprintType, LastNameProp );
			}
		}

		/// <summary>
		/// Initials are laid out only by FirstInitalLast and LastFirstInitial, each time with
		/// Prefix " ", Suffix "." and HideIfBlank set.
		/// </summary>
		[Browsable(false)]
		[XmlIgnore]
		public FormatableStringFragment InitialsField
		{
			get 
			{
				EnsureLayout();
				return FindFragmentWithTemplateField<FormatableStringFragment>( this, ImprintType, InitialsProp );
			}
		}

		[Browsable(false)]
		[XmlIgnore]
		public FormatableStringFragment CompanyField
		{
			get 
			{
				EnsureLayout();
				return FindFragmentWithTemplateField<FormatableStringFragment>( this, ImprintType, CompanyNameProp );
			}
		}

		/// <summary>
		/// A job-title field is laid out only while ShowJobTitle is on.
		/// </summary>
		[Browsable(false)]
		[XmlIgnore]
		public FormatableStringFragment JobTitleField
		{
			get 
			{
				EnsureLayout();
				return FindFragmentWithTemplateField<FormatableStringFragment>( this, ImprintType, JobTitleProp );
			}
		}

		/// <summary>
		/// Found by the subclass's ADFieldType rather than by a data field. The as-cast gives null
		/// when the fragment found is not an ADFieldBase. It is laid out only while
		/// ShowQualifications is on.
		/// </summary>
		[Browsable(false)]
		[XmlIgnore]
		public ADFieldBase QualificationField
		{
			get 
			{
				EnsureLayout();
				return FindFragmentOfType(ADFieldType) as ADFieldBase;
			}
		}
	
		/// <summary>
		/// The direct cast passes a null result through but throws InvalidCastException if the
		/// fragment found is not a ReplyToSenderBase. It is laid out only while ShowEmailAddress is
		/// on.
		/// </summary>
		[Browsable(false)]
		[XmlIgnore]
		public ReplyToSenderBase EmailField
		{
			get 
			{
				EnsureLayout();
				return (ReplyToSenderBase)FindFragmentOfType( ReplyToSenderType);
			}
		}

		[Browsable(false)]
		[XmlIgnore]
		public FormatableStringFragment MobileField
		{
			get 
			{
				EnsureLayout();
				return FindFragmentWithTemplateField<FormatableStringFragment>( this, ImprintType, MobileProp );
			}
		}

		#endregion


		#region Abstract properties

		/// <summary>
		/// The property names below are looked up on this type when OnLayout adds their fields
		/// through the base AddField.
		/// </summary>
		protected abstract Type ImprintType
		{
			get;
		}

		protected abstract Type ADFieldType
		{
			get;
		}

		protected abstract Type ReplyToSenderType
		{
			get;
		}

		protected abstract string DisplayNameProp
		{
			get;
		}

		protected abstract string FirstNameProp
		{
			get;
		}

		protected abstract string InitialsProp
		{
			get;
		}

		protected abstract string LastNameProp
		{
			get;
		}

		protected abstract string CompanyNameProp
		{
			get;
		}

		protected abstract string JobTitleProp
		{
			get;
		}

		protected abstract string MobileProp
		{
			get;
		}
		#endregion

		private string _qualificationsFieldName;

		#region Property: QualificationsFieldName

		/// <summary>
		/// Names the directory attribute that the qualifications fragment reads, because LayoutName
		/// copies it into ADFieldBase.Field. The designer offers it only while ShowQualifications
		/// is on.
		/// </summary>
		[Description( "Control which AD field stores the qualifications (if any). Leave blank to omit qualifications." )]
		[Editor( typeof( ADAttributePickerUITypeEditor ), typeof( UITypeEditor ) )]
		[DisplayName( "Qualifications Field" )]
		[TypeConverter( typeof( ADAttributeTypeConverter ) )]
		[DefaultValue( "" )]
		[Category( "Content" )]
		[Browsable(false)]
		public string QualificationFieldName
		{
			get { return _qualificationsFieldName; }
			set
			{
				// All option setters here follow one rule. An equal value is ignored. Otherwise
				// the field is stored, NeedsLayout is set so the next layout pass or field
				// accessor regenerates Content, and FireChanged notifies listeners.
				if (value != _qualificationsFieldName)
				{
					_qualificationsFieldName = value;
					NeedsLayout = true;

					// Tell people we've changed
					FireChanged();
				}
			}
		}
		#endregion

		#region Property: ShowJobTitle

		private bool _showJobTitle = true;
		[DefaultValue( true )]
		[RefreshProperties( RefreshProperties.All )]
		[Description( "Control whether the Signature Block contains the Job title field" )]
		[DisplayName( "Show job title" )]
		[Category( "Appearance" )]
		[Browsable(false)]
		public bool ShowJobTitle
		{
			get { return _showJobTitle; }
			set
			{
				if (value != _showJobTitle)
				{
					_showJobTitle = value;
					NeedsLayout = true;

					// Tell people we've changed
					FireChanged();
				}
			}
		}
		#endregion

		#region Property: ShowCompanyName

		private bool _showCompanyName = true;
		[DefaultValue( true )]
		[RefreshProperties( RefreshProperties.All )]
		[Description( "Control whether the Signature Block contains the company name field" )]
		[DisplayName( "Show company name" )]
		[Category( "Appearance" )]
		[Browsable(false)]
		public bool ShowCompanyName
		{
			get { return _showCompanyName; }
			set
			{
				if (value != _showCompanyName)
				{
					_showCompanyName = value;
					NeedsLayout = true;

					// Tell people we've changed
					FireChanged();
				}
			}
		}
		#endregion

		#region Property: ShowEmailAddress

		private bool _showEmail = false;
		[DefaultValue( false )]
		[RefreshProperties( RefreshProperties.All )]
		[Description( "Control whether the Signature Block contains the email field" )]
		[DisplayName( "Show email address" )]
		[Category( "Appearance" )]
		[Browsable(false)]
		public bool ShowEmailAddress
		{
			get { return _showEmail; }
			set
			{
				if (value != _showEmail)
				{
					_showEmail = value;
					NeedsLayout = true;

					// Tell people we've changed
					FireChanged();
				}
			}
		}
		#endregion

		#region Property: ShowQualifications

		private bool _showQualifications = false;
		/// <summary>
		/// RefreshProperties.All makes the property grid re-query properties after a change. This
		/// lets LayoutProperties add or drop QualificationFieldName as this flag flips.
		/// </summary>
		[DefaultValue( false )]
		[RefreshProperties( RefreshProperties.All )]
		[Description( "Control whether the Signature Block contains the qualifications field" )]
		[DisplayName( "Show qualifications" )]
		[Category( "Appearance" )]
		[Browsable(false)]
		public bool ShowQualifications
		{
			get { return _showQualifications; }
			set
			{
				if (value != _showQualifications)
				{
					_showQualifications = value;
					NeedsLayout = true;

					// Tell people we've changed
					FireChanged();
				}
			}
		}
		#endregion

		#region Property: ShowMobile

		private bool _showMobile = false;
		[DefaultValue( false )]
		[RefreshProperties( RefreshProperties.All )]
		[Description( "Control whether the Signature Block contains the mobile number field" )]
		[DisplayName( "Show mobile" )]
		[Category( "Appearance" )]
		[Browsable(false)]
		public bool ShowMobile
		{
			get { return _showMobile; }
			set
			{
				if (value != _showMobile)
				{
					_showMobile = value;
					NeedsLayout = true;

					// Tell people we've changed
					FireChanged();
				}
			}
		}
		#endregion

		#region Property: nameFormat

		/// <summary>
		/// Each value maps to one case in LayoutName. A value without a case there makes layout
		/// throw NotImplementedException.
		/// </summary>
		public enum enumNameFormat
		{
			[Description( "Display name" )]
			DisplayName,
			[Description( "First Last" )]
			FirstLast,
			[Description("Last, First")]
			LastFirst,
			[Description( "First Initial. Last" )]
			FirstInitalLast,
			[Description( "Last, First Initial." )]
			LastFirstInitial
		}

		private enumNameFormat _nameFormat = enumNameFormat.DisplayName;
		[DefaultValue( enumNameFormat.DisplayName )]
		[RefreshProperties( RefreshProperties.All )]
		[Description( "Control which fields are used to form the name" )]
		[DisplayName( "Name format" )]
		[Category( "Appearance" )]
		[TypeConverter( typeof( EnumConverter<enumNameFormat> ) )]
		[Browsable(false)]
		public enumNameFormat NameFormat
		{
			get { return _nameFormat; }
			set
			{
				if (value != _nameFormat)
				{
					_nameFormat = value;
					NeedsLayout = true;

					// Tell people we've changed
					FireChanged();
				}
			}
		}

		#endregion


		#region Property: singleLine

		private bool _singleLine = false;

		#region Property: Multiline
		/// <summary>
		/// An inverted view of SingleLine for the designer. It is not serialized, so SingleLine
		/// alone stores the setting, and its default of true matches SingleLine's default of false.
		/// </summary>
		[DefaultValue( true )]
		[RefreshProperties( RefreshProperties.All )]
		[Description( "Control whether the Signature Block spans more than one line" )]
		[DisplayName( "Multi-line" )]
		[Category( "Appearance" )]
		[Browsable(false)]
		[XmlIgnore]
		public bool Multiline
		{
			get { return !SingleLine; }
			set { SingleLine = !value; }
		}
		#endregion

		[DefaultValue( false )]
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

					// Tell people we've changed
					FireChanged();
				}
			}
		}

		#endregion

		#region Property: singleLineFieldSeparator

		/// <summary>
		/// Used only when SingleLine is on. With the default, title and company follow the name as
		/// "Name | Title | Company".
		/// </summary>
		private string _singleLineFieldSeparator = " | ";
		[DefaultValue( " | " )]
		[Description( "The text string that appears between each field when the Signature Block is not multi-line" )]
		[DisplayName( "Field separator" )]
		[Category( "Content" )]
		[Browsable(false)]
		public string SinglelineFieldSeparator
		{
			get { return _singleLineFieldSeparator; }
			set
			{
				if (value != _singleLineFieldSeparator)
				{
					_singleLineFieldSeparator = value;
					NeedsLayout = true;

					// Tell people we've changed
					FireChanged();
				}
			}
		}

		/// <summary>
		/// Gives the text placed before every field after the name: the custom separator on a
		/// single line, otherwise Environment.NewLine, so each field starts its own line.
		/// </summary>
		private string FieldSeparator
		{
			get
			{
				if (SingleLine)
					return SinglelineFieldSeparator;
				else
					return Environment.NewLine;
			}
		}

		#endregion


		#region Content format support

		/// <summary>
		/// Narrows the base AddField to ImprintType and casts its result, so the cast throws unless
		/// the base returns a FormatableStringFragment for these names.
		/// </summary>
		private FormatableStringFragment AddField(FragmentCollection<Fragment> previousFragments, string name)
		{
			return (FormatableStringFragment) base.AddField(previousFragments, ImprintType, name);
		}

		/// <summary>
		/// Writes the name fragments in order, with constant spaces or commas between them. For
		/// example, LastFirst with Last "Cole" and First "Ann" gives "Cole, Ann".
		/// </summary>
		private void LayoutName(FragmentCollection<Fragment> previousFragments)
		{
			FormatableStringFragment template = null;
			switch (NameFormat)
			{
				case enumNameFormat.DisplayName:
					AddField(previousFragments, DisplayNameProp);
					break;

				// The initials sit between the first and last names, wrapped in a leading space
				// and a trailing dot, so "Ann", "B", "Cole" gives "Ann B. Cole". The constant
				// space before the last name is added whether or not there are initials.
				case enumNameFormat.FirstInitalLast:
					AddField(previousFragments, FirstNameProp);
					template = AddField(previousFragments, InitialsProp);
					template.Prefix = " ";
					template.Suffix = ".";
					template.HideIfBlank = true;
					AddConstant( " " );
					AddField(previousFragments, LastNameProp);
					break;

				case enumNameFormat.FirstLast:
					AddField(previousFragments, FirstNameProp);
					AddConstant( " " );
					AddField(previousFragments, LastNameProp);
					break;

				case enumNameFormat.LastFirst:
					AddField(previousFragments, LastNameProp);
					AddConstant( ", " );
					AddField(previousFragments, FirstNameProp);
					break;

				// Here the initials come last, so "Cole", "Ann", "B" gives "Cole, Ann B.".
				case enumNameFormat.LastFirstInitial:
					AddField(previousFragments, LastNameProp);
					AddConstant( ", " );
					AddField(previousFragments, FirstNameProp);
					template = AddField(previousFragments, InitialsProp);
					template.Prefix = " ";
					template.Suffix = ".";
					template.HideIfBlank = true;
					break;

				// Reached only by an enum value with no case above. OnLayout's finally still
				// resumes notifications when this throws.
				default:
					throw new NotImplementedException();
			}

			// Add qualifications
			if (ShowQualifications)
			{
				// Qualifications follow the name on the same line, with a space before them
				// instead of the field separator, and read the attribute named by
				// QualificationFieldName.
				ADFieldBase field = (ADFieldBase)base.AddComponent( previousFragments, ADFieldType );
				field.Field = QualificationFieldName;
				field.Prefix = " ";
				field.HideIfBlank = true;
				field.DisplayName = "Qualifications";
			}
		}

		/// <summary>
		/// Each of these adders writes the separator before its field, so a separator appears only
		/// between two parts, never at the start or end.
		/// </summary>
		private void LayoutJobTitle(FragmentCollection<Fragment> previousFragments)
		{
			AddConstant( FieldSeparator);
			AddField(previousFragments, JobTitleProp);
		}

		private void LayoutCompanyName(FragmentCollection<Fragment> previousFragments)
		{
			AddConstant( FieldSeparator );
			AddField(previousFragments, CompanyNameProp);
		}

		/// <summary>
		/// The reply link is added as a whole component of ReplyToSenderType, which builds its own
		/// mailto target, text and title.
		/// </summary>
		private void LayoutEmail(FragmentCollection<Fragment> previousFragments)
		{
			AddConstant( FieldSeparator );
			AddComponent(previousFragments, ReplyToSenderType);
		}

		private void LayoutMobile(FragmentCollection<Fragment> previousFragments)
		{
			AddConstant( FieldSeparator );
			AddField( previousFragments, MobileProp );
		}


		#endregion



		#region Layouts

		/// <summary>
		/// Regenerates Content from the option properties. It does nothing without a part and
		/// designer, or when CustomLayout is on, so hand-edited content is kept.
		/// </summary>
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

			// Notifications are held while the fragments are cleared and re-added. The finally
			// resumes them even if a layout step throws.
			SuspendChangeNotifications();
			try
			{
                // A copy of the old fragments is taken before clearing and handed to every adder,
                // so they can draw on the fragments from before the rebuild.
                FragmentCollection<Fragment> originalLayout = Content.Fragments.Duplicate();
                Content.Fragments.Clear();

				// Add the items
				LayoutName(originalLayout);

                // The order of these calls sets the order of the fields in the block: name, job
                // title, company, email, mobile.
                if (ShowJobTitle)
                    LayoutJobTitle(originalLayout);

                if (ShowCompanyName)
                    LayoutCompanyName(originalLayout);

                if (ShowEmailAddress)
                    LayoutEmail(originalLayout);

                if (ShowMobile)
                    LayoutMobile(originalLayout);
			}
			finally
			{
				ResumeChangeNotifications();
			}
		}

		#endregion



		#region Browsing support
		
		#region Property: Content

		[Browsable( false ), XmlIgnore]
		public override ExpandableFieldPart Content
		{
			get { return base.Content; }
			set { base.Content = value; }
		}
		#endregion

		#region Property: LayoutProperties

		/// <summary>
		/// Builds the list of options the designer shows, since the option properties themselves
		/// are hidden from browsing. A custom layout offers Content alone. Otherwise the options
		/// are offered, with the separator only on a single line and the qualifications field only
		/// while qualifications are shown.
		/// </summary>
		[Browsable( false )]
		[XmlIgnore]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public DesignPropertyCollection LayoutProperties
		{
			get
			{
				DesignPropertyCollection dynamicProperties = new DesignPropertyCollection();

				if (CustomLayout)
				{
					dynamicProperties.AddProperty( this, "Content" );
				}
				else
				{
					dynamicProperties.AddProperty( this, "Multiline" );
					dynamicProperties.AddProperty( this, "NameFormat" );

					dynamicProperties.AddProperty( this, "ShowCompanyName" );
					dynamicProperties.AddProperty( this, "ShowEmailAddress" );
					dynamicProperties.AddProperty( this, "ShowJobTitle" );
					dynamicProperties.AddProperty( this, "ShowQualifications" );
					dynamicProperties.AddProperty( this, "ShowMobile" );

					if (SingleLine)
					{
						dynamicProperties.AddProperty( this, "SinglelineFieldSeparator" );
					}

					if (ShowQualifications)
					{
						dynamicProperties.AddProperty( this, "QualificationFieldName" );
					}
				}

				return dynamicProperties;
			}
		}
		#endregion


		#region Property: DynamicProperties

		[Browsable( false )]
		[XmlIgnore]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public override DesignPropertyCollection DynamicProperties
		{
			get
			{
				// Appends this block's layout options to whatever the base already offers.
				DesignPropertyCollection dynamicProperties = base.DynamicProperties;

				dynamicProperties.AddRange( LayoutProperties );

				return dynamicProperties;
			}
		}
		#endregion


		#region Abstract properties

		public abstract override string Category
		{
			get;
		}

		public abstract override string CategorySort
		{
			get;
		}

		public abstract override string Sort
		{
			get;
		}

		public abstract override System.Drawing.Icon Icon
		{
			get;
		}

		public abstract override string Description
		{
			get;
		}

		public abstract override IFragment CreateFragment(PartBase part);

		public abstract override object Clone();

		#endregion

		#endregion

	}
}
