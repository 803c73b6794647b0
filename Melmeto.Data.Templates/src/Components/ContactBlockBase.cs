using System;
using System.ComponentModel;
using System.Drawing;
using System.Xml.Serialization;
using Melmeto.Common;
using Melmeto.Data.Converters;
using Melmeto.Data.Converters.Attributes;
using Melmeto.Data.Templates.Interfaces;

namespace Melmeto.Data.Templates.Components
{
	/// <summary>
	/// Abstract class for a contact block from Active Directory.
	/// </summary>
	[Serializable]
	[XmlType("ContactBlockBase2")]
    [XmlRoot("ContactBlockBase2")]
	public abstract class ContactBlockBase : ListOfFields, ICopy<ContactBlockBase>, ISmartTableComponent
	{
		#region Constructors

		/// <summary>
		/// ContactBlockBase constructor
		/// </summary>
		protected ContactBlockBase()
		{
			DisplayName = _defaultDisplayName;
			CustomLayout = false;
		}

		/// <summary>
		/// Contact block default ctor
		///  Adds fields in default order - tel, fax, mobile, email, website
		/// </summary>
		/// <param name="part"></param>
		protected ContactBlockBase(PartBase part) : base(part)
		{
			DisplayName = _defaultDisplayName;
			CustomLayout = false;
			// The fields are added in the fixed default order tel, fax, mobile, email, website.
			// The parameterless constructor adds none, leaving the list to be filled by
			// deserialization or copying.
			AddTelephoneField(Resources.Localize.ContactBlockBase_ContactBlockBase_Tel__);
			AddFaxField( Resources.Localize.ContactBlockBase_ContactBlockBase_Fax__ );
			AddMobileField( Resources.Localize.ContactBlockBase_ContactBlockBase_Mobile__ );
			AddEmailField( Resources.Localize.ContactBlockBase_ContactBlockBase_Email__ );
			AddWebField( Resources.Localize.ContactBlockBase_ContactBlockBase_Web__ );
		}

		/// <summary>
		/// ContactBlockBase copy constructor.
		/// </summary>
		/// <param name="other"></param>
		protected ContactBlockBase(ContactBlockBase other) : base(other)
		{
		}

		#endregion

		#region Copy methods

		/// <summary>
		/// Copy from an instance of ContactBlockBase
		/// </summary>
		/// <param name="other"></param>
		public void CopyFrom(ContactBlockBase other)
		{
			base.CopyFrom(other);
		}

		/// <summary>
		/// Creates a copy of this component
		/// </summary>
		/// <returns></returns>
		public abstract override object Clone();

		#endregion

		#region Component description

		/// <summary>
		/// Category of the component
		/// </summary>
		public abstract override string Category { get; }

		/// <summary>
		/// Sort key of the category
		/// </summary>
		public abstract override string CategorySort { get; }

		/// <summary>
		/// Sort key of the component
		/// </summary>
		public abstract override string Sort { get; }

		/// <summary>
		/// Description of the component
		/// </summary>
		public abstract override string Description { get; }

		/// <summary>
		/// Icon of the component
		/// </summary>
		public abstract override Icon Icon { get; }

		/// <summary>
		/// Creates the fragment for the given part
		/// </summary>
		/// <param name="part"></param>
		/// <returns></returns>
		public abstract override IFragment CreateFragment(PartBase part);

		#endregion

		#region Public properties

		/// <summary>
		/// the property source of the contact block fields
		/// </summary>
		protected abstract string PropertySource { get; }

		/// <summary>
		/// the name of the telephone AD-attribute of the contact block
		/// </summary>
		protected abstract string TelephonePropName { get; }

		/// <summary>
		/// the name of the fax AD-attribute of the contact block
		/// </summary>
		protected abstract string FaxPropName { get; }

		/// <summary>
		/// the name of the mobile AD-attribute of the contact block
		/// </summary>
		protected abstract string MobilePropName { get; }

		/// <summary>
		/// the name of the email AD-attribute of the contact block
		/// </summary>
		protected abstract string EmailPropName { get; }

		/// <summary>
		/// the name of the web page AD-attribute of the contact block
		/// </summary>
		protected abstract string WebPagePropName { get; }

		/// <summary>
		/// The lookup searches Fields on each access. It returns whatever FindLabeledField yields
		/// if the user has removed the matching field.
		/// </summary>
		[Browsable(false)]
		[XmlIgnore]
        [Obsolete("If this field is no longer used, it should be deleted")]
        public LabeledField TelephoneField { get { return FindLabeledField(Fields, "AD", TelephonePropName); } }

