/*
 * Meets the feature implementation contract with no run-time work: Execute does nothing, and
 * Initialize only stores the declaration that Declaration returns.
 */
namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules
{
    using Melmeto.PolicyProcessingEngine;
    using Melmeto.PolicyProcessingEngine.Feature;

    public class Implementation : IPPEFeatureImplementation
    {
        /// <summary>
        /// Set only by Initialize and null until then.
        /// </summary>
        FeatureDeclaration declaration;

        #region IPPEFeatureImplementation Members

        public Feature Feature { get; set; }

        public void Execute()
        {
        }

        #endregion

        #region IPPEInitialize Members

        public void Initialize(FeatureDeclaration declaration)
        {
            this.declaration = declaration;
        }

        public FeatureDeclaration Declaration
        {
            get { return declaration; }
        }
        #endregion

    }
}
