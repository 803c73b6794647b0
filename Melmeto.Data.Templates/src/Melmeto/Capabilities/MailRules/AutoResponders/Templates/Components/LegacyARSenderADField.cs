/*
 * Defines a template component for a custom AD field on the message sender, built on ADFieldBase
 * with no state of its own. Unlike the recipient components, its DisplayName is sealed, visible in
 * property grids and has a setter that writes to the base. The getter still returns the fixed
 * constant, so assigned values are stored in the base but never read back through this property.
 * Copying and cloning forward to the base.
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
    [InsertableComponent("SenderADField", "Melmeto.Capabilities.MailRules.AutoResponders.Templates.Components.SenderADField")]
    [Obsolete]
    [SupportedProducts(SupportedProductFlags.None)]
    public class LegacyARSenderADField : ADFieldBase, ICopy<LegacyARSenderADField>
    {
        /// <summary>
        /// It is a const so that it can serve as the DefaultValue argument as well as the getter,
        /// TheDefaultDisplayName and the constructor assignments.
        /// </summary>
        private const string DefaultDisplayName = "Sender AD Field";

        public LegacyARSenderADField()
        {
            DisplayName = DefaultDisplayName;
        }

        public LegacyARSenderADField(PartBase part)
            : base(part)
        {
            DisplayName = DefaultDisplayName;
        }

        public LegacyARSenderADField(LegacyARSenderADField other)
            : base(other)
        {
        }

        public override string Category
        {
            get { return "Message Sender.Other AD Fields"; }
        }

        public override string Description
        {
            get { return "Represents custom field from the AD"; }
        }

        /// <summary>
        /// The class itself is not sealed, but sealing this override stops subclasses from
        /// replacing the pinned getter. The setter passes values to base.DisplayName unchanged,
        /// which is where the constructors' assignments end up.
        /// </summary>
        [DefaultValue(DefaultDisplayName)]
        public override sealed string DisplayName
        {
            get { return DefaultDisplayName; }
            set { base.DisplayName = value; }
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
            return new LegacyARSenderADField(this);
        }

        public void CopyFrom(LegacyARSenderADField other)
        {
            base.CopyFrom(other);
        }

        public override IFragment CreateFragment(PartBase part)
        {
            return new LegacyARSenderADField(part);
        }

        protected override void InternalCopyFrom(object other)
        {
            // Any argument that is not a LegacyARSenderADField is turned into null by the as-cast
            // before it reaches CopyFrom.
            CopyFrom(other as LegacyARSenderADField);
        }
    }
}
