
namespace Melmeto.PolicyProcessingEngine
{
    /// <summary>
    /// Defines an interface for a capabiliy implementation wishing to provide
    /// special features to controlled pipeline execution.  Controlled pipeline
    /// execution is usually pointed at operands and connectors.
    /// </summary>
    public interface IPipelineFaultTolerator
    {
        /// <summary>
        /// This is called after an operand has been processed, with the connector implementation
        /// that handled it and the same submission arguments.
        /// </summary>
        void OperandProcessed(ConnectorImplementation implementation,
                              PipelineOperand operand, 
                              PipelineSubmissionArgs args);
    }
}
