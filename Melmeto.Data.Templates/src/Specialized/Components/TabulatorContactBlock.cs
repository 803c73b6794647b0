/*
 * A table-based contact block that fills its rows with telephone, fax, mobile and email entries
 * according to the chosen layout. Changing Layout clears the rows and hands off to one of three
 * builders. Each builder first sets TableSize and then writes into the rows and cells. Custom, or
 * a block without a part or designer, leaves the rows untouched. MultiLine puts labels and values
 * in separate columns, with a Condition on each row. SingleLine and TwoLine instead set a prefix,
 * a suffix and HideIfBlank on each fragment.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using Melmeto.Common;
using Melmeto.Common.Attributes;
using Melmeto.Data.Templates.Components;
using Melmeto.Data.Templates.Renderer.Helpers;
using Melmeto.Data.Templates.Resources;

namespace Melmeto.Data.Templates.Specialized.Components
{
    /// <summary>
    /// The Melmeto Legacy TabulatorContactBlock Component
    /// </summary>
    [Serializable]
    [SupportedProducts(SupportedProductFlags.None)]
    [InsertableComponent("TabulatorContactBlock", "Melmeto.Data.Templates.Specialized.Components.TabulatorContactBlock")]
    [Obsolete("This class has been deprecated. Create a new class that is derived from the appropriate base in Melmeto.Data.Templates.Specialized.BaseComponents. Make sure your old class is added to the SerializableComponents collection otherwise the XmlSerializer will not function as expected on legacy templates, and make sure your new class is added to the InsertableComponents collection.")]
    public class TabulatorContactBlock : Tabulator, ICopy<TabulatorContactBlock>
    {
        /// <summary>
        /// Source name passed with every AddField call in the layout builders.
        /// </summary>
        private const string PropertySource = "AD";

        private readonly string DefaultDisplayName = Localize.TabulatorContactBlock_DefaultDisplayName_Contact_Block;
        /// <summary>
        /// The field starts as MultiLine, which matches the DefaultValue declared on Layout, so an
        /// omitted value reloads as MultiLine.
        /// </summary>
        private TabulatorContactBlockLayout _layout = TabulatorContactBlockLayout.MultiLine;

        /// <summary>
        /// Default constructor for serialization
        /// </summary>
        public TabulatorContactBlock()
        {
            // There is no LayoutFields call here, so a deserialized block keeps its saved rows.
            DisplayName = DefaultDisplayName;
        }

        public TabulatorContactBlock(PartBase part)
            : base(part)
        {
            DisplayName = DefaultDisplayName;
            // Builds the rows for the starting MultiLine layout, but only if the part has a
            // designer.
            LayoutFields();
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        public TabulatorContactBlock(TabulatorContactBlock other)
            : base(other)
        {
        }

        public override string Category
        {
            get { return Localize.TabulatorContactBlock_Category_General; }
        }

        public override string CategorySort
        {
            get { return "001"; }
        }

        public override string Description
        {
            get { return Localize.TabulatorContactBlock_Description_Smart_Table_containing_contact_numbers_and_email_address_with_labels_and_several_layout_options_; }
        }

        [LocalizedDefaultValue(typeof(TabulatorContactBlock), "TabulatorContactBlock_DefaultDisplayName_Contact_Block")]
        [Browsable(false)]
        public override string DisplayName
        {
            // Always returns the localized default, whatever is assigned to DisplayName.
            get { return DefaultDisplayName; }
            // Keep as readonly property for backwards comaptibility
        }

        public override Icon Icon
        {
            get { return Icons.ContactBlock; }
        }

        [LocalizedDescription(typeof(TabulatorContactBlock), "TabulatorContactBlock_Layout_Description")]
        [LocalizedCategory(typeof(TabulatorContactBlock), "TabulatorContactBlock_Layout_Category")]
        [TypeConverter(typeof(EnumConverter<TabulatorContactBlockLayout>))]
        [DefaultValue(TabulatorContactBlockLayout.MultiLine)]
        public TabulatorContactBlockLayout Layout
        {
            get { return _layout; }
            set
            {
                // The rebuild discards any edited rows unless the new value is Custom.
                _layout = value;
                // rebuild the fields
                LayoutFields();
                // mark as changed
                FireChanged();
            }

        }

        public override string Sort
        {
            get { return "0000"; }
        }

        public override object Clone()
        {
            return new TabulatorContactBlock(this);
        }

        public void CopyFrom(TabulatorContactBlock other)
        {
            base.CopyFrom(other);
            // Assigns the field rather than Layout. The rows taken over by base.CopyFrom are
            // therefore not rebuilt, and no change is raised.
            _layout = other.Layout;
        }

        public override IFragment CreateFragment(PartBase part)
        {
            return new TabulatorContactBlock(part);
        }

        /// <summary>
        /// Enumeration of available TabulatorContactBlock Layouts.
        /// </summary>
        public enum TabulatorContactBlockLayout
        {
            [LocalizedDescription(typeof(TabulatorContactBlockLayout), "tabulatorContactBlockLayout_SingleLine_Description")]
            SingleLine = 0,

            [LocalizedDescription(typeof(TabulatorContactBlockLayout), "tabulatorContactBlockLayout_TwoLine_Description")]
            TwoLine = 1,

            [LocalizedDescription(typeof(TabulatorContactBlockLayout), "tabulatorContactBlockLayout_MultiLine_Description")]
            MultiLine = 2,

            /// <summary>
            /// Custom has no builder, because LayoutFields returns before the switch for this
            /// value.
            /// </summary>
            Custom = 9999
        }

        protected override void InternalCopyFrom(object other)
        {
            // The as cast turns an argument of any other type into null.
            CopyFrom(other as TabulatorContactBlock);
        }

        private void LayoutFields()
        {
            // Both guards leave the current rows in place when there is no part or no designer.
            if (Part == null)
                return;

            if (Part.Designer == null)
            {
                return;
            }

            //if custom then no more layout needed
            if (Layout == TabulatorContactBlockLayout.Custom)
            {
                return;
            }
 
            // clear existing fragments
            Rows.Clear();
            // Each builder sets TableSize before it indexes Rows, which the clear above has
            // emptied.
            switch (Layout)
            {
                case TabulatorContactBlockLayout.MultiLine:
                    LayoutMulti();
                    break;

                case TabulatorContactBlockLayout.TwoLine:
                    LayoutTwoline();
                    break;

                case TabulatorContactBlockLayout.SingleLine:
                    LayoutSingle();
                    break;
            }
        }

        private void LayoutMulti()
        {
            // The code then uses 4 rows of 2 cells, with the label in cell 0 and the value in cell
            // 1.
            TableSize = new Size(2, 4);

            Rows[0].Cells[0].Content.AddConstant(Localize.TabulatorContactBlock_LayoutMulti_Tel__);
            Rows[0].Cells[1].Content.AddField(PropertySource, "Telephone");
            // Each row gets a Condition built against the part's designer with the name of the
            // matching contact property.
            Rows[0].Condition = new Condition(Part.Designer, "Telephone number");

            Rows[1].Cells[0].Content.AddConstant(Localize.TabulatorContactBlock_LayoutMulti_Fax__);
            Rows[1].Cells[1].Content.AddField(PropertySource, "Fax");
            Rows[1].Condition = new Condition(Part.Designer, "Fax");

            Rows[2].Cells[0].Content.AddConstant(Localize.TabulatorContactBlock_LayoutMulti_Mobile__);
            Rows[2].Cells[1].Content.AddField(PropertySource, "Mobile");
            Rows[2].Condition = new Condition(Part.Designer, "Mobile");

            Rows[3].Cells[0].Content.AddConstant(Localize.TabulatorContactBlock_LayoutMulti_Email__);
            Rows[3].Cells[1].Content.AddComponent(typeof(ReplyToSender));
            Rows[3].Condition = new Condition(Part.Designer, "E-mail");
        }

        private void LayoutSingle()
        {
            // All four entries share this single cell, one after another.
            TableSize = new Size(1, 1);

            var telephone = Rows[0].Cells[0].Content.AddField(PropertySource, "Telephone") as FormatableStringFragment;
            // Each label goes into the fragment's Prefix and a space into its Suffix instead of
            // separate constants, and HideIfBlank is set on every entry.
            telephone.HideIfBlank = true;
            telephone.Prefix = Localize.TabulatorContactBlock_LayoutMulti_Tel__;
            telephone.Suffix = " ";

            var fax = Rows[0].Cells[0].Content.AddField(PropertySource, "Fax") as FormatableStringFragment;
            fax.HideIfBlank = true;
            fax.Prefix = Localize.TabulatorContactBlock_LayoutMulti_Fax__;
            fax.Suffix = " ";

            var mobile = Rows[0].Cells[0].Content.AddField(PropertySource, "Mobile") as FormatableStringFragment;
            mobile.HideIfBlank = true;
            // Mobile's prefix is a literal, while the other entries use localized prefixes.
            mobile.Prefix = "Mob: ";
            mobile.Suffix = " ";

            var email = Rows[0].Cells[0].Content.AddComponent(typeof(ReplyToSender)) as ReplyToSender;
            // The email label is set on the first fragment of the ReplyToSender's link text, which
            // this code expects to be a FormatableStringFragment.
            var emailText = email.LinkText.Content.Fragments[0] as FormatableStringFragment;
            emailText.HideIfBlank = true;
            emailText.Prefix = Localize.TabulatorContactBlock_LayoutMulti_Email__;
            emailText.Suffix = " ";
        }

        private void LayoutTwoline()
        {
            // A 2 by 2 grid: telephone and fax in row 0, mobile and email in row 1.
            TableSize = new Size(2, 2);

            var telephone = Rows[0].Cells[0].Content.AddField(PropertySource, "Telephone") as FormatableStringFragment;
            telephone.HideIfBlank = true;
            telephone.Prefix = Localize.TabulatorContactBlock_LayoutMulti_Tel__;
            telephone.Suffix = " ";

            var fax = Rows[0].Cells[1].Content.AddField(PropertySource, "Fax") as FormatableStringFragment;
            fax.HideIfBlank = true;
            fax.Prefix = Localize.TabulatorContactBlock_LayoutMulti_Fax__;
            fax.Suffix = " ";

            var mobile = Rows[1].Cells[0].Content.AddField(PropertySource, "Mobile") as FormatableStringFragment;
            mobile.HideIfBlank = true;
            mobile.Prefix = "Mob: ";
            mobile.Suffix = " ";

            var email = Rows[1].Cells[1].Content.AddComponent(typeof(ReplyToSender)) as ReplyToSender;
            var emailText = email.LinkText.Content.Fragments[0] as FormatableStringFragment;
            emailText.HideIfBlank = true;
            emailText.Prefix = Localize.TabulatorContactBlock_LayoutMulti_Email__;
            emailText.Suffix = " ";
        }
    }
}
