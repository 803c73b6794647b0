/*
 * Wraps an OutlookUser as a pipeline element whose Output is that user.
 */
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.OutlookSettings.Features.TestPolicy.UI.FlowDiagram
{
    class OutlookUserElement : PipelineElement
    {
        public OutlookUserElement(OutlookUser message)
        {
            this.Output = message;
        }
    }
}
