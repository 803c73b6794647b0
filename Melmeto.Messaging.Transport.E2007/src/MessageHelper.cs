/*
 * Works out which Exchange release is installed from the local machine registry and supplies MIME
 * helpers for email bodies. The release is read once into a static field, and
 * GetExchangePowerShellName maps it to the matching management snap-in name. UpdateContentType
 * writes a body's content type from GetFormatContentType and then its charset through
 * SetParameterValue, while FindOrCreateMultipartPart locates the body part and makes sure a
 * multipart part of the requested type holds it.
 */
using System;
using System.Text;
using Microsoft.Exchange.Data.Mime;
using Microsoft.Exchange.Data.Transport.Email;
using Microsoft.Win32;

namespace Melmeto.Messaging.Transport.E2007
{
    public static class MessageHelper
    {
        public enum ExchangeVersion
        {
            Unknown = 0,
            Exchange2007 = 1,
            Exchange2010 = 2
        }

        /// <summary>
        /// Read once, before the field is first used, so the result never changes while the process
        /// runs; an exception thrown by the registry lookup surfaces as a
        /// TypeInitializationException.
        /// </summary>
        private static readonly ExchangeVersion s_ExchangeProductVersion = GetExchangeVersion();

        private const string registryExchangeV2007 = "Exchange";
        private const string registryExchangeV2010 = "ExchangeServer";
        private const string registryExchangeVersionV2007 = @"v8.0";
        private const string registryExchangeVersionV2010 = @"v14";

        public static string GetExchangePowerShellName()
        { 
            switch(s_ExchangeProductVersion)
            {
                case ExchangeVersion.Exchange2007:
                    return "Microsoft.Exchange.Management.PowerShell.Admin";
                case ExchangeVersion.Exchange2010:
                    return "Microsoft.Exchange.Management.PowerShell.E2010";
                default:
                    // Unknown, which is the result on a machine with neither registry key, throws
                    // here, so asking for snap-in names fails when neither release is present.
                    throw new InvalidOperationException("Unable to determine Exchange Power Shell Admin name");
            }
        }

        public static ExchangeVersion GetExchangeVersion()
        {
            // Exchange 2007 is checked first, so a machine holding both keys reports Exchange2007;
            // with neither, the result stays Unknown.
            var version = ExchangeVersion.Unknown;
            if (IsExchangeVersionInstalled(ExchangeVersion.Exchange2007)) {
                version = ExchangeVersion.Exchange2007;
            }
            else if (IsExchangeVersionInstalled(ExchangeVersion.Exchange2010)) {
                version = ExchangeVersion.Exchange2010;
            }
            return version;
        }

        public static bool IsExchangeVersionInstalled(ExchangeVersion version)
        {
            // GetExchangeKey hands over an open key, which is disposed here once its presence is
            // known; a null key is allowed by the using statement.
            using (RegistryKey key = GetExchangeKey(version))
            {
                return (key != null);
            }
        }

