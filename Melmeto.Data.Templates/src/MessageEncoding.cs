/*
 * Chooses the text encoding for reading a message body, returning null when none can be determined
 * so the caller can pick its own fallback, as RenderedImprint.BodyEncoding does with UTF-8.
 */
using System.Text;
using Melmeto.Messaging;
using System;

namespace Melmeto.Data.Templates
{
    internal static class MessageEncoding
    {
        internal static Encoding GetInputBodyEncoding(IBody body)
        {
            Encoding encoding = null;
            bool success;

            // MIME bodies always use code page 1252, whatever charset name they carry.
            if (body.BodyFormat == BodyFormat.MIME)
            {
                encoding = Encoding.GetEncoding(1252);
                success = true;
            }
            else
            {
                try
                {
                    string charsetName = body.CharsetName;
                    // A missing charset name means ASCII; a name Encoding.GetEncoding does not
                    // recognise, or an exception while reading the name, leads to null.
                    if (string.IsNullOrEmpty(charsetName))
                    {
                        success = true;
                        encoding = Encoding.ASCII;
                    }
                    else
                    {
                        success = TryGetEncoding(charsetName, out encoding);
                    }
                }
                catch (Exception)
                {
                    success = false;
                }
            }
            if (!success)
            {
                return null;
            }
            return encoding;
        }

        private static bool TryGetEncoding(string charsetName, out Encoding encoding)
        {
            encoding = null;
            try
            {
                encoding = Encoding.GetEncoding(charsetName);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
    }
}
