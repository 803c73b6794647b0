/*
 * Reads a zip archive forward, one item at a time, from any readable stream, without needing the
 * central directory first. The constructor puts the input behind a shared SlidingWindowStream and
 * a BinaryReader, and every header and data read goes through them. ReadItemLocalHeader parses an
 * item's local header, and InitializeZipReader builds a decoding chain for it: a bounded or open
 * window, then decryption, then decompression, then a CRC32 check. ReadItemData pulls bytes
 * through that chain. At the end of the item it checks the AES code or the CRC and searches for
 * the next signature. Calls must follow this order: ReadItemLocalHeader, then ReadItemData until
 * it returns 0, repeated until the header call returns null, then ReadEndHeader. m_zipReaderState
 * carries the progress between these calls, and object markers in the sliding window let the code
 * measure offsets and seek back.
 */
using Melmeto.Compression.Compression;
using Melmeto.Compression.Utils.Streams;
using Melmeto.Compression.Utils.Strings;
using System;
using System.IO;

namespace Melmeto.Compression.Zip.ReaderWriter
{
	/// <summary>
	/// Represents a Zip stream reader.
	/// </summary>
	public class ZipReader : IDisposable
	{
		#region Event definitions

		/// <summary>
		/// Represents the method that will handle the ByteProgression event.
		/// </summary>
		public event EventHandler<ZipReaderByteProgressionEventArgs> ByteProgression;
		/// <summary>
		/// Represents the method that will handle the InvalidPassword event.
		/// </summary>
		public event EventHandler<ZipReaderInvalidPasswordEventArgs> InvalidPassword;

		#endregion

		#region Private variables

		/// <summary>
		/// Length of the AES authentication code that follows an item's encrypted data.
		/// GetUnzipStream subtracts it from the compressed size, IsEmptyFile skips it, and
		/// ReadItemData reads it and compares it.
		/// </summary>
		const int CipherHashLength = 10;

		/// <summary>
		/// Header of the current item. Its IsFolder flag drives the skip loop in
		/// ReadItemLocalHeader, and a password from the InvalidPassword handler is copied onto it.
		/// </summary>
		ZipItemLocalHeader m_currentZipItemLocalHeader;
		/// <summary>
		/// Item info parsed from the local header and later filled in by the data descriptor. It
		/// supplies the CRC, sizes and encryption settings for the checks done at the end of the
		/// item.
		/// </summary>
		ReaderWriterItemInfo m_currentItemInfo;
		/// <summary>
		/// Outer end of the current item's decoding chain. ReadItemData reads from it, then closes
		/// it and sets it to null once the item's data ends.
		/// </summary>
		Stream m_readerStream;
		/// <summary>
		/// Decompression stage of the chain, kept so its RemainingOffset can be read at the end of
		/// the item. It is null for zero-length items.
		/// </summary>
		CompressedStream m_compressedStream;
		/// <summary>
		/// CRC32 stage of the chain. It is null for WinZip AES items, which are verified by their
		/// authentication code instead.
		/// </summary>
		ChecksumStream m_checksumStream;
		SlidingWindowStream m_slidingWindowStream;
		/// <summary>
		/// Not null only while an AES-encrypted item is being read. ReadItemData uses that to
		/// decide whether to check the authentication code.
		/// </summary>
		AesEncryptionStream m_aesEncryptionStream;
		/// <summary>
		/// Set as the sliding window's DiscardedDataStream while an AES item is read and keyed with
		/// the AES authentication key. Its final hash is therefore computed over the bytes that
		/// pass through the window.
		/// </summary>
		SHA1Stream m_sha1Stream;
		BinaryReader m_binaryReader;
		/// <summary>
		/// Decides what each public method does when called. Unexpected states make ReadEndHeader
		/// throw and make ReadItemData return 0.
		/// </summary>
		ZipReaderState m_zipReaderState;

		/// <summary>
		/// Can be replaced by the InvalidPassword handler. The new value then also applies to later
		/// items.
		/// </summary>
		string m_encryptionPassword;
		/// <summary>
		/// Marker taken before anything is read. The distance from it is the number of bytes
		/// consumed since construction, which gives LocalHeaderOffset and the end header offsets.
		/// </summary>
		object m_innerStreamPosition;
		/// <summary>
		/// Marker at the start of the current item's data, placed after any encryption header. It
		/// is removed when the item's data ends.
		/// </summary>
		object m_startOfDataPosition;
		/// <summary>
		/// Bytes returned so far for the current item, reported by ByteProgression. It is reset to
		/// 0 after the item ends.
		/// </summary>
		long m_uncompressedSize;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="ZipReader"/> class.
		/// </summary>
		/// <param name="innerStream">A readable stream.</param>
		/// <exception cref="ArgumentNullException"><paramref name="innerStream"/> must not be null.</exception>
		public ZipReader(Stream innerStream) : this(innerStream, string.Empty)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ZipReader"/> class.
		/// </summary>
		/// <param name="innerStream">A readable stream.</param>
		/// <param name="encryptionPassword">A password to use to decrypt encrypted streams.</param>
		/// <exception cref="ArgumentNullException"><paramref name="innerStream"/> must not be null.</exception>
		public ZipReader(Stream innerStream, string encryptionPassword)
		{
			if (innerStream == null)
				throw new ArgumentNullException("innerStream");

			// Transient ends up set on exactly one layer above the caller's stream: on the sliding
			// window when the caller's stream can seek, otherwise on the PositionedStream wrapper.
			bool isTransient = true;

			if (!innerStream.CanSeek)
			{
				innerStream = new PositionedStream(innerStream) { Transient = true };
				isTransient = false;
			}

			// Each later stream, BinaryReader and marker sits on this one sliding window, so
			// header parsing and data reading share a single position.
			m_slidingWindowStream = new SlidingWindowStream(innerStream);
			m_slidingWindowStream.Transient = isTransient;
			// Taken at offset 0 before any byte is read. For example, after the first 4-byte
			// signature, GetRelativePosition on this marker gives 4.
			m_innerStreamPosition = m_slidingWindowStream.AddRelativePosition(0);
			m_binaryReader = new BinaryReader(m_slidingWindowStream);
			// In this state the first ReadItemLocalHeader call reads a signature before parsing a
			// header.
			m_zipReaderState = ZipReaderState.INTIALIZE_ZIP_READER;
			// The one-argument constructor passes an empty string. InitializeZipReader treats null
			// or empty as no password and raises InvalidPassword for encrypted items.
			m_encryptionPassword = encryptionPassword;
		}

