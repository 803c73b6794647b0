/*
 * Pipeline element that carries a submitted message as its output, so the input box of the diagram
 * can preview it before any policy runs.
 */
#region Using Directives

using Melmeto.Connectors.MailRules.Conditions;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Connectors.MailRules.Transport;

#endregion

namespace Melmeto.Connectors.MailRules.Features.TestPolicy.UI.FlowDiagram
{
    internal class MessageElement : PipelineElement
    {
        #region Constructors

        public MessageElement(PipelineSubmittedMessage message)
        {
            Output = message;
        }

        #endregion
    }
}
