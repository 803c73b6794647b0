using Melmeto.Diagnostics;

namespace Melmeto.PolicyProcessingEngine
{
    /// <summary>
    /// Defines an interface for an object that processes operands through the policies.
    /// </summary>
    public interface IPolicyProcessor
    {
        /// <summary>
        /// Each operand is processed with its submission arguments. Errors are reported through
        /// ReportError with a title and message.
        /// </summary>
        void Process(PipelineOperand operand, PipelineSubmissionArgs args);
        void ReportError(string operationTitle, string exceptionTitle, string exceptionMessage);
        /// <summary>
        /// Latency is unsigned, so it can never hold a negative value.
        /// </summary>
        uint Latency { get; set; }
        object PipelinePersistentConnectorData { get; set; }
        OperationMaster OperationMaster { get; }
        MailListener MailAlerter { get; }
    }
}
