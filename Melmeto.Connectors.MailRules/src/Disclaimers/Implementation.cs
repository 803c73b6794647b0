/*
 * Applies a disclaimer policy to messages at submission time and leaves routed messages untouched.
 * ApplySubmittedPolicy hands the configured template, the disclaimer options and the message to a
 * Workhorse. A callback fills the Workhorse's imprint with the categorizer, the envelope and the
 * capability-wide settings. RequestCachedProperties runs when a Categorizer is assigned: it asks
 * that categorizer to prefetch the directory fields the template uses, plus the vCard fields when
 * vCards are attached.
 */
using System;

using Microsoft.Exchange.Data.Transport;

using Melmeto.Connectors.MailRules.Conditions;
using Melmeto.Connectors.MailRules.Templates;
using Melmeto.Connectors.MailRules.Transport;
using Melmeto.Data.Templates;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.MailRules.Disclaimers
{
    public class Implementation : MailRulesCapabilityImplementation
    {
        public static Guid CapablityGuid = new Guid("3bc77462-092a-4ac4-b31e-ed865cab39fe");
        /// <summary>
        /// Cast with as, so this is null if the policy carries a different configuration type.
        /// </summary>
        private Configuration Configuration { get { return Policy.Configuration as Configuration; } }

        #region Base Class Implementation
        public override bool ApplyWrappingPolicyToWrappedMessage
        {
            get
            {
                return true;
            }
        }

        public override void ApplySubmittedPolicy(PipelineSubmittedMessage message, SubmittedMessageEventArgs args)
        {        
            Workhorse workhorse = new Workhorse(Configuration.Template.GalleryEntry as Template, Policy, message, args, Configuration.DisclaimerOptions);
            
            Settings settings = Policy.Capability.Settings as Settings;
            
            // The delegate receives an imprint from ApplyDisclaimer and copies the per-message
            // values into it, together with the settings' splitter and UseSenderAsFrom flag.
            // DontAddIfPresent is passed straight through to ApplyDisclaimer.
            workhorse.ApplyDisclaimer(message.Envelope, delegate(MailRulesImprint imprint)
                            {
                                imprint.Categorizer = Categorizer;
                                imprint.Operation = message.Operation;
                                imprint.Envelope = message.Envelope;
                                imprint.DOMSplitter = settings.DOMSplitter;
                                imprint.UseSenderAsFrom = settings.UseSenderAsFrom;
                            }, Configuration.DisclaimerOptions.DontAddIfPresent);
                            
            // Set once ApplyDisclaimer returns, whatever it did to the message.
            message.Modified = true;
        }

        public override void ApplyRoutedPolicy(PipelineRoutedMessage message, RoutedMessageEventArgs args)
        {
            // This capability only cares about messages being submitted
        }

        #endregion

        /// <summary>
        /// Scan through the used properties in the selected template building a 
        /// list of properties to prefetch.
        /// 
        /// Also request that the vcard properties are prefetched if vcards are enabled.
        /// </summary>
        protected override void RequestCachedProperties()
        {
            // The base call first lets the configuration request its own properties when it
            // implements ISupportCachedProperties.
            base.RequestCachedProperties();

            MailRulesTemplate mailRulesTemplate = Configuration.Template.GalleryEntry as MailRulesTemplate;

            MailRulesImprint imprint = mailRulesTemplate.CreateImprint() as MailRulesImprint;
            // An imprint is created only to read UsedProperties; each used property is mapped to
            // its directory field and requested.
            foreach (System.Reflection.PropertyInfo propertyInfo in imprint.UsedProperties)
            {
                Categorizer.RequestCachedProperty(Melmeto.Data.Templates.Renderer.RenderPropertiesHelpers.GetADFieldFrom(propertyInfo));
            }

            if (Configuration.DisclaimerOptions.AttachvCard)
            {
                CachedPropertiesHelper.RequestCachedProperties(Categorizer, (ISupportCachedProperties)Configuration.DisclaimerOptions.vCardDefinition);
            }
        }
    }
}
