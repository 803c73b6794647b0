/*
 * Declares the personal block component, a concrete PersonalBlockBase that names the properties
 * for display name, first name, initials, last name, company, job title and mobile. It also hands
 * the base NewReplyToSender for its reply-to element and NewADField for its directory fields.
 * Unlike the address and contact blocks, it overrides no PropertySource, so any source is left to
 * PersonalBlockBase. Constructors forward to the base, CreateFragment and Clone build new
 * instances through them, and InternalCopyFrom forwards to the typed CopyFrom.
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
    [InsertableComponentAttribute("PersonalBlock", "Melmeto.Data.Templates.Components.PersonalBlock")]
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [SupportedProducts(SupportedProductFlags.CSE | SupportedProductFlags.SMOE | SupportedProductFlags.SFE)]
    public class PersonalBlock : PersonalBlockBase, ICopy<PersonalBlock>
    {
        #region Constructors

        public PersonalBlock()
        {
        }

        public PersonalBlock(PartBase part)
            : base(part)
        {
        }

        public PersonalBlock(PersonalBlock other)
            : base(other)
        {
        }

        protected override void InternalCopyFrom(object other)
        {
            // An argument that is not a PersonalBlock becomes null through the as cast.
            CopyFrom(other as PersonalBlock);
        }

        public void CopyFrom(PersonalBlock other)
        {
            base.CopyFrom(other);
        }
        #endregion

        #region IInsertableComponent overrides

        public override string Category
        {
            get
            {
                // Only SMOE changes the first segment, and the General segment is joined with a
                // dot in both branches.
                if (SupportedProductsAttribute.IsActiveProduct(SupportedProductFlags.SMOE))
                {
                    return Localize.PersonalBlock_Category_Message_Sender_SMOE +
                            "." + Localize.PersonalBlock_Category_General;
               }
                else
                {
                    return Localize.PersonalBlock_Category_Message_Sender +
                            "." + Localize.PersonalBlock_Category_General;
                }
            }
        }
        /// <summary>
        /// CategorySort "002" is the same as NewAddressBlock's, and within it Sort "0001" follows
        /// the address block's "0000" when compared as text.
        /// </summary>
        public override string CategorySort
        {
            get { return "002"; }
        }

        public override string Sort { get { return "0001"; } }

        public override string Description
        {
            get
            {
                return Localize.PersonalBlock_Description_A_compound_field_containing_personal_information;
            }
        }

        public override System.Drawing.Icon Icon
        {
            get { return Melmeto.Data.Templates.Resources.Icons.SignatureBlock; }
        }

        #endregion IInsertableComponent overrides

        #region IInsertableObject Members

        public override IFragment CreateFragment(PartBase part)
        {
            return new PersonalBlock(part);
        }

        #endregion IInsertableObject Members

        #region ICloneable Members

        public override object Clone()
        {
            return new PersonalBlock(this);
        }

        #endregion ICloneable Members

        /// <summary>
        /// The same reply-to type NewContactBlock returns, so both blocks use the "AD" email and
        /// display-name properties.
        /// </summary>
        protected override Type ReplyToSenderType
        {
            get
            {
                return typeof(NewReplyToSender);
            }
        }

        /// <summary>
        /// NewADField is returned here, not NewSenderADField. The two differ only in the concrete
        /// type that their CreateFragment and Clone produce.
        /// </summary>
        protected override Type ADFieldType
        {
            get
            {
                return typeof(NewADField);
            }
        }

        protected override string DisplayNameProp
        {
            get
            {
                return "DisplayName";
            }
        }

        protected override string FirstNameProp
        {
            get
            {
                return "FirstName";
            }
        }

        protected override string InitialsProp
        {
            get
            {
                return "Initials";
            }
        }

        protected override string LastNameProp
        {
            get
            {
                return "LastName";
            }
        }

        /// <summary>
        /// "CompanyName" is the same name NewAddressBlock uses for its company, and "Mobile" below
        /// matches NewContactBlock's mobile property.
        /// </summary>
        protected override string CompanyNameProp
        {
            get
            {
                return "CompanyName";
            }
        }

        protected override string JobTitleProp
        {
            get
            {
                return "JobTitle";
            }
        }

        protected override string MobileProp
        {
            get
            {
                return "Mobile";
            }
        }
    }
}
