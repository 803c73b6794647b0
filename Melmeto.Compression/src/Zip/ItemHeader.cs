/*
 * Models one ZIP entry's header metadata and converts it to and from the three records a ZIP file
 * holds for it: the central directory header, the local file header and the data descriptor.
 * Reading the central header fills the properties. ReadLocalHeader then either adopts the local
 * values (streaming mode) or checks them against the central ones. Each write builds its record in
 * a MemoryStream and copies it into a ZipStream. Extra fields are parsed and produced by
 * ExtraHeader instances that receive this item and a per-call TransientData, so they can read and
 * overwrite its properties. WriteLocalHeader updates flags and version fields that
 * WriteCentralHeader writes unchanged, so the local header should be written first for both
 * records to agree.
 */
using System;
using System.IO;
using System.Text;

using Melmeto.Compression.Utils.Dates;
using Melmeto.Compression.Utils.Streams;

namespace Melmeto.Compression.Zip
{
	/// <include file='CompressionDoc.xml' path='CompressionDoc/ItemHeader/Class/*' />
	internal class ItemHeader
	{
		/// <include file='CompressionDoc.xml' path='CompressionDoc/ItemHeader/CentralSignature/*' />
		public const uint CentralSignature = 0x02014B50;

		/// <include file='CompressionDoc.xml' path='CompressionDoc/ItemHeader/LocalSignature/*' />
		public const uint LocalSignature = 0x04034B50;

		/// <include file='CompressionDoc.xml' path='CompressionDoc/ItemHeader/DescriptorSignature/*' />
		public const uint DescriptorSignature = 0x08074B50;


		#region Fields

		private ZipVersionField m_versionMadeBy = ZipVersionField.VerZip64;
		private ZipVersionField m_versionNeeded = ZipVersionField.VerRecent;
		/// <summary>
		/// A new item starts with only the descriptor flag set, so HasDescriptorHeader is true
		/// until a header read or a GeneralBitFlags assignment replaces the whole value.
		/// </summary>
		private ZipGeneralBitFlags m_generalBitFlags = ZipGeneralBitFlags.DescriptorHeader;
		private ZipCompressionMethod m_compressionMethod;
		private Compression.CompressionLevel m_compressionLevel = Compression.CompressionLevel.Normal;
		private uint m_crc32;
		private long m_compressedSize;
		private long m_uncompressedSize;
		private ZipInternalFlags m_internalFileAttribs;
		private ZipDOSAttributes m_externalFileAttribs;
		private uint m_diskNumberStart;
		private long m_localHeaderOffset;
		/// <summary>
		/// MinValue marks an unset date; WriteLocalHeader writes two zero date and time words for
		/// it instead of converting it.
		/// </summary>
		private DateTime m_lastModifiedDateTime = DateTime.MinValue;
		private DateTime m_lastAccessedDateTime = DateTime.MinValue;
		private DateTime m_creationDateTime = DateTime.MinValue;
		/// <summary>
		/// Zero means not yet known. ReadCentralHeader stores the first raw date/time word here;
		/// otherwise OriginalEncryptionKey computes and caches a value on first use.
		/// </summary>
		private ushort m_originalLastModFileTime;
		private string m_fileName = string.Empty;
		/// <summary>
		/// Never null after construction, because the constructor substitutes an empty list.
		/// </summary>
		private ExtraHeaderList m_extraHeaders;
		private string m_fileComment = string.Empty;
		/// <summary>
		/// Gates the three date setters; ReadExtraHeaders forces it back to true both before and
		/// after parsing.
		/// </summary>
		private bool m_canChangeDates = true;
		/// <summary>
		/// When true, ReadLocalHeader and ReadDescriptorHeader take their values from the stream
		/// instead of checking them against values already held, and the descriptor is written with
		/// 64-bit sizes.
		/// </summary>
		private bool m_streaming;
		private bool m_zip64;
		private EncryptionMethod m_encryptionMethod = EncryptionMethod.Compatible;
		private int m_encryptionStrength = 256;
		private short m_encryptionVendorVersion = 2;
		/// <summary>
		/// Makes text encoding depend on content: with the UTF-8 flag set, UTF-8 is used only when
		/// the name or comment has a character of code 128 or above.
		/// </summary>
		private bool m_unicodeOnNonASCIIOnly;

		#endregion


		/// <include file='CompressionDoc.xml' path='CompressionDoc/ItemHeader/Constructor1/*' />
		public ItemHeader()
			: this(string.Empty)
		{
		}

		/// <include file='CompressionDoc.xml' path='CompressionDoc/ItemHeader/Constructor2/*' />
		public ItemHeader(string filename)
			: this(filename, null)
		{
		}

		/// <include file='CompressionDoc.xml' path='CompressionDoc/ItemHeader/Constructor3/*' />
		public ItemHeader(string filename, ExtraHeaderList extraHeaders)
		{
			// A null list is replaced so that ExtraHeaders is never null and default headers can
			// be added below.
			if (extraHeaders == null)
			{
				extraHeaders = new ExtraHeaderList();
			}

			m_extraHeaders = extraHeaders;

			m_fileName = filename;
			// A trailing separator marks the entry as a folder by setting the Directory bit in the
			// external attributes. For example, "docs\" on Windows becomes a folder and "docs"
			// does not.
			IsFolder = filename.EndsWith(Path.DirectorySeparatorChar.ToString());

			// Only named items get an instance of each default extra header, created against this
			// item, so the parameterless constructor starts with an empty list.
			if (filename != null && filename.Length > 0)
			{
				foreach (ExtraHeader defaultExtraHeader in ZipHandler.DefaultExtraHeaders)
				{
					m_extraHeaders.Add(defaultExtraHeader.CreateInstance(this));
				}
			}
		}


		#region Properties

		/// <include file='CompressionDoc.xml' path='CompressionDoc/ItemHeader/PropVersionMadeBy/*' />
		public ZipVersionField VersionMadeBy
		{
			get
			{
				return m_versionMadeBy;
			}
			set
			{
				m_versionMadeBy = value;
			}
		}

		/// <include file='CompressionDoc.xml' path='CompressionDoc/ItemHeader/PropVersionNeeded/*' />
		public ZipVersionField VersionNeeded
		{
			get
			{
				return m_versionNeeded;
			}
			set
			{
				m_versionNeeded = value;
			}
		}

		/// <include file='CompressionDoc.xml' path='CompressionDoc/ItemHeader/PropGeneralBitFlags/*' />
		public ZipGeneralBitFlags GeneralBitFlags
		{
			get
			{
				return m_generalBitFlags;
			}
			set
			{
				m_generalBitFlags = value;
			}
		}

		/// <include file='CompressionDoc.xml' path='CompressionDoc/ItemHeader/PropCompressionMethod/*' />
		public ZipCompressionMethod CompressionMethod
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

		/// <include file='CompressionDoc.xml' path='CompressionDoc/ItemHeader/PropCompressionLevel/*' />
		public Compression.CompressionLevel CompressionLevel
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

		/// <include file='CompressionDoc.xml' path='CompressionDoc/ItemHeader/PropInternalFileAttribs/*' />
		public ZipInternalFlags InternalFileAttribs
		{
			get
			{
				return m_internalFileAttribs;
			}
			set
			{
				m_internalFileAttribs = value;
			}
		}

