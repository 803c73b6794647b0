// Stands in for the Commtouch anti-spam COM library (the CommtouchLib interop: Factory/FactoryClass,
// Connection, MessageClass) and the online service it asks. Only the members 031's CommtouchFilter
// calls. Instead of the service, Check reads the MIME message from the stream and scores its
// subject and body against a short list of spam phrases and bulk-mail marks; the licence keys it is
// given are kept as they are and never read.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices.ComTypes;
using System.Security.Cryptography;
using System.Text;

namespace CommtouchLib
{
    /// <summary>The classes the service gives a message.</summary>
    public enum MessageClass
    {
        Ok = 0,
        Suspect = 1,
        Invalid = 2,
        Spam = 3,
        ConfirmedSpam = 4,
        ValidBulk = 5
    }

    public interface Factory
    {
        bool UseProxy { get; set; }
        string ProxyLoginDomain { get; set; }
        string ProxyLoginName { get; set; }
        string ProxyAddress { get; set; }
        ushort ProxyPort { get; set; }
        string ProxyAuthType { get; set; }
        string ProxyPassword { get; set; }
        string LicenseKey { get; set; }
        string UserLicenseKey { get; set; }
        string Version { get; set; }
        void Initialize();
        int Authenticate();
        Connection CreateConnection();
    }

    public interface Connection
    {
        string SenderIP { get; set; }
        string SenderAddress { get; set; }
        void AddRecipient(string address);
        IStream MessageStream { get; set; }
        MessageClass Check();
        string CommtouchId { get; }
    }

    public class FactoryClass : Factory
    {
        private bool initialized;

        /// <summary>
        /// The proxy settings are stored but never read here, since Check makes no network request,
        /// unlike the real library, which uses them to reach the service.
        /// </summary>
        public bool UseProxy { get; set; }
        public string ProxyLoginDomain { get; set; }
        public string ProxyLoginName { get; set; }
        public string ProxyAddress { get; set; }
        public ushort ProxyPort { get; set; }
        public string ProxyAuthType { get; set; }
        public string ProxyPassword { get; set; }
        public string LicenseKey { get; set; }
        public string UserLicenseKey { get; set; }
        public string Version { get; set; }

        public void Initialize()
        {
            initialized = true;
        }

        /// <summary>0 when the factory is ready to classify; -1 before Initialize.</summary>
        public int Authenticate()
        {
            return initialized ? 0 : -1;
        }

        public Connection CreateConnection()
        {
            if (!initialized)
                throw new InvalidOperationException("Factory is not initialized.");
            return new ConnectionClass();
        }
    }

    public class ConnectionClass : Connection
    {
        // Phrases typical of unsolicited mail; each occurrence in the subject or body scores one.
        private static readonly string[] SpamPhrases =
        {
            "viagra", "cialis", "lottery", "you have won", "winner", "free money", "100% free",
            "act now", "click here", "limited time offer", "make money fast", "no credit check",
            "risk-free", "cheap meds", "earn $", "nigerian prince", "wire transfer", "casino",
            "claim your prize", "urgent response"
        };

        private readonly List<string> recipients = new List<string>();

        public string SenderIP { get; set; }
        public string SenderAddress { get; set; }
        public IStream MessageStream { get; set; }
        public string CommtouchId { get; private set; }

        public void AddRecipient(string address)
        {
            recipients.Add(address);
        }

        public MessageClass Check()
        {
            string mime = ReadAll(MessageStream);
            CommtouchId = MakeId(mime);

            int headerEnd = mime.IndexOf("\r\n\r\n", StringComparison.Ordinal);
            if (headerEnd < 0) headerEnd = mime.IndexOf("\n\n", StringComparison.Ordinal);
            string headers = headerEnd < 0 ? mime : mime.Substring(0, headerEnd);
            string body = headerEnd < 0 ? string.Empty : mime.Substring(headerEnd);

            if (headers.Length == 0 || headers.IndexOf(':') < 0)
                return MessageClass.Invalid;

            string subject = string.Empty;
            bool bulkMarked = false;
            foreach (string line in headers.Split('\n'))
            {
                string l = line.TrimEnd('\r');
                if (l.StartsWith("Subject:", StringComparison.OrdinalIgnoreCase))
                    subject = l.Substring(8);
                else if (l.StartsWith("List-Unsubscribe:", StringComparison.OrdinalIgnoreCase)
                    || (l.StartsWith("Precedence:", StringComparison.OrdinalIgnoreCase) && l.IndexOf("bulk", StringComparison.OrdinalIgnoreCase) >= 0))
                    bulkMarked = true;
            }

            string text = (subject + "\n" + body).ToLowerInvariant();
            int score = 0;
            foreach (string phrase in SpamPhrases)
            {
                for (int i = text.IndexOf(phrase, StringComparison.Ordinal); i >= 0; i = text.IndexOf(phrase, i + phrase.Length, StringComparison.Ordinal))
                    score++;
            }

            // The score counts every phrase hit in the subject and body. Four or more give
            // ConfirmedSpam, two or three give Spam, and one gives Suspect. For example, a subject
            // "You have won" plus "click here" twice in the body scores 3 and gives Spam. Bulk
            // headers only matter at a score of zero.
            if (score >= 4) return MessageClass.ConfirmedSpam;
            if (score >= 2) return MessageClass.Spam;
            if (score == 1) return MessageClass.Suspect;
            return bulkMarked ? MessageClass.ValidBulk : MessageClass.Ok;
        }

        private static string ReadAll(IStream stream)
        {
            if (stream == null) return string.Empty;
            MemoryStream buffer = new MemoryStream();
            byte[] chunk = new byte[8192];
            IntPtr readPtr = System.Runtime.InteropServices.Marshal.AllocHGlobal(sizeof(int));
            try
            {
                while (true)
                {
                    stream.Read(chunk, chunk.Length, readPtr);
                    int read = System.Runtime.InteropServices.Marshal.ReadInt32(readPtr);
                    if (read <= 0) break;
                    buffer.Write(chunk, 0, read);
                }
            }
            finally
            {
                System.Runtime.InteropServices.Marshal.FreeHGlobal(readPtr);
            }
            return Encoding.UTF8.GetString(buffer.ToArray());
        }

        private static string MakeId(string mime)
        {
            using (SHA1 sha = SHA1.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(mime));
                return BitConverter.ToString(hash, 0, 8).Replace("-", string.Empty).ToLowerInvariant();
            }
        }
    }
}