		#endregion

		#region Destructors

		/// <include file='Documentation/MelmetoDocumentation.xml' path='MelmetoDocumentation/Destructors/DestructorMethods[@name="Default"]/*'/>
		~ZipReader()
		{
			// With false, Dispose only clears fields and closes none of the streams.
			Dispose(false);
		}

		#endregion

		#region Public properties

		/// <summary>
		/// Gets or sets the encryption password.
		/// </summary>
		/// <value>The encryption password.</value>
		public string EncryptionPassword
		{
			get { return m_encryptionPassword; }
			// The value is copied onto each header read after the change and used when building
			// the next decoding chain. A chain already built is not rebuilt.
			set { m_encryptionPassword = value; }
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Reads an item's local header in a zip file and returns a <see cref="ZipItemLocalHeader"/>.
		/// </summary>
		/// <returns>A <see cref="ZipItemLocalHeader"/> object.</returns>
		/// <example>
		/// <para>Here is an example on how to use the ZipReader.</para>
		/// <code>
		/// ZipReader zipReader = null;
		/// 
		/// try
		/// {
		///    // Open inputStream with a readable stream.
		///    zipReader = new ZipReader(inputStream);
		///    zipReader.ByteProgression += delegate(object sender, ZipReaderByteProgressionEventArgs e)
		///    {
		///       // Handle progression.
		///    };
		/// 
		///    zipReader.InvalidPassword += delegate(object sender, ZipReaderInvalidPasswordEventArgs)
		/// 	  {
		/// 	     // Handle invalid password.
		///    };
		/// 
		///    // loop until all of the items are read (local header returned is null).
		///    ZipItemLocalHeader itemLocalHeader = zipReader.ReadItemLocalHeader();
		///    while (itemLocalHeader != null)
		///    {
		///       // Display some properties for each local headers.
		///       System.Console.WriteLine("FileName: " + itemLocalHeader.FileName);
		///       System.Console.WriteLine("Last write time: " + itemLocalHeader.LastWriteTime);
		///       System.Console.WriteLine("Compression method: " + itemLocalHeader.CompressionMethod);
		/// 
		///       // Create a output stream to extract item data to (use itemLocalHeader.FileName...).
		///       using (Stream fileStream = new MemoryStream())
		///       {
		///          int blockSize = 4096;
		///          byte[] buffer = new byte[blockSize];
		///          int bytesRead = zipReader.ReadItemData(buffer, 0, blockSize);
		/// 
		///          // read all item data until all bytes have been read.
		///          while (bytesRead > 0)
		///          {
		///             fileStream.Write(buffer, 0, bytesRead);
		///             bytesRead = zipReader.ReadItemData(buffer, 0, blockSize);
		///          }
		///       }
		/// 
		///       // Get next item in the stream.
		///       itemLocalHeader = zipReader.ReadItemLocalHeader();
		///    }
		/// }
		/// finally
		/// {
		///    // close the ZipReader.
		///    zipReader.Close();
		/// }
		/// </code>
		/// </example>
		/// <exception cref="ZipReaderException">If the ZipReader is not in a valid state.</exception>
		public ZipItemLocalHeader ReadItemLocalHeader()
		{
			// Loops past folder entries, so a call returns only a non-folder header, or null once
			// a central, zip64 or end signature is reached.
			do
			{
				// A signature still has to be read at the start of the archive and after a folder,
				// since no ReadItemData call found the next header. The state check comes first,
				// so the null header on the first call is never touched.
				if (m_zipReaderState == ZipReaderState.INTIALIZE_ZIP_READER || m_currentZipItemLocalHeader.IsFolder)
				{
					ZipSignatureType signature = ReadSignature();

					switch (signature)
					{
						case ZipSignatureType.CentralHeader:
							// Items are over. The stream now sits just after the central header
							// signature, which is where ReadEndHeader begins parsing.
							m_zipReaderState = ZipReaderState.READ_CENTRAL_HEADER;
							CentralHeaderReached();
							return null;
						case ZipSignatureType.Zip64EndHeader:
							m_zipReaderState = ZipReaderState.READ_ZIP64_ENDHEADER;
							return null;
						case ZipSignatureType.Zip64EndHeaderLocator:
							m_zipReaderState = ZipReaderState.READ_ZIP64_ENDHEADER_LOCATOR;
							return null;
						case ZipSignatureType.EndHeader:
							m_zipReaderState = ZipReaderState.READ_ENDHEADER;
							return null;
						case ZipSignatureType.LocalHeader:
							m_zipReaderState = ZipReaderState.READ_LOCAL_HEADER;
							break;
						default:
							// A DataDescriptor signature or unknown bytes here mean the stream is
							// not at an item boundary.
							throw new ZipReaderException("Unable to find file LocalHeader or CentralDirectory signature of zip file.");
					}
				}
				else if (m_zipReaderState == ZipReaderState.READ_CENTRAL_HEADER ||
					 m_zipReaderState == ZipReaderState.READ_ZIP64_ENDHEADER ||
					 m_zipReaderState == ZipReaderState.READ_ZIP64_ENDHEADER_LOCATOR ||
					 m_zipReaderState == ZipReaderState.READ_ENDHEADER)
				{
					// ReadItemData's header search reached the end records, so repeated calls keep
					// returning null without reading.
					CentralHeaderReached();
					return null;
				}

				// In other states the signature was already consumed, either by ReadItemData's
				// search or by the branch above, so parsing starts at the header body.
				m_currentItemInfo = new ReaderWriterItemInfo();
				DoReadItemLocalHeader(m_currentItemInfo);
				m_currentZipItemLocalHeader = new ZipItemLocalHeader(m_currentItemInfo);
				m_currentZipItemLocalHeader.EncryptionPassword = m_encryptionPassword;
				// May raise InvalidPassword and may throw for unsupported methods, a missing
				// password or a bad LZMA setup.
				InitializeZipReader(m_currentItemInfo);
				m_zipReaderState = ZipReaderState.READING_DATA;

				// An encrypted folder is followed by a data descriptor. It is consumed here and
				// the state is reset, so the next loop pass reads a fresh signature.
				if (m_currentZipItemLocalHeader.IsFolder && m_currentItemInfo.Encrypted)
				{
					ZipSignatureType signature = ReadSignature();

					if (signature != ZipSignatureType.DataDescriptor)
					{
						throw new ZipReaderException("Unable to read the DataDescriptor for the encrypted folder.");
					}

					m_zipReaderState = ZipReaderState.READ_DATA_DESCRIPTOR;
					ReadItemDataDescriptorHeader(m_currentItemInfo);
					m_zipReaderState = ZipReaderState.INTIALIZE_ZIP_READER;
				}
			}
			while (m_currentZipItemLocalHeader.IsFolder);

			return m_currentZipItemLocalHeader;
		}

		/// <summary>
		/// Reads bytes from the current item of a zip file and writes the bytes into <paramref name="buffer"/>.
		/// </summary>
		/// <param name="buffer">An array of bytes to receive data from the stream.</param>
		/// <param name="offset">The location in <paramref name="buffer"/> at which to begin writing data.</param>
		/// <param name="count">The maximum number of bytes to read.</param>
		/// <returns>The number of bytes read.</returns>
		/// <example>
		/// <para>Here is an example on how to use the ZipReader.</para>
		/// <code>
		/// ZipReader zipReader = null;
		/// 
		/// try
		/// {
		///    // Open inputStream with a readable stream.
		///    zipReader = new ZipReader(inputStream);
		///    zipReader.ByteProgression += delegate(object sender, ZipReaderByteProgressionEventArgs e)
		///    {
		///       // Handle progression.
		///    };
		/// 
		///    zipReader.InvalidPassword += delegate(object sender, ZipReaderInvalidPasswordEventArgs)
		/// 	  {
		/// 	     // Handle invalid password.
		///    };
		/// 
		///    // loop until all of the items are read (local header returned is null).
		///    ZipItemLocalHeader itemLocalHeader = zipReader.ReadItemLocalHeader();
		///    while (itemLocalHeader != null)
		///    {
		///       // Display some properties for each local headers.
		///       System.Console.WriteLine("FileName: " + itemLocalHeader.FileName);
		///       System.Console.WriteLine("Last write time: " + itemLocalHeader.LastWriteTime);
		///       System.Console.WriteLine("Compression method: " + itemLocalHeader.CompressionMethod);
		/// 
		///       // Create a output stream to extract item data to.
		///       using (Stream fileStream = new MemoryStream())
		///       {
		///          int blockSize = 4096;
		///          byte[] buffer = new byte[blockSize];
		///          int bytesRead = zipReader.ReadItemData(buffer, 0, blockSize);
		/// 
		///          // read all item data until all bytes have been read.
		///          while (bytesRead > 0)
		///          {
		///             fileStream.Write(buffer, 0, bytesRead);
		///             bytesRead = zipReader.ReadItemData(buffer, 0, blockSize);
		///          }
		///       }
		/// 
		///       // Get next item in the stream.
		///       itemLocalHeader = zipReader.ReadItemLocalHeader();
		///    }
		/// }
		/// finally
		/// {
		///    // close the ZipReader.
		///    zipReader.Close();
		/// }
		/// </code>
		/// </example>
		/// <exception cref="ZipReaderException">If the ZipReader is not in a valid state.</exception>
		public int ReadItemData(byte[] buffer, int offset, int count)
		{
			// When no item's data is being read (before any header, or after the item ended),
			// nothing is read and 0 is returned. Extra calls at the end of an item are therefore
			// harmless.
			int bytesRead = 0;

			if (m_zipReaderState == ZipReaderState.READING_DATA)
			{
				// Bytes flow from the sliding window through the window or decryption stages, then
				// decompression, then the CRC stage.
				bytesRead = m_readerStream.Read(buffer, offset, count);
				m_uncompressedSize += bytesRead;

				// The end-of-item work runs once per item, because the state leaves READING_DATA
				// below.
				if (bytesRead == 0)
				{
					// Reports the final total before the checks, which can still throw.
					OnByteProgression();

					try
					{
						// The decompressor can read past the end of the compressed data into the
						// window. Seeking by its RemainingOffset puts the shared position at the
						// end of the compressed data, and the header search below depends on that.
						if (m_compressedStream != null)
						{
							try
							{
								int remainingOffset = m_compressedStream.RemainingOffset;
								m_slidingWindowStream.SeekFromCurrentPosition(remainingOffset);
							}
							catch (ArgumentOutOfRangeException)
							{
								throw new ZipReaderException("The sliding window is too small to reposition the stream after the compressed data.");
							}
						}

						if (m_aesEncryptionStream != null)
						{
							// Pushes the window's bytes from the start-of-data marker into the
							// SHA1 sink, so the hash covers all the encrypted data before it is
							// finalized.
							m_slidingWindowStream.FlushWindowToDiscardedDataStream(m_startOfDataPosition);
							byte[] computedCipherHash = m_sha1Stream.ComputeFinalHash();
							// The sink is detached before the stored code is read, so the code's
							// 10 bytes are not part of the hash.
							m_slidingWindowStream.DiscardedDataStream = null;
							m_sha1Stream.Close();
							m_sha1Stream = null;
							// Compares the first 10 bytes of the computed hash, byte by byte, with
							// the 10 bytes that follow the data.
							byte[] cipherHash = new byte[CipherHashLength];
							int bytesRemaining = m_slidingWindowStream.Read(cipherHash, 0, cipherHash.Length);

							if (bytesRemaining < cipherHash.Length)
							{
								throw new ZipReaderException("Could not read the AES authentication code.");
							}

							for (int i = 0; i < cipherHash.Length; ++i)
							{
								if (computedCipherHash[i] != cipherHash[i])
								{
									throw new ZipReaderException("The calculated AES authentication value does not match the value read from the zip file.");
								}
							}
						}
					}
					catch (ZipIOException ziox)
					{
						// Adds the item's file name to lower-level IO errors.
						throw new ZipReaderException(ziox.Message + " Item " + m_currentItemInfo.FileName + ".");
					}
					finally
					{
						// Runs whether the checks pass or throw, so the chain is closed and the
						// start-of-data marker is released either way.
						m_readerStream.Close();
						m_readerStream = null;
						m_aesEncryptionStream = null;
						m_compressedStream = null;
						m_slidingWindowStream.RemoveRelativePosition(m_startOfDataPosition);
						m_startOfDataPosition = null;
					}

					// A provisional state. The search overwrites it with the state for the
					// signature it actually finds.
					m_zipReaderState = ZipReaderState.READ_DATA_DESCRIPTOR;
					// Searches for a descriptor signature if the item has one, otherwise for the
					// next local header. If that fails it falls back to the central, zip64 and end
					// signatures.
					ReadNextHeaderInLastReadBuffer(m_currentItemInfo);

					if (m_currentItemInfo.HasDescriptorHeader)
					{
						// When a descriptor was expected but the search found another signature,
						// the archive does not match the header's flags.
						if (m_zipReaderState != ZipReaderState.READ_DATA_DESCRIPTOR)
						{
							throw new ZipReaderException("DataDescriptorHeader signature was expected but not found.");
						}

						// The descriptor supplies the real CRC and sizes, which the CRC check
						// below needs. The state then asks the next header call to read a fresh
						// signature.
						ReadItemDataDescriptorHeader(m_currentItemInfo);
						m_zipReaderState = ZipReaderState.INTIALIZE_ZIP_READER;
					}

					// The condition reduces to "not WinZip AES". Those items were already verified
					// by the authentication code.
					if (!m_currentItemInfo.Encrypted ||
					   (m_currentItemInfo.Encrypted &&
						 m_currentItemInfo.EncryptionMethod != EncryptionMethod.WinZipAes))
					{
						// Verify checksum.
						if (m_checksumStream.Checksum != (int)m_currentItemInfo.Crc32)
						{
							throw new ZipReaderException("The calculated CRC does not match the CRC written in the data descriptor header for item " + m_currentItemInfo.FileName + ".");
						}

						// The checksum stream is released only after a match.
						m_checksumStream = null;
					}

					m_uncompressedSize = 0;
				}
				else
				{
					OnByteProgression();
				}
			}

			return bytesRead;
		}

		/// <summary>
		/// Reads the ending headers of a zip file and returns a <see cref="ZipEndHeader"/>.
		/// </summary>
		/// <returns>A <see cref="ZipEndHeader"/> object, or null if the ending headers have already been read.</returns>
		/// <exception cref="InvalidOperationException">If the stream has not reached the ending header part of the zip file.</exception>
		/// <exception cref="ZipReaderException">If a signature that violates the Zip file format is found.</exception>
		public ZipEndHeader ReadEndHeader()
		{
			// Once the end header has been parsed, later calls return null.
			if (m_zipReaderState == ZipReaderState.IDLE)
				return null;

			// Every branch that continues the loop overwrites this value, so its starting value is
			// never used.
			ZipSignatureType signatureType = ZipSignatureType.CentralHeader;
			ZipEndHeader endHeader = new ZipEndHeader();
			// Central headers are parsed into this one reused object and thrown away. Parsing them
			// only moves the stream forward to the end records.
			ReaderWriterItemInfo itemInfo = new ReaderWriterItemInfo();

			// Each pass reads one record's body, then the next signature, and the switch below
			// maps that signature to the next state. Records are handled in the order they appear
			// in the stream.
			while (m_zipReaderState != ZipReaderState.IDLE)
			{
				if (m_zipReaderState == ZipReaderState.READ_CENTRAL_HEADER)
				{
					itemInfo.ReadCentralHeader(m_binaryReader, ReaderWriterItemInfo.AvailableExtraHeaders);
					signatureType = ReadSignature();
				}
				else if (m_zipReaderState == ZipReaderState.READ_ZIP64_ENDHEADER)
				{
					ReadZip64EndHeader(endHeader);
					signatureType = ReadSignature();
				}
				else if (m_zipReaderState == ZipReaderState.READ_ZIP64_ENDHEADER_LOCATOR)
				{
					ReadZip64EndHeaderLocator(endHeader);
					signatureType = ReadSignature();
				}
				else if (m_zipReaderState == ZipReaderState.READ_ENDHEADER)
				{
					ReadEndHeader(endHeader);
					EndHeaderReached();
					m_zipReaderState = ZipReaderState.IDLE;
				}
				else
				{
					// Reached when the reader is still before or inside the items, for example if
					// this is called before ReadItemLocalHeader returns null.
					throw new InvalidOperationException("The stream has not reached the ending header part of the zip file yet.");
				}

				if (m_zipReaderState != ZipReaderState.IDLE)
				{
					switch (signatureType)
					{
						case ZipSignatureType.CentralHeader:
							// Another central header keeps the same state, so the next pass parses
							// it too.
							break;
						case ZipSignatureType.Zip64EndHeader:
							m_zipReaderState = ZipReaderState.READ_ZIP64_ENDHEADER;
							break;
						case ZipSignatureType.Zip64EndHeaderLocator:
							m_zipReaderState = ZipReaderState.READ_ZIP64_ENDHEADER_LOCATOR;
							break;
						case ZipSignatureType.EndHeader:
							m_zipReaderState = ZipReaderState.READ_ENDHEADER;
							break;
						default:
							// A local header or data descriptor here would mean item data appears
							// after the central directory.
							throw new ZipReaderException("A signature that violates the Zip file format was found.");
					}
				}
			}

			return endHeader;
		}

		#endregion

		#region Internal methods

		/// <summary>
		/// Builds the current item's decoding chain and sets m_readerStream, m_compressedStream,
		/// m_checksumStream and, for AES items, the SHA1 sink. It may ask the InvalidPassword
		/// handler for a new password and rewind the window before trying again.
		/// </summary>
		internal void InitializeZipReader(ReaderWriterItemInfo itemInfo)
		{
			// The first emptiness check, made before any encryption header is consumed, with no
			// extra bytes skipped.
			bool isZeroLength = IsEmptyFile(itemInfo, 0);
			CompressionMethod compMethod = CompressionMethod.Deflated;
			bool isFolder;

			switch (itemInfo.CompressionMethod)
			{
				case ZipCompressionMethod.Deflated:
					compMethod = CompressionMethod.Deflated;
					break;
				case ZipCompressionMethod.Stored:
					// A folder is recognized only by a trailing Path.DirectorySeparatorChar, which
					// depends on the platform. A non-empty stored file whose size is deferred to a
					// descriptor is rejected, because its data end cannot be found without a size.
					isFolder = itemInfo.FileName.EndsWith(Path.DirectorySeparatorChar.ToString());
					if (!isFolder && itemInfo.HasDescriptorHeader && itemInfo.CompressedSize == 0 && !isZeroLength)
					{
						throw new ZipReaderException("Compression method Stored is not supported by " + this.GetType() + " when LocalHeader does not contains CompressedSize field (item " + itemInfo.FileName + ")");
					}
					compMethod = CompressionMethod.Stored;
					break;
				case ZipCompressionMethod.BWT:
					compMethod = CompressionMethod.BWT;
					break;
				case ZipCompressionMethod.BZip2:
					compMethod = CompressionMethod.BZip2;
					break;
				case ZipCompressionMethod.LZMA:
					compMethod = CompressionMethod.LZMA;
					break;
				case ZipCompressionMethod.PPMd:
					compMethod = CompressionMethod.PPMd;
					break;
				default:
					string name = null;
					// Enum.GetName returns null for an undefined numeric value, so the raw number
					// is shown instead.
					name = Enum.GetName(typeof(ZipCompressionMethod), itemInfo.CompressionMethod);
					throw new ZipReaderException("CompressionMethod " + (name ?? itemInfo.CompressionMethod.ToString()) + " not supported by ZipReader.");
			}

			Stream unzipStream = GetUnzipStream(itemInfo);
			m_aesEncryptionStream = null;
			// Marker before the encryption header, so each password retry can seek back and read
			// the header again.
			object originalPosition = m_slidingWindowStream.AddRelativePosition();

			if (itemInfo.Encrypted)
			{
				bool retry = false;

				do
				{
					retry = false;

					// With no password, the encryption setup is skipped and the InvalidPassword
					// handler is asked directly.
					if (string.IsNullOrEmpty(m_encryptionPassword))
					{
						retry = true;
					}

					if (!retry)
					{
						switch (itemInfo.EncryptionMethod)
						{
							case EncryptionMethod.Compatible:
								long cryptoKey = 0;

								if (itemInfo.HasDescriptorHeader)
								{
									// The check key comes from OriginalEncryptionKey for
									// descriptor items, otherwise from the high 16 bits of the
									// CRC. For example, a Crc32 of 0x12345678 gives 0x1234.
									cryptoKey = itemInfo.OriginalEncryptionKey;
								}
								else
								{
									cryptoKey = (itemInfo.Crc32 >> 16);
								}

								try
								{
									unzipStream = new ZCryptStream(unzipStream, m_encryptionPassword, cryptoKey, false);
								}
								catch (Utils.Exceptions.ZCryptException)
								{
									// try with encryption key without the zip headers
									try
									{
										cryptoKey = itemInfo.EncryptionKey;
										unzipStream.Close();
										unzipStream = null;
										long relativePosition = m_slidingWindowStream.GetRelativePosition(originalPosition);
										m_slidingWindowStream.SeekFromCurrentPosition(-relativePosition);

										unzipStream = GetUnzipStream(itemInfo);
										unzipStream = new ZCryptStream(unzipStream, m_encryptionPassword, cryptoKey, false);
									}
									catch (Utils.Exceptions.ZCryptException)
									{
										// invalid password exception
										retry = true;
									}
								}

								break;

							case EncryptionMethod.WinZipAes:
								try
								{
									// The AES stream throws InvalidDecryptionPasswordException
									// when the password does not match. Otherwise the keyed SHA1
									// sink is attached to the window so it collects the encrypted
									// bytes for the authentication check.
									unzipStream = m_aesEncryptionStream = new AesEncryptionStream(unzipStream, m_encryptionPassword, itemInfo.EncryptionStrength, false, false);
									m_sha1Stream = new SHA1Stream(null, m_aesEncryptionStream.AuthenticationKey);
									m_slidingWindowStream.DiscardedDataStream = m_sha1Stream;
								}
								catch (InvalidDecryptionPasswordException)
								{
									// invalid password exception
									retry = true;
								}
								break;
							default:
								string name = Enum.GetName(typeof(EncryptionMethod), itemInfo.EncryptionMethod);
								throw new ZipReaderException("Encryption method " + (name ?? itemInfo.EncryptionMethod.ToString()) + " is not supported by ZipReader.");
						}
					}

					// The handler gets an empty password and abort set to false. An abort or an
					// empty reply throws. Otherwise the new password is stored on the reader and
					// the header, the stream is rewound to the marker and rebuilt, and the loop
					// tries again.
					if (retry)
					{
						string password = string.Empty;
						bool abort = false;
						OnInvalidPassword(ref password, ref abort);

						if (abort || string.IsNullOrEmpty(password))
						{
							throw new ZipReaderException("Password exception for item " + itemInfo.FileName + ". ZipReader process aborted.");
						}

						m_encryptionPassword = password;
						m_currentZipItemLocalHeader.EncryptionPassword = password;
						// Reset Stream
						unzipStream.Close();
						unzipStream = null;
						m_aesEncryptionStream = null;
						long relativePosition = m_slidingWindowStream.GetRelativePosition(originalPosition);
						m_slidingWindowStream.SeekFromCurrentPosition(-relativePosition);

						unzipStream = GetUnzipStream(itemInfo);
					}
				}
				while (retry);
			}

			// The retry marker is dropped. The start-of-data marker is placed after the encryption
			// header, which is where the window flush for the AES hash starts.
			m_slidingWindowStream.RemoveRelativePosition(originalPosition);
			m_startOfDataPosition = m_slidingWindowStream.AddRelativePosition();
			int extraBytesToCheck;

			if (itemInfo.Encrypted && itemInfo.EncryptionMethod == EncryptionMethod.WinZipAes)
			{
				// For AES items, the emptiness peek skips the 10-byte code that would sit between
				// empty data and the next signature.
				extraBytesToCheck = CipherHashLength;
			}
			else
			{
				extraBytesToCheck = 0;
			}

			// A second check made after the encryption header has been consumed, so an item whose
			// only bytes are that header still counts as empty.
			isZeroLength = isZeroLength || IsEmptyFile(itemInfo, extraBytesToCheck);

			if (isZeroLength)
			{
				// An empty item is served by a zero-length window, with no decompressor, so
				// ReadItemData returns 0 on the first call.
				if (!unzipStream.CanSeek)
				{
					unzipStream = new PositionedStream(unzipStream);
				}

				unzipStream = new WindowStream(unzipStream, 0);
				m_compressedStream = null;
			}
			else
			{
				if (compMethod == CompressionMethod.LZMA)
				{
					long compressedSize;
					long uncompressedSize;

					// With a descriptor the sizes are unknown in advance, so LZMA data is accepted
					// only if it has an end-of-stream marker, and -1 is passed for both sizes.
					if (itemInfo.HasDescriptorHeader)
					{
						if (itemInfo.UsesLZMAEndOfStreamMarker)
						{
							compressedSize = -1;
							uncompressedSize = -1;
						}
						else
						{
							throw new ZipReaderException("Item: '" + itemInfo.FileName + "' has no LZMA end of data marker and an unknown compressed size. The operation cannot continue.");
						}
					}
					else
					{
						compressedSize = itemInfo.CompressedSize;
						uncompressedSize = itemInfo.UncompressedSize;
					}

					m_compressedStream = new CompressedStream(unzipStream, new ManagedLZMADecompressor(compressedSize, uncompressedSize, LZMAHeaderType.Zip));
				}
				else
				{
					m_compressedStream = new CompressedStream(unzipStream, compMethod, itemInfo.CompressionLevel);
				}

				m_compressedStream.Transient = false;
				unzipStream = m_compressedStream;
			}

			// AES items get no CRC stage. ReadItemData verifies their authentication code instead.
			if ((itemInfo.Encrypted && itemInfo.EncryptionMethod == EncryptionMethod.WinZipAes))
			{
				m_checksumStream = null;
				m_readerStream = unzipStream;
			}
			else
			{
				m_checksumStream = new ChecksumStream(unzipStream, ChecksumType.CRC32);
				m_readerStream = m_checksumStream;
			}
		}

		/// <summary>
		/// Decides whether an item has no data. It does if it has no descriptor and a zero
		/// compressed size, or if it is a WinZip AES item with vendor version 1 and a CRC of 0. For
		/// methods other than Stored, it also peeks past extraOffset bytes and treats the data as
		/// empty if the next header's signature starts right there. The position is restored
		/// through a temporary marker afterward.
		/// </summary>
		internal bool IsEmptyFile(ReaderWriterItemInfo itemInfo, int extraOffset)
		{
			bool isZeroLength = !itemInfo.HasDescriptorHeader && itemInfo.CompressedSize == 0;

			isZeroLength = isZeroLength ||
				(itemInfo.Crc32 == 0 &&
				 itemInfo.Encrypted && itemInfo.EncryptionMethod == EncryptionMethod.WinZipAes && itemInfo.EncryptionVendorVersion == 1);

			if (!isZeroLength)
			{
				ZipSignatureType signature = ZipSignatureType.EndHeader;

				if (itemInfo.CompressionMethod != ZipCompressionMethod.Stored)
				{
					object currentPosition = m_slidingWindowStream.AddRelativePosition();
					m_slidingWindowStream.SeekFromCurrentPosition(extraOffset);

					if (ReadSignature(out signature))
					{
						if (itemInfo.HasDescriptorHeader)
						{
							// With a descriptor, an empty item's data is followed immediately by
							// the descriptor signature. Without one, the peek expects the central
							// or end signature.
							isZeroLength = (signature == ZipSignatureType.DataDescriptor);
						}
						else
						{
							isZeroLength = (signature == ZipSignatureType.EndHeader ||
								 signature == ZipSignatureType.CentralHeader);
						}
					}

					// Returns to the marker, so the peek consumes nothing.
					m_slidingWindowStream.SeekFromCurrentPosition(currentPosition);
					m_slidingWindowStream.RemoveRelativePosition(currentPosition);
				}
			}

			return isZeroLength;
		}

		/// <summary>
		/// The handler's password and abort values are copied back only when a handler is attached.
		/// With none attached, the caller sees an empty password and throws.
		/// </summary>
		internal void OnInvalidPassword(ref string newPassword, ref bool abort)
		{
			EventHandler<ZipReaderInvalidPasswordEventArgs> passwordHandler = this.InvalidPassword;
			ZipReaderInvalidPasswordEventArgs e = new ZipReaderInvalidPasswordEventArgs(m_currentZipItemLocalHeader);
			e.NewPassword = newPassword;
			e.Abort = abort;

			if (passwordHandler != null)
			{
				passwordHandler(this, e);
				newPassword = e.NewPassword;
				abort = e.Abort;
			}
		}

		/// <summary>
		/// Reads 4 bytes and converts them with BitConverter, which uses the machine's byte order,
		/// to match a known signature. An unknown value returns false and leaves signatureType at
		/// LocalHeader.
		/// </summary>
		internal bool ReadSignature(out ZipSignatureType signatureType)
		{
			bool signatureFound = true;
			byte[] bytesBuff = new byte[4];
			Read(bytesBuff, 0, 4);
			uint signatureRead = BitConverter.ToUInt32(bytesBuff, 0);
			signatureType = ZipSignatureType.LocalHeader;

			switch (signatureRead)
			{
				case ReaderWriterConstants.CentralSignature:
					signatureType = ZipSignatureType.CentralHeader;
					break;
				case ReaderWriterConstants.DescriptorSignature:
					signatureType = ZipSignatureType.DataDescriptor;
					break;
				case ReaderWriterConstants.LocalSignature:
					signatureType = ZipSignatureType.LocalHeader;
					break;
				case ReaderWriterConstants.Zip64EndHeaderSignature:
					signatureType = ZipSignatureType.Zip64EndHeader;
					break;
				case ReaderWriterConstants.Zip64EndHeaderLocatorSignature:
					signatureType = ZipSignatureType.Zip64EndHeaderLocator;
					break;
				case ReaderWriterConstants.EndHeaderSignature:
					signatureType = ZipSignatureType.EndHeader;
					break;
				default:
					signatureFound = false;
					break;
			}

			return signatureFound;
		}

		/// <summary>
		/// Throwing form, used where a signature is required.
		/// </summary>
		internal ZipSignatureType ReadSignature()
		{
			ZipSignatureType signatureType;

			if (!ReadSignature(out signatureType))
			{
				throw new ZipReaderException("No zip header signature found.");
			}

			return signatureType;
		}

		internal void DoReadItemLocalHeader(ReaderWriterItemInfo itemInfo)
		{
			// The offset is bytes consumed since construction minus the 4-byte signature. For
			// example, a signature that ends at byte 1,234 gives an offset of 1,230. The first
			// item gives 4, which becomes 0.
			if (itemInfo.LocalHeaderOffset == 0)
			{
				long localHeaderOffset = m_slidingWindowStream.GetRelativePosition(m_innerStreamPosition);

				if (localHeaderOffset > 0)
				{
					localHeaderOffset -= 4; // remove signature size
					itemInfo.LocalHeaderOffset = localHeaderOffset;
				}
			}

			itemInfo.ReadLocalHeader(m_binaryReader, ReaderWriterItemInfo.AvailableExtraHeaders);
		}

		internal void ReadItemDataDescriptorHeader(ReaderWriterItemInfo itemInfo)
		{
			itemInfo.ReadDescriptorHeader(m_binaryReader);
		}

		internal void ReadZip64EndHeader(ZipEndHeader endHeader)
		{
			// Offset taken just after the signature. The fields below are read in record order;
			// recordSize is read only to move past it.
			endHeader.m_currentOffset = m_slidingWindowStream.GetRelativePosition(m_innerStreamPosition);
			ulong recordSize = ReadUInt64(); // size of zip64 endheader - 12
			ReadUInt16(); // version made by
			ReadUInt16(); // version needed to extract
			endHeader.m_currentDiskNumber = ReadUInt32(); // number of diskN for this file
			endHeader.m_centralDiskNumber = ReadUInt32(); // number of the disk with the start of the central directory
			endHeader.m_nbCentralOnCurrDisk = ReadUInt64();
			endHeader.m_nbCentralHeaders = ReadUInt64(); // number of CentralDirectory headers
			endHeader.m_centralDirSize = ReadUInt64(); // size of the central directory
			endHeader.m_centralDirOffset = (long)ReadUInt64(); // offset of start of central directory
		}

		/// <summary>
		/// The last field read is the locator's total disk count. Decrementing turns it into a
		/// zero-based index, so a total of 1 gives disk 0.
		/// </summary>
		internal void ReadZip64EndHeaderLocator(ZipEndHeader endHeader)
		{
			endHeader.m_zip64EndHeaderDisk = ReadUInt32();
			endHeader.m_zip64EndHeaderOffset = (long)ReadUInt64();
			endHeader.m_currentDiskNumber = ReadUInt32();

			if (endHeader.m_currentDiskNumber > 0u)
			{
				--endHeader.m_currentDiskNumber;
			}
		}

		internal void ReadEndHeader(ZipEndHeader endHeader)
		{
			// The classic end record uses 16-bit and 32-bit fields, which widen into the same
			// ZipEndHeader fields the zip64 record fills.
			endHeader.m_currentOffset = m_slidingWindowStream.GetRelativePosition(m_innerStreamPosition);
			endHeader.m_currentDiskNumber = ReadUInt16(); // number of diskN for this file
			endHeader.m_centralDiskNumber = ReadUInt16(); // number of the disk with the start of the central directory
			endHeader.m_nbCentralOnCurrDisk = ReadUInt16();
			endHeader.m_nbCentralHeaders = ReadUInt16(); // number of CentralDirectory headers
			endHeader.m_centralDirSize = ReadUInt32(); // size of the central directory
			endHeader.m_centralDirOffset = ReadUInt32(); // offset of start of central directory
			endHeader.m_zipCommentLength = ReadUInt16(); // zip comment length

			if (endHeader.m_zipCommentLength > 0)
			{
				// A short read of the comment throws instead of decoding a partial comment. The
				// bytes are decoded with the OEM encoding.
				byte[] zipCommentBytes = ReadBytes(endHeader.m_zipCommentLength);

				if (zipCommentBytes.Length != endHeader.m_zipCommentLength)
				{
					throw new EndOfStreamException("Unexpected end of stream while reading an ending header from a zip file.");
				}

				endHeader.m_zipComment = Utils.Strings.Encoding.OEMEncoding.GetString(zipCommentBytes, 0, zipCommentBytes.Length);
			}
		}

		internal void OnByteProgression()
		{
			if (ByteProgression != null)
			{
				ZipReaderByteProgressionEventArgs byteProgressionArgs = null;

				// When the header gives a size of 0, for example because it was deferred to a
				// descriptor, the event carries only the bytes read so far.
				if (m_currentItemInfo.UncompressedSize != 0)
				{
					byteProgressionArgs = new ZipReaderByteProgressionEventArgs(m_currentZipItemLocalHeader, m_uncompressedSize, m_currentItemInfo.UncompressedSize);
				}
				else
				{
					byteProgressionArgs = new ZipReaderByteProgressionEventArgs(m_currentZipItemLocalHeader, m_uncompressedSize);
				}

				ByteProgression(this, byteProgressionArgs);
				byteProgressionArgs = null;
			}
		}

		internal int Read(byte[] buffer, int offset, int count)
		{
			int read = 0;
			read = m_slidingWindowStream.Read(buffer, offset, count);

			return read;
		}

		internal void CentralHeaderReached()
		{
		}

		internal void EndHeaderReached()
		{
		}

		/// <summary>
		/// Searches forward from the current position for the wanted signature, then for the
		/// central, zip64 end, zip64 locator and end signatures, each search starting at the same
		/// marker. The first one found wins, so priority goes by this order and not by which
		/// signature comes first in the stream. The ref argument ends up as the signature found. If
		/// none is found, the stream is rewound and -1 is returned.
		/// </summary>
		internal long FindSignatureInBuffer(ref uint searchedSignature)
		{
			long newPosition = -1;
			object currentPosition = m_slidingWindowStream.AddRelativePosition();
			StreamSearcher searcher = new StreamSearcher(m_slidingWindowStream);

			if ((newPosition = FindSignatureInBuffer(searchedSignature, currentPosition, searcher)) <= -1L)
			{
				searchedSignature = ReaderWriterConstants.CentralSignature; // search CentralHeader
				if ((newPosition = FindSignatureInBuffer(searchedSignature, currentPosition, searcher)) <= -1L)
				{
					searchedSignature = ReaderWriterConstants.Zip64EndHeaderSignature; // search Zip64EndHeader
					if ((newPosition = FindSignatureInBuffer(searchedSignature, currentPosition, searcher)) <= -1L)
					{
						searchedSignature = ReaderWriterConstants.Zip64EndHeaderLocatorSignature; // search Zip64EndHeaderLocator
						if ((newPosition = FindSignatureInBuffer(searchedSignature, currentPosition, searcher)) <= -1L)
						{
							searchedSignature = ReaderWriterConstants.EndHeaderSignature; // search EndHeader
							newPosition = FindSignatureInBuffer(searchedSignature, currentPosition, searcher);
						}
					}
				}
			}

			if (newPosition < 0)
			{
				long relativePosition = m_slidingWindowStream.GetRelativePosition(currentPosition);
				m_slidingWindowStream.SeekFromCurrentPosition(-relativePosition);
			}

			m_slidingWindowStream.RemoveRelativePosition(currentPosition);

			return newPosition;
		}

		/// <summary>
		/// Rewinds to the starting marker before each search. On success it returns the stream's
		/// distance from the reader's start.
		/// </summary>
		long FindSignatureInBuffer(uint signature, object startingPosition, StreamSearcher searcher)
		{
			long newPosition;
			long searchRelativePosition = m_slidingWindowStream.GetRelativePosition(startingPosition);
			m_slidingWindowStream.SeekFromCurrentPosition(-searchRelativePosition);

			if (searcher.Find(signature))
			{
				newPosition = m_slidingWindowStream.GetRelativePosition(m_innerStreamPosition);
			}
			else
			{
				newPosition = -1L;
			}

			return newPosition;
		}

		/// <summary>
		/// Maps the signature found after an item's data to the next state. For example, when the
		/// last item's local header search fails but the central signature is found, the state
		/// becomes READ_CENTRAL_HEADER and the next header call returns null.
		/// </summary>
		internal long ReadNextHeaderInLastReadBuffer(ReaderWriterItemInfo itemInfo)
		{
			bool headerFound = false;
			long newPosition = 0;
			uint searchedSignature = 0;

			if (itemInfo.HasDescriptorHeader)
			{
				searchedSignature = ReaderWriterConstants.DescriptorSignature;
			}
			else
			{
				searchedSignature = ReaderWriterConstants.LocalSignature;
			}

			newPosition = FindSignatureInBuffer(ref searchedSignature);

			if (newPosition > -1L)
			{
				headerFound = true;
			}

			if (!headerFound)
			{
				throw new ZipReaderException("Unable to find Zip header: " + searchedSignature.ToString("X") + " (after item " + m_currentItemInfo.FileName + ")");
			}

			switch (searchedSignature)
			{
				case ReaderWriterConstants.CentralSignature:
					m_zipReaderState = ZipReaderState.READ_CENTRAL_HEADER;
					break;
				case ReaderWriterConstants.Zip64EndHeaderSignature:
					m_zipReaderState = ZipReaderState.READ_ZIP64_ENDHEADER;
					break;
				case ReaderWriterConstants.Zip64EndHeaderLocatorSignature:
					m_zipReaderState = ZipReaderState.READ_ZIP64_ENDHEADER_LOCATOR;
					break;
				case ReaderWriterConstants.EndHeaderSignature:
					m_zipReaderState = ZipReaderState.READ_ENDHEADER;
					break;
				case ReaderWriterConstants.DescriptorSignature:
					m_zipReaderState = ZipReaderState.READ_DATA_DESCRIPTOR;
					break;
				case ReaderWriterConstants.LocalSignature:
					m_zipReaderState = ZipReaderState.READ_LOCAL_HEADER;
					break;
				default:
					throw new ZipReaderException("Unexpected ZipReader state.");
			}

			return newPosition;
		}

		/// <summary>
		/// Each item's chain starts from a new TransientStream over the shared sliding window, not
		/// from the sliding window itself.
		/// </summary>
		internal Stream GetRawInnerStream()
		{
			Stream unzipStream = m_slidingWindowStream;
			unzipStream = new TransientStream(unzipStream);

			return unzipStream;
		}

		/// <summary>
		/// When sizes come from the local header, the data is bounded to the compressed size. For
		/// AES items the code is excluded: a compressed size of 1,034 gives a 1,024-byte window,
		/// and sizes under 10 throw. With a descriptor the stream is left open-ended, and the
		/// decompressor must find the end.
		/// </summary>
		internal Stream GetUnzipStream(ReaderWriterItemInfo itemInfo)
		{
			Stream unzipStream = GetRawInnerStream();

			if (!itemInfo.HasDescriptorHeader)
			{
				long streamLength = itemInfo.CompressedSize;

				if (itemInfo.Encrypted && itemInfo.EncryptionMethod == EncryptionMethod.WinZipAes)
				{
					if (streamLength < CipherHashLength)
					{
						throw new ZipReaderException("Compressed size of " + streamLength + "is invalid for item " + itemInfo.FileName + ".");
					}

					streamLength -= CipherHashLength;
				}

				unzipStream = new WindowStream(unzipStream, streamLength);
			}

			return unzipStream;
		}

		/// <summary>
		/// These helpers read through the shared BinaryReader, which decodes integers little-endian
		/// as the zip format stores them.
		/// </summary>
		internal ushort ReadUInt16()
		{
			return this.m_binaryReader.ReadUInt16();
		}

		internal uint ReadUInt32()
		{
			return this.m_binaryReader.ReadUInt32();
		}

		internal ulong ReadUInt64()
		{
			return this.m_binaryReader.ReadUInt64();
		}

		internal byte[] ReadBytes(int byteCount)
		{
			return m_binaryReader.ReadBytes(byteCount);
		}

		#endregion

		#region IDisposable Members

		/// <include file='Documentation/MelmetoDocumentation.xml' path='MelmetoDocumentation/DisposePatterns/BasicDispose/*'/>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <include file='Documentation/MelmetoDocumentation.xml' path='MelmetoDocumentation/DisposePatterns/Members[@name="Dispose"]/*'/>
		protected virtual void Dispose(bool explicitDispose)
		{
			if (m_slidingWindowStream != null)
			{
				if (explicitDispose)
				{
					try
					{
						if (m_readerStream != null)
							m_readerStream.Close();
					}
					catch
					{
					}

					try
					{
						if (m_checksumStream != null)
							m_checksumStream.Close();
					}
					catch
					{
					}

					try
					{
						if (m_compressedStream != null)
							m_compressedStream.Close();
					}
					catch
					{
					}

					try
					{
						if (m_slidingWindowStream != null)
							m_slidingWindowStream.Close();
					}
					catch
					{
					}
				}
				
				m_readerStream = null;
				m_checksumStream = null;
				m_compressedStream = null;
				m_encryptionPassword = null;
				m_currentZipItemLocalHeader = null;
				m_currentItemInfo = null;
				m_slidingWindowStream = null;
			}
		}

		#endregion
	}
}