		/// <include file='CompressionDoc.xml' path='CompressionDoc/ItemHeader/PropExternalFileAttribs/*' />
		public ZipDOSAttributes ExternalFileAttribs
		{
			get
			{
				return m_externalFileAttribs;
			}
			set
			{
				m_externalFileAttribs = value;
			}
		}

		/// <include file='CompressionDoc.xml' path='CompressionDoc/ItemHeader/PropLastModifiedDateTime/*' />
		public DateTime LastModifiedDateTime
		{
			get
			{
				return m_lastModifiedDateTime;
			}
			set
			{
				// While CanChangeDates is false, the assignment is dropped silently and the
				// current value stays; the other two date setters behave the same way.
				if (CanChangeDates)
				{
					m_lastModifiedDateTime = value;
				}
			}
		}

		/// <include file='CompressionDoc.xml' path='CompressionDoc/ItemHeader/PropLastAccessedDateTime/*' />
		public DateTime LastAccessedDateTime
		{
			get
			{
				return m_lastAccessedDateTime;
			}
			set
			{
				if (CanChangeDates)
				{
					m_lastAccessedDateTime = value;
				}
			}
		}

		/// <include file='CompressionDoc.xml' path='CompressionDoc/ItemHeader/PropCreationDateTime/*' />
		public DateTime CreationDateTime
		{
			get
			{
				return m_creationDateTime;
			}
			set
			{
				if (CanChangeDates)
				{
					m_creationDateTime = value;
				}
			}
		}

		/// <include file='CompressionDoc.xml' path='CompressionDoc/ItemHeader/PropCanChangeDates/*' />
		public bool CanChangeDates
		{
			get
			{
				return m_canChangeDates;
			}
			set
			{
				m_canChangeDates = value;
			}
		}

		/// <include file='CompressionDoc.xml' path='CompressionDoc/ItemHeader/PropStreaming/*' />
		public bool Streaming
		{
			get
			{
				return m_streaming;
			}
			set
			{
				m_streaming = value;
			}
		}

		/// <include file='CompressionDoc.xml' path='CompressionDoc/ItemHeader/PropHasZip64ExtraHeader/*' />
		public bool HasZip64ExtraHeader
		{
			get
			{
				return m_zip64;
			}
			set
			{
				m_zip64 = value;
			}
		}

		/// <include file='CompressionDoc.xml' path='CompressionDoc/ItemHeader/PropCrc32/*' />
		public uint Crc32
		{
			get
			{
				return m_crc32;
			}
			set
			{
				m_crc32 = value;
			}
		}

		/// <include file='CompressionDoc.xml' path='CompressionDoc/ItemHeader/PropCompressedSize/*' />
		public long CompressedSize
		{
			get
			{
				return m_compressedSize;
			}
			set
			{
				m_compressedSize = value;
			}
		}

		/// <include file='CompressionDoc.xml' path='CompressionDoc/ItemHeader/PropUncompressedSize/*' />
		public long UncompressedSize
		{
			get
			{
				return m_uncompressedSize;
			}
			set
			{
				m_uncompressedSize = value;
			}
		}

		/// <include file='CompressionDoc.xml' path='CompressionDoc/ItemHeader/PropLocalHeaderDisk/*' />
		public uint LocalHeaderDisk
		{
			get
			{
				return m_diskNumberStart;
			}
			set
			{
				m_diskNumberStart = value;
			}
		}

		/// <include file='CompressionDoc.xml' path='CompressionDoc/ItemHeader/PropLocalHeaderOffset/*' />
		public long LocalHeaderOffset
		{
			get
			{
				return m_localHeaderOffset;
			}
			set
			{
				m_localHeaderOffset = value;
			}
		}

		/// <include file='CompressionDoc.xml' path='CompressionDoc/ItemHeader/PropFileName/*' />
		public string FileName
		{
			get
			{
				return m_fileName;
			}
			set
			{
				m_fileName = value;
			}
		}

		/// <include file='CompressionDoc.xml' path='CompressionDoc/ItemHeader/PropExtraHeaders/*' />
		public ExtraHeaderList ExtraHeaders
		{
			get
			{
				return m_extraHeaders;
			}
		}

		/// <include file='CompressionDoc.xml' path='CompressionDoc/ItemHeader/PropFileComment/*' />
		public string FileComment
		{
			get
			{
				return m_fileComment;
			}
			set
			{
				m_fileComment = value;
			}
		}

		/// <include file='CompressionDoc.xml' path='CompressionDoc/ItemHeader/PropEncrypted/*' />
		public bool Encrypted
		{
			// Reads and toggles one bit of GeneralBitFlags and leaves the others alone;
			// HasDescriptorHeader and LanguageEncoding work the same way on their own bits.
			get
			{
				return (int) (m_generalBitFlags & ZipGeneralBitFlags.Encrypted) != 0;
			}
			set
			{
				if (value)
				{
					m_generalBitFlags |= ZipGeneralBitFlags.Encrypted;
				}
				else
				{
					m_generalBitFlags &= ~ZipGeneralBitFlags.Encrypted;
				}
			}
		}

		/// <include file='CompressionDoc.xml' path='CompressionDoc/ItemHeader/PropHasDescriptorHeader/*' />
		public bool HasDescriptorHeader
		{
			get
			{
				return (int) (m_generalBitFlags & ZipGeneralBitFlags.DescriptorHeader) != 0;
			}
			set
			{
				if (value)
				{
					m_generalBitFlags |= ZipGeneralBitFlags.DescriptorHeader;
				}
				else
				{
					m_generalBitFlags &= ~ZipGeneralBitFlags.DescriptorHeader;
				}
			}
		}

		/// <include file='CompressionDoc.xml' path='CompressionDoc/ItemHeader/PropLanguageEncoding/*' />
		public bool LanguageEncoding
		{
			get
			{
				return (int) (m_generalBitFlags & ZipGeneralBitFlags.LanguageEncoding) != 0;
			}
			set
			{
				if (value)
				{
					m_generalBitFlags |= ZipGeneralBitFlags.LanguageEncoding;
				}
				else
				{
					m_generalBitFlags &= ~ZipGeneralBitFlags.LanguageEncoding;
				}
			}
		}

		/// <include file='CompressionDoc.xml' path='CompressionDoc/ItemHeader/PropIsTextFile/*' />
		public bool IsTextFile
		{
			get
			{
				return (int) (m_internalFileAttribs & ZipInternalFlags.TextData) != 0;
			}
			set
			{
				if (value)
				{
					m_internalFileAttribs |= ZipInternalFlags.TextData;
				}
				else
				{
					m_internalFileAttribs &= ~ZipInternalFlags.TextData;
				}
			}
		}

		/// <include file='CompressionDoc.xml' path='CompressionDoc/ItemHeader/PropIsFolder/*' />
		public bool IsFolder
		{
			get
			{
				// IsFolder has no field of its own. It is the Directory bit of the external
				// attributes, so assigning ExternalFileAttribs or FileAttributes changes it too.
				return (m_externalFileAttribs & ZipDOSAttributes.Directory) != 0;
			}
			set
			{
				if (value)
				{
					m_externalFileAttribs |= ZipDOSAttributes.Directory;
				}
				else
				{
					m_externalFileAttribs &= ~ZipDOSAttributes.Directory;
				}
			}
		}

