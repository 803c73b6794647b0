/*
 * Declares an Active Directory field component that adds no state of its own over ADFieldBase. The
 * three constructors forward to the base: one is empty, one attaches to a part and one copies from
 * another instance. CreateFragment and Clone build new instances through them. Copying goes from
 * the untyped InternalCopyFrom to the typed CopyFrom and then to the base. The other overrides
 * supply the category, description, icon and default display name.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using Melmeto.Common;
using Melmeto.Common.Attributes;
using Melmeto.Data.Templates.Resources;
using Melmeto.Data.Templates.Renderer.Helpers;
using Melmeto.Data.Templates.Renderer.Interfaces;
using Melmeto.Data.Templates;

namespace Melmeto.Data.Templates.Components
{    
    /// <summary>
    /// The attributes pair the component name with its full type name and mark it serializable.
    /// They also require Active Directory and restrict it to the CSE, SMOE and SFE product flags.
    /// </summary>
    [InsertableComponentAttribute("NewADField", "Melmeto.Data.Templates.Components.NewADField")]
    [Serializable]
    [Renderer.RequiresActiveDirectory(true)]
    [SupportedProducts(SupportedProductFlags.CSE | SupportedProductFlags.SMOE | SupportedProductFlags.SFE)]
    public class NewADField : ADFieldBase, ICopy<NewADField>
    {
        #region Constructors

        public NewADField() : base()
        {
        }

        public NewADField(PartBase part) : base(part)
        {
        }

        public NewADField(NewADField other) : base(other)
        {
        }

        #endregion Constructors

        #region Implementation of ICopy<NewADField>

        public void CopyFrom(NewADField other)
        {
            base.CopyFrom(other);
        }

        /// <summary>
        /// The as cast turns an object of any other type into null, which is passed on to CopyFrom
        /// rather than raising an exception.
        /// </summary>
        protected override void InternalCopyFrom(object other)
        {
            CopyFrom(other as NewADField);
        }
        #endregion

        #region IInsertableComponent overrides

        public override string Category
        {
            get
            {
                // Only SMOE gets a different first segment, and every other active product uses
                // the plain sender label. Either way two localized strings are joined with a dot.
                if (SupportedProductsAttribute.IsActiveProduct(SupportedProductFlags.SMOE))
                {
                    return Localize.NewADField_Category_Message_Sender_SMOE +
                    "." + Localize.NewADField_Category_Other_AD_Fields;
                }
                else
                {
                    return Localize.NewADField_Category_Message_Sender +
                           "." + Localize.NewADField_Category_Other_AD_Fields;
                }
            }
        }

        public override string Description
        {
            get { return Localize.NewADField_Description_Represents_custom_field_from_the_AD; }
        }

        public override System.Drawing.Icon Icon
        {
            get { return Icons.ActiveDirectory; }
        }

        #endregion IInsertableComponent overrides

        #region IInsertableObject Members

        public override IFragment CreateFragment(PartBase part)
        {
            return new NewADField(part);
        }
        #endregion IInsertableObject Members

        #region ICloneable Members

        public override object Clone()
        {
            return new NewADField(this);
        }
        #endregion ICloneable Members

        protected override string TheDefaultDisplayName
        {
            get { return Localize.NewADField_TheDefaultDisplayName_Sender_AD_Field; }
        }

    }
}
