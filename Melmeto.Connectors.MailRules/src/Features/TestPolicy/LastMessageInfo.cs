/*
 * Holds the body format and file path of the last message used in a policy test.
 */
using Melmeto.Messaging;

namespace Melmeto.Connectors.MailRules.Features.TestPolicy
{
    /// <summary>
    /// Information about the last tested message
    /// </summary>
    public class LastMessageInfo
    {
        /// <summary>
        /// Body format for the test message
        /// </summary>
        public BodyFormat BodyFormat
        {
            get;
            set;
        }

        /// <summary>
        /// File path for the test message
        /// </summary>
        public string FilePath
        {
            get;
            set;
        }

        /// <summary>
        /// Defaults to MIME format and an empty path, through the two-argument constructor.
        /// </summary>
        public LastMessageInfo() : this(BodyFormat.Mime, string.Empty)
        {
        }

        public LastMessageInfo(BodyFormat format, string filePath)
        {
            BodyFormat = format;
            FilePath = filePath;
        }
    }
}
