using System;
using System.ComponentModel;
using System.Drawing;

using Melmeto.Common;
using Melmeto.Data.Templates;
using Melmeto.Data.Templates.Components;

using Melmeto.Connectors.MailRules.Resources;

namespace Melmeto.Connectors.MailRules.Templates.Components
{
	/// <summary>
	/// A complex component providing a contact block for the Sender object containing the sender's telephone numbers, fax numbers and E-mail address
	/// </summary>
	/// <remarks>
	/// The component is a <see cref="Melmeto.Data.Templates.Components.Tabulator"/> whose cells contain labels and field controls for each number type
	/// </remarks>


    [Serializable]
    [Obsolete("Use the newer class 'NewContactBlock' (if it has been implemented) instead")]
    public class ContactBlock : Tabulator
	{
		/// <summary>
		/// The default display name used by the constructor.
		/// </summary>
		private const string DefaultDisplayName = "Contact Block";

		/// <summary>
		/// The layout options of the contact block
		/// </summary>
		public enum contactBlockLayout 
		{
			/// <summary>single line layout</summary>
			[Description("Single line")]
			SingleLine = 0, 
			
			/// <summary>two line layout</summary>
			[Description("Two line")]
			TwoLine = 1,
			
			/// <summary>four line layout</summary>
			[Description("Four line")]
			MultiLine = 2,

			/// <summary>allows the user to make changes from the designer, this is here to facilitate legacy code and not used by the designer directly</summary>
			Custom = 9999
		}

		/// <summary>
		/// Every new block starts in the four-row layout. Only the copy constructor takes a
		/// different value, from the block it copies.
		/// </summary>
		private contactBlockLayout _layout = contactBlockLayout.MultiLine;


		/// <summary>
		/// constructor
		/// </summary>
		public ContactBlock()
		{
			// Fix up 'Display name' default value
			_layout = contactBlockLayout.MultiLine;
			DisplayName = DefaultDisplayName;
		}


		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="insertableObject">The <see cref="Melmeto.Data.Templates.IInsertableObject"/> that represents the new sender component.</param>
		/// <param name="part">The <see cref="Melmeto.Data.Templates.PartBase"/> that the component will be added into.</param>
		public ContactBlock(IInsertableObject insertableObject, PartBase part)
			: base(insertableObject, part)
		{
			// Fix up 'Display name' default value
			_layout = contactBlockLayout.MultiLine;
			DisplayName = DefaultDisplayName;
			// Rows are built here only when the part and its designer are present. The
			// parameterless constructor has no part, so it never builds rows.
			LayoutFields();
		}

		/// <summary>
		/// copy constructor
		/// </summary>
		/// <param name="other">The contact block object to be copied</param>
		public ContactBlock(ContactBlock other) : base(other)
		{
			// The layout is copied through the backing field, not the property. This constructor
			// never calls LayoutFields, so it does not rebuild the rows itself.
			_layout = other.Layout;
		}

	

		/// <summary>
		/// Defines the layout of the contact block
		/// </summary>
		[TypeConverter(typeof(EnumConverter<contactBlockLayout>)),
		Category("Appearance"),
		DefaultValue(contactBlockLayout.MultiLine),
		Description("Control the number of lines that the contact block spans")]
		public contactBlockLayout Layout
		{
			get 
			{
				return _layout;
			}
			set
			{
				// Setting a layout discards the current rows and rebuilds them straight away, then
				// raises the change notification. Setting Custom leaves the existing rows
				// untouched.
				_layout = value;
				LayoutFields();
				FireChanged();
			}
		}

		/// <summary>
		/// Defines the name of the component displayed in the IDE.
		/// </summary>
		[DefaultValue("Contact Block")]
		public override string DisplayName
		{
			get { return base.DisplayName; }
			set { base.DisplayName = value; }
		}

		/// <summary>
		/// The category of the component in the IDE's toolbox
		/// </summary>
		public override string Category
		{
			get { return "Message Sender.General"; }
		}
	
		/// <summary>
		/// Defines the way that the component is sorted in the displayed list.
		/// </summary>
		public override string CategorySort
		{
			get { return "001"; }
		}

		/// <summary>
		/// the sort order of the contact block in the toolbox
		/// </summary>
		public override string Sort
		{
			get { return "0000"; }
		}


		/// <summary>
		/// The component's description, resented by widgets.
		/// </summary>
		public override string Description
		{
			get { return "Smart Table containing contact numbers and email address with labels and several layout options."; }
		}

		/// <summary>
		/// The component's icon
		/// </summary>
		public override Icon Icon
		{
			get { return Resources.Icons.ContactBlock; }
		}

		/// <summary>
		/// Returns a <see cref="Fragment"/> instance implemented by this component.
		/// </summary>
		public override IFragment CreateFragment(PartBase part)
		{
			return new ContactBlock(this, part);
		}
		
		/// <summary>
		/// Creates a copy of the component and any subordinates
		/// </summary>
		public override object Clone()
		{
			return new ContactBlock(this);
		}

