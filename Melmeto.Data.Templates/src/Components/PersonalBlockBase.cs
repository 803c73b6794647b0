using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Xml.Serialization;
using Melmeto.Common;
using Melmeto.Common.UI;
using Melmeto.Data.Converters;
using Melmeto.Data.Templates.Components.Base;
using Melmeto.Data.Templates.ComponentDesign;
using Melmeto.Data.Templates.PartDesign;
using Melmeto.Data.Templates.Resources;
using Melmeto.DirectoryServices;
using Melmeto.TemplateEditor.Templates;

namespace Melmeto.Data.Templates.Components
{
    /// <summary>
    /// Abstract base for a signature block that lays out directory fields for one person. In
    /// multi-line mode each shown group goes on its own line; in single-line mode the groups are
    /// joined by SinglelineFieldSeparator. Subclasses supply the directory property names and the
    /// component types used for qualifications and e-mail.
    /// </summary>
    [Serializable]
    public abstract class PersonalBlockBase : ExpandableField, ICopy<PersonalBlockBase>
    {
        #region Constants

        /// <summary>
        /// Source key passed with every name, job title, company and mobile field this block adds
        /// or looks up. The field getters find fragments by this key plus the property name, so a
        /// fragment added under a different key would not be found by them.
        /// </summary>
        private const string PropertySource = "AD";

        #endregion


        #region Variables

        private bool _singleLine;
        /// <summary>
        /// Default separator used between groups only when SingleLine is true. The DefaultValue
        /// attribute on SinglelineFieldSeparator repeats this literal, so the two must be changed
        /// together.
        /// </summary>
        private string _singleLineFieldSeparator = " | ";
        private FragmentStyle _separatorStyle;
        private bool _showName = true;
        private bool _showJobTitle = true;
        private bool _showCompanyName = true;
        private bool _showEmail;
        private bool _showQualifications;
        private bool _showMobile;
        private string _qualificationsFieldName;
        private EnumNameFormat _nameFormat;
        private readonly string _defaultDisplayName = Localize.PersonalBlockBase_DefaultDisplayName_Personal_Block;

        #endregion


        #region Constructors

        /// <summary>
        /// SeparatorStyle is assigned through its setter so the new style gets its FormatChanged
        /// handler, owner and container wired up.
        /// </summary>
        protected PersonalBlockBase()
        {
            DisplayName = _defaultDisplayName;
            CustomLayout = false;
            SeparatorStyle = new FragmentStyle();
        }

        protected PersonalBlockBase(PartBase part)
            : base(part)
        {
            DisplayName = _defaultDisplayName;
            CustomLayout = false;
            SeparatorStyle = new FragmentStyle();
        }

        /// <summary>
        /// Only the base state is copied here. The layout settings of this class are carried across
        /// by CopyFrom.
        /// </summary>
        protected PersonalBlockBase(PersonalBlockBase other)
            : base(other)
        {}

        #endregion


        #region Methods

