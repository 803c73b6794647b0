using System;
using System.Xml.Serialization;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using Melmeto.Common;
using Melmeto.Common.UI;
using Melmeto.Common.Gallery;
using Melmeto.Data.Templates.Components.Base;
using Melmeto.Data.Templates.Resources;
using Melmeto.Data.Converters;
using Melmeto.Data.Templates.PartDesign;

namespace Melmeto.Data.Templates.Components
{
    /// <summary>
    /// Creates a mailto: hyperlink that contains the e-mail address read from AD according to the template settings and
    /// is used when displaying a sender's signature in their email client. The text displayed within the link can contain scripting.
    /// </summary>
    [Serializable]
    [XmlType("ReplyToSenderBase2")]
    [XmlRoot("ReplyToSenderBase2")]
    public abstract class ReplyToSenderBase : Hyperlink, ICopy<ReplyToSenderBase>
    {
        #region Constructors

        /// <summary>
        /// This constructor only sets the name; it builds no link content.
        /// </summary>
        protected ReplyToSenderBase()
        {
            //Set the default name.
            DisplayName = TheDefaultDisplayName;
        }

        protected ReplyToSenderBase(ReplyToSenderBase other) : base(other)
        {            
        }

        /// <summary>
        /// Builds the link from subclass-supplied property names. These abstract members are called
        /// while the base constructor is still running, so subclass implementations must not depend
        /// on state set in their own constructor bodies.
        /// </summary>
        protected ReplyToSenderBase(PartBase part) : base(part)
        {
            //Set the default name
            DisplayName = TheDefaultDisplayName;

            // The link is cleared first so that any content already present does not come before
            // the scheme. With an address of a@b the link reads "mailto:a@b", and the link text
            // shows "a@b".
            Link.Clear();
            Link.AddConstant("mailto:");
            Link.AddField(EmailAddressPropSource, EmailAddressPropName);

            LinkText.AddField(EmailAddressPropSource, EmailAddressPropName);

            // The tooltip title is the constant followed by the sender's display name, for example
            // "Click to send email to John Smith".
            Title.AddConstant("Click to send email to ");
            Title.AddField(DisplayNamePropSource, DisplayNamePropName);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Copies all relevant fields from another ReplyToSenderBase into this ReplyToSenderBase
        /// </summary>
        /// <param name="other">The ReplyToSenderBase to copy from</param>
        public void CopyFrom(ReplyToSenderBase other)
        {
            base.CopyFrom(other);
        }

        protected abstract override void InternalCopyFrom(object other);

        #endregion

        #region Abstract Members

        /// <value>
        /// <para>See <see cref="Fragment.ComponentCategory"/> for more information.</para>
        /// </value>
        public abstract override string Category { get; }

        /// <value>
        /// <para>See <see cref="Fragment.ComponentCategorySortString"/> for more information.</para>
        /// </value>
        public abstract override string CategorySort { get; }

        /// <value>
        /// <para>See <see cref="Fragment.ComponentSortString"/> for more information.</para>
        /// </value>
        public abstract override string Sort { get; }

        /// <value>
        /// <para>See <see cref="Fragment.ComponentDescription"/> for more information.</para>
        /// </value>
        public abstract override string Description { get; }

        /// <value>
        /// <para>See <see cref="Fragment.ComponentIcon"/> for more information.</para>
        /// </value>
        public abstract override Icon Icon { get; }

        /// <value>
        /// <para>See <see cref="Fragment.CreateFragment(Melmeto.Data.Templates.PartDesign.PartBase)"/> for more information.</para>
        /// </value>
        public abstract override IFragment CreateFragment(PartBase part);

        /// <value>
        /// <para>See <see cref="Component.Clone"/> for more information.</para>
        /// </value>
        public abstract override object Clone();

        protected abstract string TheDefaultDisplayName { get; }

        protected abstract string EmailAddressPropName { get; }
        protected abstract string EmailAddressPropSource { get; }

        protected abstract string DisplayNamePropName { get; }
        protected abstract string DisplayNamePropSource { get; }

        #endregion

    }
}
