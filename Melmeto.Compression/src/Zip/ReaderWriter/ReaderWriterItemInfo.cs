/*
 * Describes one archive item for the streaming reader and writer. Every constructor applies the
 * same streaming defaults, and two static lists supply the extra-field handlers an item may carry.
 * AvailableExtraHeaders builds a list of five handlers on first use, and DefaultExtraHeaders picks
 * the UTF-8 file name and UTF-8 comment handlers out of it. Both lists are built lazily and
 * published with Interlocked.CompareExchange, so threads that race may each build a list, but only
 * the first one stored is kept and returned.
 */
using System;


namespace Melmeto.Compression.Zip.ReaderWriter
{
    internal class ReaderWriterItemInfo : ItemHeader
    {
        private static ExtraHeaderList m_availableExtraHeaders;
        private static ExtraHeaderList m_defaultExtraHeaders;
        
        public ReaderWriterItemInfo() : base(string.Empty, DefaultExtraHeaders)
        {
            Initialize();
        }

        public ReaderWriterItemInfo(ExtraHeaderList extraHeaders) : base(string.Empty, extraHeaders)
        {
            Initialize();
        }

        /// <summary>
        /// Only the file name is taken from the local header; compression and encryption settings
        /// keep the defaults set by Initialize.
        /// </summary>
        public ReaderWriterItemInfo(ZipItemLocalHeader zipItemlocalHeader) : base(string.Empty, DefaultExtraHeaders)
        {
            Initialize();
            FileName = zipItemlocalHeader.FileName;
        }

        /// <summary>
        /// Marks the item as streamed with a trailing data descriptor and stamps it with the local
        /// clock time at construction.
        /// </summary>
        private void Initialize()
        {
            Streaming = true;
            HasDescriptorHeader = true;
            LanguageEncoding = false;
            UnicodeOnNonASCIIOnly = true;
            LastModifiedDateTime = DateTime.Now;
            EncryptionStrength = 256;
        }

        public static ExtraHeaderList AvailableExtraHeaders
        {
            get
            {
                if (m_availableExtraHeaders == null)
                {
                    ExtraHeaderList availableExtraHeaders = new ExtraHeaderList();
                    availableExtraHeaders.Add(new AesExtraHeader());
                    availableExtraHeaders.Add(new Zip64ExtraHeader());
                    availableExtraHeaders.Add(new UnicodeExtraHeader());
                    availableExtraHeaders.Add(new UTF8FilenameExtraHeader());
                    availableExtraHeaders.Add(new UTF8CommentExtraHeader());
                    System.Threading.Interlocked.CompareExchange(ref m_availableExtraHeaders, availableExtraHeaders, null);
                }

                return m_availableExtraHeaders;
            }
        }

        public static ExtraHeaderList DefaultExtraHeaders
        {
            get
            {
                // Reading AvailableExtraHeaders first means that building the default list also
                // builds the available list if it does not exist yet.
                if (m_defaultExtraHeaders == null)
                {
                    ExtraHeader header;
                    ExtraHeaderList availableExtraHeaders = AvailableExtraHeaders;

                    ExtraHeaderList defaultExtraHeaders = new ExtraHeaderList();

                    header = availableExtraHeaders.Find(UTF8FilenameExtraHeader.UTF8FilenameSignature);
                    defaultExtraHeaders.Add(header);
                    header = availableExtraHeaders.Find(UTF8CommentExtraHeader.UTF8CommentSignature);
                    defaultExtraHeaders.Add(header);
                    System.Threading.Interlocked.CompareExchange(ref m_defaultExtraHeaders, defaultExtraHeaders, null);
                }

                return m_defaultExtraHeaders;
            }
        }
    }
}
