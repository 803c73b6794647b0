/*
 * Pairs a content-type attachment filter entry with its list. The entry's only rule is that Type
 * defaults to ContentType. The list reads entries with Get-AttachmentFilterEntry and creates a
 * fresh entry for every element, whatever properties come back.
 */
using System.Collections.Generic;

using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Attachments
{
	public class ContentTypeAttachmentFilterEntry : AttachmentFilterEntry
	{
		#region Constants

		public override string DefaultType
		{
			get
			{
				return ContentType;
			}
		}

		#endregion
	}

	public class ContentTypeAttachmentFilterEntryList : PPEPSObjectCollection<ContentTypeAttachmentFilterEntry>
	{
		public override PPEPSCmd GetCmdlet
		{
			get { return new PPEPSCmd( "Get-AttachmentFilterEntry" ); }
		}

		protected override ContentTypeAttachmentFilterEntry CreateNewElement( Dictionary<string, object> properties )
		{
			return new ContentTypeAttachmentFilterEntry();
		}
	}
}
