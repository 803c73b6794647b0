using Melmeto.Connectors.MailRules.Conditions.People;
using Melmeto.Connectors.MailRules.Transport;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.MailRules
{
    /// <summary>
    /// Base for mail-rule capabilities. Subclasses apply their policy to submitted and routed
    /// messages and may prefetch directory properties through the categorizer.
    /// </summary>
    public abstract class MailRulesCapabilityImplementation : CapabilityImplementation
    {
        private Categorizer _categorizer = null;

        public abstract void ApplyRoutedPolicy(PipelineRoutedMessage message, RoutedMessageEventArgs args);
        public abstract void ApplySubmittedPolicy(PipelineSubmittedMessage message, SubmittedMessageEventArgs args);

        /// <summary>
        /// <para>
        /// Identifies the properties to be included in the cache when
        /// prefetch is enabled and the property cache is used.
        /// </para>
        /// <para>
        /// Inheriting classes should copy-and-paste this implementation 
        /// and modify it slightly to fetch the properties that they need.
        /// </para>
        /// </summary>
        protected virtual void RequestCachedProperties()
        {
            // Only configurations that implement ISupportCachedProperties add requests; for any
            // other configuration nothing is requested here.
            if (Policy.Configuration is ISupportCachedProperties)
            {
                ((ISupportCachedProperties)Policy.Configuration).RequestCachedProperties(Categorizer);
            }
        }
        
        protected override void DefineProperties()
        {
        }

        public Categorizer Categorizer
        {
            get
            {
                return _categorizer;
            }
            // Assigning a non-null categorizer requests cached properties at once, so the policy
            // and its configuration must already be in place. Assigning null only clears it.
            set
            {
                _categorizer = value;
                if (Categorizer != null)
                {
                    RequestCachedProperties();
                }
            }
        }

        public virtual bool PreWrap
        {
            get { return true; }
        }

        public virtual CategorizeRequirement GetCategorizeRequirements()
        {
            // By default only the sender needs categorizing.
            return CategorizeRequirement.Sender;
        }
    }
}