        private static RegistryKey GetExchangeKey(ExchangeVersion version)
        {
            RegistryKey returnValue;

            // Exchange2007 opens Software\Microsoft\Exchange\v8.0 and Exchange2010 opens
            // Software\Microsoft\ExchangeServer\v14 under HKLM; a missing subkey yields null, only
            // the parent key is disposed here, and the returned subkey belongs to the caller.
            using (RegistryKey softwareKey = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft"))
            {
                switch (version)
                {
                    case ExchangeVersion.Exchange2007:
                        returnValue = softwareKey.OpenSubKey(registryExchangeV2007 + @"\" + registryExchangeVersionV2007);
                        break;
                    case ExchangeVersion.Exchange2010:
                        returnValue = softwareKey.OpenSubKey(registryExchangeV2010 + @"\" + registryExchangeVersionV2010);
                        break;
                    default:
                        throw new InvalidOperationException("ExchangeVesion not recognised");
                }
            }
            return returnValue;
        }

        public static void SetParameterValue(MimePart part, HeaderId headerId, string parameterName, string value)
        {
            // Only the first header with this id is considered; its parameter is overwritten if
            // present and appended otherwise, so the parameter appears once on that header.
            var header = part.Headers.FindFirst(headerId) as ComplexHeader;

            if (header != null)
            {
                MimeParameter parameter = header[parameterName];
                if (parameter != null)
                {
                    parameter.Value = value;
                }
                else
                {
                    header.AppendChild(new MimeParameter(parameterName, value));
                }
            }
            else
            {
                header = Header.Create(headerId) as ComplexHeader;
                header.AppendChild(new MimeParameter(parameterName, value));
                part.Headers.AppendChild(header);
            }
        }

        /// <summary>
        /// Returns the multipart part of the given type that holds the body part (found by its content type when the
        /// message has no MIME body). When the body's parent is another kind of part, a new multipart part takes the
        /// body's place and the body moves into it.
        /// </summary>
        public static MimePart FindOrCreateMultipartPart(EmailMessage message, string multipartContentType, string bodyContentType)
        {
            MimePart bodyPart = message.Body.MimePart;

            if (bodyPart == null)
            {
                // Without a MIME body, the first part enumerated from the root whose content type
                // matches bodyContentType, ignoring case, stands in as the body.
                foreach (MimePart part in message.MimeDocument.RootPart)
                {
                    if (String.Equals(part.ContentType, bodyContentType, StringComparison.OrdinalIgnoreCase))
                    {
                        bodyPart = part;
                        break;
                    }
                }
            }

            // A body part that was not found, or whose parent is not a MIME part, has nowhere to
            // put a multipart part, so the method throws.
            MimePart parent = (bodyPart == null) ? null : bodyPart.Parent as MimePart;
            if (parent == null)
            {
                throw new InvalidOperationException("The body part has no parent part to hold a " + multipartContentType + " part");
            }

            // When the body already sits in a multipart part of the requested type, that parent is
            // returned and the tree is left unchanged, so repeated calls return the same part.
            if (String.Equals(parent.ContentType, multipartContentType, StringComparison.OrdinalIgnoreCase))
            {
                return parent;
            }

            MimePart multipartPart = new MimePart(multipartContentType);
            // The new part is inserted right after the body before the body is detached, so it
            // takes the body's position among its siblings; for example, a text/html body under
            // multipart/mixed, asked for multipart/related, ends with mixed holding related
            // holding the html part.
            parent.InsertAfter(multipartPart, bodyPart);
            parent.RemoveChild(bodyPart);
            multipartPart.AppendChild(bodyPart);

            return multipartPart;
        }

        /// <summary>
        /// The MIME content type of a body format.
        /// </summary>
        public static string GetFormatContentType(Melmeto.Messaging.BodyFormat bodyFormat)
        {
            switch (bodyFormat)
            {
                case Melmeto.Messaging.BodyFormat.Html:
                    return "text/html";
                case Melmeto.Messaging.BodyFormat.Rtf:
                    return "text/rtf";
                case Melmeto.Messaging.BodyFormat.PlainText:
                    return "text/plain";
                default:
                    // Body formats other than these three are rejected; in UpdateContentType this
                    // happens before the charset is set.
                    throw new NotSupportedException("No content type for body format " + bodyFormat);
            }
        }

        /// <summary>
        /// Sets the body part's content type to the one of the target format, with the charset of the encoding.
        /// </summary>
        public static void UpdateContentType(Microsoft.Exchange.Data.Transport.Email.Body body, Melmeto.Messaging.BodyFormat targetFormat, Encoding encoding)
        {
            // An existing Content-Type header is reused and a missing one created first, so the
            // SetParameterValue call below finds this header instead of adding another.
            Header header = body.MimePart.Headers.FindFirst(HeaderId.ContentType);
            if (header == null)
            {
                header = Header.Create(HeaderId.ContentType);
                body.MimePart.Headers.AppendChild(header);
            }
            header.Value = GetFormatContentType(targetFormat);

            // The charset comes from the encoding's WebName; for example, Html with UTF-8 gives
            // text/html with charset utf-8.
            SetParameterValue(body.MimePart, HeaderId.ContentType, "charset", encoding.WebName);
        }
    }
}