		[Browsable(false)]
		[XmlIgnore]
        [Obsolete("If this field is no longer used, it should be deleted")]
		public LabeledField FaxField { get { return FindLabeledField(Fields, "AD", FaxPropName); } }

		[Browsable(false)]
		[XmlIgnore]
        [Obsolete("If this field is no longer used, it should be deleted")]
		public LabeledField MobileField { get { return FindLabeledField(Fields, "AD", MobilePropName); } }

		/// <summary>
		/// Email and web are found by component type rather than by attribute name, because they
		/// are added as components, not as plain fields.
		/// </summary>
		[Browsable(false)]
		[XmlIgnore]
        [Obsolete("If this field is no longer used, it should be deleted")]
        public LabeledField EmailField { get { return FindLabeledComponent(Fields, ReplyToSenderType); } }

		[Browsable(false)]
		[XmlIgnore]
        [Obsolete("If this field is no longer used, it should be deleted")]
        public LabeledField WebField { get { return FindLabeledComponent(Fields, HomePageType); } }

		/// <summary>
		/// Returns the component type used for the email field.
		/// </summary>
		protected abstract Type ReplyToSenderType { get; }

		/// <summary>
		/// Returns the component type used for the web field.
		/// </summary>
		protected abstract Type HomePageType { get; }

		#endregion

		#region Methods

		/// <summary>
		/// Adds telephone field to contact block fields
		/// </summary>
		/// <param name="label"></param>
		public void AddTelephoneField(string label)
		{
			// This can return null, in which case nothing is configured. Wrapping is turned off so
			// a number stays on one line.
			LabeledField f = this.AddLabeledField(null, label, PropertySource, TelephonePropName);
			if (f != null)
			{
				f.CellFormat.WordWrap = false;
			}
		}

		/// <summary>
		/// Adds fax field to contact block fields
		/// </summary>
		/// <param name="label"></param>
		public void AddFaxField(string label)
		{
			LabeledField f = this.AddLabeledField(null, label, PropertySource, FaxPropName);
			if (f != null)
			{
				f.CellFormat.WordWrap = false;
			}
		}

		/// <summary>
		/// Adds mobile field to contact block fields
		/// </summary>
		/// <param name="label"></param>
		public void AddMobileField(string label)
		{
			LabeledField f = this.AddLabeledField(null, label, PropertySource, MobilePropName);
			if (f != null)
			{
				f.CellFormat.WordWrap = false;
			}
		}

		/// <summary>
		/// Adds email field to contact block fields
		/// </summary>
		/// <param name="label"></param>
		public void AddEmailField(string label)
		{
			// The email entry is a whole component of type ReplyToSenderType, so it keeps that
			// component's own rendering rather than showing a raw attribute.
			LabeledField f = this.AddLabeledComponent(null, label, ReplyToSenderType);
			if (f != null)
			{
				f.CellFormat.WordWrap = false;
			}
		}

		/// <summary>
		/// Adds web field to contact block fields
		/// </summary>
		/// <param name="label"></param>
		public void AddWebField(string label)
		{
			LabeledField f = this.AddLabeledComponent(null, label, HomePageType);
			if (f != null)
			{
				f.CellFormat.WordWrap = false;
			}
		}

		/// <summary>
		/// Abstract method to implement in children to copy properties from another object
		/// </summary>
		/// <param name="other"></param>
		protected abstract override void InternalCopyFrom(object other);

		#endregion

        #region Private variables
		
        /// <summary>
        /// This is resolved once per instance from the current resources, so it follows the UI
        /// culture in effect at construction.
        /// </summary>
        private readonly string _defaultDisplayName = Resources.Localize.ContactBlockBase_DefaultDisplayName_Contact_Block;

        #endregion

        #region Public properties

        [LocalizedDefaultValueAttribute(typeof(ContactBlockBase), "ContactBlockBase_DefaultDisplayName_Contact_Block")]
        [Browsable(false)]
		public override string DisplayName
		{
            // The getter always returns the localized default, so any DisplayName assigned in the
            // constructors or elsewhere does not change what is read back.
            get { return _defaultDisplayName; }
		}

		#endregion

        [Browsable(false)]
        public SmartTableComponentType SmartTableComponentType
        {
            // Reports the block to smart tables as a multi-row list component.
            get { return SmartTableComponentType.MultiList; }
        }
    }
}
