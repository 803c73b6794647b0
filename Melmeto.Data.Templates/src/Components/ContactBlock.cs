/*
 * Builds a table of contact details drawn from the "AD" field source: telephone, fax, mobile and a
 * ReplyToSender e-mail link. The table's rows are generated rather than edited by hand.
 * LayoutFields clears them and calls one of three builders chosen by Layout, and it runs from the
 * part constructor and from every Layout assignment. Nothing is generated without a Part that has
 * a Designer, or while Layout is Custom, so in those cases the existing rows stay as they are.
 * Copying runs the base copy and then takes the layout value, without rebuilding.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using Melmeto.Common;
using Melmeto.Common.Attributes;
using Melmeto.Data.Templates.Resources;
using Melmeto.Data.Templates.Renderer.Helpers;

namespace Melmeto.Data.Templates.Components
{
    /// <summary>
    /// Provides a block that contains common contact details gained from AD
    /// and exposes them as a table for contact details and a reply to link
    /// </summary>
    [Serializable]
    [InsertableComponent("ContactBlock", "Melmeto.Data.Templates.Components.ContactBlock")]
    [Obsolete("Use the newer class 'NewContactBlock'")]
    [SupportedProducts]
    public class ContactBlock : Tabulator, ICopy<ContactBlock>
    {
        /// <summary>
        /// The DisplayName getter below returns this field, whatever value the constructors assign
        /// to DisplayName.
        /// </summary>
        private readonly string _defaultDisplayName = Localize.ContactBlock_DefaultDisplayName_Contact_Block;
        /// <summary>
        /// Source name passed to every AddField call, so all contact values come from the same
        /// field source.
        /// </summary>
        private const string PropertySource = "AD";

        // Layout of the contact details
        private ContactBlockLayout _layout = ContactBlockLayout.MultiLine;

        #region CONSTRUCTORS

        /// <summary>
        /// Default constructor
        /// </summary>
        public ContactBlock()
        {
            // No rows are generated here because there is no Part yet, and LayoutFields would
            // return early anyway.
            DisplayName = _defaultDisplayName;
        }

        /// <summary>
        /// Construct a new contact block from the active designer options
        /// </summary>
        /// <param name="part"></param>
        public ContactBlock(PartBase part)
            : base(part)
        {
            DisplayName = _defaultDisplayName;
            // Runs after base(part) so that Part is available; with the default MultiLine layout
            // this produces the two-column, four-row table.
            LayoutFields();
        }

        /// <summary>
        /// Copy Constructor
        /// </summary>
        /// <param name="other"></param>
        public ContactBlock(ContactBlock other)
            : base(other)
        {
        }
        #endregion

        /// <summary>
        /// Perform copying from another tabulator impelmentation.
        /// </summary>
        /// <param name="other"></param>
        protected override void InternalCopyFrom(object other)
        {
            // Routes untyped copies to the typed CopyFrom, which reads other.Layout and so expects
            // a ContactBlock.
            CopyFrom(other as ContactBlock);
        }

        /// <summary>
        /// Perform copying from another tabulator impelmentation.
        /// </summary>
        /// <param name="other"></param>
        public void CopyFrom(ContactBlock other)
        {
            // The base copy runs first so the shared table state is in place before the layout
            // value is taken.
            base.CopyFrom(other);
            // Assigns the field, not the property, so the copied rows are kept as they are:
            // LayoutFields does not clear them and no change event fires.
            _layout = other.Layout;
        }

        #region PUBLIC PROPERTIES

        /// <summary>
        /// How to layout the display
        /// </summary>
        [LocalizedDescriptionAttribute(typeof(ContactBlock), "ContactBlock_Layout_Description")]
        [LocalizedCategoryAttribute(typeof(ContactBlock), "ContactBlock_Layout_Category")]
        [TypeConverter(typeof(EnumConverter<ContactBlockLayout>))]
        [DefaultValue(ContactBlockLayout.MultiLine)]
        public ContactBlockLayout Layout
        {
            get { return _layout; }
            set
            {
                // The field must be set before LayoutFields, because LayoutFields reads Layout to
                // choose the builder.
                _layout = value;
                // Any assignment, even of the current value, clears and regenerates the rows,
                // which discards edits to the cells; Custom is the exception and leaves the rows
                // untouched.
                LayoutFields();
                // Fires after the rebuild, so listeners see the table for the new layout.
                FireChanged();
            }
        }
        #endregion

        #region DESIGN TIME PROPERTIES

        /// <summary>
        /// Human-readable name
        /// </summary>
        [LocalizedDefaultValueAttribute(typeof(ContactBlock), "ContactBlock_DefaultDisplayName_Contact_Block")]
        [Browsable(false)]
        public override string DisplayName
        {
            get { return _defaultDisplayName; }
        }

        /// <summary>Category where we will appear in the list.</summary>
        public override string Category
        {
            // Two localized names joined by a dot form the category path.
            get { return Localize.ContactBlock_Category_Message_Sender + "." + Localize.ContactBlock_Category_General; }
        }

        /// <summary>Category where we will appear in the list.</summary>
        public override string CategorySort
        {
            get { return "001"; }
        }

        /// <summary>Sort order of the fragment in the category</summary>
        public override string Sort
        {
            // Within CategorySort "001", this key sorts before the "0085" and "0095" used by
            // ReplyToSender and HomePage.
            get { return "0000"; }
        }
        /// <summary>Text describing what the fragment does.</summary>
        public override string Description
        {
            get { return Localize.ContactBlock_Description_Smart_Table_containing_contact_numbers_and_email_address_with_labels_and_several_layout_options_; }
        }

        /// <summary>Icon to use for the fragment in the available fragments list.</summary>
        public override Icon Icon
        {
            get { return Icons.ContactBlock; }
        }
        #endregion

        #region Implementation of IInsertableObject
        /// <summary>
        /// Called when the owning template needs a new instance of the object
        /// </summary>
        public override IFragment CreateFragment(PartBase part)
        {
            // The part constructor runs LayoutFields, so a new insertion starts with the generated
            // MultiLine table.
            return new ContactBlock(part);
        }

        /// <summary>
        /// Clone this floating object
        /// </summary>
        /// <returns>A new deep copy of the floating object</returns>
        public override object Clone()
        {
            // Copies through the copy constructor, so the rows are not regenerated.
            return new ContactBlock(this);
        }
        #endregion

        #region Private Functions

        /// <summary>
        /// Layout the resulting table, single line
        /// </summary>
        private void LayoutSingle()
        {
            // Define layout
            TableSize = new Size(1, 1);
            
            // Every item goes into the single cell, so each one gets HideIfBlank and a label
            // prefix; a blank value drops out together with its label. For example, with the fax
            // blank the cell shows the telephone, mobile and e-mail entries separated by their
            // trailing spaces.
            var telephoneNumber = Rows[0].Cells[0].Content.AddField(PropertySource, "Telephone") as FormatableStringFragment;
            // If AddField returns a fragment of another type, the field is still added, but
            // without its label or spacing.
            if (telephoneNumber != null)
            {
                telephoneNumber.HideIfBlank = true;
                telephoneNumber.Prefix = Localize.ContactBlock_LayoutSingle_Tel__;
                telephoneNumber.Suffix = " ";
            }

            var fax = Rows[0].Cells[0].Content.AddField(PropertySource, "Fax") as FormatableStringFragment;
            if (fax != null)
            {
                fax.HideIfBlank = true;
                fax.Prefix = Localize.ContactBlock_LayoutSingle_Fax__;
                fax.Suffix = " ";
            }

            var mobile = Rows[0].Cells[0].Content.AddField(PropertySource, "Mobile") as FormatableStringFragment;
            if (mobile != null)
            {
                mobile.HideIfBlank = true;
                mobile.Prefix = Localize.ContactBlock_LayoutSingle_Mob__;
                mobile.Suffix = " ";
            }

            // The e-mail entry is a whole ReplyToSender link, not a plain field, so its label has
            // to go on the link text.
            var emails = Rows[0].Cells[0].Content.AddComponent(typeof (ReplyToSender)) as ReplyToSender;
            if (emails != null)
            {
                // Assumes the link text holds at least one fragment; the ReplyToSender part
                // constructor appends its EmailAddress field to LinkText.Content.
                var constFrag = (emails.LinkText.Content.Fragments[0] as FormatableStringFragment);
                if (constFrag != null)
                {
                    constFrag.HideIfBlank = true;
                    constFrag.Prefix = Localize.ContactBlock_LayoutSingle_Email__;
                    constFrag.Suffix = " ";
                }
            }
        }


        /// <summary>
        /// Two lines
        /// </summary>
        private void LayoutTwoline()
        {
            // Two columns by two rows: telephone and fax on the first row, mobile and the e-mail
            // link on the second.
            TableSize = new Size(2, 2);

            FormatableStringFragment telephoneNumber = Rows[0].Cells[0].Content.AddField(PropertySource, "Telephone") as FormatableStringFragment;
            if (telephoneNumber != null)
            {
                telephoneNumber.HideIfBlank = true;
                telephoneNumber.Prefix = Localize.ContactBlock_LayoutSingle_Tel__;
                telephoneNumber.Suffix = " ";
            }

            FormatableStringFragment fax = Rows[0].Cells[1].Content.AddField(PropertySource, "Fax") as FormatableStringFragment;
            if (fax != null)
            {
                fax.HideIfBlank = true;
                fax.Prefix = Localize.ContactBlock_LayoutSingle_Fax__;
                fax.Suffix = " ";
            }

            FormatableStringFragment mobile = Rows[1].Cells[0].Content.AddField(PropertySource, "Mobile") as FormatableStringFragment;
            if (mobile != null)
            {
                mobile.HideIfBlank = true;
                mobile.Prefix = Localize.ContactBlock_LayoutSingle_Mob__;
                mobile.Suffix = " ";
            }

            ReplyToSender emails = (Rows[1].Cells[1].Content.AddComponent(typeof(ReplyToSender)) as ReplyToSender);
            if (emails != null)
            {
                // Same link-text styling as the single-line layout, so a blank address hides
                // together with its label.
                var constFrag = (emails.LinkText.Content.Fragments[0] as FormatableStringFragment);
                if (constFrag != null)
                {
                    constFrag.HideIfBlank = true;
                    constFrag.Prefix = Localize.ContactBlock_LayoutSingle_Email__;
                    constFrag.Suffix = " ";
                }
            }
        }

        /// <summary>
        /// Multi line
        /// </summary>
        private void LayoutMulti()
        {
            // Two columns by four rows: the label in column 0 and the value in column 1, one row
            // per item.
            TableSize = new Size(2, 4);

            // Layout multi-line
            Rows[0].Cells[0].Content.AddConstant(Localize.ContactBlock_LayoutSingle_Tel__);
            Rows[0].Cells[1].Content.AddField(PropertySource, "Telephone");
            // Blank handling here is done with a row Condition, not HideIfBlank. Part.Designer is
            // known to be non-null because LayoutFields checks it. The condition name "Telephone
            // number" is not the same string as the field name "Telephone".
            Rows[0].Condition = new Condition(Part.Designer, "Telephone number");

            Rows[1].Cells[0].Content.AddConstant(Localize.ContactBlock_LayoutSingle_Fax__);
            Rows[1].Cells[1].Content.AddField(PropertySource, "Fax");
            Rows[1].Condition = new Condition(Part.Designer, "Fax");

            Rows[2].Cells[0].Content.AddConstant("Mobile: ");
            Rows[2].Cells[1].Content.AddField(PropertySource, "Mobile");
            Rows[2].Condition = new Condition(Part.Designer, "Mobile");

            Rows[3].Cells[0].Content.AddConstant(Localize.ContactBlock_LayoutSingle_Email__);
            // Unlike the other layouts, the e-mail link text is left unstyled because the label
            // sits in its own cell.
            Rows[3].Cells[1].Content.AddComponent(typeof(ReplyToSender));
            Rows[3].Condition = new Condition(Part.Designer, "E-mail");
        }

        /// <summary>
        /// Lay out the component depending on our preferred layout.
        /// </summary>
        private void LayoutFields()
        {
            // Each builder reads Part.Designer or needs the part's rows, so without a Part or
            // Designer the table is left as it is.
            if (Part == null)
                return;

            if (Part.Designer == null)
                return;

            // Custom means the user owns the rows, so they are neither cleared nor regenerated.
            if (Layout == ContactBlockLayout.Custom)
                return;

            // Clearing first keeps content from stacking when the layout changes. The builders
            // rely on their TableSize assignment to recreate the rows and cells they index.
            Rows.Clear();

            switch (Layout)
            {
                // An unlisted enum value leaves the table cleared and empty.
                default:
                    break;
                case ContactBlockLayout.MultiLine:
                    LayoutMulti();
                    break;
                case ContactBlockLayout.TwoLine:
                    LayoutTwoline();
                    break;
                case ContactBlockLayout.SingleLine:
                    LayoutSingle();
                    break;
            }
        }
        #endregion
    }
}