		/// <include file='CompressionDoc.xml' path='CompressionDoc/ItemHeader/PropFileAttributes/*' />
		public FileAttributes FileAttributes
		{
			get
			{
				// Maps the six known DOS bits to FileAttributes one by one and ignores any other
				// bits. With none of them set it reports Normal, so an entry whose attributes are
				// zero reads as FileAttributes.Normal, not 0.
				FileAttributes attributes = 0;

				if ((m_externalFileAttribs & ZipDOSAttributes.ReadOnly) != 0)
				{
					attributes |= FileAttributes.ReadOnly;
				}
				if ((m_externalFileAttribs & ZipDOSAttributes.Hidden) != 0)
				{
					attributes |= FileAttributes.Hidden;
				}
				if ((m_externalFileAttribs & ZipDOSAttributes.System) != 0)
				{
					attributes |= FileAttributes.System;
				}
				if ((m_externalFileAttribs & ZipDOSAttributes.Directory) != 0)
				{
					attributes |= FileAttributes.Directory;
				}
				if ((m_externalFileAttribs & ZipDOSAttributes.Archive) != 0)
				{
					attributes |= FileAttributes.Archive;
				}
				if ((m_externalFileAttribs & ZipDOSAttributes.Compressed) != 0)
				{
					attributes |= FileAttributes.Compressed;
				}

				if (attributes == 0)
				{
					return FileAttributes.Normal;
				}

				return attributes;
			}
			set
			{
				// Builds the DOS bits from the six FileAttributes flags it recognizes; any other
				// FileAttributes flag is dropped.
				ZipDOSAttributes attributes = ZipDOSAttributes.Normal;

				if ((value & FileAttributes.ReadOnly) != 0)
				{
					attributes |= ZipDOSAttributes.ReadOnly;
				}
				if ((value & FileAttributes.Hidden) != 0)
				{
					attributes |= ZipDOSAttributes.Hidden;
				}
				if ((value & FileAttributes.System) != 0)
				{
					attributes |= ZipDOSAttributes.System;
				}
				if ((value & FileAttributes.Directory) != 0)
				{
					attributes |= ZipDOSAttributes.Directory;
				}
				if ((value & FileAttributes.Archive) != 0)
				{
					attributes |= ZipDOSAttributes.Archive;
				}
				if ((value & FileAttributes.Compressed) != 0)
				{
					attributes |= ZipDOSAttributes.Compressed;
				}

				// Keeps the high 16 bits of the external attributes and replaces only the low 16,
				// so values placed in the high half by other code survive. For example, 0xABCD0000
				// in the high half stays while the low half is rebuilt.
				m_externalFileAttribs &= (ZipDOSAttributes) 0xFFFF0000;
				m_externalFileAttribs |= attributes;
			}
		}

		/// <include file='CompressionDoc.xml' path='CompressionDoc/ItemHeader/PropEncryptionKey/*' />
		public ushort EncryptionKey
		{
			get
			{
				ushort datePart;
				ushort timePart;

				// Recomputed from the current LastModifiedDateTime on every call, and only the
				// time word is returned; the word read from the header is not used here.
				Dates.ToDosDateTime(m_lastModifiedDateTime, out datePart, out timePart);

				return timePart;
			}
		}

		/// <include file='CompressionDoc.xml' path='CompressionDoc/ItemHeader/PropOriginalEncryptionKey/*' />
		public ushort OriginalEncryptionKey
		{
			get
			{
				// A value is computed and cached only while the cache is zero, that is, when no
				// central header was read. A conversion failure is swallowed and leaves 0, so the
				// computation is tried again on the next call.
				if (m_originalLastModFileTime == 0)
				{
					DateTime dt = LastModifiedDateTime;

					try
					{
						ushort datePart;
						ushort timePart;

						Dates.ToDosDateTime(LastModifiedDateTime, out timePart, out datePart);

						m_originalLastModFileTime = datePart;
					}
					catch (Exception)
					{
					}
				}

				return m_originalLastModFileTime;
			}
		}

		public EncryptionMethod EncryptionMethod
		{
			get { return m_encryptionMethod; }
			set { m_encryptionMethod = value; }
		}

		public int EncryptionStrength
		{
			get { return m_encryptionStrength; }
			set { m_encryptionStrength = value; }
		}

		public short EncryptionVendorVersion
		{
			get { return m_encryptionVendorVersion; }
			set { m_encryptionVendorVersion = value; }
		}

		public bool UnicodeOnNonASCIIOnly
		{
			get
			{
				return m_unicodeOnNonASCIIOnly;
			}
			set
			{
				m_unicodeOnNonASCIIOnly = value;
			}
		}

		public bool UsesLZMAEndOfStreamMarker
		{
			// Shares the MaxCompLevel bit with the compression-level encoding that
			// ToCompressionLevel reads; mask 6 covers bits 1 and 2, the two level bits.
			get { return (m_generalBitFlags & ZipGeneralBitFlags.MaxCompLevel) != 0; }
			set
			{
				// Both level bits are cleared first, so setting false also drops any Deflate level
				// previously encoded there.
				m_generalBitFlags &= ~(ZipGeneralBitFlags)6;
				if (value)
				{
					m_generalBitFlags |= ZipGeneralBitFlags.MaxCompLevel;
				}
			}
		}
		#endregion


		#region Static methods

		/// <include file='CompressionDoc.xml' path='CompressionDoc/ItemHeader/MethFixFilename/*' />
		public static string FixFilename(string filename)
		{
			// Converts a stored ZIP name to internal form: forward slashes become the platform
			// separator and a leading separator is added. With '\' as separator, "a/b.txt" becomes
			// "\a\b.txt". "/x" becomes "\x", and because that already starts with a separator the
			// result is "\.\x".
			filename = filename.Replace('/', Path.DirectorySeparatorChar);

			if (filename.StartsWith(Path.DirectorySeparatorChar.ToString()))
			{
				return Path.DirectorySeparatorChar + "." + filename;
			}
			else
			{
				return Path.DirectorySeparatorChar + filename;
			}
		}

		/// <include file='CompressionDoc.xml' path='CompressionDoc/ItemHeader/MethUnfixFilename/*' />
		public static string UnfixFilename(string filename)
		{
			// Removes one leading separator, as added by the conversion above, and turns
			// separators back into '/'. "\a\b.txt" gives "a/b.txt", and "\.\x" gives "./x".
			if (filename.StartsWith(Path.DirectorySeparatorChar.ToString()))
			{
				return filename.Substring(1).Replace(Path.DirectorySeparatorChar, '/');
			}
			else
			{
				return filename.Replace(Path.DirectorySeparatorChar, '/');
			}
		}

		/// <include file='CompressionDoc.xml' path='CompressionDoc/ItemHeader/MethSafeUInt32/*' />
		public static uint SafeUInt32(long value)
		{
			// Values above the 32-bit range saturate to 0xFFFFFFFF, the ZIP64 placeholder, which
			// ReadLocalHeader treats as matching any held size. For 5,000,000,000 the result is
			// 0xFFFFFFFF; for 1000 it is 1000.
			if (value > 0xFFFFFFFF)
			{
				return 0xFFFFFFFF;
			}

			return (uint)value;
		}

		/// <include file='CompressionDoc.xml' path='CompressionDoc/ItemHeader/MethSafeUInt32_1/*' />
		public static uint SafeUInt32(ulong value)
		{
			if (value > 0xFFFFFFFF)
			{
				return 0xFFFFFFFF;
			}

			return (uint)value;
		}

