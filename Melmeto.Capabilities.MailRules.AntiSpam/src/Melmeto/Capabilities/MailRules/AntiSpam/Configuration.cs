/*
 * Capability configuration with nothing to configure: it offers no configuration or wizard panels
 * and no icon, and it defines no properties. Each panel getter builds a new empty array on every
 * read rather than returning null.
 */
using Melmeto.PolicyProcessingEngine;
using System.Windows.Forms;
using Melmeto.Common.Imaging.Icons;

namespace Melmeto.Capabilities.MailRules.AntiSpam
{
    public class Configuration : CapabilityConfiguration
    {
        #region Properties
        public override Control[] ConfigurationPanels
        {
            get
            {
                return new Control[0];
            }
        }

        public override Control[] WizardPanels
        {
            get
            {
                return new Control[0];
            }
        }

        public override System.Drawing.Icon Icon
        {
            get { return null; }
        }
        #endregion

        protected override void DefineProperties()
        {
        }
    }
}
