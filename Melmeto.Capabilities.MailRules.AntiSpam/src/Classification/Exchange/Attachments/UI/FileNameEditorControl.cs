/*
 * List editor for file-name filter entries that edits through add and remove.
 */
namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Attachments.UI
{
    public class FileNameEditorControl : DataRecordListEditor<FileNameAttachmentFilterEntry>
    {
        public FileNameEditorControl()
        {
            this.EditViaAddRemove = true;
        }
    }
}