		/// <include file='CompressionDoc.xml' path='CompressionDoc/ItemHeader/MethSafeUInt16/*' />
		public static ushort SafeUInt16(long value)
		{
			// The same saturation for 16-bit fields: 70000 becomes 0xFFFF and 500 stays 500.
			if (value > 0xFFFF)
			{
				return 0xFFFF;
			}

			return (ushort)value;
		}

		/// <include file='CompressionDoc.xml' path='CompressionDoc/ItemHeader/MethSafeUInt16_1/*' />
		public static ushort SafeUInt16(ulong value)
		{
			if (value > 0xFFFF)
			{
				return 0xFFFF;
			}

			return (ushort)value;
		}

		/// <include file='CompressionDoc.xml' path='CompressionDoc/ItemHeader/MethSafeUInt16_2/*' />
		public static ushort SafeUInt16(uint value)
		{
			// Used for LocalHeaderDisk, which the item holds as a uint but the central record
			// stores in 16 bits.
			if (value > 0xFFFF)
			{
				return 0xFFFF;
			}

			return (ushort)value;
		}

		/// <include file='CompressionDoc.xml' path='CompressionDoc/ItemHeader/MethToCompressionLevel/*' />
		public static Compression.CompressionLevel ToCompressionLevel(ZipCompressionMethod compressionMethod, ZipGeneralBitFlags generalBitFlags)
		{
			// Stored maps to None whatever the flags say.
			if (compressionMethod == ZipCompressionMethod.Stored)
			{
				return Compression.CompressionLevel.None;
			}

			if (compressionMethod == ZipCompressionMethod.Deflated || 
				compressionMethod == ZipCompressionMethod.Deflated64)
			{
				// Only Deflate and Deflate64 carry a level in bits 1 and 2. Bit patterns not
				// matched here, and every other method, fall through to Normal. Both low levels
				// map to Lowest, so a header read with LowCompLevel cannot be told apart from
				// LowestCompLevel afterwards.
				switch (generalBitFlags & (ZipGeneralBitFlags) 6)
				{
					case ZipGeneralBitFlags.MaxCompLevel:
						return Compression.CompressionLevel.Highest;
					case ZipGeneralBitFlags.NormalCompLevel:
						return Compression.CompressionLevel.Normal;
					case ZipGeneralBitFlags.LowCompLevel:
						return Compression.CompressionLevel.Lowest;
					case ZipGeneralBitFlags.LowestCompLevel:
						return Compression.CompressionLevel.Lowest;
				}
			}

			return Compression.CompressionLevel.Normal;
		}

		/// <include file='CompressionDoc.xml' path='CompressionDoc/ItemHeader/MethToZipGeneralBitFlags/*' />
		public static ZipGeneralBitFlags ToZipGeneralBitFlags(Compression.CompressionLevel compressionLevel, ZipCompressionMethod compressionMethod)
		{
			if (compressionMethod == ZipCompressionMethod.Deflated || 
				compressionMethod == ZipCompressionMethod.Deflated64)
			{
				// Relies on the ordering Lowest < Normal < Highest. At or above Highest gives
				// MaxCompLevel; from Normal up to Highest gives NormalCompLevel; strictly between
				// Lowest and Normal gives LowCompLevel; Lowest or below gives LowestCompLevel.
				if (compressionLevel >= Compression.CompressionLevel.Highest)
				{
					return ZipGeneralBitFlags.MaxCompLevel;
				}
				else if (compressionLevel < Compression.CompressionLevel.Highest && 
					compressionLevel >= Compression.CompressionLevel.Normal)
				{
					return ZipGeneralBitFlags.NormalCompLevel;
				}
				else if (compressionLevel < Compression.CompressionLevel.Normal && 
					compressionLevel > Compression.CompressionLevel.Lowest)
				{
					return ZipGeneralBitFlags.LowCompLevel;
				}

				return ZipGeneralBitFlags.LowestCompLevel;
			}
			else
			{
				// Every other method gets NormalCompLevel, and WriteLocalHeader ORs that into the
				// flags for them as well, LZMA included.
				return ZipGeneralBitFlags.NormalCompLevel;
			}
		}
		#endregion


		#region Class methods

		/// <include file='CompressionDoc.xml' path='CompressionDoc/ItemHeader/MethReadCentralHeader/*' />
		public void ReadCentralHeader(BinaryReader reader)
		{
			// Uses the library-wide set of known extra header prototypes.
			ReadCentralHeader(reader, ZipHandler.AvailableExtraHeaders);
		}

		/// <include file='CompressionDoc.xml' path='CompressionDoc/ItemHeader/MethReadCentralHeaderExt/*' />
		public void ReadCentralHeader(BinaryReader reader, ExtraHeaderList availableExtraHeaders)
		{
			// The reader must sit just after the 4-byte central signature, which this method does
			// not read. Fields are consumed in the order of the central record, so each read below
			// advances the stream and none can be reordered.
			if (reader == null)
			{
				throw new ArgumentNullException("reader");
			}

			VersionMadeBy = (ZipVersionField) reader.ReadUInt16();
			VersionNeeded = (ZipVersionField) reader.ReadUInt16();
			GeneralBitFlags = (ZipGeneralBitFlags) reader.ReadUInt16();
			CompressionMethod = (ZipCompressionMethod) reader.ReadUInt16();
			// Derived from the method and flags just read, so those two reads must come first.
			CompressionLevel = ToCompressionLevel(m_compressionMethod, m_generalBitFlags);

			ushort datePart = reader.ReadUInt16();
			ushort timePart = reader.ReadUInt16();

			try
			{
				// A date that cannot be converted is ignored, and LastModifiedDateTime keeps its
				// previous value. The setter also does nothing while CanChangeDates is false.
				LastModifiedDateTime = Dates.FromDosDateTime(timePart, datePart);
			}
			catch
			{
			}

			Crc32 = reader.ReadUInt32();
			// This record holds only 32-bit sizes; extra header readers receive this item and can
			// replace these values, for example from a ZIP64 field.
			CompressedSize = reader.ReadUInt32();
			UncompressedSize = reader.ReadUInt32();

			ushort filenameLength = reader.ReadUInt16();
			ushort extraFieldLength = reader.ReadUInt16();
			ushort commentLength = reader.ReadUInt16();

			LocalHeaderDisk = reader.ReadUInt16();

			InternalFileAttribs = (ZipInternalFlags) reader.ReadUInt16();
			ExternalFileAttribs = (ZipDOSAttributes) reader.ReadUInt32();
			// Limited to 32 bits in the same way as the sizes above.
			LocalHeaderOffset = reader.ReadUInt32();

			// Collects the raw name and comment bytes for the extra header readers. These run
			// after the name is read but before the comment bytes are available.
			TransientData textData = new TransientData();

			// Chosen with containsNonASCII true, so a set UTF-8 flag always decodes as UTF-8 and a
			// clear one as the OEM code page, whatever UnicodeOnNonASCIIOnly says.
			Encoding effectiveEncoding = GetEffectiveTextEncoding(true);
			# region Read filename
			if (filenameLength == 0)
			{
				FileName = string.Empty;
			}
			else
			{
				byte[] rawFileName = reader.ReadBytes(filenameLength);
				textData.RawFileName = rawFileName;
				// ReadBytes returns fewer bytes at the end of the stream instead of throwing, so a
				// short array means a truncated record.
				if (rawFileName.Length != filenameLength)
				{
					throw new EndOfStreamException("Unexpected end of stream while reading a central header from a zip file.");
				}

				string filename = effectiveEncoding.GetString(rawFileName, 0, rawFileName.Length);

				filename = filename.Replace('/', Path.DirectorySeparatorChar);
				// The conversion repeats the slash replacement and adds the leading separator; for
				// example, "dir/" becomes "\dir\" on Windows and is marked as a folder below.
				filename = FixFilename(filename);

				if (filename.EndsWith(Path.DirectorySeparatorChar.ToString()))
				{
					// Only sets the folder bit. A name without the trailing separator leaves the
					// Directory bit from the external attributes untouched.
					IsFolder = true;
				}

				FileName = filename;
			}
			#endregion

			#region Read comment
			// Cleared before the extra fields are parsed, so a non-empty comment afterwards can
			// only have come from an extra header; the comment bytes are handled after that.
			FileComment = string.Empty;
			#endregion

			#region Read ExtraFields
			// Replaces rather than merges: headers from the constructor or an earlier read are
			// discarded, and only those parsed below remain.
			ExtraHeaders.Clear();

			if (extraFieldLength > 0)
			{
				byte[] extraField = reader.ReadBytes(extraFieldLength);
				if (extraField.Length != extraFieldLength)
				{
					throw new EndOfStreamException("Unexpected end of stream while reading a central header from a zip file.");
				}

				ReadExtraHeaders(availableExtraHeaders, extraField, true, textData);
			}
			#endregion

			#region Read file comment
			if (commentLength != 0)
			{
				byte[] rawFileComment = reader.ReadBytes(commentLength);
				textData.RawFileComment = rawFileComment;
				if (rawFileComment.Length != commentLength)
				{
					throw new EndOfStreamException("Unexpected end of stream while reading a central header from a zip file.");
				}

				// If no extra header supplied a comment, the raw bytes are decoded. If one did and
				// recorded a checksum in FileCommentCrc32, its text is kept only while that
				// checksum matches the CRC-32 of the raw comment bytes; on a mismatch the raw
				// bytes are decoded instead. A supplied comment with a zero checksum is kept as it
				// is.
				if (string.IsNullOrEmpty(FileComment))
				{
					FileComment = effectiveEncoding.GetString(rawFileComment, 0, rawFileComment.Length);
				}
				else if (textData.FileCommentCrc32 != 0)
				{
					uint calculatedCrc32 = ChecksumStream.CalculateCrc32(textData.RawFileComment, 0, textData.RawFileComment.Length, 0);
					if (calculatedCrc32 != textData.FileCommentCrc32)
					{
						FileComment = effectiveEncoding.GetString(rawFileComment, 0, rawFileComment.Length);
					}
				}
			}
			#endregion

			// Caches the first raw date/time word for OriginalEncryptionKey, so later changes to
			// LastModifiedDateTime do not alter it.
			m_originalLastModFileTime = datePart;
		}

