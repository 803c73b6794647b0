/*
 * Registers the image-analyzer quarantine as a console feature by giving it a node caption and
 * icon and two input panels: a quarantined-messages grid and a quarantined-thumbnails view. The
 * console reads the properties below, and every panel list other than the input panels, the
 * feature input and the feature output are null.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Melmeto.PolicyProcessingEngine.Feature;
using Melmeto.Capabilities.MailRules.ImageAnalyzer.Features.Quarantine.UI;
using Melmeto.Capabilities.MailRules.ImageAnalyzer.Resources;
using Melmeto.Capabilities.MailRules.ImageAnalyzer.Features.Quarantine;
using DevExpress.Xpo;

namespace Melmeto.Capabilities.MailRules.ImageAnalyzer.Features.Quarantine
{
    public class QuarantineConfiguration : FeatureConfigurationBase
    {
        /// <summary>
        /// Supplies the caption and icon for the quarantine node from the shared string and icon
        /// resources.
        /// </summary>
        private class QuarantineResource : FeatureResourcesBase<QuarantineResource>
        {
            public override string NodeName
            {
                get { return Strings.captionQuarantineImageAnalyser; }
            }

            public override System.Drawing.Icon Icon
            {
                get { return Icons.Quarantine; }
            }
        }

        /// <summary>
        /// The resource object is built through the base class hook, so the nested type never
        /// leaves this class.
        /// </summary>
        protected override IPPEFeatureResource CreateResources()
        {
            return new QuarantineResource();
        }

        public override System.Collections.Generic.IList<System.Windows.Forms.Control> ConfigurationPanels
        {
            get { return null; }
        }

        public override System.Collections.Generic.IList<System.Windows.Forms.Control> InputPanels
        {
            // Each read of the getter builds two new panel instances, so callers that read it
            // twice get distinct controls.
            get { return new Control[]{new QuarantinedMessagesPanel(), new QuarantinedThumbnailsPanel()}; }
        }

        public override System.Collections.Generic.IList<System.Windows.Forms.Control> OutputPanels
        {
            get { return null; }
        }

        public override IPPEFeatureInput Input
        {
            get { return null; }
        }

        public override IPPEFeatureOutput Output
        {
            get { return null; }
        }
    }
}
