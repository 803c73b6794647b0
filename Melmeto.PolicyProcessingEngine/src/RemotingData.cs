/*
 * Stores a single port number and round-trips it through an XML file with XmlSerializer.
 */
using System.IO;
using System.Xml.Serialization;

namespace Melmeto.PolicyProcessingEngine
{
    public class RemotingData
    {
        /// <summary>
        /// FileMode.Create overwrites any existing file.
        /// </summary>
        public void Write(string fileName)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(RemotingData));
            using (FileStream writer = new FileStream(fileName, FileMode.Create, FileAccess.Write))
            {
                serializer.Serialize(writer, this);
            }
        }

        /// <summary>
        /// Throws when the file does not exist, because it is opened with FileMode.Open.
        /// </summary>
        public static RemotingData Create(string fileName)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(RemotingData));

            using (FileStream reader = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            {
                return (RemotingData)serializer.Deserialize(reader);
            }
        }

        /// <summary>
        /// XmlSerializer needs this parameterless constructor.
        /// </summary>
        public RemotingData()
        { 
        }

        public RemotingData(int port)
        {
            Port = port;
        }

        public int Port { get; set; }
    }
}
