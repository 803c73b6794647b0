using System;
using System.IO;

namespace Melmeto.Compression.Zip.ReaderWriter
{
    using Compression = Melmeto.Compression;
    /// <summary>
    /// Settings for one entry: name, comment, compression and encryption. Defaults are Deflated64
    /// at Normal level with Compatible encryption.
    /// </summary>
    public class ZipItemLocalHeader
    {
        private string m_encryptionPassword;
        private string m_fileName;
        private string m_comment;
        private Compression.Compression.CompressionMethod m_compressionMethod = Compression.Compression.CompressionMethod.Deflated64;
        private Compression.Compression.CompressionLevel m_compressionLevel = Compression.Compression.CompressionLevel.Normal;
        private EncryptionMethod m_encryptionMethod = EncryptionMethod.Compatible;

        public ZipItemLocalHeader(string fileName) : this(fileName, Compression.Compression.CompressionMethod.Deflated64, Compression.Compression.CompressionLevel.Normal)
        { }

        /// <summary>
        /// Initializes a new instance of ZipItemLocalHeader class.
        /// </summary>
        /// <param name="fileName">The path and file name of the file</param>
        public ZipItemLocalHeader(string fileName, Compression.Compression.CompressionMethod compressionMethod, 
                                    Compression.Compression.CompressionLevel compressionLevel) : this(fileName, compressionMethod, compressionLevel, EncryptionMethod.Compatible, string.Empty)
        {
        }

        /// <summary>
        /// Initializes a new instance of ZipItemLocalHeader class.
        /// </summary>
        /// <param name="fileName">The path and file name of the file</param>
        /// <param name="compressionMethod">The additional compression method i.e. CompressionMethod.BWT or CompressionMethod.LZMA</param>
        /// <param name="compressionLevel">The compression level i.e. CompressionLevel.Low, CompressionLevel.Normal, CompressionLevel.High or CompressionLevel.Maximum</param>
        /// <param name="encryptionMethod">The encryption method i.e. EncryptionMethod.Compatible (ZIP 2.0) or EncryptionMethod.Strong (AES)</param>
        /// <param name="encryptionPassword">The encryption password to be used to encrypt the content</param>
        public ZipItemLocalHeader(string fileName, Compression.Compression.CompressionMethod compressionMethod,
                                    Compression.Compression.CompressionLevel compressionLevel, EncryptionMethod encryptionMethod, string encryptionPassword)
        {
            // Names always start with the directory separator, so "a.txt" is stored as "\a.txt" on
            // Windows. A null name throws NullReferenceException.
            if (!fileName.StartsWith(Path.DirectorySeparatorChar.ToString()))
            {
                fileName = Path.DirectorySeparatorChar + fileName;
            }

				m_fileName = fileName;
				m_compressionMethod = compressionMethod;
				m_compressionLevel = compressionLevel;
				m_encryptionMethod = encryptionMethod;
				// The password is kept as given; the shorter constructors pass an empty string.
				m_encryptionPassword = encryptionPassword;
				m_comment = string.Empty;
           
        }

        /// <summary>
        /// Builds a header from streamed item data. Only the name, level, method and encryption
        /// method are copied; the password stays null and the comment stays null.
        /// </summary>
        internal ZipItemLocalHeader(ReaderWriterItemInfo streamingInfo)
        {
            m_fileName = streamingInfo.FileName;
            m_compressionLevel = streamingInfo.CompressionLevel;
            switch (streamingInfo.CompressionMethod)
            {
                case ZipCompressionMethod.Stored:
                    m_compressionMethod = Compression.Compression.CompressionMethod.Stored;
                    break;
                case ZipCompressionMethod.Deflated:
                    m_compressionMethod = Compression.Compression.CompressionMethod.Deflated;
                    break;
                case ZipCompressionMethod.BZip2:
                    m_compressionMethod = Compression.Compression.CompressionMethod.BZip2;
                    break;
																case ZipCompressionMethod.BWT:
																				m_compressionMethod = Compression.Compression.CompressionMethod.BWT;
																				break;
																case ZipCompressionMethod.LZMA:
																				m_compressionMethod = Compression.Compression.CompressionMethod.LZMA;
																				break;
																case ZipCompressionMethod.PPMd:
																				m_compressionMethod = Compression.Compression.CompressionMethod.PPMd;
																				break;
																// Any other method, including Deflate64, throws
																// ZipReaderException. The message names the method
																// through the Compression enum when its number is
																// defined there, and otherwise falls back to its own
																// ToString.
																default:
																				string name = null;
																				name = Enum.GetName(typeof(Compression.Compression.CompressionMethod), streamingInfo.CompressionMethod);
																				throw new ZipReaderException("Compression method " + (name ?? streamingInfo.CompressionMethod.ToString()) + " is not supported by " + GetType());                
            }
            // The encryption method is copied as is, with no check of its value.
            m_encryptionMethod = streamingInfo.EncryptionMethod;
        }

        /// <summary>
        /// Gets or sets the additional compression method i.e. CompressionMethod.BWT or CompressionMethod.LZMA
        /// </summary>
        public Compression.Compression.CompressionMethod CompressionMethod
        {
            get
            {
                return m_compressionMethod;
            }
            set
            {
                m_compressionMethod = value;
            }
        }

        /// <summary>
        /// Gets or sets the compression level i.e. CompressionLevel.Low, CompressionLevel.Normal, CompressionLevel.High or CompressionLevel.Maximum
        /// </summary>
        public Compression.Compression.CompressionLevel CompressionLevel
        {
            get
            {
                return m_compressionLevel;
            }
            set
            {
                m_compressionLevel = value;
            }
        }

        /// <summary>
        /// Gets or sets the encryption password to be used to encrypt/decrypt the content
        /// </summary>
        public string EncryptionPassword
        {
            get
            {
                return m_encryptionPassword;
            }
            set
            {
                m_encryptionPassword = value;
            }
        }

        /// <summary>
        /// Gets or sets the encryption method i.e. EncryptionMethod.Compatible (ZIP 2.0) or EncryptionMethod.Strong (AES 256)
        /// </summary>
        public EncryptionMethod EncryptionMethod
        {
            get
            {
                return m_encryptionMethod;
            }
            set
            {
                m_encryptionMethod = value;
            }
        }

        /// <summary>
        /// Gets or sets the relative path of the files when added to the zip.
        /// </summary>
        public string FileName
        {
            get
            {
                return m_fileName;
            }
            // Unlike the constructor, this setter adds no leading separator.
            set { m_fileName = value; }
        }

        /// <summary>
        /// Gets or sets the comment for the file or folder
        /// </summary>
        public string Comment
        {
            get
            {
                return m_comment;
            }
            set { m_comment = value; }
        }

        public bool IsFolder
        {
            get
            {
                // A name counts as a folder only when it ends with the directory separator.
                return m_fileName.EndsWith(Path.DirectorySeparatorChar.ToString());
            }
        }

        public override string ToString()
        {
            return FileName;
        }
    }
}
