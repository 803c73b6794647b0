/*
 * Builds a table-based contact block that shows telephone, fax, mobile and e-mail values from
 * properties of an imprint type named by a subclass. The Layout value picks one of three fixed
 * arrangements. LayoutFields clears the rows and rebuilds them, but only when the block has a Part
 * with a Designer and the layout is not Custom. The part constructor and the Layout setter start
 * that rebuild; the parameterless and copy constructors do not.
 */
using System;
using System.ComponentModel;
using Melmeto.Common;
using Melmeto.Data.Templates;
using Melmeto.Data.Templates.Components;

namespace Melmeto.Messaging.TemplateIntegration.Components
{
    [Serializable]
    public abstract class ContactBlockBase : Tabulator
    {
        private const string DefaultDisplayName = "Contact Block";

        public abstract override string Category { get; }

        public abstract override string CategorySort { get; }

        public abstract override string Sort { get; }

        public abstract override string Description { get; }

        public abstract override System.Drawing.Icon Icon { get; }

        public abstract override IFragment CreateFragment(PartBase part);

        public abstract override object Clone();

        /// <summary>
        /// Every layout binds its fields to this type and these property names. EmailPropName is
        /// used only as the MultiLine row condition, because the e-mail value itself comes from the
        /// ReplyToSenderType component.
        /// </summary>
        protected abstract System.Type ImprintType { get; }

        protected abstract string TelephonePropName { get; }

        protected abstract string FaxPropName { get; }

        protected abstract string MobilePropName { get; }

        protected abstract string EmailPropName { get; }

        protected abstract System.Type ReplyToSenderType { get; }

        private contactBlockLayout _layout = ContactBlockBase.contactBlockLayout.MultiLine;

        /// <summary>
        /// Initialises a new instance of the <see cref="Melmeto.Messaging.TemplateIntegration.Components.ContactBlockBase">ContactBlockBase</see> class.
        /// </summary>
        public ContactBlockBase()
        {
            this._layout = ContactBlockBase.contactBlockLayout.MultiLine;
            this.DisplayName = "Contact Block";
        }

        /// <summary>
        /// Builds the default MultiLine table at once if the given part has a designer; otherwise
        /// LayoutFields returns without touching the rows.
        /// </summary>
        public ContactBlockBase(IInsertableObject insertableObject, PartBase part)
            : base(insertableObject, part)
        {
            this._layout = ContactBlockBase.contactBlockLayout.MultiLine;
            this.DisplayName = "Contact Block";
            this.LayoutFields();
        }

        public ContactBlockBase(ContactBlockBase other)
            : base(other)
        {
            // Copies only the layout choice; LayoutFields is not run, so no rows are rebuilt here.
            this._layout = other.Layout;
        }

        [Category("Appearance"), DefaultValue(contactBlockLayout.MultiLine), Description("Control the number of lines that the contact block spans"), TypeConverter(typeof(EnumConverter<contactBlockLayout>))]
        public ContactBlockBase.contactBlockLayout Layout
        {
            get
            {
                return this._layout;
            }
            // The field must be set before LayoutFields runs, because LayoutFields reads Layout to
            // choose the arrangement, and FireChanged follows the rebuild. Choosing Custom stores
            // the value but leaves the existing rows in place.
            set
            {
                this._layout = value;
                this.LayoutFields();
                this.FireChanged();
            }
        }

        /// <summary>
        /// Overridden only to attach a DefaultValue that matches the name the constructors assign.
        /// </summary>
        [DefaultValue("Contact Block")]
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

        /// <summary>
        /// Puts all four entries in one 1×1 cell, in sequence. Each entry has HideIfBlank set, a
        /// label prefix and a trailing space that separates it from the next entry on the shared
        /// line.
        /// </summary>
        private void LayoutSingle()
        {
            this.TableSize = new System.Drawing.Size(1, 1);

            FormatableStringFragment format = this.Rows[0].Cells[0].Content.AddField(this.ImprintType, this.TelephonePropName) as FormatableStringFragment;
            format.HideIfBlank = true;
            format.Prefix = "Tel: ";
            format.Suffix = " ";

            FormatableStringFragment format2 = this.Rows[0].Cells[0].Content.AddField(this.ImprintType, this.FaxPropName) as FormatableStringFragment;
            format2.HideIfBlank = true;
            format2.Prefix = "Fax: ";
            format2.Suffix = " ";

            FormatableStringFragment format3 = this.Rows[0].Cells[0].Content.AddField(this.ImprintType, this.MobilePropName) as FormatableStringFragment;
            format3.HideIfBlank = true;
            format3.Prefix = "Mob: ";
            format3.Suffix = " ";

            // The e-mail entry is a ReplyToSenderBase component, not a plain field. Its formatting
            // goes on the first fragment of its link text, where the ReplyToSenderBase part
            // constructor adds the address field.
            var reply = this.Rows[0].Cells[0].Content.AddComponent(this.ReplyToSenderType) as ReplyToSenderBase;
            FormatableStringFragment format4 = reply.LinkText.Content.Fragments[0] as FormatableStringFragment;
            format4.HideIfBlank = true;
            format4.Prefix = "Email: ";
            format4.Suffix = " ";
        }

