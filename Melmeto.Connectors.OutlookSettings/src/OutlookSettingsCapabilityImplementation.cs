/*
 * Base for Outlook settings capabilities. Subclasses must apply a policy to an OutlookUser and may
 * add required property names or report themselves as OWA policies; the defaults add nothing and
 * return false.
 */
using System.Collections.Specialized;

namespace Melmeto.Connectors.OutlookSettings
{
    public abstract class OutlookSettingsCapabilityImplementation :
        Melmeto.PolicyProcessingEngine.CapabilityImplementation
    {
        protected override void DefineProperties()
        {
        }

        public abstract void ApplyPolicy(OutlookUser user);

        public virtual void GetRequiredProperties(StringCollection requiredProperties)
        {
        }

        internal virtual bool IsOWAPolicy
        {
            get { return false; }
        }
    }
}
