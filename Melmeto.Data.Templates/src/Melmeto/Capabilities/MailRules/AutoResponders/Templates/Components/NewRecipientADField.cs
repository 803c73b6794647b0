/*
 * Defines a template component for a custom AD field on the message recipient. It carries the
 * MessagingInterface product flag, where the legacy components pass SupportedProductFlags.None.
 * Its body matches LegacyARRecipientADField. Fresh constructors set DisplayName to a fixed
 * constant, the getter always returns it and is hidden from property grids, and copying and
 * cloning forward to ADFieldBase because the class keeps no state of its own.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using Melmeto.Common;
using Melmeto.Common.Attributes;
using Melmeto.Data.Templates;
using Melmeto.Data.Templates.Components;
using Melmeto.Data.Templates.Renderer.Helpers;
using Melmeto.Data.Templates.Resources;

namespace Melmeto.Capabilities.MailRules.AutoResponders.Templates.Components
{
    [Serializable]
    [InsertableComponent("NewRecipientADField", "Melmeto.Capabilities.MailRules.AutoResponders.Templates.Component")]
    [SupportedProducts(SupportedProductFlags.MessagingInterface)]
    public sealed class NewRecipientADField : ADFieldBase, ICopy<NewRecipientADField>
    {
        /// <summary>
        /// Declared const so that the DefaultValue attribute, the getter, TheDefaultDisplayName and
        /// both non-copy constructors can all share one value.
        /// </summary>
        private const string DefaultDisplayName = "Recipient AD Field";

        public NewRecipientADField()
        {
            DisplayName = DefaultDisplayName;
        }

        public NewRecipientADField(PartBase part)
            : base(part)
        {
            DisplayName = DefaultDisplayName;
        }

        /// <summary>
        /// The copy constructor skips the DisplayName assignment, which has no visible effect
        /// because the getter ignores stored values.
        /// </summary>
        public NewRecipientADField(NewRecipientADField other)
            : base(other)
        {
        }

        public override string Category
        {
            get { return "Message Recipient.Other AD Fields"; }
        }

        public override string Description
        {
            get { return "Represents custom field from the AD"; }
        }

        /// <summary>
        /// Because only the getter is overridden, assignments still reach the inherited setter, but
        /// reads always give the constant.
        /// </summary>
        [DefaultValue(DefaultDisplayName)]
        [Browsable(false)]
        public override string DisplayName
        {
            get { return DefaultDisplayName; }
        }

        public override Icon Icon
        {
            get { return Icons.ActiveDirectory; }
        }

        protected override string TheDefaultDisplayName
        {
            get { return DefaultDisplayName; }
        }

        public override object Clone()
        {
            return new NewRecipientADField(this);
        }

        public void CopyFrom(NewRecipientADField other)
        {
            base.CopyFrom(other);
        }

        public override IFragment CreateFragment(PartBase part)
        {
            return new NewRecipientADField(part);
        }

        protected override void InternalCopyFrom(object other)
        {
            // The as-cast means objects of any other type are passed on as null.
            CopyFrom(other as NewRecipientADField);
        }
    }
}