        /// <summary>
        /// Uses the same entries and formatting as LayoutSingle on a 2×2 grid: telephone and fax on
        /// row 0, mobile and e-mail on row 1.
        /// </summary>
        private void LayoutTwoline()
        {
            this.TableSize = new System.Drawing.Size(2, 2);

            FormatableStringFragment format = this.Rows[0].Cells[0].Content.AddField(this.ImprintType, this.TelephonePropName) as FormatableStringFragment;
            format.HideIfBlank = true;
            format.Prefix = "Tel: ";
            format.Suffix = " ";

            FormatableStringFragment format2 = this.Rows[0].Cells[1].Content.AddField(this.ImprintType, this.FaxPropName) as FormatableStringFragment;
            format2.HideIfBlank = true;
            format2.Prefix = "Fax: ";
            format2.Suffix = " ";

            FormatableStringFragment format3 = this.Rows[1].Cells[0].Content.AddField(this.ImprintType, this.MobilePropName) as FormatableStringFragment;
            format3.HideIfBlank = true;
            format3.Prefix = "Mob: ";
            format3.Suffix = " ";

            var reply = this.Rows[1].Cells[1].Content.AddComponent(this.ReplyToSenderType) as ReplyToSenderBase;
            FormatableStringFragment format4 = reply.LinkText.Content.Fragments[0] as FormatableStringFragment;
            format4.HideIfBlank = true;
            format4.Prefix = "Email: ";
            format4.Suffix = " ";
        }

        /// <summary>
        /// Size(2, 4) is two cells wide and four rows high, and each row pairs a constant label in
        /// cell 0 with its value in cell 1. Instead of HideIfBlank, each row gets a Condition on
        /// its property name built from Part.Designer, which is why LayoutFields needs a designer.
        /// </summary>
        private void LayoutMulti()
        {
            this.TableSize = new System.Drawing.Size(2, 4);
            this.Rows[0].Cells[0].Content.AddConstant("Tel: ");
            this.Rows[0].Cells[1].Content.AddField(this.ImprintType,this.TelephonePropName);
            this.Rows[0].Condition = new Condition(this.Part.Designer, this.TelephonePropName);
            this.Rows[1].Cells[0].Content.AddConstant("Fax: ");
            this.Rows[1].Cells[1].Content.AddField(this.ImprintType, this.FaxPropName);
            this.Rows[1].Condition = new Condition(this.Part.Designer, this.FaxPropName);
            this.Rows[2].Cells[0].Content.AddConstant("Mobile: ");
            this.Rows[2].Cells[1].Content.AddField(this.ImprintType, this.MobilePropName);
            this.Rows[2].Condition = new Condition(this.Part.Designer, this.MobilePropName);
            this.Rows[3].Cells[0].Content.AddConstant("Email: ");
            this.Rows[3].Cells[1].Content.AddComponent(this.ReplyToSenderType);
            this.Rows[3].Condition = new Condition(this.Part.Designer, this.EmailPropName);
        }

        /// <summary>
        /// Part and Designer are checked first because LayoutMulti dereferences Part.Designer. Rows
        /// are cleared before the rebuild so entries from the previous layout do not remain. Custom
        /// returns before the clear, so the existing rows are kept.
        /// </summary>
        private void LayoutFields()
        {
            if (this.Part == null)
            {
                return;
            }
            if (this.Part.Designer == null)
            {
                return;
            }
            if (this.Layout == contactBlockLayout.Custom)
            {
                return;
            }
            
            this.Rows.Clear();

            switch (this.Layout)
            {
                case contactBlockLayout.MultiLine:
                    this.LayoutMulti();
                    break;
                case contactBlockLayout.TwoLine:
                    this.LayoutTwoline();
                    break;
                case contactBlockLayout.SingleLine:
                    this.LayoutSingle();
                    break;

            }

        }

        /// <summary>
        /// SingleLine, TwoLine and MultiLine take the values 0, 1 and 2. Custom is set apart at
        /// 9999 and has no builder, so LayoutFields leaves the table as it is.
        /// </summary>
        public enum contactBlockLayout
        {
            [Description("Single line")]
            SingleLine,
            [Description("Two line")]
            TwoLine,
            [Description("Four line")]
            MultiLine,
            Custom = 9999
        }
    }
}
