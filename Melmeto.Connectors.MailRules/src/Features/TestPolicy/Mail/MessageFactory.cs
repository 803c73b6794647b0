/*
 * Singleton factory for mail messages, reached only through Instance because the constructor is
 * private. A new message gets its body charset from the given encoding's BodyName, and UTF-8 is
 * used when no encoding is given. The stream overload passes parsing to Message.Create.
 */
using System.IO;
using System.Text;

using Melmeto.Messaging;

namespace Melmeto.Connectors.MailRules.Features.TestPolicy.Mail
{
    public class MessageFactory : IMessageFactory
    {
        #region Construction and destruction

        private MessageFactory()
        {
        }

        #endregion


        #region Members

        private static readonly IMessageFactory s_Instance = new MessageFactory();

        #endregion


        #region Properties

        public static IMessageFactory Instance
        {
            get { return s_Instance; }
        }

        #endregion


        #region Methods

        public IMessage CreateMessage(BodyFormat format)
        {
            // Defaults to UTF-8, so the body charset becomes Encoding.UTF8.BodyName.
            return CreateMessage(format, Encoding.UTF8);
        }

        public IMessage CreateMessage(BodyFormat format, Encoding encoding)
        {
            Message message = new Message(format);
            message.Body.CharsetName = encoding.BodyName;
            return message;
        }

        public IMessage CreateMessage(Stream stream)
        {
            return Message.Create(stream);
        }

        #endregion
    }
}
