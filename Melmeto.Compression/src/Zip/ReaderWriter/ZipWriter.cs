/*
 * Writes a ZIP archive to a stream one item at a time, driven by a small state machine kept in
 * m_zipWriterState. A caller passes an item header to WriteItemLocalHeader and feeds bytes through
 * WriteItemData; the next header or CloseZipFile then finishes the previous item. Each local
 * header goes out before the item's CRC and sizes are known. The data then passes through a chain
 * of checksum, compression and optional encryption streams, and a data descriptor written
 * afterwards records the CRC and sizes. Every written item is kept in m_itemInfoList, so
 * CloseZipFile can append the central directory, the Zip64 end record, its locator and the classic
 * end record.
 */
namespace Melmeto.Compression.Zip.ReaderWriter
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using Melmeto.Compression.Compression;
    using Melmeto.Compression.Utils.Exceptions;
    using Melmeto.Compression.Utils.Streams;
    using Melmeto.Compression.Utils.Crc32;
    using Melmeto.Compression.Utils.Strings;
    using Melmeto.Compression.Utils.Dates;

    public class ZipWriter : IDisposable
    {
        /// <summary>
        /// Raised after every non-empty chunk passed to WriteItemData. It carries the current
        /// item's header and the running count of uncompressed bytes written for that item.
        /// </summary>
        public event EventHandler<ZipWriterByteProgressionEventArgs> ByteProgression;

        #region Private members

        /// <summary>
        /// Per-item compression method, level and encryption method. Each header accepted by
        /// WriteItemLocalHeader overwrites them, and InitializeZipWriter reads them when it builds
        /// the item's stream chain.
        /// </summary>
        private CompressionMethod m_compressionMethod = CompressionMethod.Deflated64;
        private CompressionLevel m_compressionLevel = CompressionLevel.Normal;
        private EncryptionMethod m_encryptionMethod = EncryptionMethod.Compatible;

        /// <summary>
        /// Moves from ACQUIRE_LOCAL_HEADER to WRITE_LOCAL_HEADER when a header is accepted, to
        /// WRITE_DATA on the first data write, and back to ACQUIRE_LOCAL_HEADER once the item is
        /// finished. CloseZipFile sets WRITE_CENTRAL_DIRECTORY, which refuses any further item.
        /// </summary>
        private ZipWriterState m_zipWriterState;

        private Stream m_innerStream;
        /// <summary>
        /// Password for the current item; a non-empty value marks the item as encrypted and adds an
        /// encryption layer to its chain.
        /// </summary>
        private string m_decryptionPassword;

        /// <summary>
        /// Uncompressed bytes accepted for the current item, and the bytes its data occupies in the
        /// output once the chain is closed. Both are reset to zero with each new header.
        /// </summary>
        private long m_uncompressedSize;
        private long m_compressedSize;

        /// <summary>
        /// Output position just past the current item's local header; the compressed size is
        /// measured from here.
        /// </summary>
        private long m_streamPositionBeforeCompression;
        /// <summary>
        /// Layers of the current item's write chain. Data goes into m_zipWriterStream, the top
        /// layer, which is the checksum stream, or for WinZipAes items the compressed stream
        /// directly.
        /// </summary>
        private CompressedStream m_compressedStream = null;
        private ChecksumStream m_checksumStream = null;
        private Stream m_zipWriterStream = null;

        /// <summary>
        /// Items in the order their local headers were written; the central directory lists them in
        /// this same order. Dispose sets it to null, which marks the writer as disposed.
        /// </summary>
        private List<ReaderWriterItemInfo> m_itemInfoList;

        /// <summary>
        /// Start position and byte length of the central directory. WriteCentralHeader fills them,
        /// and both end records copy them.
        /// </summary>
        private long m_centralDirectoryOffset;
        private long m_centralDirectorySize;

        private ZipItemLocalHeader m_currentZipItemLocalHeader;
        private ReaderWriterItemInfo m_currentItemInfo = null;

        /// <summary>
        /// Set once CloseZipFile has completed, so later calls, including the one made by Dispose,
        /// return at once.
        /// </summary>
        private bool m_zipFileClosed = false;

        #endregion

        #region Constructors and Destructors

        public ZipWriter(Stream innerStream)
        {
            if (innerStream == null)
            {
                throw new ArgumentNullException("innerStream");
            }

            // Header offsets and each item's compressed size are all read from
            // m_innerStream.Position, so a stream that cannot seek is wrapped in PositionedStream
            // before it is stored.
            if (!innerStream.CanSeek)
            {
                innerStream = new PositionedStream(innerStream);
            }

            m_innerStream = innerStream;
            m_itemInfoList = new List<ReaderWriterItemInfo>();

            m_uncompressedSize = 0;
            m_centralDirectorySize = 0;

            m_zipWriterState = ZipWriterState.ACQUIRE_LOCAL_HEADER;
        }

        /// <summary>
        /// The finalizer passes false, so Dispose only clears references and writes nothing to the
        /// output.
        /// </summary>
        ~ZipWriter()
        {
            Dispose(false);
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Finishes whatever item is pending, then validates the given header, if any, and makes it
        /// the current item. The new header is not written here. It is written by the first
        /// WriteItemData call, or, if no data arrives, by the next call of this method or by
        /// CloseZipFile. Passing null only finishes the pending item, which is how CloseZipFile
        /// flushes the last one.
        /// </summary>
        public void WriteItemLocalHeader(ZipItemLocalHeader zipItemLocalHeader)
        {
            // A header was accepted but no data was written. The item is emitted as a stored entry
            // with zero sizes and a zero CRC, whatever its header asked for.
            if (m_zipWriterState == ZipWriterState.WRITE_LOCAL_HEADER)
            {
                // Local headers with size 0 and no compression and no encryption 
                // indentifies a directory.
                m_currentItemInfo.Streaming = false;
                m_currentItemInfo.Encrypted = false;
                m_currentItemInfo.HasDescriptorHeader = false;
                m_currentItemInfo.CompressionMethod = ZipCompressionMethod.Stored;
                m_currentItemInfo.CompressionLevel = CompressionLevel.Normal;
                m_currentItemInfo.Crc32 = 0;
                m_currentItemInfo.CompressedSize = 0;
                m_currentItemInfo.UncompressedSize = 0;

                // Write the directory's local header and add it to the list of 
                // existing directories.
                m_currentItemInfo.LocalHeaderOffset = m_innerStream.Position;
                // LocalHeaderOffset is read just before this write, so it points at the header's
                // first byte, which the central directory entry needs later.
                byte[] localHeader = m_currentItemInfo.WriteLocalHeader(ReaderWriterItemInfo.AvailableExtraHeaders);
                m_innerStream.Write(localHeader, 0, localHeader.Length);
                m_itemInfoList.Add(m_currentItemInfo);

                m_zipWriterState = ZipWriterState.ACQUIRE_LOCAL_HEADER;
            }
            // If WriteItemData has been called, then the descriptor header is used
            // to add info about the written data.
            else if (m_zipWriterState == ZipWriterState.WRITE_DATA)
            {
                // The previous item's chain is closed and its descriptor written before any new
                // header is taken. This keeps its data, its descriptor and the next local header
                // in order in the output.
                m_zipWriterState = ZipWriterState.WRITE_DATA_DESCRIPTOR;
                WriteItemDataDescriptor(m_currentItemInfo);
                m_zipWriterState = ZipWriterState.ACQUIRE_LOCAL_HEADER;
            }

            // Stop here if we're not interested in a new file.
            if (zipItemLocalHeader == null)
            {
                return;
            }

            // After CloseZipFile the state is WRITE_CENTRAL_DIRECTORY, so adding an item throws
            // here.
            if (m_zipWriterState == ZipWriterState.WRITE_CENTRAL_DIRECTORY)
            {
                throw new InvalidOperationException("The Zip file has been completed. No new items can be added.");
            }

            #region Methods and encoding setup

            // These settings are copied before FileName is checked. By this point any previous
            // item is already finished and the state is ACQUIRE_LOCAL_HEADER, so a rejected header
            // leaves no item pending.
            m_compressionMethod = zipItemLocalHeader.CompressionMethod;
            m_compressionLevel = zipItemLocalHeader.CompressionLevel;
            m_encryptionMethod = zipItemLocalHeader.EncryptionMethod;
            m_decryptionPassword = zipItemLocalHeader.EncryptionPassword;

            if (string.IsNullOrEmpty(zipItemLocalHeader.FileName))
            {
                throw new ArgumentNullException("FileName can't be null or empty.");
            }

            #endregion

            #region Local header saving

            m_currentZipItemLocalHeader = zipItemLocalHeader;
            // A fresh item info is built for each header; the code below sets its flags and
            // methods from the copied settings.
            m_currentItemInfo = new ReaderWriterItemInfo(zipItemLocalHeader);
            m_currentItemInfo.FileComment = zipItemLocalHeader.Comment;
            m_currentItemInfo.IsFolder = zipItemLocalHeader.IsFolder;

            // The counters restart for each item, so progress events and recorded sizes count only
            // this item's bytes.
            m_compressedSize = 0;
            m_uncompressedSize = 0;

            m_currentItemInfo.CompressionLevel = m_compressionLevel;

            // Encryption
            if (!string.IsNullOrEmpty(m_decryptionPassword))
                m_currentItemInfo.Encrypted = true;

            // Encrypted is set only when a password is present. EncryptionMethod is recorded
            // either way, but InitializeZipWriter uses it to build a cipher only when there is a
            // password.
            m_currentItemInfo.EncryptionMethod = m_encryptionMethod;

            // Compression
            switch (m_compressionMethod)
            {
                // Maps the library's compression choice to the value stored in the ZIP headers.
                case CompressionMethod.Stored:
                    m_currentItemInfo.CompressionMethod = ZipCompressionMethod.Stored;
                    break;
                case CompressionMethod.Deflated:
                    m_currentItemInfo.CompressionMethod = ZipCompressionMethod.Deflated;
                    break;
                case CompressionMethod.BWT:
                    m_currentItemInfo.CompressionMethod = ZipCompressionMethod.BWT;
                    break;

                case CompressionMethod.BZip2:
                    m_currentItemInfo.CompressionMethod = ZipCompressionMethod.BZip2;
                    break;
                case CompressionMethod.LZMA:
                    m_currentItemInfo.CompressionMethod = ZipCompressionMethod.LZMA;
                    break;
                case CompressionMethod.PPMd:
                    m_currentItemInfo.CompressionMethod = ZipCompressionMethod.PPMd;
                    break;
                // Any method other than the six listed throws ZipWriterException naming the enum
                // member, or giving its numeric text when it has no name.
                default:
                    string name = null;
                    name = Enum.GetName(typeof(CompressionMethod), m_compressionMethod);
                    throw new ZipWriterException("Compression method " + (name ?? m_compressionMethod.ToString()) + " is not supported by " + this.GetType());
            }

            #endregion

            // The header now waits in m_currentItemInfo; nothing for this item has been written to
            // the output yet.
            m_zipWriterState = ZipWriterState.WRITE_LOCAL_HEADER;
        }

        /// <summary>
        /// Writes count bytes of the current item's uncompressed data. On the first non-empty call
        /// after a header, it writes the local header, records the item and builds the stream
        /// chain; later calls only push bytes. A null buffer or a count of zero or less returns
        /// before any check, so it never triggers the local header. Example: chunks of 8192, 8192
        /// and 100 bytes raise progress with 8192, 16384 and 16484.
        /// </summary>
        public void WriteItemData(byte[] buffer, int offset, int count)
        {
            // Can't write anything to the Zip stream. We're probably in WRITE_CENTRAL_HEADERS mode.
            if (buffer == null || count <= 0)
                return;

            // Folder items stay in WRITE_LOCAL_HEADER until the next header or CloseZipFile, which
            // writes them as zero-length entries.
            if (m_currentItemInfo.IsFolder)
            {
                throw new ZipWriterException("A folder item cannot have any data.");
            }


            if (m_zipWriterState == ZipWriterState.WRITE_LOCAL_HEADER)
            {
                // Flush so we can get the final position of the local header.
                m_innerStream.Flush();
                m_currentItemInfo.LocalHeaderOffset = m_innerStream.Position;

                // Write the local header since we don't have the final Crc, compressed and uncompressed size
                byte[] localHeader = m_currentItemInfo.WriteLocalHeader(ReaderWriterItemInfo.AvailableExtraHeaders);
                m_innerStream.Write(localHeader, 0, localHeader.Length);

                // Add the ItemInfo locally.
                m_itemInfoList.Add(m_currentItemInfo);

                // Every byte the chain writes after this position, until the chain is closed,
                // counts toward the item's compressed size.
                m_streamPositionBeforeCompression = m_innerStream.Position;

                InitializeZipWriter(m_currentItemInfo);

                m_zipWriterState = ZipWriterState.WRITE_DATA;
            }

            // In any state other than WRITE_DATA, such as after the item was already finished, the
            // call throws.
            if (m_zipWriterState != ZipWriterState.WRITE_DATA)
            {
                throw new InvalidOperationException("You must call WriteItemLocalHeader() before calling WriteItemData().");
            }

            // The caller's count is added before compression, so this becomes the uncompressed
            // size stored in the descriptor.
            m_uncompressedSize += count;
            m_zipWriterStream.Write(buffer, offset, count);
            OnByteProgression(m_uncompressedSize);
        }

        /// <summary>
        /// Copies a stream in chunks of 8192 bytes until Read returns 0. Each chunk goes through
        /// the array overload, so the first chunk writes the local header and every chunk raises a
        /// progress event. An empty stream writes nothing, so the item is later finished as a
        /// zero-length entry.
        /// </summary>
        public void WriteItemData(Stream itemData)
        {
            byte[] itemDataBuffer = new byte[4096 << 1];
            int i;
            while ((i = itemData.Read(itemDataBuffer, 0, itemDataBuffer.Length)) > 0)
            {
                WriteItemData(itemDataBuffer, 0, i);
            }
        }

        public void CloseZipFile()
        {
            this.CloseZipFile(null);
        }

        /// <summary>
        /// Finishes the pending item, then appends the central directory, the Zip64 end record, a
        /// locator pointing at that record, and the classic end record, in that order. It then
        /// flushes and releases the output. A null endHeader is replaced by a default one, and a
        /// second call after success returns at once.
        /// </summary>
        public void CloseZipFile(ZipEndHeader endHeader)
        {
            if (m_zipFileClosed)
            {
                return;
            }
            if (endHeader == null)
            {
                endHeader = new ZipEndHeader();
            }

            WriteItemLocalHeader(null);
            // Set after the pending item is finished, so WriteItemLocalHeader refuses new items
            // from now on.
            m_zipWriterState = ZipWriterState.WRITE_CENTRAL_DIRECTORY;

            WriteCentralHeader();
            // The Zip64 record's start position is kept so that the locator written next can point
            // back to it.
            ulong zip64EndHeaderPosition = WriteZip64EndHeader();
            WriteZip64EndHeaderLocator(zip64EndHeaderPosition);
            WriteZipEndHeader(endHeader);
            CloseInnerStreams();
            m_itemInfoList.Clear();
            m_zipFileClosed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// On explicit disposal it closes the archive, discarding any exception, and then drops all
        /// references. From the finalizer it only drops references. A null m_itemInfoList means
        /// this already ran, so repeated calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool explicitDispose)
        {
            if (m_itemInfoList != null)
            {
                if (explicitDispose)
                {
                    try
                    {
                        // Exceptions are swallowed so that Dispose does not throw; a caller that
                        // needs to see write failures calls CloseZipFile before disposing.
                        CloseZipFile();
                    }
                    catch
                    {
                        // The user decided to close the writer unexplicitely.
                    }
                }

                m_zipWriterStream = null;
                m_compressedStream = null;
                m_checksumStream = null;
                m_innerStream = null;
                m_currentZipItemLocalHeader = null;

                m_currentItemInfo = null;
                m_decryptionPassword = null;
                m_itemInfoList = null;
            }
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Closes the item chain and flushes m_innerStream, ignoring errors from either step. This
        /// method never closes m_innerStream itself, only drops the reference to it.
        /// </summary>
        internal void CloseInnerStreams()
        {
            try
            {
                if (m_zipWriterStream != null)
                {
                    m_zipWriterStream.Close();
                }
            }
            catch
            {
            }

            m_zipWriterStream = null;
            m_compressedStream = null;
            m_checksumStream = null;

            try
            {
                if (m_innerStream != null)
                {
                    m_innerStream.Flush();
                }
            }
            catch
            {
            }
            finally
            {
                m_innerStream = null;
            }
        }

        /// <summary>
        /// Builds the write chain for one item from the bottom up. Data written to
        /// m_zipWriterStream passes through the CRC-32 checksum (skipped for WinZipAes), then
        /// compression, then encryption when a password is set, then a TransientStream into
        /// m_innerStream. The checksum therefore sees uncompressed bytes, and encryption sees
        /// compressed bytes.
        /// </summary>
        internal void InitializeZipWriter(ReaderWriterItemInfo itemInfo)
        {
            // TransientStream wraps the Stream and doesn't close it.
            Stream currentStream = new TransientStream(m_innerStream);
            // Encryption layers are added only when a password is set. The kind comes from
            // itemInfo.EncryptionMethod, and any kind other than the two handled throws
            // ZipWriterException.
            if (!String.IsNullOrEmpty(m_decryptionPassword))
            {
                switch (itemInfo.EncryptionMethod)
                {
                    // A special encryption algorithm that only uses a 32-bit CRC for password checking, 
                    // and is not very secure.

                    case EncryptionMethod.Compatible:
                    {
                        ushort dosTime = 0;
                        ushort dosDate = 0;
                        // The item's last-modified time is converted to DOS form, and the time
                        // half is passed to ZCryptStream.
                        Dates.ToDosDateTime(itemInfo.LastModifiedDateTime, out dosDate, out dosTime);

                        // Wrapping it fully
                        currentStream = new ZCryptStream(currentStream, m_decryptionPassword, dosTime, true, true);
                        break;
                    }
                    case EncryptionMethod.WinZipAes:
                    {
                        currentStream = new AesEncryptionStream(currentStream, m_decryptionPassword, itemInfo.EncryptionStrength, true);
                        break;
                    }
                    default:
                        string name = null;
                        name = Enum.GetName(typeof(EncryptionMethod), itemInfo.EncryptionMethod);
                        throw new ZipWriterException("Encryption method " + (name ?? itemInfo.EncryptionMethod.ToString()) + " is not supported by " + this.GetType());
                }
            }

            // LZMA goes through ManagedLZMACompressor with a Zip header type; every other method
            // is passed to CompressedStream by its enum value.
            if (m_compressionMethod == CompressionMethod.LZMA)
            {
                m_compressedStream = new CompressedStream(currentStream, new ManagedLZMACompressor(m_compressionLevel, LZMAHeaderType.Zip));
            }
            else
            {
                m_compressedStream = new CompressedStream(currentStream, m_compressionMethod, m_compressionLevel);
            }

            // Encrypted is true only when a password was given, so this branch covers exactly the
            // items that received an AES layer above.
            if (itemInfo.Encrypted &&
                itemInfo.EncryptionMethod == EncryptionMethod.WinZipAes)
            {
                // The ChecksumStream is kept null in this case since WinZipAes has no 32-bit CRC
                // so the value is empty.
                m_checksumStream = null;

                m_zipWriterStream = m_compressedStream;
            }
            else
            {
                m_checksumStream = new ChecksumStream(m_compressedStream, ChecksumType.CRC32);
                m_zipWriterStream = m_checksumStream;
            }
        }

        /// <summary>
        /// Finishes the current item's data. It closes the chain, takes the compressed size as the
        /// distance from the end of the local header to the current position, reads the CRC and
        /// appends the descriptor. Example: the header ends at 1000 and the output is at 1850 after
        /// closing, so CompressedSize is 850, including any bytes added by the encryption layer.
        /// </summary>
        internal void WriteItemDataDescriptor(ReaderWriterItemInfo itemInfo)
        {
            // Closed before the position is read, so bytes still held in the chain are written out
            // before the size is measured.
            m_zipWriterStream.Close();
            m_zipWriterStream = null;

            m_compressedSize = m_innerStream.Position - m_streamPositionBeforeCompression;
            itemInfo.CompressedSize = m_compressedSize;
            itemInfo.UncompressedSize = m_uncompressedSize;

            // Uses the resulting CRC
            if (m_checksumStream != null)
            {
                // For WinZipAes items the checksum stream is null, so this writer does not assign
                // Crc32.
                itemInfo.Crc32 = (uint)m_checksumStream.Checksum;
            }

            m_zipWriterState = ZipWriterState.WRITE_DATA_DESCRIPTOR;
            byte[] descriptorHeader = itemInfo.WriteDescriptorHeader();
            m_innerStream.Write(descriptorHeader, 0, descriptorHeader.Length);
        }

        /// <summary>
        /// Writes one central directory entry per recorded item, in the order the items were
        /// started, now carrying their final sizes and CRCs. The bytes written are summed into
        /// m_centralDirectorySize, and any failure is rethrown as ZipWriterException wrapping the
        /// original.
        /// </summary>
        internal void WriteCentralHeader()
        {
            // Offset for central directories.
            m_centralDirectoryOffset = m_innerStream.Position;
            m_centralDirectorySize = 0;
            byte[] buff;

            foreach (ReaderWriterItemInfo zipItem in m_itemInfoList)
            {
                try
                {
                    buff = zipItem.WriteCentralHeader(ReaderWriterItemInfo.AvailableExtraHeaders);
                    m_innerStream.Write(buff, 0, buff.Length);
                    m_centralDirectorySize += buff.Length;
                }
                catch (Exception ex)
                {
                    throw new ZipWriterException("Error while writing central header.", ex);
                }
            }
        }

        /// <summary>
        /// Builds the locator in memory so that it reaches the output in a single Write call;
        /// BinaryWriter writes the values little-endian. zip64EndHeaderOffset is the position
        /// returned by WriteZip64EndHeader.
        /// </summary>
        internal void WriteZip64EndHeaderLocator(ulong zip64EndHeaderOffset)
        {
            byte[] locator64Header = null;
            using (MemoryStream ms = new MemoryStream())
            {
                BinaryWriter writer = new BinaryWriter(ms);
                try
                {
                    writer.Write(ReaderWriterConstants.Zip64EndHeaderLocatorSignature);
                    writer.Write((uint)0);
                    writer.Write(zip64EndHeaderOffset);
                    writer.Write((uint)1);
                }
                finally
                {
                    // Closing the writer also closes the MemoryStream, but ToArray still returns
                    // its contents after the stream is closed.
                    writer.Close();
                }
                locator64Header = ms.ToArray();
            }
            m_innerStream.Write(locator64Header, 0, locator64Header.Length);
        }

        // Returns the Zip64EndHeader's position.
        internal ulong WriteZip64EndHeader()
        {
            byte[] end64Header = null;
            ulong position = 0;

            using (MemoryStream ms = new MemoryStream())
            {
                BinaryWriter writer = new BinaryWriter(ms);
                try
                {
                    position = (ulong)m_innerStream.Position;

                    writer.Write(ReaderWriterConstants.Zip64EndHeaderSignature);
                    writer.Write((ulong)44);
                    writer.Write((ushort)ZipVersionField.VerZip64);
                    writer.Write((ushort)ZipVersionField.VerZip64);
                    writer.Write((uint)0);                          // Number of the disk containing this header.
                    writer.Write((uint)0);                          // Number of the disk containing the central directory.
                    writer.Write((ulong)m_itemInfoList.Count);      // Number of items that are located on the current disk.
                    writer.Write((ulong)m_itemInfoList.Count);      // Total number of items in the archive.
                    writer.Write((ulong)m_centralDirectorySize);    // Size of the central directory on the current disk.
                    writer.Write((ulong)m_centralDirectoryOffset);  // Offset, in bytes, from the starting disk of the central directory
                                                                    // to the end of central directory.
                }
                finally
                {
                    writer.Close();
                }

                end64Header = ms.ToArray();
            }
            m_innerStream.Write(end64Header, 0, end64Header.Length);

            return position;
        }

        /// <summary>
        /// Writes the classic end record last, with counts, size and offset passed through
        /// ItemHeader.SafeUInt16 and SafeUInt32 for its 16- and 32-bit fields. The archive comment
        /// follows: its stored length, then its OEM-encoded bytes when that length is above zero.
        /// m_currentItemInfo is cleared afterwards.
        /// </summary>
        internal void WriteZipEndHeader(ZipEndHeader endHeader)
        {
            byte[] buff = null;

            using (MemoryStream ms = new MemoryStream())
            {
                BinaryWriter writer = new BinaryWriter(ms);
                try
                {
                    writer.Write(ReaderWriterConstants.EndHeaderSignature);
                    writer.Write((ushort)0);                                                // Number of the current disk
                    writer.Write((ushort)0);                                                // Number of the disk with the start Central Directory.
                    writer.Write(ItemHeader.SafeUInt16(m_itemInfoList.Count));    // Number of items on this disk
                    writer.Write(ItemHeader.SafeUInt16(m_itemInfoList.Count));    // Number of items on all disks
                    writer.Write(ItemHeader.SafeUInt32(m_centralDirectorySize));  // Size of the Central Dir information
                    writer.Write(ItemHeader.SafeUInt32(m_centralDirectoryOffset));  // Offset, in bytes, from the starting disk of the central directory
                                                                                    // to the end of central directory.
                    writer.Write(endHeader.m_zipCommentLength);
                    if (endHeader.m_zipCommentLength > 0)
                    {
                        writer.Write(Encoding.OEMEncoding.GetBytes(endHeader.m_zipComment));
                    }
                }
                finally
                {
                    writer.Close();
                }
                buff = ms.ToArray();
            }
            m_innerStream.Write(buff, 0, buff.Length);
            m_currentItemInfo = null;
        }

        #endregion

        #region Internal events

        /// <summary>
        /// Raises ByteProgression only when there are subscribers, passing the current header and
        /// the given total. Handlers run on the writing thread before the write call returns.
        /// </summary>
        internal void OnByteProgression(long totalProcessed)
        {
            if (ByteProgression != null)
            {
                ZipWriterByteProgressionEventArgs b = new ZipWriterByteProgressionEventArgs(m_currentZipItemLocalHeader, totalProcessed);
                ByteProgression(this, b);
                b = null;
            }
        }

        #endregion
    }
}
