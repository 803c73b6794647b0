/*
 * Lets a user insert an arbitrary directory field of the message sender. It mirrors
 * RecipientADField and differs only in its category and in the CodeDom path that FromRef builds. A
 * shared constant supplies the default display name to two constructors, the DefaultValue
 * attribute and TheDefaultDisplayName.
 */
using System;
using System.CodeDom;
using System.ComponentModel;
using System.Drawing;
using System.Xml.Serialization;
using Melmeto.Common.UI.Properties;
using Melmeto.Connectors.MailRules.Resources;
using Melmeto.DirectoryServices;
using Melmeto.Messaging;
using Melmeto.Data.Templates.Specialized.BaseComponents;
using Melmeto.Data;
using Melmeto.Data.Templates;
using Microsoft.Exchange.Data.Common.ContentFilter;

namespace Melmeto.Capabilities.MailRules.AutoResponders.Templates.Components
{
    [Serializable]
    public class SenderADField : ADFieldBase
    {
        /// <summary>
        /// Changing this one value updates the constructors, the attribute and
        /// TheDefaultDisplayName together.
        /// </summary>
        private const string DefaultDisplayName = "Sender AD Field";

        #region Constructors

        public SenderADField()
        {
            DisplayName = DefaultDisplayName;
        }

        public SenderADField(IInsertableObject insertableObject, PartBase part)
            : base(insertableObject, part)
        {
            DisplayName = DefaultDisplayName;
        }

        /// <summary>
        /// Leaves DisplayName to the base copy constructor rather than resetting it to the default.
        /// </summary>
        public SenderADField(SenderADField other)
            : base(other)
        {            
        }

        #endregion

        #region Properties

        /// <summary>
        /// Only forwards to the base. It exists to carry DefaultValue for component-model tools
        /// such as a property grid.
        /// </summary>
        [DefaultValue(DefaultDisplayName)]
        public override string DisplayName
        {
            get { return base.DisplayName; }
            set { base.DisplayName = value; }
        }

        /// <summary>
        /// CategorySort and Sort are not overridden, so both come from ADFieldBase.
        /// </summary>
        public override string Category
        {
            get { return "Message Sender.Other AD Fields"; }
        }

        public override string Description
        {
            get { return "Represents custom field from the AD"; }
        }

        public override Icon Icon
        {
            get { return Icons.ActiveDirectory; }
        }

        #endregion

        #region InsertableComponent Members

        public override IFragment CreateFragment(PartBase part)
        {
            return new SenderADField(this, part);
        }

        #endregion

        #region Clonable Members
        // For general appliance of inherited components.
        public override object Clone()
        {
            return new SenderADField(this);
        }

        #endregion

        // The base copies its settings through InternalCopyFrom.
        protected override void InternalCopyFrom(object other)
        {
            CopyFrom(other as SenderADField);
        }

        #region ADFieldBase members

        protected override string TheDefaultDisplayName
        {
            get { return DefaultDisplayName; }
        }

        protected override CodePropertyReferenceExpression FromRef
        {
            get
            {
                // Nested from the inside out: this, then .Envelope on it, then .Message, then
                // .From, which gives this.Envelope.Message.From. RecipientADField uses
                // this.Recipient instead.
                return new CodePropertyReferenceExpression(new CodePropertyReferenceExpression(
                    new CodePropertyReferenceExpression(new CodeThisReferenceExpression(), "Envelope"), "Message"),
                    "From");
            }
        }

        #endregion
    }
}
