/*
 * Holds the Image Analyzer capability's settings as two named entries, Options and Notifications,
 * in the base class's property table, and lists the panels used to edit them. DefineProperties
 * registers both keys with no default value, then assigns fresh objects through the setters, which
 * point each object's Configuration back at this instance before storing it. Panel arrays are
 * rebuilt on every read.
 */
using System.Drawing;
using System.Windows.Forms;
using Melmeto.Capabilities.MailRules.ImageAnalyzer.Features.EvidenceDatabase;
using Melmeto.Capabilities.MailRules.ImageAnalyzer.UI;
using Melmeto.Common.Gallery.Feature;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.Feature;

namespace Melmeto.Capabilities.MailRules.ImageAnalyzer
{
    public class Configuration : CapabilityConfiguration
    {
        /// <summary>
        /// Keys into Properties; the getters, setters and DefineProperties must all use the same
        /// strings.
        /// </summary>
        public struct PropertyNames
        {
            public static readonly string Options = "ImageAnalyser.Options";
            public static readonly string Notifications = "ImageAnalyser.Notifications";
        }
        
        // Properties
        public Options Options
        {
            get
            {
                // Cast back from the untyped value stored under the key.
                return (Options)Properties[PropertyNames.Options].Value;
            }
            set
            {
                // The back-reference is set before storing; a null value throws
                // NullReferenceException here, before anything is stored.
                value.Configuration = this;
                Properties[PropertyNames.Options].Value = value;
            }
        }

        public Notifications Notifications
        {
            get
            {
                return (Notifications)Properties[PropertyNames.Notifications].Value;
            }
            set
            {
                value.Configuration = this;
                Properties[PropertyNames.Notifications].Value = value;
            }
        }

        // Methods
        protected override void DefineProperties()
        {
            // Keys are defined before the setters below index into Properties with them.
            base.DefineProperty(PropertyNames.Options, typeof(Options), null);
            base.DefineProperty(PropertyNames.Notifications, typeof(Notifications), null);

            Options = new Options();
            Notifications = new Notifications();
        }

        public override Control[] ConfigurationPanels
        {
            // New controls are created on each read, so every caller gets its own panel instances.
            get { return new Control[] { new ConfigurationPanel(), new NotificationPanel(), }; }
        }


        public override Control[] WizardPanels
        {
            get { return new Control[] { new SensitivityPanel(), new ImagePolicyTypePanel(), new ResponsePanel() }; }
        }

        public override Icon Icon
        {
            get { return null; }
        }

        private global::Melmeto.Common.Gallery.Feature.Configuration FindTemplateGallery(PolicyProcessingEngine.PPEObjectCollection<global::Melmeto.PolicyProcessingEngine.Feature.Feature> features)
        {
            foreach (global::Melmeto.PolicyProcessingEngine.Feature.Feature feature in features)
            {
                if (feature.Declaration.Id == global::Melmeto.Common.Gallery.Feature.Configuration.FeatureId)
                {
                    return feature.Configuration as global::Melmeto.Common.Gallery.Feature.Configuration;
                }
            }

            return null;
        }
    }
}
