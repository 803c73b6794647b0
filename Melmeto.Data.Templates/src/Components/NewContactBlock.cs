/*
 * Declares the contact block component, a concrete ContactBlockBase that names the "AD" properties
 * for telephone, fax, mobile, email address and web page. It also hands the base two concrete
 * types: NewReplyToSender for the reply-to element and NewHomePage for the home page, and both of
 * these also name "AD". Constructors forward to the base, and CreateFragment and Clone build new
 * instances through them. Copying goes from InternalCopyFrom to the typed CopyFrom and then to
 * ContactBlockBase.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using Melmeto.Data.Templates.Resources;
using Melmeto.Data.Templates.Renderer;
using Melmeto.Data.Templates.Renderer.Helpers;
using Melmeto.Data.Templates.Renderer.Interfaces;
using Melmeto.Common;
using Melmeto.Common.Attributes;
using Melmeto.DirectoryServices;

namespace Melmeto.Data.Templates.Components
{
    [InsertableComponentAttribute("NewContactBlock", "Melmeto.Data.Templates.Components.NewContactBlock")]
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [SupportedProducts(SupportedProductFlags.CSE | SupportedProductFlags.SMOE | SupportedProductFlags.SFE)]
    public class NewContactBlock : ContactBlockBase, ICopy<NewContactBlock>
    {
        #region Constructors

        public NewContactBlock()
        {
        }

        public NewContactBlock(PartBase part)
            : base(part)
        {
        }
        public NewContactBlock(NewContactBlock other)
        : base(other)
        {
        }
        /// <summary>
        /// Unlike the siblings that use as, this direct cast throws InvalidCastException for an
        /// object of another type. A null argument still passes through as null.
        /// </summary>
        protected override void InternalCopyFrom(object other)
        {
            CopyFrom((NewContactBlock)other);
        }

        public void CopyFrom(NewContactBlock other)
        {
            base.CopyFrom(other);
        }
        #endregion

        public override string Category
        {
            get
            {
                // SMOE swaps only the first segment, and the General segment is appended in both
                // branches.
                if (SupportedProductsAttribute.IsActiveProduct(SupportedProductFlags.SMOE))
                {
                    return Localize.NewContactBlock_Category_Message_Sender_SMOE +
                            "." + Localize.NewContactBlock_Category_General;
                }
                else
                {
                    return Localize.NewContactBlock_Category_Message_Sender +
                            "." + Localize.NewContactBlock_Category_General;

                }
            }
        }

        /// <summary>
        /// As a string, "001" sorts before the address block's "002". Sort "0000" is equal to
        /// NewAddressBlock's, but the two sit under different CategorySort values.
        /// </summary>
        public override string CategorySort
        {
            get { return "001"; }
        }

        public override string Sort { get { return "0000"; } }

        public override string Description
        {
            get
            {
                return Localize.NewContactBlock_Description_Smart_Table_containing_contact_numbers_and_email_address_with_labels_and_several_layout_options_;
            }
        }

        public override System.Drawing.Icon Icon
        {
            get { return Melmeto.Data.Templates.Resources.Icons.ContactBlock; }
        }

        #region IInsertableObject Members

        public override IFragment CreateFragment(PartBase part)
        {
            return new NewContactBlock(part);
        }

        #endregion IInsertableObject Members

        #region ICloneable Members

        public override object Clone()
        {
            return new NewContactBlock(this);
        }
        #endregion ICloneable Members

        protected override string PropertySource
        {
            get { return "AD"; }
        }

        protected override string TelephonePropName
        {
            get { return "Telephone"; }
        }

        protected override string FaxPropName
        {
            get { return "Fax"; }
        }

        protected override string MobilePropName
        {
            get { return "Mobile"; }
        }

        /// <summary>
        /// "EmailAddress" is the same property name that NewReplyToSender reads from "AD".
        /// </summary>
        protected override string EmailPropName
        {
            get { return "EmailAddress"; }
        }

        protected override string WebPagePropName
        {
            get { return "WebPage"; }
        }

        /// <summary>
        /// These two types pair the block with the reply-to and home-page components that use the
        /// same "AD" names as this block's own email and web-page properties.
        /// </summary>
        protected override Type ReplyToSenderType
        {
            get { return typeof(NewReplyToSender); }
        }

        protected override Type HomePageType
        {
            get { return typeof (NewHomePage); }
        }
    }
}
