/*
 * Creates messages for the IMessageFactory abstraction through one shared instance, and each
 * overload hands its arguments straight to Message.Create: a body format, a body format with an
 * encoding passed by its BodyName, or an existing stream.
 */
using System.IO;
using System.Text;
using Microsoft.Exchange.Data.Mime; 

namespace Melmeto.Messaging.Transport.E2007
{
    public class MessageFactory : IMessageFactory
    {
        private MessageFactory()
        {}

        /// <summary>
        /// Built once when the type initializes; the private constructor keeps this the only
        /// instance.
        /// </summary>
        private static readonly IMessageFactory s_Instance = new MessageFactory();

        public static IMessageFactory Instance
        {
            get
            {
                return s_Instance;
            }
        }

        #region IMessageFactory Members

        public IMessage CreateMessage(BodyFormat format)
        {
            return Message.Create(format);
        }

        public IMessage CreateMessage(BodyFormat format, Encoding encoding)
        {
            return Message.Create(format, false, encoding.BodyName);
        }

        public IMessage CreateMessage(Stream stream)
        {
            return Message.Create(stream);
        }

        #endregion
    }
}
