/*
 * Lets a user insert an arbitrary directory field of the message recipient. It differs from
 * SenderADField only in its category and in the CodeDom expression FromRef returns. The display
 * name defaults to a shared constant, which is used in three ways: it is set by two constructors,
 * reported to component-model tools, and returned to the base through TheDefaultDisplayName.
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
    public class RecipientADField : ADFieldBase
    {
        /// <summary>
        /// Changing this one value changes the attribute, both non-copy constructors and
        /// TheDefaultDisplayName together.
        /// </summary>
        private const string DefaultDisplayName = "Recipient AD Field";

        #region Constructors

        public RecipientADField()
        {
            DisplayName = DefaultDisplayName;
        }

        public RecipientADField(IInsertableObject insertableObject, PartBase part)
            : base(insertableObject, part)
        {
            DisplayName = DefaultDisplayName;
        }

        /// <summary>
        /// Does not reset DisplayName, unlike the other two constructors. A copy therefore keeps
        /// whatever the base copy constructor carries over.
        /// </summary>
        public RecipientADField(RecipientADField other)
            : base(other)
        {            
        }

        #endregion

        #region Properties

        /// <summary>
        /// The override only forwards to the base. It exists to attach DefaultValue, which lets
        /// component-model tools such as a property grid treat the default text as unchanged and
        /// reset to it.
        /// </summary>
        [DefaultValue(DefaultDisplayName)]
        public override string DisplayName
        {
            get { return base.DisplayName; }
            set { base.DisplayName = value; }
        }

        #endregion

        #region IInsertableObject members

        /// <summary>
        /// No CategorySort or Sort override here, so both come from ADFieldBase.
        /// </summary>
        public override string Category
        {
            get { return "Message Recipient.Other AD Fields"; }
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
            return new RecipientADField(this, part);
        }

        #endregion

        #region Clonable Members
        // For general appliance of inherited components.
        public override object Clone()
        {
            return new RecipientADField(this);
        }

        #endregion

        // The base copies its settings through InternalCopyFrom.
        protected override void InternalCopyFrom(object other)
        {
            CopyFrom(other as RecipientADField);
        }

        #region ADFieldBase Members

        protected override string TheDefaultDisplayName
        {
            get { return DefaultDisplayName; }
        }

        protected override CodePropertyReferenceExpression FromRef
        {
            get
            {
                // Builds the CodeDom expression this.Recipient. SenderADField returns
                // this.Envelope.Message.From instead, and that expression is what separates the
                // two fields.
                return new CodePropertyReferenceExpression(new CodeThisReferenceExpression(),
                        "Recipient");
            }
        }

        #endregion
    }
}
