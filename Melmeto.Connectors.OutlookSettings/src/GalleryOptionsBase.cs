/*
 * Base for the per-feature gallery option objects. Each subclass supplies the property key that
 * stores the selected ItemMoniker. This class registers that property with a null default and a
 * validator that reports Invalid while no moniker is set. XmlInclude names the three concrete
 * subclasses so XmlSerializer can handle them through this base type.
 */
using System;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Common.Gallery;
using System.Xml.Serialization;
using Melmeto.Connectors.OutlookSettings.Signatures;
using Melmeto.Connectors.OutlookSettings.Disclaimers;
using Melmeto.Connectors.OutlookSettings.Campaigns;

namespace Melmeto.Connectors.OutlookSettings
{
    [Serializable]
    [XmlInclude(typeof(DisclaimersGalleryOptions))]
    [XmlInclude(typeof(SignaturesGalleryOptions))]
    [XmlInclude(typeof(CampaignsGalleryOptions))]
    public abstract class GalleryOptionsBase : PPEObject
    {
        public abstract string PropertyNames_Moniker { get; }

        protected override void DefineProperties()
        {
            // Calls the abstract key getter during definition, so subclasses must return a fixed
            // key that does not depend on their own state.
            base.DefineProperty(PropertyNames_Moniker, typeof(ItemMoniker), null, new Validator(ValidateMoniker));
        }

        public ItemMoniker Moniker
        {
            get { return (ItemMoniker)Properties[PropertyNames_Moniker].Value; }
            set { Properties[PropertyNames_Moniker].Value = value; }
        }

        private ValidationResult ValidateMoniker(PPEProperty property)
        {
            if (Moniker == null)
            {
                return property.CreateValidationResult(Validity.Invalid);
            }

            return property.CreateValidationResult(Validity.Valid);
        }
    }
}
