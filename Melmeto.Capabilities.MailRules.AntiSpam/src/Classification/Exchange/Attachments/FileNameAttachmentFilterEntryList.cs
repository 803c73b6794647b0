/*
 * Lists file-name attachment filter entries read with Get-AttachmentFilterEntry; each element
 * becomes a new FileNameAttachmentFilterEntry, and the properties passed in are not used to choose
 * or fill it.
 */
using System.Collections.Generic;

using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Attachments
{
	public class FileNameAttachmentFilterEntryList : PPEPSObjectCollection<FileNameAttachmentFilterEntry>
	{
		public override PPEPSCmd GetCmdlet
		{
			get { return new PPEPSCmd( "Get-AttachmentFilterEntry" ); }
		}

		protected override FileNameAttachmentFilterEntry CreateNewElement( Dictionary<string, object> properties )
		{
			return new FileNameAttachmentFilterEntry();
		}
	}
}
