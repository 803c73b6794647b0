/*
 * Serializes a MailUser as a single byte array, produced by its own WriteTo method, and rebuilds
 * it with MailUser.Create over a MemoryStream holding those bytes. The stored format is whatever
 * WriteTo writes and Create reads, so the two must stay in step.
 */
using System.IO;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Melmeto.Messaging;

namespace Melmeto.Common.Serialization
{
    public sealed class MailUserSurrogate : ISerializationSurrogate
    {
        private const string propertyMailUserData = "MailUserData";

        public void GetObjectData(object obj, SerializationInfo info, StreamingContext context)
        {
            var user = (MailUser)obj;
            var memStr = new MemoryStream();
            user.WriteTo(memStr);
            // ToArray copies the whole buffer no matter where the stream position is, so all bytes
            // written are stored.
            info.AddValue(propertyMailUserData, memStr.ToArray());

        }


        public object SetObjectData(object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
        {
            var data = (byte[])info.GetValue(propertyMailUserData, typeof(byte[]));
            // Create reads from the start of a new stream that wraps the stored bytes.
            var memStr = new MemoryStream(data);
            return MailUser.Create(memStr);
        }
    }
}
