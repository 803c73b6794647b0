/*
 * An attachment filter entry whose DefaultType is always the inherited FileName value.
 */
using Melmeto.Common.Extensions;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Messaging.Transport.E2007.Powershell;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Attachments
{
    public class FileNameAttachmentFilterEntry : AttachmentFilterEntry
    {
        public override string DefaultType
        {
            get { return FileName; }
        }
    }
}
