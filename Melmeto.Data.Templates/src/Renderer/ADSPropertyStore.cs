/*
 * Resolves template property keys through ADSQuery for the sender of the current envelope. Setting
 * Envelope picks the SMTP address used for lookups and falls back to
 * DirectoryServicesSettings.DefaultPreviewUser when the sender address is null or empty. The list
 * of known properties is loaded once into a static array shared by all instances, until
 * ResetPropertyInfoCache clears it. GetValue checks the key against that list, ignoring case,
 * before querying, and turns byte array results into Image objects.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using Melmeto.Data.AlternateDataSource;
using Melmeto.Data.Templates.PropertyStores;
using Melmeto.Data.Templates.RenderProperties;
using Melmeto.DirectoryServices;
using Melmeto.Messaging;

namespace Melmeto.Data.Templates.Renderer
{
    [PropertyStoreSource("ADS")]
    [RequiresActiveDirectory(false)]
    internal class ADSPropertyStore : IPropertyStore
    {
        /// <summary>
        /// Shared by all instances. Null means the list is not loaded yet, and both GetPropertyInfo
        /// and PropertyExists load it on first need.
        /// </summary>
        private static PropertyInfo[] _propertyInfos;
        private IEnvelope _envelope;

        public IEnvelope Envelope
        {
            get { return _envelope; }
            set
            {
                _envelope = value;
                // A null envelope leaves UserSmtpAddress at its previous value.
                if (_envelope == null)
                {
                    return;
                }

                // Sender and its MailAddress are dereferenced without null checks, so an envelope
                // must carry both.
                UserSmtpAddress = string.IsNullOrEmpty(_envelope.Sender.MailAddress.Address)
                    ? DirectoryServicesSettings.DefaultPreviewUser
                    : _envelope.Sender.MailAddress.Address;
            }
        }

        public bool UseSenderAsFrom { get; set; }

        private string UserSmtpAddress { get; set; }

        public static void ResetPropertyInfoCache()
        {
            _propertyInfos = null;
        }

        public PropertyInfo[] GetPropertyInfo()
        {
            if (_propertyInfos == null)
            {
                _propertyInfos = new ADSQuery().GetPropertyInfo();
            }

            // ToArray hands out a new array, so callers cannot change the shared cached one.
            return _propertyInfos.ToArray();
        }

        public object GetValue(RenderSourceKeyPair sourceKeyPair)
        {
            return GetObjectFromDb(sourceKeyPair.Key);
        }

        private object GetObjectFromDb(string propertyKey)
        {
            // Null or empty keys, and keys not in the property list, return null without running a
            // query.
            if (string.IsNullOrEmpty(propertyKey))
            {
                return null;
            }

            // PropertyExists reads _propertyInfos, loading the cache first when it is still empty.
            if (!PropertyExists(propertyKey))
            {
                return null;
            }

            object value = new ADSQuery().GetObject(propertyKey, UserSmtpAddress);
            if (value is byte[])
            {
                return ConvertToImage(value as byte[]);
            }

            return value;
        }

        private static object ConvertToImage(byte[] value)
        {
            if (value == null)
            {
                return null;
            }

            // The stream is not disposed, because an Image from Image.FromStream needs its stream
            // open for as long as the image is used.
            MemoryStream stream = new MemoryStream();
            stream.Write(value, 0, value.Length);
            // Rewinds after writing so that decoding starts at the first byte.
            stream.Position = 0L;
            return GetImageFromStream(stream);
        }

        private static Image GetImageFromStream(Stream stream)
        {
            try
            {
                return Image.FromStream(stream);
            }
            catch (Exception)
            {
                // Any decode failure, such as bytes that are not an image, yields null rather than
                // the raw bytes.
                return null;
            }
        }

        private static bool PropertyExists(string propertyKey)
        {
            if (_propertyInfos == null)
            {
                _propertyInfos = new ADSQuery().GetPropertyInfo();
            }

            // Only ADSPropertyInfo entries are compared, ignoring case, so the key "department"
            // matches PropertyName "Department".
            return _propertyInfos.OfType<ADSPropertyInfo>()
                .Any(adsPropertyInfo => adsPropertyInfo.PropertyName.Equals(propertyKey, StringComparison.InvariantCultureIgnoreCase));
        }
    }
}
