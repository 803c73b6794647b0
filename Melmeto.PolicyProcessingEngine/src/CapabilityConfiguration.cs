/*
 * Abstract base for the configuration UI of a capability. Subclasses supply their panels and an
 * icon, and the Policy link is excluded from XML. Every lifecycle hook is an empty virtual method
 * that subclasses override when needed.
 */
using System.Windows.Forms;
using System.Xml.Serialization;

namespace Melmeto.PolicyProcessingEngine
{
    public abstract class CapabilityConfiguration : PPEObject
    {
        private Policy _policy;

        public abstract Control[] ConfigurationPanels { get; }
        public abstract Control[] WizardPanels { get; }
        public abstract System.Drawing.Icon Icon { get; }
        
        public CapabilityConfiguration()
        {
        }
        /// <summary>
        /// Copies only the Policy link; CapabilityDeclaration.CreateConfiguration reaches a
        /// one-argument constructor like this through reflection and then overwrites Policy.
        /// </summary>
        public CapabilityConfiguration(CapabilityConfiguration other)
        {
            this.Policy = other.Policy;
        }

        [XmlIgnore]
        public virtual Policy Policy
        {
            get { return _policy; }
            set { _policy = value; }
        }

        public virtual void Kill()
        {
        }
        public virtual void CompleteCreation()
        {
        }
        public virtual void DoInstall()
        { 
        }
        public virtual void DoRepair()
        { 
        }
        public virtual void DoUpgrade()
        { 
        }
        public virtual void PolicyReverting()
        {
        }
        public virtual void PolicyCommitted()
        {
        }
    }
}
