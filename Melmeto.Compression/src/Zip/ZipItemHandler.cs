/*
 * Represents one file or folder entry of a zip archive and keeps its header, its child entries and
 * any pending content for the ZipHandler that owns it. Each change to header data runs inside a
 * modify reference on the handler and marks the archive dirty once the item exists. Reading takes
 * the raw stored bytes from the archive (found by the local header offset and disk) or from a temp
 * file, then adds decryption, decompression and CRC checking. Writing stacks compression and
 * encryption over a temp file, and the NotifyStream events update the CRC, the sizes and the open
 * state when the stream is closed. When the archive is rebuilt, WriteLocalHeader copies the stored
 * bytes out and WriteCentralHeader adds this entry's totals to the end header.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using Melmeto.Compression.FileSystem;
using Melmeto.Compression.Compression;
using Melmeto.Compression.Utils.Streams;

namespace Melmeto.Compression.Zip
{
    internal sealed class ZipItemHandler
    {
        #region ZipItemHandler Members

        /// <summary>
        /// Wraps an entry that already has a header, so it starts out existing.
        /// </summary>
        public ZipItemHandler(ZipHandler zipHandler, ItemHeader header)
        {
            if (zipHandler == null)
                throw new ArgumentNullException("zipHandler");

            if (header == null)
                throw new ArgumentNullException("header");

            m_zipHandler = zipHandler;
            m_header = header;
            m_exists = true;
        }

        /// <summary>
        /// Creates a handler from a name alone, with a new header built from that name.
        /// </summary>
        public ZipItemHandler(ZipHandler zipHandler, string fullName)
        {
            if (zipHandler == null)
                throw new ArgumentNullException("zipHandler");

            if (fullName == null)
                throw new ArgumentNullException("fullName");

            m_zipHandler = zipHandler;
            m_header = new ItemHeader(fullName);
            m_exists = (fullName.Length == 1);

            // A name ending with the directory separator starts with FolderPersistent off; every
            // other item keeps the field's default of true.
            if (fullName.EndsWith(Path.DirectorySeparatorChar.ToString()) == true)
                m_folderPersistent = false;
        }

        #region Properties

        public string FullName
        {
            get { return m_header.FileName; }
            set
            {
                // The old name is kept because child names are rebuilt from it and the parent's
                // children are keyed by it.
                string source = this.FullName;

                if (value != source)
                {
                    // The modify reference is taken before any change and released in the finally
                    // block, so a rename that fails still releases it.
                    FileSystemEventsSession session = FileSystemEvents.Empty.CreateSession(this, null);

                    m_zipHandler.AddRefModify(session);

                    try
                    {
                        // Renaming onto a name the handler already knows fails before anything
                        // changes.
                        if (m_zipHandler.ItemExists(value) == true)
                            throw new ItemAlreadyExistsException();

                        // Change the filename.
                        SortedList<string, ZipItemHandler> innerChildren = new SortedList<string, ZipItemHandler>(m_children, StringComparer.OrdinalIgnoreCase);

                        // Both keys are dropped before the header changes, and then the handler is
                        // registered under its new name.
                        m_zipHandler.RemoveItemHandler(source);
                        m_zipHandler.RemoveItemHandler(value);

                        m_header.FileName = value;
                        m_zipHandler.AddItemHandler(this);

                        // Recursively change the filenames of each item inside never mind if the item exists or not.
                        foreach (ZipItemHandler child in innerChildren.Values)
                        {
                            // Example: renaming "a/" to "b/" turns the child "a/x.txt" into
                            // "b/x.txt", because the old prefix of source.Length characters is cut
                            // off and the new name is put in front of the rest.
                            string piece = child.FullName.Substring(source.Length);
                            child.FullName = value + piece;
                        }

                        // Remove self in parent list.
                        ZipItemHandler parent = m_zipHandler.GetItemHandler(ZipHandler.GetParentFullName(value));
                        // The old key is removed from the parent found by the new name, or else from
                        // the parent found by the old name.
                        if (parent.m_children.Remove(source) == false)
                            m_zipHandler.GetItemHandler(ZipHandler.GetParentFullName(source)).m_children.Remove(source);

                        // Renaming an item that does not exist yet only updates memory and leaves
                        // the archive clean.
                        if (this.Exists == true)
                            m_zipHandler.Dirty = Dirtiness.Dirty;
                    }
                    finally
                    {
                        m_zipHandler.ReleaseModify(session);
                    }
                }
            }
        }

        public ZipHandler ZipHandler
        {
            get { return m_zipHandler; }
        }

        public bool IsFolder
        {
            get { return m_header.IsFolder; }
        }

        public FileAttributes FileAttributes
        {
            get { return m_header.FileAttributes; }
            set
            {
                // The Directory bit must agree with what the header says the item is, so these
                // attributes can't turn a file into a folder or a folder into a file.
                if ((value & FileAttributes.Directory) == 0 && this.IsFolder == true)
                    throw new ArgumentException("A folder can't be turned into a file.");

                if ((value & FileAttributes.Directory) != 0 && this.IsFolder == false)
                    throw new ArgumentException("A file can't be turn into a folder.");

                if (m_header.FileAttributes != value)
                {
                    FileSystemEventsSession session = FileSystemEvents.Empty.CreateSession(this, null);

                    m_zipHandler.AddRefModify(session);

                    try
                    {
                        m_header.FileAttributes = value;

                        // After a folder's metadata is edited, FolderPersistent is on, the same as
                        // in the other metadata setters.
                        if (IsFolder == true)
                            this.FolderPersistent = true;

                        if (this.Exists == true)
                            m_zipHandler.Dirty = Dirtiness.Dirty;
                    }
                    finally
                    {
                        m_zipHandler.ReleaseModify(session);
                    }
                }
            }
        }

        public DateTime CreationDateTime
        {
            get { return m_header.CreationDateTime; }
            set
            {
                if (m_header.CreationDateTime != value)
                {
                    FileSystemEventsSession session = FileSystemEvents.Empty.CreateSession(this, null);

                    m_zipHandler.AddRefModify(session);

                    try
                    {
                        m_header.CreationDateTime = value;

                        if (IsFolder == true)
                            this.FolderPersistent = true;

                        if (this.Exists == true)
                            m_zipHandler.Dirty = Dirtiness.Dirty;
                    }
                    finally
                    {
                        m_zipHandler.ReleaseModify(session);
                    }
                }
            }
        }

        public DateTime LastModifiedDateTime
        {
            get { return m_header.LastModifiedDateTime; }
            set
            {
                // For a file with compatible encryption and a descriptor header, a new
                // modification time is dropped without an error. Create's note ties this time to
                // decryption key generation.
                if (IsFolder == false && Encrypted == true &&
                    EncryptionMethod == EncryptionMethod.Compatible &&
                    m_header.HasDescriptorHeader == true)
                    return;

                if (m_header.LastModifiedDateTime != value)
                {
                    FileSystemEventsSession session = FileSystemEvents.Empty.CreateSession(this, null);

                    m_zipHandler.AddRefModify(session);

                    try
                    {
                        m_header.LastModifiedDateTime = value;

                        if (IsFolder == true)
                            this.FolderPersistent = true;

                        if (Exists == true)
                            m_zipHandler.Dirty = Dirtiness.Dirty;
                    }
                    finally
                    {
                        m_zipHandler.ReleaseModify(session);
                    }
                }
            }
        }

        public DateTime LastAccessDateTime
        {
            get { return m_header.LastAccessedDateTime; }
            set
            {
                if (m_header.LastAccessedDateTime != value)
                {
                    FileSystemEventsSession session = FileSystemEvents.Empty.CreateSession(this, null);

                    m_zipHandler.AddRefModify(session);

                    try
                    {
                        m_header.LastAccessedDateTime = value;

                        if (IsFolder == true)
                            this.FolderPersistent = true;

                        if (Exists == true)
                            m_zipHandler.Dirty = Dirtiness.Dirty;
                    }
                    finally
                    {
                        m_zipHandler.ReleaseModify(session);
                    }
                }
            }
        }

        public bool Exists
        {
            get { return m_exists; }
            set
            {
                // Setting true on an item that did not exist also sets its parent to true, and
                // that call goes up through every missing ancestor. Setting false touches only
                // this item.
                if (m_exists == false)
                {
                    if (value == true)
                    {
                        ZipItemHandler parent = m_zipHandler.GetItemHandler(ZipHandler.GetParentFullName(FullName));
                        parent.Exists = true;
                    }
                }

                m_exists = value;
            }
        }

        public CompressionLevel CompressionLevel
        {
            get { return m_header.CompressionLevel; }
            set { m_header.CompressionLevel = value; }
        }

        public CompressionMethod CompressionMethod
        {
            // The two enums are converted by their numeric value, with the stored value passing
            // through ushort.
            get { return (CompressionMethod)m_header.CompressionMethod; }
            set { m_header.CompressionMethod = (ZipCompressionMethod)(ushort)value; }
        }

        public uint Crc32
        {
            get { return m_header.Crc32; }
            set { m_header.Crc32 = value; }
        }

        public long CompressedSize
        {
            get { return m_header.CompressedSize; }
            set { m_header.CompressedSize = value; }
        }

        public long UncompressedSize
        {
            get { return m_header.UncompressedSize; }
            set { m_header.UncompressedSize = value; }
        }

        public string FileComment
        {
            get { return m_header.FileComment; }
            set
            {
                if (m_header.FileComment != value)
                {
                    FileSystemEventsSession session = FileSystemEvents.Empty.CreateSession(this, null);

                    m_zipHandler.AddRefModify(session);

                    try
                    {
                        m_header.FileComment = value;

                        if (IsFolder == true)
                            this.FolderPersistent = true;

                        if (this.Exists == true)
                            m_zipHandler.Dirty = Dirtiness.Dirty;
                    }
                    finally
                    {
                        m_zipHandler.ReleaseModify(session);
                    }
                }
            }
        }

        #region Encryption Properties

        public bool Encrypted
        {
            get { return m_header.Encrypted; }
        }

        public EncryptionMethod EncryptionMethod
        {
            get { return m_header.EncryptionMethod; }
        }

        public int EncryptionStrength
        {
            get { return m_header.EncryptionStrength; }
        }

        #endregion

        /// <summary>
        /// Stored with no side effects. Create and the metadata setters turn it on for folders.
        /// </summary>
        public bool FolderPersistent
        {
            get { return m_folderPersistent; }
            set { m_folderPersistent = value; }
        }

        /// <summary>
        /// A live view of m_children in case-insensitive key order, so later changes to the list
        /// show through it.
        /// </summary>
        public ICollection<ZipItemHandler> ChildItems
        {
            get { return m_children.Values; }
        }

        public UInt32 DiskNumber
        {
            get { return m_header.LocalHeaderDisk; }
        }

        /// <summary>
        /// When this is true, the item's stored bytes come from the temp file and not from the
        /// archive.
        /// </summary>
        public bool UsesTempFile
        {
            get { return m_tempFile != null; }
        }

        #region Extra Data Properties

        public ExtraHeaderList ExtraHeaders
        {
            get { return m_header.ExtraHeaders; }
        }

        #endregion

        #region UTF-8/Language Encoding Properties

        public bool LanguageEncoding
        {
            get { return m_header.LanguageEncoding; }
            set { m_header.LanguageEncoding = value; }
        }

        public bool UnicodeOnNonASCIIOnly
        {
            get { return m_header.UnicodeOnNonASCIIOnly; }
            set { m_header.UnicodeOnNonASCIIOnly = value; }
        }

        #endregion

        #endregion

        #region Reading Methods

        /// <summary>
        /// Returns the item's stored bytes (still compressed and, if set, encrypted) from the temp
        /// file or from the archive. The caller owns the stream it gets back.
        /// </summary>
        private Stream OpenRawRead(FileSystemEventsSession session)
        {
            try
            {
                Stream resultStream = null;

                if (m_tempFile == null)
                {
                    // Multi-disk archives need the disk that holds the local header mounted before
                    // the stream is opened.
                    if (m_zipHandler.CurrentDiskNumber != m_header.LocalHeaderDisk)
                        m_zipHandler.ChangeDisk(session as ZipEventsSession, m_header.LocalHeaderDisk, DiskRequiredReason.Reading);

                    ZipStream zipStream = m_zipHandler.OpenRead(session);

                    try
                    {
                        zipStream.Seek(m_header.LocalHeaderOffset, SeekOrigin.Begin);
                        byte[] signature = new byte[4];
                        zipStream.Read(signature, 0, signature.Length);

                        // This is the standard ZIP local file header signature; any other four
                        // bytes at the recorded offset mean the central directory points to the
                        // wrong place.
                        if (BitConverter.ToInt32(signature, 0) != 0x04034B50)
                            throw new InvalidZipStructureException("Could not find a local header where one was expected in the zip file.", m_zipHandler.LastZipFile);

                        // zipStream is still used after br.Close, so the reader gets the wrapper
                        // and not zipStream itself.
                        BinaryReader br = new BinaryReader(new TransientStream(zipStream));

                        try
                        {
                            if (m_header.ReadLocalHeader(br) == false)
                            {
                                // A mismatch is passed to the session and not thrown, and only
                                // while the archive is clean, because a dirty archive's in-memory
                                // header may rightly differ from what is on disk.
                                if (m_zipHandler.Dirty == Dirtiness.Clean)
                                    session.OnException(new InvalidZipStructureException("The information contained in the local header does not match the information of the central header.", m_zipHandler.LastZipFile));
                            }
                        }
                        finally
                        {
                            br.Close();
                        }

                        // The window limits reads to CompressedSize bytes starting just after the
                        // local header, so readers can't run into the next entry.
                        zipStream.Lock(this.CompressedSize);
                        resultStream = new WindowStream(zipStream, this.CompressedSize);
                    }
                    catch
                    {
                        // When the window isn't built, the archive stream is closed here because
                        // nothing else will own it.
                        zipStream.Close();
                        throw;
                    }
                }
                else
                {
                    resultStream = m_tempFile.OpenRead();
                }

                return resultStream;
            }
            catch (FileSystemIOException fe)
            {
                throw new ZipIOException(m_zipHandler.LastZipFile, fe);
            }
            catch (IOException io)
            {
                throw new ZipIOException(m_zipHandler.LastZipFile, io);
            }
        }

        /// <summary>
        /// The layers, from the data outward, are raw bytes, then a NotifyStream that tracks open
        /// readers, then decryption, then decompression, and then a CRC check. Closing the outer
        /// stream is what releases the item.
        /// </summary>
        public Stream OpenRead(FileSystemEventsSession session, FileShare share, string decryptionPassword)
        {
            if (Exists == false)
                throw new ItemDoesNotExistException();

            try
            {
                // Rules for sharing: no reads during a write, and a second reader needs the first
                // to have allowed FileShare.Read and must not ask for FileShare.None itself.
                if (m_isOpenWrite == true)
                    throw new FileSystemIOException("The file is currently opened for writing.");

                if (m_openReadRefCount != 0)
                {
                    if (m_isFileShareRead == false)
                        throw new FileSystemIOException("The file is already opened for reading, and FileShare.Read is denied.");

                    if (share == FileShare.None)
                        throw new FileSystemIOException("The file is currently opened for reading.");
                }

                Stream stream = null;

                // This AddRef is matched by Release in OnClosingReadingStreamEvent, or right away
                // in the catch block below when the raw stream can't be set up.
                m_zipHandler.AddRef(session);

                try
                {
                    stream = OpenRawRead(session);

                    try
                    {
                        m_openReadRefCount++;
                        // The share flag records what the newest opener allowed.
                        // OnClosingReadingStreamEvent resets it to true once the last reader
                        // closes.
                        m_isFileShareRead = ((share & FileShare.Read) != FileShare.None);
                        NotifyStream notifyStream = new NotifyStream(stream, m_header);
                        notifyStream.ClosingStream += new ClosingStreamEventHandler(OnClosingReadingStreamEvent);
                        stream = notifyStream;
                    }
                    catch
                    {
                        stream.Close();
                        throw;
                    }
                }
                catch
                {
                    m_zipHandler.Release(session);
                    throw;
                }

                try
                {
                    bool doContentCheck = true;

                    if (Encrypted == true)
                    {
                        // An encrypted entry needs a password; an empty one is refused before any
                        // key is derived.
                        if (decryptionPassword.Length == 0)
                            throw new InvalidDecryptionPasswordException("The decryption password is empty.", m_zipHandler.LastZipFile);

                        switch (m_header.EncryptionMethod)
                        {
                            case EncryptionMethod.Compatible:
                                {
                                    // Without a descriptor header the check value is the top 16
                                    // bits of the CRC, for example 0x1234ABCD >> 16 gives 0x1234.
                                    // With a descriptor header the header's original key is used.
                                    long decryptionKey = (m_header.HasDescriptorHeader == true ? m_header.OriginalEncryptionKey : this.Crc32 >> 16);
                                    stream = new ZCryptStream(stream, decryptionPassword, decryptionKey, false);
                                    break;
                                }

                            case EncryptionMethod.WinZipAes:
                                {
                                    stream = new AesEncryptionStream(stream, decryptionPassword, m_header.EncryptionStrength, false);
                                    // AES entries are not checked against a CRC, which matches the
                                    // comment below.
                                    doContentCheck = false;
                                    break;
                                }

                            default:
                                throw new FileSystemInternalException("Unexpected encryption method.");
                        }
                    }

                    try
                    {
                        if (this.CompressionMethod != Melmeto.Compression.Compression.CompressionMethod.LZMA)
                        {
                            stream = new CompressedStream(stream, this.CompressionMethod, this.CompressionLevel);
                        }
                        else
                        {
                            long inputDataSize = this.CompressedSize;

                            // If the entry uses an end-of-stream marker, the decompressor gets -1
                            // for the input size and relies on the marker, not on CompressedSize.
                            if (m_header.UsesLZMAEndOfStreamMarker == true)
                                inputDataSize = -1;

                            Decompressor decompressor = new ManagedLZMADecompressor(inputDataSize, -1, LZMAHeaderType.Zip);
                            stream = new CompressedStream(stream, decompressor);
                        }
                    }
                    catch (ArgumentException av)
                    {
                        // Any ArgumentException raised while building the decompression layer is
                        // reported as an unknown compression method.
                        throw new InvalidZipStructureException("The file is compressed with an unknown compression method.", m_zipHandler.LastZipFile, av);
                    }

                    // WinZip AES output does not contain a CRC on the uncompressed data,
                    // otherwise we check the CRC.
                    if (doContentCheck)
                        return new ChecksumStream(stream, ChecksumType.CRC32, (int)this.Crc32);

                    return stream;
                }
                catch
                {
                    // Closing the partly built chain fires the NotifyStream closing handler, which
                    // lowers the reader count and releases the handler reference taken above.
                    stream.Close();
                    throw;
                }
            }
            catch (CompressionException ce)
            {
                throw new ZipIOException("An exception occurred in the compression engine.", m_zipHandler.LastZipFile, ce);
            }
            catch (IOException io)
            {
                // This wrapper is given no zip file name, while the other IO wrappers in this
                // class use LastZipFile.
                throw new ZipIOException(null, io);
            }
        }

        #endregion

        #region Writing Methods

        /// <summary>
        /// New content is always written to a temp file, which is created on first use and reused
        /// after that. The archive itself changes only when it is rebuilt through WriteLocalHeader.
        /// </summary>
        public Stream OpenWrite(FileShare share, CompressionMethod compressionMethod, CompressionLevel compressionLevel, string encryptionPassword, EncryptionMethod encryptionMethod, int encryptionStrength)
        {
            if (IsFolder == true)
                throw new FileSystemInternalException("An unexpected attempt was made to open a folder for writing.", m_zipHandler.LastZipFile);

            if (Exists == false)
                throw new ItemDoesNotExistException();

            if (m_isOpenWrite == true)
                throw new FileSystemIOException("The file is currently opened for writing.");

            // Writing needs exclusive access, so any open reader blocks it.
            if (m_openReadRefCount > 0)
                throw new FileSystemIOException("The file is currently opened for reading.");

            Stream tempStream = null;
            NotifyStream resultStream = null;

            try
            {
                // The flag goes up before anything can fail, and the catch block below lowers it
                // again.
                m_isOpenWrite = true;

                if (m_tempFile == null)
                    m_tempFile = m_zipHandler.TempFolder.CreateTempFile();

                FileSystemEventsSession session = FileSystemEvents.Empty.CreateSession(this, null);

                // This modify reference stays held for as long as the stream is open, and
                // OnClosingWritingStreamEvent releases it.
                m_zipHandler.AddRefModify(session);

                try
                {
                    tempStream = m_tempFile.OpenWrite(true, share);
                    resultStream = new NotifyStream(OpenWrite(tempStream, compressionMethod, compressionLevel, encryptionPassword, encryptionMethod, encryptionStrength), m_header);
                    resultStream.WritingToStream += new WritingToStreamEventHandler(OnWritingToStreamEvent);
                    resultStream.ClosingStream += new ClosingStreamEventHandler(OnClosingWritingStreamEvent);
                }
                catch
                {
                    m_zipHandler.ReleaseModify(session);
                    throw;
                }

                // The sizes and CRC start at zero because the write events build them up as data
                // arrives and the closing event sets the compressed size.
                m_header.UncompressedSize = 0;
                m_header.CompressedSize = 0;
                m_header.Crc32 = 0;

                m_header.CompressionMethod = (ZipCompressionMethod)compressionMethod;
                m_header.CompressionLevel = compressionLevel;

                // An empty password means no encryption, whatever encryptionMethod says.
                m_header.Encrypted = (encryptionPassword.Length > 0);
                m_header.EncryptionMethod = encryptionMethod;
                m_header.EncryptionStrength = encryptionStrength;
                // A descriptor header is assumed for now; WriteLocalHeader and
                // WriteDescriptorHeader decide later whether to keep it.
                m_header.HasDescriptorHeader = true;
            }
            catch (Exception e)
            {
                if (resultStream != null)
                    resultStream.Close();

                if (tempStream != null)
                    tempStream.Close();

                m_isOpenWrite = false;

                // IO failures are given the zip context; any other exception is rethrown
                // unchanged.
                if (e is FileSystemIOException || e is IOException)
                    throw new ZipIOException(m_zipHandler.LastZipFile, e);

                throw;
            }

            return resultStream;
        }

        /// <summary>
        /// Compression writes into encryption, which writes into the given stream, so the temp file
        /// ends up holding bytes in the same form that OpenRawRead returns for entries read from
        /// the archive.
        /// </summary>
        private Stream OpenWrite(Stream stream, CompressionMethod compressionMethod, CompressionLevel compressionLevel, string encryptionPassword, EncryptionMethod encryptionMethod, int encryptionStrength)
        {
            if (Exists == false)
                throw new ItemDoesNotExistException();

            CompressedStream resultStream = null;
            Stream intermediateStream = stream;

            try
            {
                // Should we uses the encryption stream ?
                if (encryptionPassword.Length > 0)
                {
                    switch (encryptionMethod)
                    {
                        case EncryptionMethod.Compatible:
                            // Compatible encryption takes its key from the header's current
                            // EncryptionKey.
                            intermediateStream = new ZCryptStream(stream, encryptionPassword, (long)m_header.EncryptionKey, true);
                            break;

                        case EncryptionMethod.WinZipAes:
                            intermediateStream = new AesEncryptionStream(stream, encryptionPassword, encryptionStrength, true);
                            break;

                        default:
                            throw new FileSystemInternalException("Unexpected encryption method.");
                    }
                }

                // Should we use the compression stream ?
                if (compressionMethod == Melmeto.Compression.Compression.CompressionMethod.LZMA)
                {
                    Compressor compressor = new ManagedLZMACompressor(compressionLevel, LZMAHeaderType.Zip);
                    resultStream = new CompressedStream(intermediateStream, compressor);
                }
                else
                {
                    resultStream = new CompressedStream(intermediateStream, compressionMethod, compressionLevel);
                }
            }
            catch (Exception e)
            {
                // The outermost layer that was built gets closed so the file stream is released.
                // When only an encryption layer exists, the raw stream is closed directly.
                if (resultStream != null)
                    resultStream.Close();
                else if (stream != null)
                    stream.Close();

                if (e is CompressionException)
                    throw new ZipIOException("An exception occurred in the compression engine.", m_zipHandler.LastZipFile, e);

                throw;
            }

            return resultStream;
        }

        /// <summary>
        /// Copies the entry's stored bytes, without decoding them, from the archive into a new temp
        /// file, so that later reads and rebuilds no longer depend on the archive. It does nothing
        /// if a temp file is already in place.
        /// </summary>
        public void MoveFromZipToTemp(FileSystemEventsSession session)
        {
            if (IsFolder == true)
                throw new FileSystemInternalException("Cannot move a folder's data to temp storage.");

            if (m_tempFile == null)
            {
                AbstractFile localTempFile = m_zipHandler.TempFolder.CreateTempFile();
                ZipEventsSession zipSession = session as ZipEventsSession;

                if (zipSession != null)
                    zipSession.InitializeCurrentTotalBytes(this.CompressedSize);

                try
                {
                    using (Stream sourceStream = OpenRawRead(session))
                    {
                        using (Stream destinationStream = localTempFile.OpenWrite(session.Events, session.UserData, true))
                        {
                            byte[] buffer = new byte[8192];
                            int lenRead = 0, oldLenRead = 0;

                            // Progress trails by one chunk: each pass reports the previous chunk's
                            // length. For reads of 8192, 8192 and 100 bytes, progress gets 8192
                            // and 8192, and then the completion call stands in for the last 100.
                            while ((lenRead = sourceStream.Read(buffer, 0, buffer.Length)) > 0)
                            {
                                if (zipSession != null && oldLenRead > 0)
                                    zipSession.OnGatheringZipContentByteProgression(oldLenRead);

                                oldLenRead = lenRead;
                                destinationStream.Write(buffer, 0, lenRead);
                            }
                        }
                    }

                    if (zipSession != null)
                        zipSession.OnGatheringZipContentByteCompletion();

                    // The temp file is used only after the whole copy succeeds. If any step fails
                    // it is deleted, and the entry still reads from the archive.
                    m_tempFile = localTempFile;
                }
                catch
                {
                    localTempFile.Delete();
                    throw;
                }
            }
        }

        #endregion

        /// <summary>
        /// Writes this entry's central header and adds its size and count to the end header's
        /// running totals, so entries must be written one after another against the same end
        /// header.
        /// </summary>
        public void WriteCentralHeader(ZipStream stream, EndHeader endHeader)
        {
            if (stream == null)
                throw new ArgumentNullException("stream");

            if (endHeader == null)
                throw new ArgumentNullException("endHeader");

            // The disk is read before writing, so if writing moves to a new disk, the per-disk
            // count below is reset.
            int bytesWritten = 0;
            // This is read before the header is written, so a move to a new disk while writing
            // resets the per-disk count below.
            uint oldDisk = m_zipHandler.CurrentDiskNumber;
            long offset = m_header.WriteCentralHeader(stream, out bytesWritten);

            // The first header written sets where the central directory starts and on which disk.
            if (endHeader.CentralHeadersTotal == 0)
            {
                endHeader.CentralDirectoryOffset = offset;
                endHeader.CentralDiskNumber = m_zipHandler.CurrentDiskNumber;
            }
            else if (m_zipHandler.CurrentDiskNumber != oldDisk)
            {
                // On a disk change the per-disk count is reset to 0, so after the increment below
                // it reads 1 for this entry.
                endHeader.CentralHeadersCurrentDisk = 0;
            }

            endHeader.CentralDirectorySize += (ulong)bytesWritten;
            endHeader.CentralHeadersCurrentDisk++;
            endHeader.CentralHeadersTotal++;
        }

        /// <summary>
        /// Writes the local header, then for files the stored data and the descriptor, and records
        /// where the header landed. The temp file is removed afterwards whether or not this
        /// succeeds.
        /// </summary>
        public void WriteLocalHeader(FileSystemEventsSession session, ZipStream stream)
        {
            if (stream == null)
                throw new ArgumentNullException("stream");

            try
            {
                try
                {
                    // Don't write descriptor header on folders. This is very important for Mac OS X. If a descriptor header
                    // exists the index of files in the zip will exclude folders and Mac OS X will not work.
                    if (IsFolder == true)
                    {
                        m_header.HasDescriptorHeader = false;
                    }
                    else
                    {
                        // Only compatible encryption keeps the descriptor header.
                        if (Encrypted == false || EncryptionMethod != EncryptionMethod.Compatible)
                            m_header.HasDescriptorHeader = false;
                    }

                    // The list is walked backwards so that RemoveAt does not shift entries that
                    // are still waiting to be checked. Known headers that ZipHandler no longer
                    // offers are dropped, and unknown ones are kept.
                    int index = m_header.ExtraHeaders.Count;

                    while (index-- > 0)
                    {
                        ExtraHeader extraHeader = m_header.ExtraHeaders[index];

                        if (!(extraHeader is UnknownExtraHeader))
                        {
                            if (ZipHandler.AvailableExtraHeaders.Find(extraHeader.Signature) == null)
                                m_header.ExtraHeaders.RemoveAt(index);
                        }
                    }

                    int bytesWritten = 0;
                    long offset = m_header.WriteLocalHeader(stream, out bytesWritten);
                    // The new offset and disk are saved so WriteDescriptorHeader can seek back,
                    // and later reads can find the entry in the new archive.
                    m_header.LocalHeaderOffset = offset;
                    m_header.LocalHeaderDisk = m_zipHandler.CurrentDiskNumber;

                    if (IsFolder == false)
                    {
                        WriteData(session, stream);
                        WriteDescriptorHeader(stream);
                    }
                }
                catch (FileSystemIOException fe)
                {
                    throw new ZipIOException(m_zipHandler.LastZipFile, fe);
                }
                catch (IOException io)
                {
                    throw new ZipIOException(m_zipHandler.LastZipFile, io);
                }
            }
            finally
            {
                try
                {
                    // No need to keep this item anymore on close(external)/rollback noramlly.

                    if (m_tempFile != null)
                    {
                        m_tempFile.Delete();
                        m_tempFile = null;
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Copies OpenRawRead's stored bytes into the given stream through a TransientStream, so
        /// closing the copy target here leaves the caller's stream open. Progress is measured
        /// against the temp file size or the compressed size.
        /// </summary>
        public void WriteData(FileSystemEventsSession session, Stream stream)
        {
            Stream sourceStream = null;
            TransientStream transientStream = null;
            Stream destinationStream = null;
            ZipEventsSession zipSession = session as ZipEventsSession;

            try
            {
                byte[] buffer = new byte[8192];
                int lenRead = 0;

                sourceStream = OpenRawRead(session);
                transientStream = new TransientStream(stream);
                destinationStream = transientStream;

                if (m_tempFile == null)
                {
                    if (zipSession != null)
                        zipSession.InitializeCurrentTotalBytes(this.CompressedSize);
                }
                else
                {
                    if (zipSession != null)
                        zipSession.InitializeCurrentTotalBytes(m_tempFile.Size);
                }

                try
                {
                    if (zipSession != null)
                        zipSession.OnBuildingZipByteProgression(0);

                    while ((lenRead = sourceStream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        destinationStream.Write(buffer, 0, lenRead);

                        if (zipSession != null)
                            zipSession.OnBuildingZipByteProgression(lenRead);
                    }
                }
                catch
                {
                    // Completion is reported only when the copy fails; a successful copy leaves
                    // the final report to the caller.
                    if (zipSession != null)
                        zipSession.OnBuildingZipByteCompletion();

                    throw;
                }
            }
            finally
            {
                if (sourceStream != null)
                    sourceStream.Close();

                if (destinationStream != null)
                    destinationStream.Close();
            }
        }

        /// <summary>
        /// Once the data is written, the sizes and CRC are known. The local header is patched in
        /// place when that is possible; otherwise a descriptor follows the data.
        /// </summary>
        public void WriteDescriptorHeader(ZipStream stream)
        {
            if (m_header.HasDescriptorHeader == false)
                return;

            // An in-place rewrite needs a seekable stream that is still on the disk holding the
            // local header. Entries with compatible encryption always keep the descriptor.
            if (stream.CanSeek == true &&
                m_zipHandler.CurrentDiskNumber == m_header.LocalHeaderDisk &&
                (Encrypted == false || EncryptionMethod != EncryptionMethod.Compatible))
            {
                // seek back to local header
                m_header.HasDescriptorHeader = false;
                // The write position is saved so that writing can continue after the data once the
                // header has been rewritten.
                long position = stream.Position;
                stream.Seek(m_header.LocalHeaderOffset, SeekOrigin.Begin);

                int bytesWritten = 0;
                m_header.WriteLocalHeader(stream, out bytesWritten);

                // seek to end
                stream.Seek(position, SeekOrigin.Begin);
            }
            else
            {
                // finish writing
                m_header.HasDescriptorHeader = true;
                int bytesWritten = 0;
                m_header.WriteDescriptorHeader(stream, out bytesWritten);
            }
        }

        /// <summary>
        /// Marks a new item as existing. Unset times are filled in, a file gets an empty temp file
        /// as its content, and the archive is flagged dirty.
        /// </summary>
        public void Create()
        {
            DateTime currentDateTime = DateTime.Now;

            // Setup the default filetimes if not already setup.
            // Always check the last modification one as it's the only one used in combination for the decryption key generation.
            if (this.LastModifiedDateTime == DateTime.MinValue)
            {
                // The setters are called here while Exists is still false, so they don't mark the
                // archive dirty; that happens below.
                this.LastModifiedDateTime = currentDateTime;
                this.CreationDateTime = currentDateTime;
                this.LastAccessDateTime = currentDateTime;
            }

            if (m_tempFile == null && IsFolder == false)
                m_tempFile = m_zipHandler.TempFolder.CreateTempFile();

            if (IsFolder == true)
                this.FolderPersistent = true;

            m_zipHandler.Dirty = Dirtiness.Dirty;
            m_exists = true;
        }

        /// <summary>
        /// Drops any pending content and marks the item as gone. Failure to delete the temp file is
        /// ignored, and children are left as they are.
        /// </summary>
        public void Delete()
        {
            try
            {
                if (m_tempFile != null)
                {
                    m_tempFile.Delete();
                    m_tempFile = null;
                }
            }
            catch
            {
            }

            m_zipHandler.Dirty = Dirtiness.Dirty;
            m_exists = false;
        }

        /// <summary>
        /// A new, idle, childless item takes over the child list of the one it replaces. Both items
        /// then share the same list object.
        /// </summary>
        public void Replace(ZipItemHandler replaced)
        {
            if (m_children.Count > 0 ||
                m_exists == false ||
                (IsFolder == true && m_folderPersistent == false) ||
                m_isOpenWrite != false ||
                m_openReadRefCount > 0 ||
                m_tempFile != null)
                throw new FileSystemInternalException("Only a newly created ZipItemHandler can replace another ZipItemHandler.");

            if (replaced.m_isOpenWrite != false ||
                replaced.m_openReadRefCount > 0 ||
                replaced.m_tempFile != null)
                throw new FileSystemInternalException("Only an idle ZipItemHandler can get replaced.");

            m_children = replaced.m_children;
        }

        /// <summary>
        /// A child with the same name under case-insensitive comparison is replaced, not
        /// duplicated.
        /// </summary>
        public void AddChild(ZipItemHandler child)
        {
            // Otherwise add it.
            if (m_children.ContainsKey(child.FullName))
                m_children.Remove(child.FullName);

            m_children.Add(child.FullName, child);

            // An existing child makes its parent exist, and the Exists setter carries that on up
            // to the missing ancestors.
            if (m_exists == false && child.Exists == true)
                this.Exists = true;
        }

        /// <summary>
        /// Deletes the temp file and ignores errors, but unlike Delete it leaves the m_tempFile
        /// reference and the item's state as they were.
        /// </summary>
        public void ClearTempFile()
        {
            try
            {
                if (m_tempFile != null)
                    m_tempFile.Delete();
            }
            catch (Exception)
            {
                // On demand drives will "sustain" the lock. This is done because we must delete temp files in multiple points. A temp folder will finish up empty, 
                // this is fine as it is done only for aesthetic reasons.
            }
        }

        /// <summary>
        /// Renames the item to a numbered copy. The template is built once from the name at the
        /// first call, so for example "docs/report.txt" becomes "docs/report(1).txt" and then
        /// "docs/report(2).txt". A name with no extension, such as "readme", becomes "readme(1)".
        /// </summary>
        public void IncrementFullName()
        {
            string fileName, extension;

            if (++m_copyIndex == 1)
            {
                fileName = m_header.FileName;
                extension = Path.GetExtension(fileName);

                if (extension.Length > 0)
                    fileName = fileName.Substring(0, fileName.Length - extension.Length);

                m_copyTemplate = string.Format("{0}({{0}}){1}", fileName, extension);
            }

            m_header.FileName = string.Format(m_copyTemplate, m_copyIndex.ToString());
        }

        #endregion

        #region NotifyStream Event Handlers

        /// <summary>
        /// The NotifyStream is the outermost write layer, so these are uncompressed bytes. The CRC
        /// is folded into the running value and UncompressedSize grows by the same count.
        /// </summary>
        private void OnWritingToStreamEvent(object sender, DataNotifyStreamArgs args)
        {
            ItemHeader header = (ItemHeader)args.UserData;

            // AES entries leave the CRC at zero, which matches reads that skip the check for them.
            if (!header.Encrypted || header.EncryptionMethod != EncryptionMethod.WinZipAes)
                header.Crc32 = ChecksumStream.CalculateCrc32(args.Buffer, args.Offset, args.Count, header.Crc32);

            header.UncompressedSize += args.Count;
        }

        private void OnClosingWritingStreamEvent(object sender, NotifyStreamArgs args)
        {
            NotifyStream notifyStream = sender as NotifyStream;
            // Both handlers are detached so that this stream can't fire them again.
            notifyStream.WritingToStream -= new WritingToStreamEventHandler(this.OnWritingToStreamEvent);
            notifyStream.ClosingStream -= new ClosingStreamEventHandler(this.OnClosingWritingStreamEvent);

            // Set the compressed size.
            m_header.CompressedSize = m_tempFile.Size;

            // Update the compression method if need be.
            if (m_header.CompressedSize == 0)
            {
                // An empty result is stored as unencrypted and uncompressed data.
                m_header.CompressionMethod = ZipCompressionMethod.Stored;
                m_header.CompressionLevel = CompressionLevel.None;
                m_header.Encrypted = false;
            }

            // Update the last modified file time with the current time (when the stream closes).
            if (m_header.Encrypted == false || m_header.EncryptionMethod != EncryptionMethod.Compatible)
            {
                m_header.LastModifiedDateTime = DateTime.Now;
                m_header.LastAccessedDateTime = m_header.LastModifiedDateTime;
            }

            m_zipHandler.Dirty = Dirtiness.Dirty;
            m_isOpenWrite = false;

            // Release the exclusive reference on the session.
            FileSystemEventsSession session = FileSystemEvents.Empty.CreateSession(this, null);
            // This balances the AddRefModify from OpenWrite. It uses a new empty session because
            // the original one isn't kept.
            m_zipHandler.ReleaseModify(session);
        }

        private void OnClosingReadingStreamEvent(object sender, NotifyStreamArgs args)
        {
            NotifyStream notifyStream = sender as NotifyStream;
            notifyStream.ClosingStream -= new ClosingStreamEventHandler(this.OnClosingReadingStreamEvent);
            // When the last reader closes, the share flag goes back to allowing reads, so the next
            // opener isn't limited by an earlier FileShare choice.
            m_openReadRefCount--;
            if (m_openReadRefCount == 0)
                m_isFileShareRead = true;

            FileSystemEventsSession session = FileSystemEvents.Empty.CreateSession(this, null);

            try
            {
                // Errors from releasing are swallowed so that closing a reading stream never
                // throws.
                m_zipHandler.Release(session);
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region Privates

        private ZipHandler m_zipHandler;
        /// <summary>
        /// The direct children, keyed by full name without regard to case. FullName, Replace and
        /// AddChild work on this list directly, including the lists of other instances.
        /// </summary>
        public SortedList<String, ZipItemHandler> m_children = new SortedList<String, ZipItemHandler>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// When not null, this holds the item's content in its stored form (compressed, and
        /// encrypted if set) and takes the place of the bytes in the archive.
        /// </summary>
        private AbstractFile m_tempFile;
        private ItemHeader m_header;
        private bool m_exists;
        private bool m_folderPersistent = true;
        /// <summary>
        /// The number of reading streams open now. It goes up in OpenRead and down in
        /// OnClosingReadingStreamEvent.
        /// </summary>
        private int m_openReadRefCount;
        private bool m_isOpenWrite;
        private bool m_isFileShareRead = true;
        /// <summary>
        /// The copy number and the format template used by IncrementFullName. The template is built
        /// at the first increment.
        /// </summary>
        private int m_copyIndex;
        private string m_copyTemplate = string.Empty;

        #endregion
    }
}
