/*
 * HTML writer for auto responses that keeps cid image references working. When a cid link names an
 * attachment of the original message, the image is loaded, registered under the link text and
 * listed in Images, and the link is written unchanged. Attachments are indexed by file name once,
 * on first use, and all other links go to the base conversion.
 */
using Melmeto.Common.Win32.CIDProtocol;
using Melmeto.Connectors.MailRules.Templates;
using Melmeto.Data.Converters;
using Melmeto.Messaging;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;

namespace Melmeto.Capabilities.MailRules.AutoResponders.Templates
{
    public class AutoResponseHtmlTextWriter : MailRulesHtmlTextWriter
    {
        private readonly AttachmentList m_OriginalMessageAttachments;
        /// <summary>
        /// Built lazily from m_OriginalMessageAttachments. Names compare case-insensitively, and when
        /// several attachments share a name the first one is kept.
        /// </summary>
        private IDictionary<string, IAttachment> m_OriginalMessageAttachmentsByFileName;

        public AutoResponseHtmlTextWriter()
        {
        }

        public AutoResponseHtmlTextWriter(Stream backingStream)
            : base(backingStream)
        {
        }

        public AutoResponseHtmlTextWriter(Stream backingStream, Encoding enc, AttachmentList originalMessageAttachments)
            : base(backingStream, enc)
        {
            this.m_OriginalMessageAttachments = originalMessageAttachments;
        }

        IDictionary<string, IAttachment> OriginalMessageAttachmentsByFileName
        {
            get
            {
                if (m_OriginalMessageAttachmentsByFileName == null)
                {
                    m_OriginalMessageAttachmentsByFileName =
                        m_OriginalMessageAttachments
                        .GroupBy(attachment => attachment.Filename, StringComparer.OrdinalIgnoreCase)
                        .ToDictionary(group => group.Key, group => group.First(), StringComparer.OrdinalIgnoreCase);
                }

                return m_OriginalMessageAttachmentsByFileName;
            }
        }

        protected override string ConvertUriToString(Uri url)
        {
            IAttachment attachment;
            // Both conditions must hold: the scheme is cid and the name before any '@' matches an
            // attachment.
            if ((url.Scheme == "cid")
                && OriginalMessageAttachmentsByFileName.TryGetValue(GetFileName(url), out attachment))
            {
                using (var stream = attachment.ContentReadStream.GetReadOnly())
                using (Image embeddedImage = Image.FromStream(stream))
                {
                    // The image is copied into a new Bitmap because an Image from Image.FromStream
                    // needs its stream kept open; the copy outlives both using blocks.
                    Bitmap parsedImage = new Bitmap(embeddedImage);

                    CIDImage embedded = new CIDImage(parsedImage, url.ToString());
                    EmbeddedImage.RegisterCIDImage(embedded);
                    Images.Add(new EmbeddedImage(url.ToString(), url, TemplateImageCollection));

                    // The cid text is returned as is, so the output still points at the image
                    // registered above.
                    return url.ToString();
                }
            }

            return base.ConvertUriToString(url);
        }

        /// <summary>
        /// Keeps the part of the local path before the first '@': a path of logo.png@part1 gives
        /// logo.png, and a path with no '@' is returned whole.
        /// </summary>
        private static string GetFileName(Uri url)
        {
            string file = url.LocalPath;

            int atIndex = file.IndexOf('@');

            if (atIndex >= 0)
            {
                file = file.Substring(0, atIndex);
            }

            return file;
        }
    }
}
