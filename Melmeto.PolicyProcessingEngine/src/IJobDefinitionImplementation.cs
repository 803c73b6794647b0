/*
 * Declares a job implementation initialized from a JobDefinitionDeclaration and executed under an
 * Operation.
 */
using Melmeto.Diagnostics;

namespace Melmeto.PolicyProcessingEngine
{
    public interface IJobDefinitionImplementation : IPPEInitialize<JobDefinitionDeclaration>
    {
        JobDefinition Definition { get; set; }
        void Execute(Operation operation);
    }
}
