/*
 * Defines a template component for a custom AD field on the message recipient, built on
 * ADFieldBase with no state of its own. Its display name is pinned to one constant. The
 * constructors that start a fresh component assign it, the getter always returns it, and it is
 * hidden from property grids. The copy constructor, Clone and CopyFrom leave all state handling to
 * the base.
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
    [InsertableComponent("RecipientADField", "Melmeto.Capabilities.MailRules.AutoResponders.Templates.Components.RecipientADField")]
    [Obsolete]
    [SupportedProducts(SupportedProductFlags.None)]
    public sealed class LegacyARRecipientADField : ADFieldBase, ICopy<LegacyARRecipientADField>
    {
        /// <summary>
        /// Shared by the constructor assignments, the DisplayName getter, TheDefaultDisplayName and
        /// the DefaultValue attribute, which needs a compile-time constant, so editing it changes
        /// all four at once.
        /// </summary>
        private const string DefaultDisplayName = "Recipient AD Field";

        public LegacyARRecipientADField()
        {
            DisplayName = DefaultDisplayName;
        }

        public LegacyARRecipientADField(PartBase part) : base(part)
        {
            DisplayName = DefaultDisplayName;
        }

        /// <summary>
        /// No DisplayName assignment is needed here because the getter returns the constant anyway;
        /// anything else that is carried over comes from the base constructor.
        /// </summary>
        public LegacyARRecipientADField(LegacyARRecipientADField other)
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
        /// Only the getter is overridden, so the constructors' assignments go to the inherited
        /// setter, but reads here ignore what was stored and report the constant. A DefaultValue
        /// equal to that constant lets the component model treat the value as unchanged.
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
            return new LegacyARRecipientADField(this);
        }

        public void CopyFrom(LegacyARRecipientADField other)
        {
            base.CopyFrom(other);
        }

        public override IFragment CreateFragment(PartBase part)
        {
            return new LegacyARRecipientADField(part);
        }

        protected override void InternalCopyFrom(object other)
        {
            // A non-matching type becomes null through the as-cast and reaches base.CopyFrom as
            // null.
            CopyFrom(other as LegacyARRecipientADField);
        }
    }
}
