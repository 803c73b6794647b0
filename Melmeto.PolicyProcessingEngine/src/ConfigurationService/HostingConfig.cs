/*
 * Loads and saves a list of hosted configurations as XML through one shared serializer. Create
 * reads a given stream or the Hosting.Config file in the declaration file's folder, and Save
 * writes to that file, to another file or to a stream.
 */
using System.Xml;
using System.IO;
using Melmeto.Common.XmlSerialization;
using System.Xml.Serialization;
using System.Collections.Generic;
using System;

namespace Melmeto.PolicyProcessingEngine.ConfigurationService
{
    public class HostingConfig
    {
        /// <summary>
        /// The list is exposed only through a getter, so deserialization fills this same list
        /// rather than replacing it.
        /// </summary>
        private readonly List<HostedConfiguration> _hostedConfigurations = new List<HostedConfiguration>();
        private static XmlSerializer _xmlSerializer;

        public static string HostingConfigFileName
        {
            get
            {
                return Path.Combine(Path.GetDirectoryName(MelmetoDeclaration.DeclarationFileName), "Hosting.Config");
            }
        }

        public List<HostedConfiguration> HostedConfigurations
        {
            get
            {
                return this._hostedConfigurations;
            }
        }

        /// <summary>
        /// Built on first use and then reused by every Create and Save call.
        /// </summary>
        private static XmlSerializer XmlSerializer
        {
            get
            {
                if (_xmlSerializer == null)
                {
                    _xmlSerializer = XmlSerializationFactory.Create(typeof (HostingConfig));
                }

                return _xmlSerializer;
            }
        }

        /// <summary>
        /// Scans the list in order and returns the first entry with a matching Id, or null when
        /// none matches. Duplicate Ids are not rejected, so any later entry with the same Id is
        /// unreachable here.
        /// </summary>
        public HostedConfiguration this[Guid id]
        {
            get
            {
                foreach (var hostedConfiguration in this._hostedConfigurations)
                {
                    if(hostedConfiguration.Id == id)
                    {
                        return hostedConfiguration;
                    }
                }
                return null;
            }
        }

        public static HostingConfig Create(Stream stream)
        {
            // DTD content is ignored and no resolver is set, so the reader fetches no external
            // resources while parsing.
            var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
            using (var reader = XmlReader.Create(stream, settings))
            {
                return XmlSerializer.Deserialize(reader) as HostingConfig;
            }
        }

        public static HostingConfig Create()
        {
            // FileMode.Open throws if Hosting.Config does not exist.
            using (var fs = new FileStream(HostingConfigFileName, FileMode.Open, FileAccess.Read))
            {
                var declaration = Create(fs);
                fs.Close();
                return declaration;
            }
        }

        public void Save()
        {
            Save(HostingConfigFileName);
        }

        public void Save(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                throw new ArgumentException("fileName is null or empty.", "fileName");
            }

            // FileMode.Create overwrites any existing file, and FileShare.None keeps it locked
            // until writing ends.
            using (Stream fileStream = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                Save(fileStream);
            }
        }

        public void Save(Stream stream)
        {
            XmlSerializer.Serialize(stream, this);
        }
    }
}
