/*
 * An attachment record linked back to its message, holding its file name, content type,
 * IllicitLevel, short Score, size and image. It is disposable, and it holds an Image, which is
 * itself disposable.
 */
using System;
using System.Drawing;
using Melmeto.Common.Imaging;

namespace Melmeto.Capabilities.MailRules.ImageAnalyzer.Data
{
    public interface ISuspiciousMessageAttachment : IIdentifiableEntity, IDisposable
    {
        ISuspiciousMessage Message { get; set; }
        string OriginalFileName { get; set; }
        string ContentType { get; set; }
        IllicitLevel IllicitLevel { get; set; }
        short Score { get; set; }
        long Size { get; set; }
        Image FileContents { get; set; }
        void Delete();
    }
}
