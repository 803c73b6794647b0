/*
 * Declares the home-page component, a concrete HomePageBase that names the "WebPage" property of
 * the "AD" source. NewAddressBlock and NewContactBlock both return this type as their
 * HomePageType. Constructors forward to the base, and CreateFragment and Clone create new
 * instances through them. The untyped InternalCopyFrom casts to this type before calling the typed
 * CopyFrom.
 */
using Melmeto.Common;
using Melmeto.Common.Attributes;
using Melmeto.Data.Templates.Renderer.Helpers;
using Melmeto.Data.Templates.Renderer.Interfaces;
using Melmeto.Data.Templates.Resources;
using System;

namespace Melmeto.Data.Templates.Components
{
    [InsertableComponentAttribute("NewHomePage", "Melmeto.Data.Templates.Components.NewHomePage")]
    [Serializable]
    [SupportedProducts(SupportedProductFlags.CSE | SupportedProductFlags.SMOE | SupportedProductFlags.SFE)]
    public class NewHomePage : HomePageBase, ICopy<NewHomePage>
    {
        #region Constructors

        public NewHomePage()
        {
        }

        public NewHomePage(PartBase part)
            : base(part)
        {
        }

        public NewHomePage(NewHomePage other)
            : base(other)
        {
        }

        /// <summary>
        /// The direct cast throws InvalidCastException for any other type, while null passes
        /// through as null.
        /// </summary>
        protected override void InternalCopyFrom(object other)
        {
            CopyFrom((NewHomePage)other);
        }

        public void CopyFrom(NewHomePage other)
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
                    return Localize.NewHomePage_Category_Message_Sender_SMOE +
                           "." + Localize.NewHomePage_Category_General;

                }
                else
                {
                    return Localize.NewHomePage_Category_Message_Sender +
                           "." + Localize.NewHomePage_Category_General;
                }
            }
        }
        /// <summary>
        /// CategorySort "001" is the same as the contact block's and the reply-to sender's.
        /// Compared as text, Sort "0095" comes after NewReplyToSender's "0085" and the contact
        /// block's "0000".
        /// </summary>
        public override string CategorySort
        {
            get { return "001"; }
        }

        public override string Sort { get { return "0095"; } }

        public override string Description
        {
            get { return Localize.HomePage_Description_The_Web_page_from_the_AD_including_a_hyperlink; }
        }

        public override System.Drawing.Icon Icon
        {
            get { return Melmeto.Data.Templates.Resources.Icons.HomePage; }
        }
        #endregion IInsertableComponent overrides

        #region IInsertableObject Members

        public override IFragment CreateFragment(PartBase part)
        {
            return new NewHomePage(part);
        }

        #endregion IInsertableObject Members

        #region ICloneable Members

        public override object Clone()
        {
            return new NewHomePage(this);
        }
        #endregion ICloneable Members

        /// <summary>
        /// This source and name are the same as NewContactBlock's PropertySource and
        /// WebPagePropName.
        /// </summary>
        protected override string WebPagePropSource
        {
            get
            {
                return "AD";
            }
        }

        protected override string WebPagePropName
        {
            get
            {
                return "WebPage";
            }
        }
    }
}
