/*
 * Stores a disclaimer policy's settings, namely the chosen template's Guid and the disclaimer
 * options, in the base class's named property bag rather than in fields. The template itself is
 * not stored. Template resolves the Guid on each read by searching the categories of a template
 * gallery, which TemplateGallery locates among the policy's features and caches. CompleteClone
 * gives a cloned policy its own copy of the template. The class also supplies the configuration
 * and wizard panels, and its validation warns while no template has been chosen.
 */
using System;

using System.Drawing;
using System.Security.Permissions;
using System.Windows.Forms;

using Melmeto.Data.Templates;
using Melmeto.Common.Gallery.Feature;
using Melmeto.Connectors.MailRules.Conditions.People;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Connectors.MailRules.Conditions;
using Melmeto.Connectors.MailRules.Transport;
using Melmeto.Connectors.MailRules.Disclaimers.UI;

using Microsoft.Exchange.Data.Transport;
using Melmeto.Common;
using Melmeto.PolicyProcessingEngine.Feature;
using System.Xml.Serialization;

namespace Melmeto.Connectors.MailRules.Disclaimers
{
    public class Configuration : CapabilityConfiguration, ITemplateConsumer, IPPEClone
    {
        /// <summary>
        /// Keys into the Properties bag; DefineProperties registers TemplateId and
        /// DisclaimerOptions under these keys.
        /// </summary>
        public struct PropertyNames
        {
            public static readonly string TemplateId = "Connectors.MailRules.Disclaimers.TemplateId";
            public static readonly string DisclaimerOptions = "Connectors.MailRules.Disclaimers.DisclaimerOptions";
            public static readonly string MessageTypeOptions = "Connectors.MailRules.Disclaimers.MessageTypeOptions";
        }
        /// <summary>
        /// Sentinel for "no template chosen": it is the default for TemplateId, it makes Template
        /// return null, and it makes ValidateTemplateId warn.
        /// </summary>
        private static readonly Guid NoTemplateGuid = new Guid("2938836F-9D1F-496c-9D11-24338C8F11A3");

        private Melmeto.Common.Gallery.Feature.Configuration _templateGallery = null;

        #region IPPEClone Members
        public void CompleteClone()
        {
            // With no template chosen there is nothing to copy, so the clone keeps the sentinel
            // Guid.
            if (Template == null)
            {
                return;
            }
            TemplateHolder templateHolder = (TemplateHolder)Template.Clone();
            // The copy must be in a category before TemplateId points at it, because Template is
            // found by searching the gallery; otherwise the Template.Category read on the naming
            // line would get null.
            Template.Category.Templates.Add(templateHolder);
            Template = templateHolder;
            // The candidate name is "Copy of " plus the old name, e.g. "Copy of Standard". It is
            // passed to GenerateUniqueName with the copy's category and a starting value of 0.
            templateHolder.Name = TemplateLibraryHelper.GenerateUniqueName(Template.Category, String.Format("Copy of {0}", templateHolder.Name), 0);
        }
        #endregion

        #region ITemplateConsumer Members
        public Guid TemplateId
        {
            get
            {
                return (Guid)(Properties[PropertyNames.TemplateId].Value);
            }
            set
            {
                Properties[PropertyNames.TemplateId].Value = value;
            }
        }
        [XmlIgnore()]
        public TemplateHolder Template
        {
            get
            {
                // Walks the categories in gallery order and returns the template from the first
                // category whose Templates contains the Guid. It returns null when the Guid is the
                // sentinel or no category holds it.
                if (TemplateId != NoTemplateGuid)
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
                // Only the Id is kept, so the template is looked up again on every read of the
                // getter.
                TemplateId = value.Id;
            }
        }

        /// <summary>
        /// Returns the first feature whose declaration Id matches the gallery FeatureId, cast with
        /// as. A matching feature with another configuration type yields null, and so does no
        /// match.
        /// </summary>
        private Melmeto.Common.Gallery.Feature.Configuration FindTemplateGallery(PPEObjectCollection<Melmeto.PolicyProcessingEngine.Feature.Feature> features)
        {
            foreach (Melmeto.PolicyProcessingEngine.Feature.Feature feature in features)
            {
                if (feature.Declaration.Id == Melmeto.Common.Gallery.Feature.Configuration.FeatureId)
                {
                    return feature.Configuration as Melmeto.Common.Gallery.Feature.Configuration;
                }
            }
            return null;
        }

        /// <summary>
        /// Searches capability features first, then connector features, then the connector's
        /// MelmetoConfiguration features. A found gallery is cached, but a null result is not, so
        /// the search repeats on the next read.
        /// </summary>
        internal Melmeto.Common.Gallery.Feature.Configuration TemplateGallery
        {
            get
            {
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

        #endregion

        #region Public Properties

        public DisclaimerOptions DisclaimerOptions
        {
            get
            {
                return (DisclaimerOptions)Properties[PropertyNames.DisclaimerOptions].Value;
            }
            set
            {
                Properties[PropertyNames.DisclaimerOptions].Value = value;
            }
        }

        #endregion

        #region Base Class Implementation

        protected override void DefineProperties()
        {
            // TemplateId starts at NoTemplateGuid with ValidateTemplateId attached;
            // DisclaimerOptions starts as a new default DisclaimerOptions instance.
            DefineProperty(PropertyNames.TemplateId, typeof(Guid), NoTemplateGuid, new Validator(ValidateTemplateId));
            DefineProperty(PropertyNames.DisclaimerOptions, typeof(DisclaimerOptions), new DisclaimerOptions());
        }

        public override Control[] ConfigurationPanels
        {
            get
            {
                // Each read builds new panel instances.
                return new Control[] { new TemplatePreviewPanel(), new DisclaimerOptionsPanel() };
            }
        }

        public override Control[] WizardPanels
        {
            get
            {
                return new Control[] { new TemplateSelectionPanel() };
            }
        }

        public override System.Drawing.Icon Icon
        {
            get { return null; }
        }

        #endregion

        #region Validation

        private ValidationResult ValidateTemplateId(PPEProperty property)
        {
            // Checks the current TemplateId rather than the passed property. Only the sentinel
            // gives Warn; any other Guid is Valid, even one that matches no template in the
            // gallery.
            if (NoTemplateGuid.Equals(TemplateId))
            {
                return property.CreateValidationResult(Validity.Warn);
            }
            return property.CreateValidationResult(Validity.Valid);
        }

        #endregion
        
        /// <summary>
        /// Returns true only if the specified templateId matches that which this
        /// feature consumes
        /// </summary>
        public bool IsTemplateInUse(Guid templateId)
        {
            // Guid.CompareTo returns 0 only for equal Guids, so this is an equality test.
            return templateId.CompareTo(TemplateId) == 0;
        }
    }
}
