/*
 * Action element labelled "Disclaimer with vCard" that carries the vCard attachment. A null
 * attachment is rejected at construction, so Attachment is never null.
 */
using System;

using Melmeto.Messaging;
using Melmeto.PolicyProcessingEngine.PipelineElements;

namespace Melmeto.Connectors.MailRules.Features.TestPolicy.PipelineElements
{
    public sealed class vCardActionElement : ActionElement
    {
        public vCardActionElement(IAttachment vCardAttachment)
            : base("Disclaimer with vCard")
        {
            if (vCardAttachment == null)
                throw new ArgumentNullException("vCardAttachment");

            this.Attachment = vCardAttachment;
        }

        public IAttachment Attachment { get; private set; }
    }
}
