/*
 * Contract for a maintenance job tied to a Feature, which is run with a job definition and an
 * Operation.
 */
using Melmeto.Diagnostics;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.Feature;

namespace Melmeto.Capabilities.MailRules.ImageAnalyzer
{
    public interface IFeatureMaintenance
    {
        Feature Feature { get; set; }

        void Execute(JobDefinition jobDefinition, Operation operation);
    }
}
