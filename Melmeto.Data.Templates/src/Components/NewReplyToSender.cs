/*
 * Declares the sender's reply-to component, a ReplyToSenderBase whose email address and display
 * name are named as "EmailAddress" and "DisplayName" of the "AD" source. Unlike NewReplyToManager,
 * none of these values depend on DirectoryServicesSettings, because they are fixed strings.
 * NewContactBlock and PersonalBlock return this type as their ReplyToSenderType. Construction,
 * cloning and copying forward to the base as in the sibling components.
 */
using System;
using Melmeto.Common;
using Melmeto.Common.Attributes;
using Melmeto.Data.Templates.Resources;
using Melmeto.Data.Templates.Renderer.Helpers;
using Melmeto.Data.Templates.Renderer.Interfaces;
using Melmeto.DirectoryServices;

namespace Melmeto.Data.Templates.Components
{    
    [InsertableComponentAttribute("NewReplyToSender", "Melmeto.Data.Templates.Components.NewReplyToSender")]
    [Serializable]
    [SupportedProducts(SupportedProductFlags.CSE | SupportedProductFlags.SMOE | SupportedProductFlags.SFE)]
    public class NewReplyToSender : ReplyToSenderBase, ICopy<NewReplyToSender>
    {
        #region Constructors

        public NewReplyToSender()
        {
        }

        public NewReplyToSender(PartBase part)
            : base(part)
        {
        }

        public NewReplyToSender(NewReplyToSender other)
            : base(other)
        {
        }
        /// <summary>
        /// An argument that is not a NewReplyToSender becomes null through the as cast.
        /// </summary>
        protected override void InternalCopyFrom(object other)
        {
            CopyFrom(other as NewReplyToSender);
        }

        public void CopyFrom(NewReplyToSender other)
        {
            base.CopyFrom(other);
        }
        #endregion

        #region IInsertableComponent overrides

        public override string Category
        {
            get
            {
                if (SupportedProductsAttribute.IsActiveProduct(SupportedProductFlags.SMOE))
                {
                    return Localize.NewReplyToSender_Category_Message_Sender_SMOE +
                           "." + Localize.NewReplyToSender_Category_General;
                }
                else
                {
                    return
                        Localize.NewReplyToSender_Category_Message_Sender +
                        "." + Localize.NewReplyToSender_Category_General;
                }
            }
        }
        public override string CategorySort
        {
            get { return "001"; }
        }

        /// <summary>
        /// Compared as text, "0085" sorts before NewHomePage's "0095", and both use CategorySort
        /// "001".
        /// </summary>
        public override string Sort { get { return "0085"; } }

        public override string Description
        {
            get
            {
                return
                    Localize.NewReplyToSender_Description_The_E_mail_from_the_AD_including_a_mailto__hyperlink;
            }
        }

        /// <summary>
        /// DisplayName always returns the localized default, which is the same string
        /// TheDefaultDisplayName returns.
        /// </summary>
        public override string DisplayName
        {
            get { return Localize.NewReplyToSender_TheDefaultDisplayName_E_mail__as_hyperlink_; }
        }

        public override System.Drawing.Icon Icon
        {
            get { return Melmeto.Data.Templates.Resources.Icons.ReplyToSender; }
        }
        #endregion IInsertableComponent overrides

        #region IInsertableObject Members

        public override IFragment CreateFragment(PartBase part)
        {
            return new NewReplyToSender(part);
        }

        #endregion IInsertableObject Members

        #region ICloneable Members

        public override object Clone()
        {
            return new NewReplyToSender(this);
        }
        #endregion ICloneable Members

        protected override string TheDefaultDisplayName
        {
            get
            {
                return Localize.NewReplyToSender_TheDefaultDisplayName_E_mail__as_hyperlink_;
            }
        }

        /// <summary>
        /// Both sources are "AD" whatever the settings. Changing only one would put the address and
        /// the name on different sources.
        /// </summary>
        protected override string DisplayNamePropSource
        {
            get { return "AD"; }
        }

        protected override string EmailAddressPropSource
        {
            get
            {
                return "AD";
            }
        }

        protected override string EmailAddressPropName
        {
            get
            {
                return "EmailAddress";
            }
        }

        protected override string DisplayNamePropName
        {
            get
            {
                return "DisplayName";
            }
        }
    }
}