		/// <summary>
		/// This method handles the layout of the contact block in single line format
		/// </summary>
		private void LayoutSingle()
		{
			// Size(1, 1) gives a single cell. All four values go into it in order, and each
			// trailing space keeps one value apart from the next.
			TableSize = new Size(1, 1);
			FormatableStringFragment frag = Rows[0].Cells[0].Content.AddField(typeof(MailRulesImprint), "Telephone") as FormatableStringFragment;
			frag.HideIfBlank = true;
			frag.Prefix = "Tel: ";
			frag.Suffix = " ";

			FormatableStringFragment frag2 = Rows[0].Cells[0].Content.AddField(typeof(MailRulesImprint), "Fax") as FormatableStringFragment;
			frag2.HideIfBlank = true;
			frag2.Prefix = "Fax: ";
			frag2.Suffix = " ";

			FormatableStringFragment frag3 = Rows[0].Cells[0].Content.AddField(typeof(MailRulesImprint), "Mobile") as FormatableStringFragment;
			frag3.HideIfBlank = true;
			frag3.Prefix = "Mob: ";
			frag3.Suffix = " ";

			ReplyToSender mail = Rows[0].Cells[0].Content.AddComponent(typeof(ReplyToSender)) as ReplyToSender;

			// The email text is the first fragment of the ReplyToSender link text. It is given the
			// same prefix, suffix and blank handling as the numbers.
			FormatableStringFragment frag4 = mail.LinkText.Content.Fragments[0] as FormatableStringFragment;
			frag4.HideIfBlank = true;
			frag4.Prefix = "Email: ";
			frag4.Suffix = " ";
		}


		
		
		/// <summary>
		/// This method handles the layout of the contact block in two line format
		/// </summary>
		private void LayoutTwoline()
		{
			// Size(2, 2) gives two rows of two cells. Telephone and fax go on the first row,
			// mobile and email on the second.
			TableSize = new Size(2, 2);
			FormatableStringFragment frag = Rows[0].Cells[0].Content.AddField(typeof(MailRulesImprint), "Telephone") as FormatableStringFragment;
			frag.HideIfBlank = true;
			frag.Prefix = "Tel: ";
			frag.Suffix = " ";

			FormatableStringFragment frag2 = Rows[0].Cells[1].Content.AddField(typeof(MailRulesImprint), "Fax") as FormatableStringFragment;
			frag2.HideIfBlank = true;
			frag2.Prefix = "Fax: ";
			frag2.Suffix = " ";

			FormatableStringFragment frag3 = Rows[1].Cells[0].Content.AddField(typeof(MailRulesImprint), "Mobile") as FormatableStringFragment;
			frag3.HideIfBlank = true;
			frag3.Prefix = "Mob: ";
			frag3.Suffix = " ";

			ReplyToSender mail = Rows[1].Cells[1].Content.AddComponent(typeof(ReplyToSender)) as ReplyToSender;

			FormatableStringFragment frag4 = mail.LinkText.Content.Fragments[0] as FormatableStringFragment;
			frag4.HideIfBlank = true;
			frag4.Prefix = "Email: ";
			frag4.Suffix = " ";
		}
		

		
		/// <summary>
		/// This method handles the layout of the contact block in multi line format
		/// </summary>
		private void LayoutMulti() 
		{
			// The width comes first, so Size(2, 4) is four rows of two cells: a label cell and a
			// value cell. Rows[3].Cells[1] is the last cell.
			TableSize = new Size(2, 4);
			Rows[0].Cells[0].Content.AddConstant("Tel: ");
			Rows[0].Cells[1].Content.AddField(typeof(MailRulesImprint), "Telephone");
			// A whole row is hidden by its Condition rather than by HideIfBlank. The condition
			// texts do not match the field names, for example "Telephone number" against the field
			// "Telephone".
			Rows[0].Condition = new Condition(this.Part.Designer, "Telephone number");

			Rows[1].Cells[0].Content.AddConstant("Fax: ");
			Rows[1].Cells[1].Content.AddField(typeof(MailRulesImprint), "Fax");
			Rows[1].Condition = new Condition(this.Part.Designer, "Fax");

			Rows[2].Cells[0].Content.AddConstant("Mobile: ");
			Rows[2].Cells[1].Content.AddField(typeof(MailRulesImprint), "Mobile");
			Rows[2].Condition = new Condition(this.Part.Designer, "Mobile");

			Rows[3].Cells[0].Content.AddConstant("Email: " );
			Rows[3].Cells[1].Content.AddComponent(typeof(ReplyToSender));
			Rows[3].Condition = new Condition(this.Part.Designer, "E-mail");
		}
		
		/// <summary>
		/// a routine that will call the relevant layout method
		/// </summary>
		private void LayoutFields()
		{
			// Conditions are built from Part.Designer, so without a part or a designer no layout
			// is attempted.
			if (Part == null) return;
			if (Part.Designer == null) return;

			// if you have implemented the 'custom' layout then you clearly want to supply your own layout code here
			if (Layout == contactBlockLayout.Custom) return; 
			
			// The table is emptied first so that changing the layout replaces the old rows instead
			// of adding to them. Custom has already returned, so its rows are kept.
			Rows.Clear();

			// Custom has no case because it returned above. Any other unlisted value would leave
			// the table empty.
			switch (Layout)
			{
				case contactBlockLayout.MultiLine:
					LayoutMulti();
					break;
				case contactBlockLayout.TwoLine:
					LayoutTwoline();
					break;
				case contactBlockLayout.SingleLine:
					LayoutSingle();
					break;
			}  // switch
		}  // method
	} // class
} // namespace