		/// <include file='CompressionDoc.xml' path='CompressionDoc/ItemHeader/MethWriteCentralHeader/*' />
		public long WriteCentralHeader(ZipStream stream, out int size)
		{
			if (stream == null)
			{
				throw new ArgumentNullException("stream");
			}

			// The whole record is built in memory first, so its length is known before anything
			// reaches the stream.
			byte[] headerArray = WriteCentralHeader(ZipHandler.AvailableExtraHeaders);
			size = headerArray.Length;

			stream.WriteNoBreak(headerArray, 0, size);

			// Returns the offset where the record starts: with the stream at 1046 after writing 46
			// bytes, the result is 1000.
			return stream.Position - size;
		}

		/// <include file="CompressionDoc.xml" path="CompressionDoc/ItemHeader/MethWriteCentralHeaderExt/*" />
		public byte[] WriteCentralHeader(ExtraHeaderList availableExtraHeaders)
		{
			#region Check for non ASCII text
			TransientData textData = new TransientData();

			// Names in the record use '/' separators and have no leading separator.
			string filename = UnfixFilename(FileName);

			textData.FileNameArray = filename.ToCharArray();
			textData.FileCommentArray = FileComment.ToCharArray();

			// Non-ASCII detection runs only when UnicodeOnNonASCIIOnly is set. Otherwise
			// ContainsNonASCII stays false, and the UTF-8 flag alone decides the encoding.
			if (UnicodeOnNonASCIIOnly)
			{
				bool result = Array.Exists(textData.FileNameArray, delegate(char c)
						{
							return c >= 128;
						});

				if (result)
				{
					textData.FileNameContainsNonASCII = true;
				}

				result = Array.Exists(textData.FileCommentArray, delegate(char c)
						{
							return c >= 128;
						});

				if (result)
				{
					textData.FileCommentContainsNonASCII = true;
				}
			}
			#endregion

			#region Generate header arrays
			// Example: with flag 0x0800 set and UnicodeOnNonASCIIOnly on, the name "abc" is
			// encoded as OEM and "äbc" as UTF-8. With the flag clear, both use OEM.
			Encoding effectiveEncoding = GetEffectiveTextEncoding(textData.ContainsNonASCII());
			byte[] filenameArray = effectiveEncoding.GetBytes(textData.FileNameArray);
			textData.RawFileName = filenameArray;

			byte[] commentArray = effectiveEncoding.GetBytes(textData.FileCommentArray);
			textData.RawFileComment = commentArray;

			// Built after the encoded name and comment are stored in textData, so extra header
			// writers can see them; its length must be known before the fixed fields are written.
			byte[] extraFieldArray = WriteExtraHeaders(availableExtraHeaders, true, textData);

			textData = null;
			#endregion

			byte[] headerArray;

			using (MemoryStream ms = new MemoryStream())
			{
				BinaryWriter writer = new BinaryWriter(ms);

				try
				{
					#region Write Central Header
					// Field order matches what ReadCentralHeader consumes, with the signature
					// written first here.
					writer.Write(CentralSignature);
					writer.Write((ushort)VersionMadeBy);
					writer.Write((ushort)VersionNeeded);
					writer.Write((ushort)GeneralBitFlags);

					//Update Compression Method if encrypted
					if (Encrypted && EncryptionMethod == EncryptionMethod.WinZipAes)
					{
						// Only the written value changes; the CompressionMethod property keeps the
						// real method.
						writer.Write((ushort)ZipCompressionMethod.AES);
					}
					else
					{
						writer.Write((ushort)CompressionMethod);
					}

					#region Write DateTimes
					ushort timePart = 0;
					ushort datePart = 0;

					Dates.ToDosDateTime(LastModifiedDateTime, out datePart, out timePart);

					writer.Write(timePart);
					writer.Write(datePart);
					#endregion

					writer.Write(Crc32);
					// Sizes and the offset above 32 bits are written as 0xFFFFFFFF, so any full
					// 64-bit value can only be carried in the extra field written below.
					writer.Write(SafeUInt32(CompressedSize));
					writer.Write(SafeUInt32(UncompressedSize));

					writer.Write((ushort) filenameArray.Length);
					writer.Write((ushort) extraFieldArray.Length);
					writer.Write((ushort) commentArray.Length);

					writer.Write(SafeUInt16(LocalHeaderDisk));
					writer.Write((ushort) InternalFileAttribs);
					writer.Write((uint) ExternalFileAttribs);
					writer.Write(SafeUInt32(LocalHeaderOffset));

					if (filenameArray.Length > 0)
					{
						writer.Write(filenameArray);
					}
					if (extraFieldArray.Length > 0)
					{
						writer.Write(extraFieldArray);
					}
					if (commentArray.Length > 0)
					{
						writer.Write(commentArray);
					}
					#endregion
				}
				finally
				{
					// Closing the writer flushes it into ms, and ToArray still works on the closed
					// MemoryStream.
					writer.Close();
				}

				headerArray = ms.ToArray();
			}

			return headerArray;
		}