        /// <summary>
        /// Copies all relevant fields from another PersonalBlockBase into this PersonalBlockBase
        /// </summary>
        /// <param name="other">The PersonalBlockBase to copy from</param>
        public void CopyFrom(PersonalBlockBase other)
        {
            // Base state is copied first. Each setter below only marks NeedsLayout and fires a
            // change when the value actually differs, so copying identical settings triggers no
            // relayout.
            base.CopyFrom(other);

            SingleLine = other.SingleLine;
            SinglelineFieldSeparator = other.SinglelineFieldSeparator;
            SeparatorStyle = other.SeparatorStyle?.Clone() as FragmentStyle;

            ShowName = other.ShowName;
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

        #region Properties

        /// <summary>
        /// Returns the AD display name field
        /// </summary>
        [XmlIgnore, Browsable(false)]
        public FormatableStringFragment DisplayNameField
        {
            get
            {
                // Layout is brought up to date before the lookup, so the result reflects current
                // settings. A fragment exists only when the current layout added it; for example,
                // FirstNameField has nothing to find while NameFormat is DisplayName.
                EnsureLayout();

                return Fragment.FindFragmentWithTemplateField<FormatableStringFragment>(this, PropertySource, DisplayNameProp);
            }
        }

        /// <summary>
        /// Returns the AD first name field
        /// </summary>
        [XmlIgnore, Browsable(false)]
        public FormatableStringFragment FirstNameField
        {
            get
            {
                EnsureLayout();

                return Fragment.FindFragmentWithTemplateField<FormatableStringFragment>(this, PropertySource, FirstNameProp);
            }
        }

        /// <summary>
        /// Returns the AD last name field
        /// </summary>
        [XmlIgnore, Browsable(false)]
        public FormatableStringFragment LastNameField
        {
            get
            {
                EnsureLayout();

                return Fragment.FindFragmentWithTemplateField<FormatableStringFragment>(this, PropertySource, LastNameProp);
            }
        }

        /// <summary>
        /// Returns the AD initials field
        /// </summary>
        [XmlIgnore, Browsable(false)]
        public FormatableStringFragment InitialsField
        {
            get
            {
                EnsureLayout();

                return Fragment.FindFragmentWithTemplateField<FormatableStringFragment>(this, PropertySource, InitialsProp);
            }
        }

        /// <summary>
        /// Returns the AD company field
        /// </summary>
        [XmlIgnore, Browsable(false)]
        public FormatableStringFragment CompanyField
        {
            get
            {
                EnsureLayout();

                return Fragment.FindFragmentWithTemplateField<FormatableStringFragment>(this, PropertySource, CompanyNameProp);
            }
        }

        /// <summary>
        /// Returns the AD job title field
        /// </summary>
        [XmlIgnore, Browsable(false)]
        public FormatableStringFragment JobTitleField
        {
            get
            {
                EnsureLayout();

                return Fragment.FindFragmentWithTemplateField<FormatableStringFragment>(this, PropertySource, JobTitleProp);
            }
        }

        /// <summary>
        /// Returns the AD qualifications field
        /// </summary>
        [XmlIgnore, Browsable(false)]
        public ADFieldBase QualificationField
        {
            get
            {
                EnsureLayout();

                // Qualifications are located by component type rather than by field name, because
                // they are added as a separate component, not through PropertySource.
                return FindFragmentOfType(ADFieldType) as ADFieldBase;
            }
        }

        /// <summary>
        /// Gets or sets the name of the qualifications field.
        /// </summary>
        /// <value>
        /// The name of the qualifications field.
        /// </value>
        [Browsable(false),
        LocalizedDisplayName(typeof(PersonalBlockBase), "PersonalBlockBase_QualificationFieldName_DisplayName"),
        LocalizedDescription(typeof(PersonalBlockBase), "PersonalBlockBase_QualificationFieldName_Description"),
        LocalizedCategory(typeof(PersonalBlockBase), "PersonalBlockBase_QualificationFieldName_Category"),
        DefaultValue(""),
        Editor(typeof(ADAttributeAsStringPickerUITypeEditor), typeof(UITypeEditor)),
        TypeConverter(typeof(ADAttributeTypeConverter))]
        public string QualificationFieldName
        {
            get
            {
                return _qualificationsFieldName;
            }
            set
            {
                // Changing the attribute name forces a relayout so the qualifications component is
                // rebuilt for the new attribute.
                if (value == _qualificationsFieldName)
                    return;

                _qualificationsFieldName = value;
                NeedsLayout = true;
                FireChanged();
            }
        }

        /// <summary>
        /// Returns the AD mobile field
        /// </summary>
        [XmlIgnore, Browsable(false)]
        public FormatableStringFragment MobileField
        {
            get
            {
                EnsureLayout();

                return Fragment.FindFragmentWithTemplateField<FormatableStringFragment>(this, PropertySource, MobileProp);
            }
        }

        /// <summary>
        /// Gets or sets the name format to use when writing out name
        /// </summary>
        /// <value>
        /// The format to use when writing the name into the email signature
        /// </value>
        [
        Browsable(false),
        LocalizedDisplayName(typeof(PersonalBlockBase), "PersonalBlockBase_NameFormat_DisplayName"),
        LocalizedDescription(typeof(PersonalBlockBase), "PersonalBlockBase_NameFormat_Description"),
        LocalizedCategory(typeof(PersonalBlockBase), "PersonalBlockBase_NameFormat_Category"),
        DefaultValue(EnumNameFormat.DisplayName),
        TypeConverter(typeof(EnumConverter<EnumNameFormat>)),
        RefreshProperties(RefreshProperties.All)]
        public EnumNameFormat NameFormat
        {
            get
            {
                return _nameFormat;
            }
            set
            {
                if (value == _nameFormat)
                    return;

                _nameFormat = value;
                NeedsLayout = true;
                FireChanged();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the component is laid out to be multiline or not. This property is merely
        /// the inverse of <see cref="SingleLine"/>.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the component is to render the fields to be rendered on separate lines; otherwise, <c>false</c>.
        /// </value>
        [
        LocalizedDisplayName(typeof(PersonalBlockBase), "PersonalBlockBase_Multiline_DisplayName"),
        LocalizedDescription(typeof(PersonalBlockBase), "PersonalBlockBase_Multiline_Description"),
        LocalizedCategory(typeof(PersonalBlockBase), "PersonalBlockBase_Multiline_Category"),
        DefaultValue(true),
        XmlIgnore,
        Browsable(false),
        RefreshProperties(RefreshProperties.All)
        ]
        public bool Multiline
        {
            get
            {
                // Only SingleLine holds state. This wrapper is XmlIgnore, so only SingleLine is
                // persisted.
                return !SingleLine;
            }
            set
            {
                SingleLine = !value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the component is laid out to be singleline or not.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the component is to render the fields to be rendered on the same line; otherwise, <c>false</c>.
        /// </value>
        [
        LocalizedDisplayName(typeof(PersonalBlockBase), "PersonalBlockBase_SingleLine_DisplayName"),
        LocalizedDescription(typeof(PersonalBlockBase), "PersonalBlockBase_SingleLine_Description"),
        LocalizedCategory(typeof(PersonalBlockBase), "PersonalBlockBase_SingleLine_Category"),
        Browsable(false),
        DefaultValue(false),
        RefreshProperties(RefreshProperties.All),
        TypeConverter(typeof(BoolTypeConverter))
        ]
        public bool SingleLine
        {
            get
            {
                return _singleLine;
            }
            set
            {
                if (value == _singleLine)
                    return;

                // Switching modes changes FieldSeparator from a newline to
                // SinglelineFieldSeparator. Every separator is therefore rebuilt by the relayout.
                _singleLine = value;
                NeedsLayout = true;
                FireChanged();
            }
        }

        /// <summary>
        /// Gets or sets the field separator to be used when laying the component out as "single" line.
        /// </summary>
        /// <value>
        /// The field separator when singleline is equal to <c>true</c>
        /// </value>
        [
        LocalizedDisplayName(typeof(PersonalBlockBase), "PersonalBlockBase_SinglelineFieldSeparator_DisplayName"),
        LocalizedDescription(typeof(PersonalBlockBase), "PersonalBlockBase_SinglelineFieldSeparator_Description"),
        LocalizedCategory(typeof(PersonalBlockBase), "PersonalBlockBase_SinglelineFieldSeparator_Category"),
        DefaultValue(" | "),
        Browsable(false),
        Editor(typeof(FieldSeparatorEditor), typeof(UITypeEditor))
        ]
        public string SinglelineFieldSeparator
        {
            get
            {
                return _singleLineFieldSeparator;
            }
            set
            {
                if (value == _singleLineFieldSeparator)
                    return;

                _singleLineFieldSeparator = value;
                NeedsLayout = true;
                FireChanged();
            }
        }

        /// <summary>
        /// Gets the separator to use when joining fields
        /// </summary>
        /// <value>
        /// The separator to use when joining fields
        /// </value>
        [Editor(typeof(FieldSeparatorEditor), typeof(UITypeEditor))]
        private string FieldSeparator
        {
            get
            {
                // In multi-line mode the configured single-line separator is ignored, and groups
                // are always split by Environment.NewLine.
                if (!SingleLine)
                    return Environment.NewLine;

                return SinglelineFieldSeparator;
            }
        }

        [
        LocalizedCategory(typeof(ListOfFields), "ListOfFields_SeparatorStyle_Category"),
        LocalizedDisplayName(typeof(ListOfFields), "ListOfFields_SeparatorStyle_DisplayName"),
        LocalizedDescription(typeof(ListOfFields), "ListOfFields_SeparatorStyle_Description"),
        Browsable(false)
        ]
        public FragmentStyle SeparatorStyle
        {
            get
            {
                return _separatorStyle;
            }
            set
            {
                // Reassigning the same instance is a no-op, so handlers are not attached twice.
                if (_separatorStyle == value)
                    return;
                // The handler is detached from the old style so that later edits to it no longer
                // trigger relayouts of this block.
                if (_separatorStyle != null)
                    _separatorStyle.FormatChanged -= OnFragmentChanged;
                _separatorStyle = value;
                if (_separatorStyle != null)
                {
                    _separatorStyle.FormatChanged += OnFragmentChanged;
                    // Owner is set to CharacterStyle so that the separator's formatting is tied to
                    // this block's character style.
                    _separatorStyle.Owner = CharacterStyle;
                    _separatorStyle.Container = this;
                    _separatorStyle.ContainerProperty = DesignPropertyCollection.NamedProperty(this, "SeparatorStyle");
                }
                // The separator style is baked into each separable fragment during layout, so a
                // new style needs a relayout to take effect.
                NeedsLayout = true;
                FireChanged();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the group's 'Name' field is to be displayed. The name, or one of its
        /// constituent parts, is laid out as the first group of fields.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the 'Name' field is to be displayed; otherwise, <c>false</c>.
        /// </value>
        [
        LocalizedDisplayName(typeof(PersonalBlockBase), "PersonalBlockBase_ShowName_DisplayName"),
        LocalizedDescription(typeof(PersonalBlockBase), "PersonalBlockBase_ShowName_Description"),
        LocalizedCategory(typeof(PersonalBlockBase), "PersonalBlockBase_ShowName_Category"),
        DefaultValue(true),
        Browsable(false),
        RefreshProperties(RefreshProperties.All),
        TypeConverter(typeof(BoolTypeConverter))
        ]
        public bool ShowName
        {
            get
            {
                return _showName;
            }
            set
            {
                if (value == _showName)
                    return;

                _showName = value;
                NeedsLayout = true;
                FireChanged();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the group's 'Job Title' field is to be displayed. The job title is laid out
        /// as the second group of fields.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the 'Job Title' field is to be displayed; otherwise, <c>false</c>.
        /// </value>
        [
        LocalizedDisplayName(typeof(PersonalBlockBase), "PersonalBlockBase_ShowJobTitle_DisplayName"),
        LocalizedDescription(typeof(PersonalBlockBase), "PersonalBlockBase_ShowJobTitle_Description"),
        LocalizedCategory(typeof(PersonalBlockBase), "PersonalBlockBase_ShowJobTitle_Category"),
        DefaultValue(true),
        Browsable(false),
        RefreshProperties(RefreshProperties.All),
        TypeConverter(typeof(BoolTypeConverter))
        ]
        public bool ShowJobTitle
        {
            get
            {
                return _showJobTitle;
            }
            set
            {
                if (value == _showJobTitle)
                    return;

                _showJobTitle = value;
                NeedsLayout = true;
                FireChanged();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the group's 'Company Name' field is to be displayed. The Company name
        /// is laid out as the third group of fields.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the 'Company Name' field is to be displayed; otherwise, <c>false</c>.
        /// </value>
        [
        LocalizedDisplayName(typeof(PersonalBlockBase), "PersonalBlockBase_ShowCompanyName_DisplayName"),
        LocalizedDescription(typeof(PersonalBlockBase), "PersonalBlockBase_ShowCompanyName_Description"),
        LocalizedCategory(typeof(PersonalBlockBase), "PersonalBlockBase_ShowCompanyName_Category"),
        DefaultValue(true),
        Browsable(false),
        RefreshProperties(RefreshProperties.All),
        TypeConverter(typeof(BoolTypeConverter))
        ]
        public bool ShowCompanyName
        {
            get
            {
                return _showCompanyName;
            }
            set
            {
                if (value == _showCompanyName)
                    return;

                _showCompanyName = value;
                NeedsLayout = true;
                FireChanged();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the group's clickable 'Email Address' field is to be displayed. The email
        /// address is laid out as the fourth group of fields.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the clickable 'Email Address' field is to be displayed; otherwise, <c>false</c>.
        /// </value>
        [
        LocalizedDisplayName(typeof(PersonalBlockBase), "PersonalBlockBase_ShowEmailAddress_DisplayName"),
        LocalizedDescription(typeof(PersonalBlockBase), "PersonalBlockBase_ShowEmailAddress_Description"),
        LocalizedCategory(typeof(PersonalBlockBase), "PersonalBlockBase_ShowEmailAddress_Category"),
        DefaultValue(false),
        Browsable(false),
        RefreshProperties(RefreshProperties.All),
        TypeConverter(typeof(BoolTypeConverter))
        ]
        public bool ShowEmailAddress
        {
            get
            {
                return _showEmail;
            }
            set
            {
                if (value == _showEmail)
                    return;

                _showEmail = value;
                NeedsLayout = true;
                FireChanged();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the group's 'Qualifications' field is to be displayed. The Qualifications
        /// is laid out directly after the name.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the 'Qualifications' field is to be displayed; otherwise, <c>false</c>.
        /// </value>
        [
        LocalizedDisplayName(typeof(PersonalBlockBase), "PersonalBlockBase_ShowQualifications_DisplayName"),
        LocalizedDescription(typeof(PersonalBlockBase), "PersonalBlockBase_ShowQualifications_Description"),
        LocalizedCategory(typeof(PersonalBlockBase), "PersonalBlockBase_ShowQualifications_Category"),
        DefaultValue(false),
        Browsable(false),
        RefreshProperties(RefreshProperties.All),
        TypeConverter(typeof(BoolTypeConverter))
        ]
        public bool ShowQualifications
        {
            get
            {
                return _showQualifications;
            }
            set
            {
                if (value == _showQualifications)
                    return;

                _showQualifications = value;
                NeedsLayout = true;
                FireChanged();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the group's 'Mobile' field is to be displayed. The mobile is laid out
        /// as the fifth group (or sixth for qualifications) of fields.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if the 'Mobile' field is to be displayed; otherwise, <c>false</c>.
        /// </value>
        [
        LocalizedDisplayName(typeof(PersonalBlockBase), "PersonalBlockBase_ShowMobile_DisplayName"),
        LocalizedDescription(typeof(PersonalBlockBase), "PersonalBlockBase_ShowMobile_Description"),
        LocalizedCategory(typeof(PersonalBlockBase), "PersonalBlockBase_ShowMobile_Category"),
        DefaultValue(false),
        Browsable(false),
        RefreshProperties(RefreshProperties.All),
        TypeConverter(typeof(BoolTypeConverter))
        ]
        public bool ShowMobile
        {
            get
            {
                return _showMobile;
            }
            set
            {
                if (value == _showMobile)
                    return;

                _showMobile = value;
                NeedsLayout = true;
                FireChanged();
            }
        }

        /// <summary>
        /// Always returns the localized default, whatever is assigned to DisplayName elsewhere.
        /// </summary>
        [LocalizedDefaultValue(typeof(PersonalBlockBase), "PersonalBlockBase_DefaultDisplayName_Personal_Block")]
        [Browsable(false)]
        public override string DisplayName
        {
            get { return _defaultDisplayName; }
        }

        /// <summary>
        /// Hide this property
        /// </summary>
        [Browsable(false)]
        public bool TreatConstantsAsMarkup
        {
            // Declared without override. It hides the base member only to keep it out of the
            // property grid, and it passes reads and writes straight through.
            get
            {
                return base.TreatConstantsAsMarkup;
            }
            set
            {
                base.TreatConstantsAsMarkup = value;
            }
        }

        [XmlIgnore, Browsable(false)]
        public ReplyToSenderBase EmailField
        {
            get
            {
                EnsureLayout();

                // The direct cast throws if a fragment of ReplyToSenderType is found that is not a
                // ReplyToSenderBase.
                return (ReplyToSenderBase)FindFragmentOfType(ReplyToSenderType);
            }
        }

        #endregion

        #region Overrides

        /// <summary>
        /// "Hide" this property. We've overridden the "new" Content property in <see cref="PersonalBlockBase"/>.
        /// </summary>
        [XmlIgnore, Browsable(false)]
        public override ExpandableFieldPart Content
        {
            get
            {
                return base.Content;
            }

            set
            {
                base.Content = value;
            }
        }

        [XmlIgnore]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override bool HasSmartTag
        {
            get { return false; }
        }

        [XmlIgnore]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override bool ShowSmartTagOnNew
        {
            get { return false; }
        }

        /// <summary>
        /// Smart tags are disabled for this block (HasSmartTag is false). Both overloads report OK
        /// so callers proceed as if the tag were accepted.
        /// </summary>
        public override DialogResult ShowSmartTag(int top, int left)
        {
            // Do nothing
            return DialogResult.OK;
        }

        public override DialogResult ShowSmartTag()
        {
            // Do nothing
            return DialogResult.OK;
        }

        #endregion

        #region Abstract Members

        public abstract override string Category { get; }
        public abstract override string CategorySort { get; }
        public abstract override string Sort { get; }
        public abstract override string Description { get; }
        public abstract override Icon Icon { get; }

        public abstract override IFragment CreateFragment(PartBase part);
        public abstract override object Clone();

        protected abstract Type ADFieldType { get; }

        protected abstract Type ReplyToSenderType { get; }

        protected abstract string DisplayNameProp { get; }
        protected abstract string FirstNameProp { get; }
        protected abstract string InitialsProp { get; }
        protected abstract string LastNameProp { get; }
        protected abstract string CompanyNameProp { get; }
        protected abstract string JobTitleProp { get; }
        protected abstract string MobileProp { get; }

        #endregion

        #region Smart Tag & Layout

        /// <summary>
        /// Adds or reuses a field from PropertySource. The result is null when the added fragment
        /// is not a FormatableStringFragment.
        /// </summary>
        private FormatableStringFragment AddField(FragmentCollection<Fragment> previousFragments, string name)
        {
            return AddField(previousFragments, PropertySource, name) as FormatableStringFragment;
        }

        /// <summary>
        /// Depending upon the name format specified, lays out AD name fragment based upon the settings.
        /// </summary>
        /// <param name="previousFragments">The previous fragments.</param>
        private void LayoutName(FragmentCollection<Fragment> previousFragments)
        {
            FormatableStringFragment initialsField;
            ICanHasSmartSeparator field;

            // Each name part has its SmartSeparator cleared so the parts join only with the
            // constants added between them. A single group separator is attached after the last
            // part, at the end of this method. For example, LastFirstInitial gives "Smith" + ", "
            // + "John" + " J." = "Smith, John J.".
            switch (NameFormat)
            {
                case EnumNameFormat.DisplayName:
                    field = AddField(previousFragments, DisplayNameProp);
                    if (field != null)
                        field.SmartSeparator = null;
                    break;
                case EnumNameFormat.FirstInitalLast:
                    field = AddField(previousFragments, FirstNameProp);
                    if (field != null)
                        field.SmartSeparator = null;

                    // The space prefix and dot suffix sit on the initials fragment itself, and
                    // HideIfBlank drops them with it. With initials "J" the result is "John J.
                    // Smith"; with none it is "John Smith".
                    initialsField = AddField(previousFragments, InitialsProp);
                    initialsField.Prefix = " ";
                    initialsField.Suffix = ".";
                    initialsField.HideIfBlank = true;

                    // Space between the initials (or the first name when the initials are hidden)
                    // and the last name.
                    AddConstant(" ");

                    field = AddField(previousFragments, LastNameProp);
                    if (field != null)
                        field.SmartSeparator = null;
                    break;
                case EnumNameFormat.FirstLast:
                    field = AddField(previousFragments, FirstNameProp);
                    if (field != null)
                        field.SmartSeparator = null;

                    AddConstant(" ");

                    field = AddField(previousFragments, LastNameProp);
                    if (field != null)
                        field.SmartSeparator = null;
                    break;
                case EnumNameFormat.LastFirst:
                    field = AddField(previousFragments, LastNameProp);
                    if (field != null)
                        field.SmartSeparator = null;

                    AddConstant(", ");

                    field = AddField(previousFragments, FirstNameProp);
                    if (field != null)
                        field.SmartSeparator = null;
                    break;
                case EnumNameFormat.LastFirstInitial:
                    field = AddField(previousFragments, LastNameProp);
                    if (field != null)
                        field.SmartSeparator = null;

                    AddConstant(", ");

                    field = AddField(previousFragments, FirstNameProp);
                    if (field != null)
                        field.SmartSeparator = null;

                    initialsField = AddField(previousFragments, InitialsProp);
                    if (initialsField != null)
                    {
                        initialsField.Prefix = " ";
                        initialsField.Suffix = ".";
                        initialsField.HideIfBlank = true;

                        // Once the initials are added they become the last name part, so the group
                        // separator attaches after them rather than after the first name.
                        field = initialsField;
                        field.SmartSeparator = null;
                    }
                    break;
                default:
                    // Any NameFormat not handled above aborts the layout.
                    throw new NotImplementedException();
            }

            // The group separator goes on whichever name fragment was added last.
            AddSeperableFragment(field, FieldSeparator, SeparatorStyle);
        }

        /// <summary>
        /// Inserts the qualifications directly after the name. With an empty or null attribute name
        /// nothing is added, and the name keeps its separator.
        /// </summary>
        private void LayoutQualificator()
        {
            if (string.IsNullOrEmpty(QualificationFieldName))
                return;

            // Undo the last seperable fragment
            UndoLastSeperableFragment();

            // Add the qualifications field as well as it's separator
            NewADField adfield = new NewADField(Part) { Field = QualificationFieldName, SmartSeparator = FieldSeparator, SmartSeparatorStyle = SeparatorStyle };
            // Unlike the other groups, this component is built fresh on every layout rather than
            // reused from the previous fragments.
            AddFragment(adfield);
        }

        private void LayoutJobTitle(FragmentCollection<Fragment> previousFragments)
        {
            AddSeperableFragment(AddField(previousFragments, JobTitleProp), FieldSeparator, SeparatorStyle);
        }

        private void LayoutCompanyName(FragmentCollection<Fragment> previousFragments)
        {
            AddSeperableFragment(AddField(previousFragments, CompanyNameProp), FieldSeparator, SeparatorStyle);
        }

        private void LayoutEmail(FragmentCollection<Fragment> previousFragments)
        {
            // The e-mail group is a whole ReplyToSenderType component rather than a plain field.
            // If that component does not implement ICanHasSmartSeparator, null is passed.
            AddSeperableFragment(AddComponent(previousFragments, ReplyToSenderType) as ICanHasSmartSeparator, FieldSeparator, SeparatorStyle);
        }

        private void LayoutMobile(FragmentCollection<Fragment> previousFragments)
        {
            AddSeperableFragment(AddField(previousFragments, MobileProp), FieldSeparator, SeparatorStyle);
        }

        /// <summary>
        /// Layout runs only when the block is attached to a part with a designer. With CustomLayout
        /// the user's own Content is left untouched.
        /// </summary>
        protected override void OnLayout()
        {
            if (Part == null)
                return;
            if (Part.Designer == null)
                return;

            if (CustomLayout)
            {
                return;
            }

            // Rebuilding adds and removes many fragments. Notifications are suspended so these do
            // not raise a change each. The finally block resumes them even if layout throws, for
            // example on an unknown NameFormat.
            SuspendChangeNotifications();
            try
            {
                DoLayout();
            }
            finally
            {
                ResumeChangeNotifications();
            }
        }

        /// <summary>
        /// Method to perform general layout.
        /// </summary>
        private void DoLayout()
        {
            // A copy of the existing fragments is taken before clearing, so the AddField and
            // AddComponent calls can be handed the previous fragments. Clearing the separable list
            // as well keeps stale separators out of the new layout.
            var currentFragments = (FragmentCollection<Fragment>)Content.Fragments.Clone();
            ClearSeperableFragments();
            Content.Fragments.Clear();

            // The order of these steps is the rendering order: name, qualifications, job title,
            // company, e-mail, mobile. Qualifications must directly follow the name, because that
            // step undoes the most recent separator.
            if (ShowName)
                LayoutName(currentFragments);

            if (ShowQualifications)
                LayoutQualificator();

            if (ShowJobTitle)
                LayoutJobTitle(currentFragments);

            if (ShowCompanyName)
                LayoutCompanyName(currentFragments);

            if (ShowEmailAddress)
                LayoutEmail(currentFragments);

            if (ShowMobile)
                LayoutMobile(currentFragments);

            // Runs after every group has been added so that separators can be configured over the
            // full list.
            ConfigureSmartSeparators();
        }

        /// <summary>
        /// Properties to give the dynamic property grid those properties to display when showing the other layout options (depending upon the current checkbox selections, or when 'advanced'
        /// or 'enhanced' layout mode is switched on/off.
        /// </summary>
        [XmlIgnore, Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DesignPropertyCollection LayoutProperties
        {
            // Chooses which properties the property grid shows. With CustomLayout only Content is
            // offered. Separator options appear only in single-line mode, NameFormat only when the
            // name is shown, and the qualifications options only when no alternate data source is
            // configured.
            get
            {
                var propertyCollection = new DesignPropertyCollection();

                if (CustomLayout)
                {
                    propertyCollection.AddProperty(this, "Content");

                    return propertyCollection;
                }

                propertyCollection.AddProperty(this, "SingleLine");
                if (SingleLine)
                {
                    propertyCollection.AddProperty(this, "SinglelineFieldSeparator");
                    propertyCollection.AddProperty(this, "SeparatorStyle");
                }
                propertyCollection.AddProperty(this, "ShowName");
                if (ShowName)
                    propertyCollection.AddProperty(this, "NameFormat");
                if (!DirectoryServicesSettings.UseAlternateDataSouce)
                {
                    propertyCollection.AddProperty(this, "ShowQualifications");
                    if (ShowQualifications)
                        propertyCollection.AddProperty(this, "QualificationFieldName");
                }
                propertyCollection.AddProperty(this, "ShowJobTitle");
                propertyCollection.AddProperty(this, "ShowCompanyName");
                propertyCollection.AddProperty(this, "ShowEmailAddress");
                propertyCollection.AddProperty(this, "ShowMobile");

                return propertyCollection;
            }
        }

        /// <summary>
        /// Gets the dynamic properties.
        /// </summary>
        /// <value>
        /// The dynamic properties.
        /// </value>
        [XmlIgnore, Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override DesignPropertyCollection DynamicProperties
        {
            get
            {
                // The layout properties are appended after the base dynamic properties.
                DesignPropertyCollection properties = base.DynamicProperties;
                properties.AddRange(LayoutProperties);
                return properties;
            }
        }

        #endregion

        #region EnumNameFormat

        /// <summary>
        /// An enumeration of the available name formats
        /// </summary>
        public enum EnumNameFormat
        {
            /// <summary>
            /// Display the AD "Display Name" field
            /// </summary>
            [LocalizedDescription(typeof(EnumNameFormat), "EnumNameFormat_DisplayName_Description")]
            DisplayName,
            /// <summary>
            /// Display the AD "First Name" field followed by a space and then the AD "Last Name" field
            /// 
            /// eg "John Smith"
            /// </summary>
            [LocalizedDescription(typeof(EnumNameFormat), "EnumNameFormat_FirstLast_Description")]
            FirstLast,
            /// <summary>
            /// Display the AD "Last Name" field followed by a comma and a space and then the AD "First Name"
            /// field.
            /// 
            /// eg "Smith, John"
            /// </summary>
            [LocalizedDescription(typeof(EnumNameFormat), "EnumNameFormat_LastFirst_Description")]
            LastFirst,
            /// <summary>
            /// Display the AD "First Name" field, followed by a space, the "Initials" field, a "." and a space,
            /// and then the "Last Name" field.
            /// 
            /// eg "John J. Smith"
            /// </summary>
            [LocalizedDescription(typeof(EnumNameFormat), "EnumNameFormat_FirstInitalLast_Description")] 
            FirstInitalLast,
            /// <summary>
            /// Display the AD "Last Name" field, followed by a comma, a space, the AD "First Name" field, a space
            /// and the initials ("Initials" field followed by a ".")
            /// 
            /// eg "Smith, John J."
            /// </summary>
            [LocalizedDescription(typeof(EnumNameFormat), "EnumNameFormat_LastFirstInitial_Description")]
            LastFirstInitial
        }

        #endregion
    }
}
