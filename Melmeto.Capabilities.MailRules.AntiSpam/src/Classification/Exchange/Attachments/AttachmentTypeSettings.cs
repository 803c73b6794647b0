/*
 * Groups the two attachment filter entry lists, one matched by content type and one by file name.
 * Each list is defined with its own new empty instance. Both accessors are read-only and return
 * the stored list object, so callers change the entries inside a list rather than replacing the
 * list.
 */
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Attachments
{
    public class AttachmentTypeSettings : PPEObject
    {
        public static class PropertyNames
        {
            /// <summary>
            /// Both key strings contain the segment "AttachmentFilterSettings", not this class's
            /// name.
            /// </summary>
            public const string ContentTypeAttachmentFilterEntryList = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Attachments.AttachmentFilterSettings.ContentTypeAttachmentFilterEntryList";
            public const string FileNameAttachmentFilterEntryList = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Attachments.AttachmentFilterSettings.FileNameAttachmentFilterEntryList";
        }

        #region PPEObject Overriden

        protected override void DefineProperties()
        {
            DefineProperty(
                PropertyNames.ContentTypeAttachmentFilterEntryList,
                typeof(ContentTypeAttachmentFilterEntryList),
                new ContentTypeAttachmentFilterEntryList());

            DefineProperty(
                PropertyNames.FileNameAttachmentFilterEntryList,
                typeof(FileNameAttachmentFilterEntryList),
                new FileNameAttachmentFilterEntryList());
        }


        #endregion

        #region Properities

        /// <summary>
        /// There is no setter, so this always returns the instance created in DefineProperties
        /// unless the property value is replaced elsewhere.
        /// </summary>
        public FileNameAttachmentFilterEntryList FileNameAttachmentFilterEntryList
        {
            get { return (FileNameAttachmentFilterEntryList)Properties[PropertyNames.FileNameAttachmentFilterEntryList].Value; }
        }

        public ContentTypeAttachmentFilterEntryList ContentTypeAttachmentFilterEntryList
        {
            get { return (ContentTypeAttachmentFilterEntryList)Properties[PropertyNames.ContentTypeAttachmentFilterEntryList].Value; }
        }
        #endregion
    }
}
