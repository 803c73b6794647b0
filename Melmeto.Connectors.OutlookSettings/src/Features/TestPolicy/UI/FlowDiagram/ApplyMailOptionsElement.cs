/*
 * A flow-diagram action element that records Outlook user options under a label. The constructor
 * stores a clone, so later edits to the passed options do not reach it. Null options throw.
 */
using System;

using Melmeto.PolicyProcessingEngine.PipelineElements;

namespace Melmeto.Connectors.OutlookSettings.Features.TestPolicy.UI.FlowDiagram
{
    class ApplyMailOptionsElement : ActionElement
    {
        public OutlookUserOptions OutlookUserOptions
        {
            get;
            private set;
        }

        public ApplyMailOptionsElement(OutlookUserOptions outlookUserOptions
                             , String label)
            : base(label)
        {
            this.OutlookUserOptions = outlookUserOptions.Clone() as OutlookUserOptions;
        }
    }
}
