/*
 * Declares the address block component, a concrete AddressBlockBase that supplies the source name
 * and the property names for its address values. Every name is given against the "AD" source:
 * street address, city, state, zip, country string and company. Constructors forward to the base,
 * CreateFragment and Clone build new instances through them, and InternalCopyFrom forwards to the
 * typed CopyFrom. HomePageType hands the base NewHomePage, whose web-page property also names
 * "AD".
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using Melmeto.Common;
using Melmeto.Common.Attributes;
using Melmeto.Data.Templates.Resources;
using Melmeto.Data.Templates.Renderer;
using Melmeto.Data.Templates.Renderer.Helpers;
using Melmeto.Data.Templates.Renderer.Interfaces;
using Melmeto.DirectoryServices;

namespace Melmeto.Data.Templates.Components
{
    [InsertableComponentAttribute("NewAddressBlock", "Melmeto.Data.Templates.Components.NewAddressBlock")]
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [SupportedProducts(SupportedProductFlags.CSE | SupportedProductFlags.SMOE | SupportedProductFlags.SFE)]
    public class NewAddressBlock : AddressBlockBase, ICopy<NewAddressBlock>
    {
        #region Constructors

        public NewAddressBlock()
        {
        }

        public NewAddressBlock(PartBase part)
            : base(part)
        {
        }

        public NewAddressBlock(NewAddressBlock other)
            : base(other)
        {
        }

        #endregion Constructors

        #region IInsertableComponent overrides

        public override string Category
        {

            get
            {
                if (SupportedProductsAttribute.IsActiveProduct(SupportedProductFlags.SMOE))
                {
                    return Localize.NewAddressBlock_Category_Message_Sender_SMOE +
                            "." + Localize.NewAddressBlock_Category_Address;
                }
                else
                {
                    return Localize.NewAddressBlock_Category_Message_Sender +
                            "." + Localize.NewAddressBlock_Category_Address;
                }
            }
        }
        /// <summary>
        /// CategorySort "002" and Sort "0000" are fixed-width digit strings, so text order matches
        /// numeric order. For example, "002" sorts after NewContactBlock's "001", and "0000" is the
        /// lowest four-digit value.
        /// </summary>
        public override string CategorySort
        {
            get { return "002"; }
        }

        public override string Sort { get { return "0000"; } }

        public override string Description
        {
            get { return Localize.AddressBlock_Description_A_compound_field_containing_address_information; }
        }

        public override System.Drawing.Icon Icon
        {
            get { return Melmeto.Data.Templates.Resources.Icons.AddressBlock; }
        }

        #endregion IInsertableComponent overrides

        #region IInsertableObject Members

        public override IFragment CreateFragment(PartBase part)
        {
            return new NewAddressBlock(part);
        }

        #endregion IInsertableObject Members

        #region ICloneable Members

        public override object Clone()
        {
            return new NewAddressBlock(this);
        }

        #endregion ICloneable Members

        #region NewAddressBlock-specific Methods
        /// <summary>
        /// A Type is returned rather than an instance, so the concrete home-page class is chosen
        /// here and created elsewhere.
        /// </summary>
        protected override Type HomePageType
        {
            get { return typeof (NewHomePage); }
        }

        /// <summary>
        /// These are plain strings that must match property names of the "AD" source. A misspelt
        /// name still compiles, so any error only shows up where the name is looked up.
        /// </summary>
        protected override string PropertySource
        {
            get { return "AD"; }
        }

        protected override string StreetAddressPropName
        {
            get { return "StreetAddress"; }
        }

        protected override string CityPropName
        {
            get { return "City"; }
        }

        protected override string StatePropName
        {
            get { return "State"; }
        }

        protected override string ZipPropName
        {
            get { return "Zip"; }
        }

        protected override string CountryStringPropName
        {
            get { return "CountryString"; }
        }

        protected override string CompanyPropName
        {
            get { return "CompanyName"; }
        }

        #endregion

        #region Implementation of ICopy<NewAddressBlock>

        public void CopyFrom(NewAddressBlock other)
        {
            base.CopyFrom(other);
        }

        /// <summary>
        /// An argument that is not a NewAddressBlock becomes null through the as cast.
        /// </summary>
        protected override void InternalCopyFrom(object other)
        {
            CopyFrom(other as NewAddressBlock);
        }
        #endregion
    }
}
