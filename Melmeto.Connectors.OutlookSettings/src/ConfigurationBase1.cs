/*
 * Base for template-based Outlook configurations. The selection is stored as a template Guid, and
 * Template resolves it by searching the categories of a template gallery configuration. That
 * gallery is found among the capability, connector or top-level configuration features. A legacy
 * gallery-based configuration can be converted by mapping its moniker to a template. The id
 * defaults to a reserved no-template Guid that validation rejects. CompleteClone copies the
 * referenced template into its category under a unique "Copy of" name and selects the copy.
 */
using System;
using Melmeto.Common.Gallery.Feature;
using Melmeto.PolicyProcessingEngine;
using System.Windows.Forms;
using Melmeto.Connectors.OutlookSettings.FirstUseWizard;
using System.Xml.Serialization;
using Melmeto.Connectors.OutlookSettings.UI;

namespace Melmeto.Connectors.OutlookSettings
{
    public abstract class ConfigurationBase1 : CapabilityConfiguration, ITemplateConsumer, IPPEClone
    {
        public struct PropertyNames
        {
            public static readonly string TemplateId = "Connectors.MailRules.Disclaimers.TemplateId";
            public static readonly string DisclaimerOptions = "Connectors.MailRules.Disclaimers.DisclaimerOptions";
            public static readonly string MessageTypeOptions = "Connectors.MailRules.Disclaimers.MessageTypeOptions";
        }

        /// <summary>
        /// Sentinel for "no template selected"; it is the property default and always fails
        /// ValidateTemplateId.
        /// </summary>
        private static readonly Guid NoTemplateGuid = new Guid("2938836F-9D1F-496c-9D11-24338C8F11A3");
        /// <summary>
        /// Cached once found; a null lookup is repeated on the next TemplateGallery read.
        /// </summary>
        private Configuration _templateGallery;

        public ConfigurationBase1()
        {
        }

        protected ConfigurationBase1(CapabilityConfiguration legacyConfig) : base(legacyConfig)
        {
            // The cast throws for any legacy configuration that is not a ConfigurationBase.
            // TemplateGallery reads through Policy, so Policy must already be available here.
            Template = TemplateGallery.FindTemplateFromLegacyMoniker(((ConfigurationBase)legacyConfig).Moniker);
        }

        public Guid TemplateId
        {
            get { return (Guid)Properties[PropertyNames.TemplateId].Value; }
            set { Properties[PropertyNames.TemplateId].Value = value; }
        }

        [XmlIgnore]
        public TemplateHolder Template
        {
            get
            {
                // Returns null for the sentinel and for an id found in no category. The first
                // category that contains the id wins.
                if (TemplateId != ConfigurationBase1.NoTemplateGuid)
                {
                    foreach (Category category in TemplateGallery.Categories)
                    {
                        if (category.Templates.Contains(TemplateId))
                        {
                            return category.Templates[TemplateId];
                        }
                    }
                }
                return null;
            }
            set
            {
                // Setting null throws, because Id is read from value. The sentinel therefore
                // cannot be restored through this property.
                TemplateId = value.Id;
            }
        }

        /// <summary>
        /// Returns the first feature whose declaration id equals the gallery FeatureId. Because of
        /// the as cast, a matching feature with another configuration type yields null and stops
        /// the search.
        /// </summary>
        private Configuration FindTemplateGallery(PPEObjectCollection<Melmeto.PolicyProcessingEngine.Feature.Feature> features)
        {
            foreach (Melmeto.PolicyProcessingEngine.Feature.Feature mrFeature in features)
            {
                if (mrFeature.Declaration.Id == Configuration.FeatureId)
                {
                    return mrFeature.Configuration as Configuration;
                }
            }
            return null;
        }

        internal Configuration TemplateGallery
        {   
            get
            {
                // Searched from narrowest to widest: capability features, then connector features,
                // then the connector's top-level configuration features.
                if (_templateGallery == null)
                {
                    _templateGallery = FindTemplateGallery(Policy.Capability.Features);
                    if (_templateGallery == null)
                    {
                        _templateGallery = FindTemplateGallery(Policy.Capability.Connector.Features);
                        if (_templateGallery == null)
                        {
                            _templateGallery = FindTemplateGallery(Policy.Capability.Connector.MelmetoConfiguration.Features);
                        }
                    }
                }

                return _templateGallery;
            }
        }
        
        protected override void DefineProperties()
        {
            // The sentinel default makes a new configuration invalid until a real template id is
            // assigned.
            base.DefineProperty(
                PropertyNames.TemplateId, typeof(Guid), 
                ConfigurationBase1.NoTemplateGuid, 
                new Validator(ValidateTemplateId));
        }
        
        public override Control[] WizardPanels
        {
            get
            {
                return new Control[] { new Melmeto.Connectors.OutlookSettings.UI.TemplateSelectionPanel(), new Melmeto.Connectors.OutlookSettings.UI.TemplatePreviewPanel() };
            }
        }

        public override System.Drawing.Icon Icon
        {
            get
            {
                return null;
            }
        }

        private ValidationResult ValidateTemplateId(PPEProperty property)
        {
            // Reads the stored TemplateId instead of the property argument; both refer to the same
            // value.
            if (ConfigurationBase1.NoTemplateGuid.Equals(TemplateId))
            {
                return property.CreateValidationResult(Validity.Invalid);
            }

            return property.CreateValidationResult(Validity.Valid);
        }

        public bool IsTemplateInUse(Guid templateId)
        {
            // CompareTo returns 0 only for an equal Guid, so this is true just for the selected
            // template.
            return (templateId.CompareTo(TemplateId) == 0);
        }

        /// <summary>
        /// Throws if no template is selected. The clone is added to the original's category and
        /// selected before renaming. The unique name is then generated against the category reached
        /// through Template after that reassignment, from "Copy of" plus the clone's current name,
        /// starting the search at 0.
        /// </summary>
        public void CompleteClone()
        {
            TemplateHolder templateClone = (TemplateHolder)Template.Clone();
            Template.Category.Templates.Add(templateClone);
            Template = templateClone;
            templateClone.Name = TemplateLibraryHelper.GenerateUniqueName(Template.Category, String.Format("Copy of {0}", templateClone.Name), 0);
        }
    }
}
