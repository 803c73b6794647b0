/*
 * Plugs the quarantine feature into the maintenance interface, but its Execute body does nothing
 * with the job or operation passed in.
 */
using Melmeto.PolicyProcessingEngine.Feature;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Diagnostics;

namespace Melmeto.Capabilities.MailRules.ImageAnalyzer.Features.Quarantine
{
    public class QuarantineImplementation : FeatureImplementationBase, IFeatureMaintenance
    {
        #region Implementation of IFeatureMaintenance

        void IFeatureMaintenance.Execute(JobDefinition job, Operation operation)
        {
        }

        #endregion

        protected override void ExecuteImpl()
        {
        }
    }
}
