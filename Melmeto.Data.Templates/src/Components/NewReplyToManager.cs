/*
 * Declares a reply-to component built on ReplyToSenderBase that points the manager's email address
 * and display name at one of two directory sources. Each source and property-name getter reads
 * DirectoryServicesSettings.UseAlternateDataSouce on every call. As a result, the choice follows
 * the setting at the moment the value is asked for, not at construction. Construction, cloning and
 * copying follow the same forward-to-base pattern as the sibling components.
 */
using Melmeto.Common;
using Melmeto.Common.Attributes;
using Melmeto.Data.Templates.Renderer.Helpers;
using Melmeto.Data.Templates.Renderer.Interfaces;
using Melmeto.Data.Templates.Resources;
using Melmeto.DirectoryServices;
using System;

namespace Melmeto.Data.Templates.Components
{
    [InsertableComponentAttribute("NewReplyToManager", "Melmeto.Data.Templates.Components.NewReplyToManager")]
    [Serializable]
    [SupportedProducts(SupportedProductFlags.CSE | SupportedProductFlags.SMOE | SupportedProductFlags.SFE)]
    public class NewReplyToManager : ReplyToSenderBase, ICopy<NewReplyToManager>
    {
        #region Constructors

        public NewReplyToManager()
        {
        }

        public NewReplyToManager(PartBase part)
            : base(part)
        {
        }

        public NewReplyToManager(NewReplyToManager other)
            : base(other)
        {
        }

        /// <summary>
        /// An argument that is not a NewReplyToManager becomes null through the as cast.
        /// </summary>
        protected override void InternalCopyFrom(object other)
        {
            CopyFrom(other as NewReplyToManager);
        }

        public void CopyFrom(NewReplyToManager other)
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
                    return Localize.NewReplyToManager_Category_Message_Sender_SMOE +
                            "." + Localize.NewReplyToManager_Category_Organization;

                }
                else
                {
                    return Localize.NewReplyToManager_Category_Message_Sender +
                           "." + Localize.NewReplyToManager_Category_Organization;
                }
            }
        }
        /// <summary>
        /// "004" sorts after the "001" and "002" values of the sibling components, and Sort "0046"
        /// orders the component within that group.
        /// </summary>
        public override string CategorySort
        {
            get { return "004"; }
        }

        public override string Sort { get { return "0046"; } }


        public override string Description
        {
            get
            {
                return
                    Localize.NewReplyToManager_Description_The_Manager_s_E_mail_from_the_AD_including_a_mailto__hyperlink;
            }
        }

        /// <summary>
        /// DisplayName returns the same localized string as TheDefaultDisplayName, so the shown
        /// name does not change with the data source.
        /// </summary>
        public override string DisplayName
        {
            get { return Localize.NewReplyToManager_TheDefaultDisplayName_Manager_s_E_mail__as_hyperlink_; }
        }

        public override System.Drawing.Icon Icon
        {
            get { return Melmeto.Data.Templates.Resources.Icons.ReplyToSender; }
        }
        #endregion IInsertableComponent overrides

        #region IInsertableObject Members

        public override IFragment CreateFragment(PartBase part)
        {
            return new NewReplyToManager(part);
        }

        #endregion IInsertableObject Members

        #region ICloneable Members

        public override object Clone()
        {
            return new NewReplyToManager(this);
        }
        #endregion ICloneable Members

        protected override string TheDefaultDisplayName
        {
            get
            {
                return Localize.NewReplyToManager_TheDefaultDisplayName_Manager_s_E_mail__as_hyperlink_;
            }
        }

        /// <summary>
        /// The source and name getters test the same flag and belong together. When it is true the
        /// pair is "ADS" with "Office365Manager.WindowsEmailAddress", and when it is false the pair
        /// is "AD" with "ManagerEmail".
        /// </summary>
        protected override string EmailAddressPropSource
        {
            get
            {
                return DirectoryServicesSettings.UseAlternateDataSouce ? "ADS" : "AD";
            }
        }

        protected override string EmailAddressPropName
        {
            get
            {
                return DirectoryServicesSettings.UseAlternateDataSouce ? "Office365Manager.WindowsEmailAddress" : "ManagerEmail";
            }
        }

        protected override string DisplayNamePropSource
        {
            get
            {
                return DirectoryServicesSettings.UseAlternateDataSouce ? "ADS" : "AD";
            }
        }

        /// <summary>
        /// The alternate name uses the same Office365Manager prefix as the alternate email name,
        /// and "ManagerDisplayName" goes with "AD" in the other branch.
        /// </summary>
        protected override string DisplayNamePropName
        {
            get
            {
                return DirectoryServicesSettings.UseAlternateDataSouce ? "Office365Manager.DisplayName" : "ManagerDisplayName";
            }
        }
    }
}