		/// <include file='CompressionDoc.xml' path='CompressionDoc/ItemHeader/MethReadLocalHeader/*' />
		public bool ReadLocalHeader(BinaryReader reader)
		{
			// Uses the library-wide set of known extra header prototypes.
			return ReadLocalHeader(reader, ZipHandler.AvailableExtraHeaders);
		}

		/// <include file='CompressionDoc.xml' path='CompressionDoc/ItemHeader/MethReadLocalHeaderExt/*' />
		public bool ReadLocalHeader(BinaryReader reader, ExtraHeaderList availableExtraHeaders)
		{
			// The reader must sit just after the local signature. Fields go into locals first so
			// that, outside streaming mode, the values held from the central header stay intact
			// for the comparison at the end.
			if (reader == null)
			{
				throw new ArgumentNullException("reader");
			}

			bool isStreaming = Streaming;

			ZipVersionField versionNeeded = (ZipVersionField) reader.ReadUInt16();
			ZipGeneralBitFlags generalBitFlags = (ZipGeneralBitFlags) reader.ReadUInt16();
			ZipCompressionMethod compressionMethod = (ZipCompressionMethod) reader.ReadUInt16();

			ushort datePart = reader.ReadUInt16();
			ushort timePart = reader.ReadUInt16();

			// A date that fails to convert becomes MinValue instead of stopping the read.
			DateTime lastModifiedDateTime = DateTime.MinValue;
			try
			{
				lastModifiedDateTime = Dates.FromDosDateTime(timePart, datePart);
			}
			catch
			{
			}

			uint crc32 = reader.ReadUInt32();
			long compressedSize = reader.ReadUInt32();
			long uncompressedSize = reader.ReadUInt32();

			ushort filenameLength = reader.ReadUInt16();
			ushort extraFieldLength = reader.ReadUInt16();

			// In streaming mode there is no central header to compare with, so the local values
			// become the item's values. GeneralBitFlags is set here, before the filename encoding
			// is chosen, so the local UTF-8 flag decides that encoding.
			if (isStreaming)
			{
				VersionNeeded = versionNeeded;
				GeneralBitFlags = generalBitFlags;
				CompressionMethod = compressionMethod;
				CompressionLevel = ToCompressionLevel(compressionMethod, generalBitFlags);
				LastModifiedDateTime = lastModifiedDateTime;
				Crc32 = crc32;
				CompressedSize = compressedSize;
				UncompressedSize = uncompressedSize;
			}

			TransientData textData = new TransientData();

			#region Read filename
			if (filenameLength > 0)
			{
				byte[] rawFileName = reader.ReadBytes(filenameLength);
				if (rawFileName.Length != filenameLength)
				{
					throw new EndOfStreamException("Unexpected end of stream while reading a local header from a zip file.");
				}

				textData.RawFileName = rawFileName;

				// Outside streaming mode the name is decoded with the flags held from the central
				// header and then discarded; only RawFileName in textData is kept for the extra
				// header readers.
				Encoding effectiveEncoding = GetEffectiveTextEncoding(true);
				string filename = effectiveEncoding.GetString(rawFileName, 0, rawFileName.Length);

				filename = filename.Replace('/', Path.DirectorySeparatorChar);

				if (isStreaming)
				{
					filename = FixFilename(filename);

					if (filename.EndsWith(Path.DirectorySeparatorChar.ToString()))
					{
						IsFolder = true;
					}

					FileName = filename;
				}
			}
			#endregion

			#region Read extra fields
			// Local extra fields are parsed in both modes. ReadExtraHeaders reuses existing
			// instances in ExtraHeaders where it can, so local data lands in the headers built
			// from the central record.
			if (extraFieldLength > 0)
			{
				byte[] extraField = reader.ReadBytes(extraFieldLength);
				if (extraField.Length != extraFieldLength)
				{
					throw new EndOfStreamException("Unexpected end of stream while reading a local header from a zip file.");
				}

				ReadExtraHeaders(availableExtraHeaders, extraField, false, textData);
			}
			#endregion

			if (!isStreaming)
			{
				// Only the low 13 flag bits are compared (mask 0x1FFF). On a mismatch the local
				// flags replace the held ones before false is returned, so the item keeps the
				// local value.
				if ((ushort) ((ushort) generalBitFlags & 0x1FFF) != (ushort) (GeneralBitFlags & (ZipGeneralBitFlags) 0x1FFF))
				{
					GeneralBitFlags = generalBitFlags;
					return false;
				}
				// An Unknown method in the local header is accepted; any other method must equal
				// the held one, and the needed version must match exactly.
				if (versionNeeded != VersionNeeded || (compressionMethod != ZipCompressionMethod.Unknown && 
					compressionMethod != CompressionMethod))
				{
					return false;
				}
				// When a data descriptor follows, the local CRC and sizes are not compared, since
				// the real values come later. Otherwise 0xFFFFFFFF in a size field matches any
				// held size, as written by SafeUInt32.
				if (!HasDescriptorHeader)
				{
					if (crc32 != Crc32 || ((compressedSize != 0xFFFFFFFF && compressedSize != CompressedSize) || 
						(uncompressedSize != 0xFFFFFFFF && uncompressedSize != UncompressedSize)))
					{
						return false;
					}
				}
			}

			// True means the local header agreed with the held values, or that streaming mode
			// adopted it.
			return true;
		}

		/// <include file='CompressionDoc.xml' path='CompressionDoc/ItemHeader/MethWriteLocalHeader/*' />
		public long WriteLocalHeader(ZipStream stream, out int size)
		{
			if (stream == null)
			{
				throw new ArgumentNullException("stream");
			}

			// Uses the library-wide prototypes; the return value is the record's start offset,
			// computed as in WriteCentralHeader.
			byte[] headerArray = WriteLocalHeader(ZipHandler.AvailableExtraHeaders);

			size = headerArray.Length;

			stream.WriteNoBreak(headerArray, 0, headerArray.Length);

			return stream.Position - size;
		}

