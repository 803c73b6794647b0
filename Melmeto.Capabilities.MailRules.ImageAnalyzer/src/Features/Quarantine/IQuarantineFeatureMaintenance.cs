/*
 * Like IFeatureMaintenance, except that Execute takes only a job definition, with no Operation.
 */
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.Feature;

namespace Melmeto.Capabilities.MailRules.ImageAnalyzer.Features.Quarantine
{
    public interface IQuarantineFeatureMaintenance
    {
        Feature Feature { get; set; }

        void Execute(JobDefinition jobDefinition);
    }
}
