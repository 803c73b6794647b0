/*
 * List editor for content-type filter entries that edits through add and remove.
 */
namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Attachments.UI
{
    public class ContentTypeEditorControl : DataRecordListEditor<ContentTypeAttachmentFilterEntry>
    {
        public ContentTypeEditorControl()
        {
            this.EditViaAddRemove = true;
        }
    }
}