		/// <include file="CompressionDoc.xml" path="CompressionDoc/ItemHeader/MethWriteLocalHeaderExt/*" />
		public byte[] WriteLocalHeader(ExtraHeaderList availableExtraHeaders)
		{
			bool isStreaming = Streaming;

			#region Check filename for non-ASCII text
			TransientData textData = new TransientData();

			string filename = UnfixFilename(FileName);
			textData.FileNameArray = filename.ToCharArray();

			// Only the name is checked, because the local record has no comment, so the encoding
			// depends on the name alone.
			if (UnicodeOnNonASCIIOnly)
			{
				bool result = Array.Exists(textData.FileNameArray, delegate(char c)
						{
							return c >= 128;
						});

				if (result)
				{
					textData.FileNameContainsNonASCII = true;
				}
			}
			#endregion

			#region Generate header arrays
			Encoding effectiveEncoding = GetEffectiveTextEncoding(textData.ContainsNonASCII());
			byte[] filenameArray = effectiveEncoding.GetBytes(textData.FileNameArray);
			textData.RawFileName = filenameArray;

			// Built before the flags and versions are updated below, so extra header writers see
			// those values as they stood on entry.
			byte[] extraFieldArray = WriteExtraHeaders(availableExtraHeaders, false, textData);
			#endregion

			// Replaces the two level bits with the encoding of CompressionLevel; for example,
			// Deflated at Highest sets MaxCompLevel. These changes persist on the item, and
			// WriteCentralHeader writes them unchanged.
			GeneralBitFlags &= ~(ZipGeneralBitFlags) 6;
			GeneralBitFlags |= ToZipGeneralBitFlags(CompressionLevel, CompressionMethod);

			// Later checks override earlier ones. Deflate64 gives VerDeflate64, but large sizes or
			// streaming replace that with VerZip64, and BZip2, BWT or LZMA then override both. A 5
			// GB BZip2 entry ends with VerBZip2, and a streamed Deflate64 entry ends with
			// VerZip64.
			VersionNeeded = ZipVersionField.VerRecent;
			if (CompressionMethod == ZipCompressionMethod.Deflated64)
			{
				VersionNeeded = ZipVersionField.VerDeflate64;
			}
			// 4294967295 is 0xFFFFFFFF; a size that large cannot fit the 32-bit field.
			if (CompressedSize >= 4294967295 || UncompressedSize >= 4294967295 || isStreaming)
			{
				VersionNeeded = ZipVersionField.VerZip64;
			}

			if (CompressionMethod == ZipCompressionMethod.BZip2)
			{
				VersionNeeded = ZipVersionField.VerBZip2;
				VersionMadeBy = ZipVersionField.VerBZip2;
			}
			else if (CompressionMethod == ZipCompressionMethod.BWT)
			{
				VersionNeeded = ZipVersionField.VerRecent;
				VersionMadeBy = ZipVersionField.VerDeflate64;
			}
			// LZMA also gets MaxCompLevel, the same bit that UsesLZMAEndOfStreamMarker reads, on
			// top of the level bits set above.
			if (CompressionMethod == ZipCompressionMethod.LZMA)
			{
				VersionNeeded = ZipVersionField.VerLanguageEncoding;
				VersionMadeBy = ZipVersionField.VerLanguageEncoding;
				GeneralBitFlags |= ZipGeneralBitFlags.MaxCompLevel;
			}

			byte[] headerArray;

			using (MemoryStream ms = new MemoryStream())
			{
				BinaryWriter writer = new BinaryWriter(ms);

				try
				{
					#region Write Local Header
					writer.Write(LocalSignature);
					writer.Write((ushort)VersionNeeded);
					writer.Write((ushort)GeneralBitFlags);

					//Update Compression Method if encrypted
					if (Encrypted && EncryptionMethod == EncryptionMethod.WinZipAes)
					{
						writer.Write((ushort)ZipCompressionMethod.AES);
					}
					else
					{
						writer.Write((ushort)CompressionMethod);
					}

					#region Write DateTimes
					ushort timePart = 0;
					ushort datePart = 0;

					// An unset date is written as two zero words rather than converted.
					if (LastModifiedDateTime != DateTime.MinValue)
					{
						Dates.ToDosDateTime(LastModifiedDateTime, out datePart, out timePart);
					}

					writer.Write(timePart);
					writer.Write(datePart);
					#endregion

					writer.Write(Crc32);
					writer.Write(SafeUInt32(CompressedSize));
					writer.Write(SafeUInt32(UncompressedSize));

					writer.Write((ushort)filenameArray.Length);
					writer.Write((ushort)extraFieldArray.Length);

					if (filenameArray.Length > 0)
					{
						writer.Write(filenameArray);
					}

					if (extraFieldArray.Length > 0)
					{
						writer.Write(extraFieldArray);
					}
					#endregion
				}
				finally
				{
					writer.Close();
				}

				headerArray = ms.ToArray();
			}

			return headerArray;
		}

		/// <include file='CompressionDoc.xml' path='CompressionDoc/ItemHeader/MethReadDescriptorHeader/*' />
		public bool ReadDescriptorHeader(BinaryReader reader)
		{
			// The reader must sit after any descriptor signature; only the CRC and the two sizes
			// are read here.
			if (reader == null)
			{
				throw new ArgumentNullException("reader");
			}

			uint crc32 = reader.ReadUInt32();
			long compressedSize;
			long uncompressedSize;

			// The size width is chosen from values already held: 8-byte sizes when a held size
			// reaches 0xFFFFFFFF or a ZIP64 extra header was seen, and 4-byte sizes otherwise. The
			// part read is therefore 12 or 20 bytes.
			if (CompressedSize >= 4294967295 || UncompressedSize >= 4294967295 || HasZip64ExtraHeader)
			{
				compressedSize = (long) reader.ReadUInt64();
				uncompressedSize = (long) reader.ReadUInt64();
			}
			else
			{
				compressedSize = reader.ReadUInt32();
				uncompressedSize = reader.ReadUInt32();
			}

			// On any difference, the descriptor values replace the held ones in both modes. The
			// result is false only outside streaming mode. In streaming mode, for example with a
			// held size of 0 and a descriptor size of 1234, the item simply takes 1234 and true is
			// returned.
			if (crc32 != Crc32 || compressedSize != CompressedSize || uncompressedSize != UncompressedSize)
			{
				bool result;

				if (Streaming == false)
				{
					result = false;
				}
				else
				{
					result = true;
				}

				Crc32 = crc32;
				CompressedSize = compressedSize;
				UncompressedSize = uncompressedSize;

				return result;
			}

			return true;
		}

		/// <include file='CompressionDoc.xml' path='CompressionDoc/ItemHeader/MethWriteDescriptorHeader/*' />
		public long WriteDescriptorHeader(ZipStream stream, out int size)		
		{
			if (stream == null)
			{
				throw new ArgumentNullException("stream");
			}

			// The return value is the record's start offset, computed as in WriteCentralHeader.
			byte[] headerArray = WriteDescriptorHeader();
			size = headerArray.Length;

			stream.WriteNoBreak(headerArray, 0, headerArray.Length);

			return stream.Position - size;
		}

		/// <include file='CompressionDoc.xml' path='CompressionDoc/ItemHeader/MethWriteDescriptorHeader1/*' />
		public byte[] WriteDescriptorHeader()
		{
			byte[] headerArray;

			using (MemoryStream ms = new MemoryStream())
			{
				BinaryWriter writer = new BinaryWriter(ms);

				try
				{
					#region Write Descriptor Header
					// Writes the signature, CRC and both sizes: 16 bytes with 4-byte sizes, or 24
					// bytes with 8-byte sizes when a size reaches 0xFFFFFFFF or Streaming is set.
					writer.Write(DescriptorSignature);
					writer.Write(Crc32);
					if (CompressedSize >= 4294967295 || UncompressedSize >= 4294967295 || 
						Streaming == true)
					{
						writer.Write((ulong) CompressedSize);
						writer.Write((ulong) UncompressedSize);
					}
					else
					{
						writer.Write((uint) CompressedSize);
						writer.Write((uint) UncompressedSize);
					}
					#endregion
				}
				finally
				{
					writer.Close();
				}

				headerArray = ms.ToArray();
			}

			return headerArray;
		}

		/// <summary>
		/// Walks the extra field as a run of records, each a 2-byte id, a 2-byte data length and
		/// that many data bytes, and hands each data block to a matching ExtraHeader. Example: 9
		/// bytes holding an id, length 5 and five data bytes parse as one record, leaving offset at
		/// 9 and ending the loop.
		/// </summary>
		private void ReadExtraHeaders(ExtraHeaderList availableExtraHeaders, byte[] extraField, bool fromCentralHeader, TransientData textData)
		{
			if (extraField == null)
			{
				throw new ArgumentNullException("extraField");
			}

			int offset = 0;
			int length = extraField.Length;

			try
			{
				// Date setters are enabled before parsing and again in finally, so an extra header
				// that clears CanChangeDates while parsing cannot leave it cleared.
				CanChangeDates = true;

				while (offset < length)
				{
					// Fewer than 4 bytes left cannot hold a record header, so the trailing bytes
					// are ignored.
					if (length - offset < 4)
					{
						break;
					}

					short id = BitConverter.ToInt16(extraField, offset);
					// The length is read as signed, so values above 32767 come out negative and
					// end parsing, just like a record that runs past the end.
					short dataLength = BitConverter.ToInt16(extraField, offset + 2);

					offset += 4;
					if (dataLength < 0 || length - offset < dataLength)
					{
						break;
					}

					bool addExtraHeader = false;
					ExtraHeader extraHeader = null;
					// For a local header, an instance already in ExtraHeaders (normally from the
					// central read) is reused, so the data of both records merges into one object.
					// A central read always starts from a fresh prototype instance.
					if (!fromCentralHeader)
					{
						extraHeader = ExtraHeaders.Find(id);
					}
					if (extraHeader == null)
					{
						extraHeader = availableExtraHeaders.Find(id);
						if (extraHeader != null)
						{
							extraHeader = extraHeader.CreateInstance(this);
							// Volatile headers are parsed but not kept; WriteExtraHeaders creates
							// them anew on every write.
							addExtraHeader = !extraHeader.Volatile;
						}
					}
					if (extraHeader == null)
					{
						// Unrecognized ids are kept in the list as UnknownExtraHeader, so the
						// write loop reaches them too.
						extraHeader = new UnknownExtraHeader(id);
						addExtraHeader = true;
					}

					try
					{
						extraHeader.Read(this, textData, extraField, offset, dataLength, 
							fromCentralHeader);
					}
					catch (InvalidZipStructureException)
					{
						// A malformed record ends parsing. Records already handled stay in effect,
						// and the rest of the field is skipped.
						break;
					}

					offset += dataLength;

					// The condition groups as (addExtraHeader && fromCentralHeader) || Streaming.
					// In streaming mode every parsed header is added, even one found in
					// ExtraHeaders or a volatile one.
					if (addExtraHeader && fromCentralHeader || Streaming)
					{
						ExtraHeaders.Add(extraHeader);
					}
				}
			}
			finally
			{
				CanChangeDates = true;
			}
		}

		/// <summary>
		/// Produces the extra field bytes: every header held in ExtraHeaders first, in list order,
		/// then a fresh instance of each volatile prototype in availableExtraHeaders. With nothing
		/// to write, the result is an empty array, which the callers record as length 0.
		/// </summary>
		private byte[] WriteExtraHeaders(ExtraHeaderList availableExtraHeaders, 
			bool forCentralHeader, TransientData textData)
		{
			byte[] extraFieldArray;

			using (MemoryStream ms = new MemoryStream())
			{
				BinaryWriter writer = new BinaryWriter(ms);

				try
				{
					foreach (ExtraHeader extraHeader1 in ExtraHeaders)
					{
						extraHeader1.Write(this, textData, writer, forCentralHeader);
					}

					foreach (ExtraHeader extraHeader2 in availableExtraHeaders)
					{
						if (extraHeader2.Volatile)
						{
							ExtraHeader instance = extraHeader2.CreateInstance(this);
							instance.Write(this, textData, writer, forCentralHeader);
						}
					}
				}
				finally
				{
					writer.Close();
				}

				extraFieldArray = ms.ToArray();
			}

			return extraFieldArray;
		}

		/// <include file='CompressionDoc.xml' path='CompressionDoc/ItemHeader/MethGetEffectiveTextEncoding/*' />
		public Encoding GetEffectiveTextEncoding(bool containsNonASCII)
		{
			// Uses the item's own flags and its UnicodeOnNonASCIIOnly setting.
			return GetEffectiveTextEncoding(m_generalBitFlags, m_unicodeOnNonASCIIOnly, containsNonASCII);
		}

		/// <include file='CompressionDoc.xml' path='CompressionDoc/ItemHeader/MethGetEffectiveTextEncoding2/*' />
		public Encoding GetEffectiveTextEncoding(ZipGeneralBitFlags generalBitFlags, bool unicodeOnNonASCIIOnly, bool containsNonASCII)
		{
			Encoding result;

			// Bit 0x0800 of the flags is the ZIP UTF-8 flag, and a clear bit means the OEM code
			// page. A set bit means UTF-8, unless UnicodeOnNonASCIIOnly is on and the caller
			// reports no non-ASCII text, in which case OEM is used.
			if ((ushort) ((ushort) generalBitFlags & 0x0800) == 0)
			{
				result = Utils.Strings.Encoding.OEMEncoding;
			}
			else if (!unicodeOnNonASCIIOnly || (unicodeOnNonASCIIOnly && containsNonASCII != false))
			{
				result = System.Text.Encoding.UTF8;
			}
			else
			{
				result = Utils.Strings.Encoding.OEMEncoding;
			}

			return result;
		}
		#endregion

		
		#region Internal classes

		/// <include file='CompressionDoc.xml' path='CompressionDoc/ItemHeader/InternalClass1/*' />
		public class TransientData
		{
			/// <include file='CompressionDoc.xml' path='CompressionDoc/ItemHeader/InternalClass1/RawFileName/*' />
			public byte [] RawFileName;
			/// <include file='CompressionDoc.xml' path='CompressionDoc/ItemHeader/InternalClass1/RawFileComment/*' />
			public byte [] RawFileComment;

			/// <include file='CompressionDoc.xml' path='CompressionDoc/ItemHeader/InternalClass1/FileNameContainsNonASCII/*' />
			public bool FileNameContainsNonASCII;
			/// <include file='CompressionDoc.xml' path='CompressionDoc/ItemHeader/InternalClass1/FileCommentContainsNonASCII/*' />
			public bool FileCommentContainsNonASCII;
			
			/// <include file='CompressionDoc.xml' path='CompressionDoc/ItemHeader/InternalClass1/FileNameArray/*' />
			public char [] FileNameArray;
			/// <include file='CompressionDoc.xml' path='CompressionDoc/ItemHeader/InternalClass1/FileCommentArray/*' />
			public char [] FileCommentArray;

			/// <include file='CompressionDoc.xml' path='CompressionDoc/ItemHeader/InternalClass1/FileCommentCrc32/*' />
			public uint FileCommentCrc32;

			/// <include file='CompressionDoc.xml' path='CompressionDoc/ItemHeader/InternalClass1/ContainsNonASCII/*' />
			public bool ContainsNonASCII()
			{
				// Either text field counts. The writers set these flags only when
				// UnicodeOnNonASCIIOnly is on, so otherwise this is false.
				return FileNameContainsNonASCII || FileCommentContainsNonASCII;
			}
		}
		#endregion
	}
}
