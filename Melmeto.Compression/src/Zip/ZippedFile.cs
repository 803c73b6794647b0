namespace Melmeto.Compression.Zip
{
  using System;
  using System.ComponentModel;
  using System.IO;
  using System.Security.Permissions;
  using Melmeto.Compression.Compression;
  using Melmeto.Compression.FileSystem;
  using Melmeto.Compression.Utils;
  using Melmeto.Compression.Utils.Exceptions;
  using Melmeto.Compression.Utils.Strings;


  /// <summary>
  /// <b>ZippedFile</b> represents a file that is physically stored within a <see cref="ZipArchive"/>
  /// zip archive.
  ///
  /// Instances of the <b>ZippedFile</b> class are only valid within a zip archive.
  ///
  /// <p>To uncompress or decrypt a zipped file the cryptographic password must be specified in
  /// the corresponding file <see cref="OpenRead(string)"/> or <see cref="OpenRead(FileShare,string)"/>
  /// method.</p>
  ///
  /// <p>Extended events support is enabled via the overloads that take a <see cref="FileSystemEvents"/> argument.</p>
  /// </summary>
  /// <seealso cref="ZipArchive"/>
  /// <seealso cref="ZippedFolder"/>
  public class ZippedFile : AbstractFile
  {
    /// <summary>
    /// The signature values must match the Signature field of the ExtraHeader objects stored for
    /// the entry, because the ExtraHeaders getter and setter compare against them.
    /// </summary>
    private const short FileTimesSignature = 10;
    private const short ExtendedTimeStampSignature = 21589;
    private const short UnicodeSignature = 21838;

    /// <summary>
    /// The handler is shared by all items of the same archive, and the finalizer releases this
    /// object's reference to it.
    /// </summary>
    private ZipHandler m_zipHandler;
    /// <summary>
    /// Always held in the form built by the public constructor: it starts with the system folder
    /// separator and uses only that separator, so for example "a/b.txt" is stored as "\a\b.txt" on
    /// Windows.
    /// </summary>
    private string m_fullName = string.Empty;


    public ZippedFile(AbstractFile zipFile, string fileName) :
      this(FileSystemEvents.Empty, null, zipFile, fileName)
    {
    }


    
    public ZippedFile(FileSystemEvents events, object userData, AbstractFile zipFile, string fileName)
    {
      if (events == null)
        throw new ArgumentNullException("events");

      if (zipFile == null)
        throw new ArgumentNullException("zipFile");

      if (fileName == null)
        throw new ArgumentNullException("fileName");

      // Remove any trailing whitespace.
      fileName = fileName.TrimEnd();
      if (fileName.Length == 0)
        throw new ArgumentException("The file name is empty or contains only whitespace.", "fileName");

      // Test for invalid characters.
      if (fileName.IndexOfAny(InvalidChars) != -1)
        throw new ArgumentException("The file name contains invalid characters.", "fileName");

      // Replace any alternative folder delimiter chars with the 'real' system folder delimiter chars
      fileName = fileName.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar);

      // Test that a valid file name was not passed.
      if (fileName.EndsWith(
            Path.DirectorySeparatorChar.ToString()
            ))
       throw new ArgumentException("The file name represents a folder.", "fileName");

     // Ensure the full name starts with a folder delimiter.
      if (fileName.StartsWith(
            Path.DirectorySeparatorChar.ToString()
            ) == false)
        fileName = Path.DirectorySeparatorChar + fileName;

      // The session is created only after every argument check has passed, so a rejected name
      // never creates a session.
      FileSystemEventsSession session = events.CreateSession(this, userData);

      // Taking the archive handler is the last step, together with storing the name, so an invalid
      // argument leaves no handler reference behind for the finalizer to remove.
      m_zipHandler = ZipHandler.GetZipHandler(session, zipFile);
      m_fullName = fileName;
    }


    #region Properties


    /// <summary>
    /// Gets the compression level used for a zipped file.
    /// </summary>
    /// <seealso cref="CompressionLevel"/>    
    public virtual CompressionLevel CompressionLevel
    {
      get
      {
        try
        {
          return GetItemHandler().CompressionLevel;
        }
        catch (Exception ex)
        {
          throw PrepareException(ex);
        }
      }
    }


    /// <summary>
    /// Gets the <b>CompressionMethod</b> used to compress the file.
    /// </summary>
    /// <seealso cref="CompressionMethod"/>
    public virtual CompressionMethod CompressionMethod
    {
      get
      {
        try
        {
          return GetItemHandler().CompressionMethod;
        }
        catch (Exception ex)
        {
          throw PrepareException(ex);
        }
      }
    }


    /// <summary>
    /// Gets the CRC32 of the file.
    /// </summary>
    public virtual int Crc32
    {
      get
      {
        try
        {
          // The handler's CRC is reinterpreted bit for bit with unchecked, so CRC values above
          // Int32.MaxValue come back as negative numbers instead of throwing an overflow
          // exception.
          return unchecked ((int)GetItemHandler().Crc32);
        }
        catch (Exception ex)
        {
          throw PrepareException(ex);
        }
      }
    }


    /// <summary>
    /// Gets the size, in bytes, of the file compressed.
    /// </summary>
    public virtual long CompressedSize
    {
      get
      {
        try
        {
          return GetItemHandler().CompressedSize;
        }
        catch (Exception ex)
        {
          throw PrepareException(ex);
        }
      }
    }


    /// <summary>
    /// Gets or sets the file's comment.
    /// </summary>
    public virtual string Comment
    {
      get
      {
        try
        {
          return GetItemHandler().FileComment;
        }
        catch (Exception ex)
        {
          throw PrepareException(ex);
        }
      }

      set
      {
        try
        {
          GetItemHandler().FileComment = value;
        }
        catch (Exception ex)
        {
          throw PrepareException(ex);
        }
      }      
    }
        

    /// <summary>
    /// Gets a value indicating whether a file has been encrypted.
    ///
    /// If the file has been encrypted, the <see cref="EncryptionMethod"/> and <see cref="EncryptionStrength"/>
    /// will indicate the encryption method and strength used.
    /// </summary>
    /// <seealso cref="EncryptionMethod"/>
    /// <seealso cref="EncryptionStrength"/>
    public virtual bool Encrypted
    {
      get
      {
        try
        {
          return GetItemHandler().Encrypted;
        }
        catch (Exception ex)
        {
          throw PrepareException(ex);
        }
      }
    }


    /// <summary>
    /// Gets the encryption method used when <see cref="Encrypted"/> is <c>true</c>.
    /// </summary>
    /// <seealso cref="EncryptionMethod"/>
    /// <seealso cref="Encrypted"/>
    public virtual EncryptionMethod EncryptionMethod
    {
      get
      {
        try
        {
          return GetItemHandler().EncryptionMethod;
        }
        catch (Exception ex)
        {
          throw PrepareException(ex);
        }
      }
    }


    /// <summary>
    /// Gets the encryption strength used when <see cref="Encrypted"/> is <c>true</c>.
    /// </summary>
    /// <seealso cref="Encrypted"/>
    /// <seealso cref="EncryptionMethod"/>
    public virtual int EncryptionStrength
    {
      get
      {
        try
        {
          return GetItemHandler().EncryptionStrength;
        }
        catch (Exception ex)
        {
          throw PrepareException(ex);
        }
      }
    }


    /// <summary>
    /// Gets the part number of a multi file archive that physically contans the file or folder.
    /// </summary>
    /// <value>
    /// Part numbers are 1 based (1, 2, 3, etc.). If a part number is <b>zero</b> then the file or folder is
    /// definately not stored as part of a multipart archive.
    /// </value>
    public virtual int DiskNumber
    {
      get
      {
        try
        {
          uint partnumber = GetItemHandler().DiskNumber;

          // UInt32.MaxValue indicates no part number.
          // Callers see 1 based part numbers rather than the 0 based numbers used by Zip files.
          return (partnumber == UInt32.MaxValue) ? 0 : (int)partnumber + 1;
        }
        catch (Exception ex)
        {
          throw PrepareException(ex);
        }
      }
    }


    /// <summary>
    /// Gets or sets the <b>Unicode</b> and general purpose extra headers stored for the file.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public ExtraHeaders ExtraHeaders
    {
      get
      {
        ExtraHeaders flag = ExtraHeaders.None;

        // This getter calls the archive handler directly, not GetItemHandler, so a null item
        // handler is not turned into the internal exception here and errors are not passed through
        // PrepareException.
        ZipItemHandler handler = m_zipHandler.GetItemHandler(m_fullName);

        // Headers with any other signature are ignored, so the result only ever holds the three
        // flags known to this class.
        foreach (ExtraHeader extraHeader in handler.ExtraHeaders)
        {
          switch (extraHeader.Signature)
          {
            case FileTimesSignature:
              flag |= ExtraHeaders.FileTimes;
              break;

            case ExtendedTimeStampSignature:
              flag |= ExtraHeaders.ExtendedTimeStamp;
              break;

            case UnicodeSignature:
              flag |= ExtraHeaders.Unicode;
              break;
          }
        }

        return flag;
      }

      set
      {
        // Test in valid flags.
        if ((value & (ExtraHeaders.Unicode | ExtraHeaders.FileTimes | ExtraHeaders.ExtendedTimeStamp)) != value)
          throw new ArgumentException("Unknown extra header flag.", "DefaultExtraHeaders");

        FileSystemEventsSession session = FileSystemEvents.Empty.CreateSession(this, null);
        // The modify reference must be taken before any header is added or removed, and the
        // finally block below always releases it, even when an exception is thrown part way
        // through.
        m_zipHandler.AddRefModify(session);

        try
        {
          ZipItemHandler handler = m_zipHandler.GetItemHandler(m_fullName);

          ExtraHeader old;

          // Unicode extra header.
          old = handler.ExtraHeaders.Find(UnicodeSignature);

          if ((value & ExtraHeaders.Unicode) == ExtraHeaders.Unicode)
          {
            if (old == null)
            {
              handler.ExtraHeaders.Add(new UnicodeExtraHeader());
              // The archive is marked dirty only when a header is actually added or removed, so
              // that unchanged entries do not cause a rewrite.
              m_zipHandler.Dirty = Dirtiness.Dirty;
            }
          }
          else
          {
            if (old != null)
            {
              handler.ExtraHeaders.Remove(old);
              m_zipHandler.Dirty = Dirtiness.Dirty;
            }
          }

          // File times extra header.
          old = handler.ExtraHeaders.Find(FileTimesSignature);

          if ((value & ExtraHeaders.FileTimes) == ExtraHeaders.FileTimes)
          {
            if (old == null)
            {
              handler.ExtraHeaders.Add(new FileTimesExtraHeader());
              m_zipHandler.Dirty = Dirtiness.Dirty;
            }
          }
          else
          {
            if (old != null)
            {
              handler.ExtraHeaders.Remove(old);
              m_zipHandler.Dirty = Dirtiness.Dirty;
            }
          }

          // Extended time stamp extra header.
          old = handler.ExtraHeaders.Find(ExtendedTimeStampSignature);

          if ((value & ExtraHeaders.ExtendedTimeStamp) == ExtraHeaders.ExtendedTimeStamp)
          {
            if (old == null)
            {
              handler.ExtraHeaders.Add(new ExtendedTimeStampExtraHeader());
              m_zipHandler.Dirty = Dirtiness.Dirty;
            }
          }
          else
          {
            if (old != null)
            {
              handler.ExtraHeaders.Remove(old);
              m_zipHandler.Dirty = Dirtiness.Dirty;
            }
          }
        }
        finally
        {
          m_zipHandler.ReleaseModify(session);
        }
      }
    }


    /// <summary>
    /// Gets the zip archive that contains the zipped file.
    /// </summary>        
    public override AbstractFile HostFile
    {
      get
      {
        return m_zipHandler.LastZipFile;
      }
    }


    /// <summary>
    /// Gets the text encoding of the file's header attributes (file name, comment),
    /// based on the Language Encoding Flag (EFS) bit 11.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public virtual TextEncoding TextEncoding
    {
      get
      {        
        ZipItemHandler handler = GetItemHandler();

        if (handler.LanguageEncoding == false)
          return TextEncoding.Standard;

        return TextEncoding.Unicode;
      }
    }

  
    /// <summary>
    /// Gets whether Unicode is used always or only for non-ASCII text.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public virtual UnicodeUsagePolicy UnicodeUsagePolicy
    {
      get
      {        
        ZipItemHandler handler = GetItemHandler();

        if (handler.UnicodeOnNonASCIIOnly == false)
          return UnicodeUsagePolicy.Always;

        return UnicodeUsagePolicy.NonASCIIOnly;
      }
    }
  

    #endregion


    #region Streams


    public Stream OpenRead(string decryptionPassword)
    {
      return OpenRead(FileShare.Read, decryptionPassword);
    }


    public Stream OpenRead(FileShare share, string decryptionPassword)
    {
      return OpenRead(FileSystemEvents.Empty, null, share, decryptionPassword);
    }


    public Stream OpenRead(FileSystemEvents events, object userData, string decryptionPassword)
    {
      return OpenRead(events, userData, FileShare.Read, decryptionPassword);
    }


    public Stream OpenRead(FileSystemEvents events, object userData, FileShare share, string decryptionPassword)
    {      
      if (events == null)
        throw new ArgumentNullException("events");
      
      // Only None and Read are accepted for reading. Write or Delete sharing would let another
      // writer change the entry while it is being read.
      if (share != FileShare.None && share != FileShare.Read)
        throw new FileSystemNotSupportedException(
          "ZippedFile objects can only be opened with FileShare.None or FileShare.Read for reading.", this);

      try
      {
				FileSystemEventsSession session = events.CreateSession(this, userData);

        // The session reports this file as the current item to event listeners during the open.
        session.CurrentItem = this;

        return DoOpenRead(session, share, decryptionPassword);
      }
      catch (Exception ex)
      {
        throw PrepareException(ex);
      }      
    }


    public Stream OpenWrite(bool overwrite, CompressionMethod compressionMethod, CompressionLevel compressionLevel, string encryptionPassword)
    {
      return OpenWrite(overwrite, FileShare.None, compressionMethod, compressionLevel, encryptionPassword);
    }


    public Stream OpenWrite(CompressionMethod compressionMethod, CompressionLevel compressionLevel, string encryptionPassword, EncryptionMethod encryptionMethod, int encryptionStrength)
    {
      return OpenWrite(FileSystemEvents.Empty, null, compressionMethod, compressionLevel, encryptionPassword, encryptionMethod, encryptionStrength);
    }


    public Stream OpenWrite(bool overwrite, FileShare share, CompressionMethod compressionMethod, CompressionLevel compressionLevel, string encryptionPassword)
    {
      return OpenWrite(FileSystemEvents.Empty, null, overwrite, share, compressionMethod, compressionLevel, encryptionPassword);
    }


    public Stream OpenWrite(FileSystemEvents events, object userData, bool overwrite, CompressionMethod compressionMethod, CompressionLevel compressionLevel, string encryptionPassword)
    {
      return OpenWrite(events, userData, overwrite, FileShare.None, compressionMethod, compressionLevel, encryptionPassword);
    }


    /// <exception cref="ArgumentNullException">Thrown when <paramref name="events"/> is null.</exception>
    /// <exception cref="ItemIsReadOnlyException">Thrown when the file is read-only.</exception>
    public Stream OpenWrite(FileSystemEvents events, object userData, CompressionMethod compressionMethod, CompressionLevel compressionLevel, string encryptionPassword, EncryptionMethod encryptionMethod, int encryptionStrength)
    {
      if (events == null)
        throw new ArgumentNullException("events");

      // This overload has no overwrite or share parameter. It always opens with overwrite true and
      // FileShare.None, so only the read-only check is needed.
      if ((this.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
        throw new ItemIsReadOnlyException(this);

      try
      {
        FileSystemEventsSession session = events.CreateSession(this, userData);

        session.CurrentItem = this;

        // The read-only check above runs before the try block, so its exception reaches the caller
        // without going through PrepareException.
        return DoOpenWrite(session, true, FileShare.None, compressionMethod, compressionLevel, encryptionPassword, encryptionMethod, encryptionStrength);
      }
      catch (Exception ex)
      {
        throw PrepareException(ex);
      }      
    }


    /// <exception cref="ArgumentNullException">Thrown when <paramref name="events"/> is null.</exception>
    /// <exception cref="ItemIsReadOnlyException">Thrown when the file is read-only.</exception>
    /// <exception cref="FileSystemNotSupportedException">Thrown when <paramref name="overwrite"/> is false or
    /// <paramref name="share"/> is not FileShare.None.</exception>
    public Stream OpenWrite(FileSystemEvents events, object userData, bool overwrite, FileShare share, CompressionMethod compressionMethod, CompressionLevel compressionLevel, string encryptionPassword)
    {
      if (events == null)
        throw new ArgumentNullException("events");
      
      // Writing always replaces the entry's whole contents, so a request that asks to keep
      // existing data is refused.
      if (overwrite == false)
        throw new FileSystemNotSupportedException(this);
      
      if ((this.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
        throw new ItemIsReadOnlyException(this);

      if (share != FileShare.None)
        throw new FileSystemNotSupportedException(
          "ZippedFile objects can only be opened with FileShare.None for writing.", this);

      try
      {
        FileSystemEventsSession session = events.CreateSession(this, userData);

        session.CurrentItem = this;

        return DoOpenWrite(session, overwrite, share, compressionMethod, compressionLevel, encryptionPassword);
      }
      catch (Exception ex)
      {
        throw PrepareException(ex);
      }
    }


    #endregion


    internal ZippedFile(ZipHandler handler, string fullName)
    {
      if (handler == null)
        throw new ArgumentNullException("handler");

      if (fullName == null)
        throw new ArgumentNullException("fullName");

      // The name is stored exactly as given, without the trimming and separator changes of the
      // public constructor, so callers must pass an already normalised full name.
      m_zipHandler = ZipHandler.GetZipHandler(handler);
      m_fullName = fullName;
    }


    // We need a destructor for this object in order to
    // be able to remove the ZipHandler object reference (if there is one) maintained
    // by the ZipHandler class.
    ~ZippedFile()
    {
      // The handler can still be null if a constructor threw before assigning it, and the
      // finalizer runs anyway, so this check is required.
      if (m_zipHandler != null)
        ZipHandler.RemoveZipHandler(m_zipHandler);
    }


    #region AbstractFsEntry implementation


    protected override string DoName
    {
      get
      {
        try
        {
          return StringCheck.ReplaceNull(
            Path.GetFileName(m_fullName)
            );
        }
        catch (Exception ex)
        {
          throw PrepareException(ex);
        }
      }

      set
      {
        try
        {
          ZipItemHandler itemHandler = GetItemHandler();

          // Set the new name, part of the full name of the zip object.
          itemHandler.FullName = ZipHandler.GetParentFullName(m_fullName) + value;
					
          // The name is read back from the item handler rather than built locally, so the cached
          // name matches whatever form the handler stored.
          m_fullName = itemHandler.FullName;
        }
        catch (Exception ex)
        {
          throw PrepareException(ex);
        }
      }    
    }


    protected override string DoFullName
    {
      get 
      { 
        try
        {
          return m_fullName; 
        }
        catch (Exception ex)
        {
          throw PrepareException(ex);
        }
      }

			// No set property implemented because FullName is set as part of the Name set above.
    }


    protected override FileAttributes DoAttributes
    {
      get
      {
        try       
        {
          return GetItemHandler().FileAttributes;
        }
        catch (Exception ex)
        {
          throw PrepareException(ex);
        }

      }

      set
      {
        try
        {
          GetItemHandler().FileAttributes = value;
        }
        catch (Exception ex)
        {
          throw PrepareException(ex);
        }
      }
    }


    protected override bool DoHasCreationDateTime
    {
      get 
      { 
        return true; 
      }
    }


    protected override DateTime DoCreationDateTime
    {
      get 
      {
        try
        {
          return GetItemHandler().CreationDateTime;
        }
        catch (Exception ex)
        {
          throw PrepareException(ex);
        }
      }

      set
      {
        try
        {
          GetItemHandler().CreationDateTime = value;          
        }
        catch (Exception ex)
        {
          throw PrepareException(ex);
        }
      }
    }


    protected override DateTime DoLastWriteDateTime
    {
      get
      {
        try
        {
          return GetItemHandler().LastModifiedDateTime;
        }
        catch (Exception ex)
        {
          throw PrepareException(ex);
        }
      }

      set 
      {
        try
        {
          // Treat DateTime.MinValue as a we don't care value.
          if (value != DateTime.MinValue)
            GetItemHandler().LastModifiedDateTime = value;
        }
        catch (Exception ex)
        {
          throw PrepareException(ex);
        }
      }
    }


		/// <summary>
		/// Gets a value, that if true, indicates that <see cref="LastAccessDateTime"/>
		/// stores a valid last access time of a file system entry.
		/// </summary>
		protected override bool DoHasLastAccessDateTime
    {
      get { return true; }
    }


    protected override DateTime DoLastAccessDateTime
    {
      get
      {
        try
        {
          return GetItemHandler().LastAccessDateTime;
        }
        catch (Exception ex)
        {
          throw PrepareException(ex);
        }
      }

			set
			{
        try
        {
          GetItemHandler().LastAccessDateTime = value;          
        }
        catch (Exception ex)
        {
          throw PrepareException(ex);
        }
      }
    }


    protected override AbstractFolder DoParentFolder
    {
      get
      {
        try
        {
          string parentFolderPath = ZipHandler.GetParentFullName(m_fullName);

          // Root folder, return the top level zip (.zip) object for consistency.
          if (parentFolderPath.Length == 1)
            return new ZipArchive(m_zipHandler);

          return new ZippedFolder(m_zipHandler, parentFolderPath);
        }
        catch (Exception ex)
        {
          throw PrepareException(ex);
        }
      }
    }


    protected override AbstractFolder DoRootFolder
    {
      get
      {
        try
        {
          return new ZipArchive(m_zipHandler);
        }
        catch (Exception ex)
        {
          throw PrepareException(ex);
        }
      }
    }


    #endregion


    #region AbstractFile implementation


    protected override bool DoExists
    {
      get
      {
        try
        {
          FileSystemEventsSession session = FileSystemEvents.Empty.CreateSession(this, null);

          // Need to refresh the state of the zip archive.
          m_zipHandler.Refresh(session);

          return GetItemHandler().Exists;
        }
        catch (Exception ex)
        {
          throw PrepareException(ex);
        }
      }
    }


    protected override long DoSize
    {
      get
      {
        // The existence check runs outside the try block, so ItemDoesNotExistException reaches the
        // caller without going through PrepareException.
        if (Exists == false)
          throw new ItemDoesNotExistException(this);

        try
        {
          return GetItemHandler().UncompressedSize;
        }
        catch (Exception ex)
        {
          throw PrepareException(ex);
        }
      }
    }


    protected override Stream DoOpenRead(FileSystemEventsSession session, FileShare share)
    {
      try
      {
        if (Exists == false)
          throw new ItemDoesNotExistException(this);

        if (share != FileShare.None && share != FileShare.Read)
          throw new FileSystemNotSupportedException(
            "ZippedFile objects can only be opened with FileShare.None or FileShare.Read for reading.", this);

        // When no password is given, reading uses the archive-wide default decryption password.
        return DoOpenRead(session, share, m_zipHandler.DefaultDecryptionPassword);
      }
      catch (Exception ex)
      {
        throw PrepareException(ex);
      }
    }


    protected virtual Stream DoOpenRead(FileSystemEventsSession session, FileShare share, string decryptionPassword)
    {
      try
      {
        return GetItemHandler().OpenRead(session, share, decryptionPassword);
      }
      catch (Exception ex)
      {
        throw PrepareException(ex);
      }
    }


    protected override Stream DoOpenWrite(FileSystemEventsSession session, bool overwrite, FileShare share)
    {
      try
      {
        if (Exists == false)
          throw new ItemDoesNotExistException(this);

        if (overwrite == false)
          throw new FileSystemNotSupportedException(this);

        if ((this.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
          throw new ItemIsReadOnlyException(this);

        if (share != FileShare.None)
          throw new FileSystemNotSupportedException(
            "ZippedFile objects can only be opened with FileShare.None for writing.", this);

        // Every compression and encryption setting comes from the archive's defaults, including
        // method and strength, which the six-argument DoOpenWrite does not pass on.
        return DoOpenWrite(session, overwrite, share, m_zipHandler.DefaultCompressionMethod, 
          m_zipHandler.DefaultCompressionLevel, m_zipHandler.DefaultEncryptionPassword, m_zipHandler.DefaultEncryptionMethod, m_zipHandler.DefaultEncryptionStrength);
      }
      catch (Exception ex)
      {
        throw PrepareException(ex);
      }
    }


    protected virtual Stream DoOpenWrite(FileSystemEventsSession session, bool overwrite, FileShare share, CompressionMethod compressionMethod, CompressionLevel compressionLevel, string encryptionPassword)
    {
      try
      {
          // This overload always writes with EncryptionMethod.Compatible and strength 0, whatever
          // the archive defaults are.
          return GetItemHandler().OpenWrite(share, compressionMethod, compressionLevel, encryptionPassword, EncryptionMethod.Compatible, 0);
      }
      catch (Exception ex)
      {
        throw PrepareException(ex);
      }
    }


    protected virtual Stream DoOpenWrite(FileSystemEventsSession session, bool overwrite, FileShare share, CompressionMethod compressionMethod, CompressionLevel compressionLevel, string encryptionPassword, EncryptionMethod encryptionMethod, int encryptionStrength)
    {
      try
      {
        return GetItemHandler().OpenWrite(share, compressionMethod, compressionLevel, encryptionPassword, encryptionMethod, encryptionStrength);
      }
      catch (Exception ex)
      {
        throw PrepareException(ex);
      }
    }


    /// <summary>
    /// Reference also - DoDelete, DoRefresh
    /// </summary>
    protected internal override void DoCreate(FileSystemEventsSession session)
    {
      try
      {
        if (Exists)
          throw new ItemAlreadyExistsException(this);

        // Entries are never created with their parent folders, so a parent that is missing at this
        // point means the caller skipped a step.
        if (this.ParentFolder.Exists == false)
          throw new FileSystemInternalException(
            "An unexpected attempt was made to create an item in a folder that does not exist.", this);

        // Create and Delete both take the modify reference and release it in a finally block, so a
        // failed operation does not leave the archive locked for modification.
        m_zipHandler.AddRefModify(session);

        try
        {
          GetItemHandler().Create();
        }
        finally
        {
          m_zipHandler.ReleaseModify(session);
        }
      }
      catch (Exception ex)
      {
        throw PrepareException(ex);
      }
    }


    /// <summary>
    /// Reference also - DoCreate, DoRefresh
    /// </summary>
    protected internal override void DoDelete(FileSystemEventsSession session)
    {
      try
      {
        if (Exists == false)
          throw new ItemDoesNotExistException(this);

        // Fail on attempt to delete a read only file.
        if ((this.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
          throw new ItemIsReadOnlyException(this);

        m_zipHandler.AddRefModify(session);

        try
        {
          GetItemHandler().Delete();
        }
        finally
        {
          m_zipHandler.ReleaseModify(session);
        }
      }
      catch (Exception ex)
      {
        throw PrepareException(ex);
      }
    }


    /// <summary>
    /// Reference also - DoCreate, DoDelete
    /// </summary>
    protected override void DoRefresh(FileSystemEventsSession session)
    {
      try
      {
        m_zipHandler.Refresh(session);
      }
      catch (Exception ex)
      {
        throw PrepareException(ex);
      }
    }


    #endregion


    #region AbstractIOSys interface.


    /// <summary>
    /// Left empty on purpose, so no DateTime value is rejected here and range limits are left to
    /// the zip handler.
    /// </summary>
    protected override void EnsureDateIsValid(DateTime value)
    {
      // Zip objects use different formats for date times and therefore don't need to contain the full range
      // of a DateTime object.
    }


    /// <summary>
    /// Returns true when the target is a <b>ZippedFile</b> for the same entry of the same zip archive.
    /// </summary>
    /// <param name="target">The item to compare with.</param>
    public override bool IsSameAs(FileSystemItem target)
    {
      if (target == null)
        return false;

      // ZippedFile?
      ZippedFile zippedFile = target as ZippedFile;
      if (zippedFile != null)
        return ((m_zipHandler == zippedFile.m_zipHandler) && (m_fullName == zippedFile.m_fullName));

      // Other.
      return false;
    }


    protected override bool IsPathRooted(string path)
    {
      // Zip archives do not have drives as such the path shouldn't 'really' be rooted.
      return false;
    }


    #endregion


    #region FSEntryEx


    protected override void DoApplyPropertiesFrom(
      FileSystemEventsSession session,
      FileSystemItem sourceItem
      )
    {
      // Only the last write time is applied, and only when the archive encrypts
      // with the compatible encryption method.
      if (m_zipHandler.DefaultEncryptionPassword.Length > 0 &&
        m_zipHandler.DefaultEncryptionMethod == EncryptionMethod.Compatible &&
        sourceItem.HasLastWriteDateTime
        )
      {
        try
        {
          // Any failure here is swallowed, including internal errors, so applying properties never
          // stops because of the last write time.
          this.LastWriteDateTime = sourceItem.LastWriteDateTime;
        }
        catch
        {
          // Do not thow an exception, the underlying file system might not 
          // support setting this property.
        }
      }     
    }


    protected override void DoApplyPropertiesTo(
      FileSystemEventsSession session,
      FileSystemItem targetItem
      )
    {      
      try
      {
        // ZippedFile?
        ZippedFile zippedFile = targetItem as ZippedFile;
        if (zippedFile != null)
        {
          try
          {
            // Only the comment is copied between zip items. Non-zip targets only get the base
            // properties applied below.
            zippedFile.Comment = this.Comment;
          }
          catch (FileSystemException)
          {
            // Ignore case if target file system does not support this property.
          }
        }
        else
        {
          // ZippedFolder?
          ZippedFolder zippedFolder = targetItem as ZippedFolder;
          if (zippedFolder != null)
          {
            try
            {
              zippedFolder.Comment = this.Comment;
            }
            catch (FileSystemException)
            {
              // Ignore case if target file system does not support this property.
            }
          }
        }
      }
      catch (Exception ex)
      {
        throw PrepareException(ex);
      }

      // Apply the rest of the base attributes such as file times.
      base.DoApplyPropertiesTo(session, targetItem);
    }


    #endregion


    #region Private methods
    

    private ZipItemHandler GetItemHandler()
    {
      ZipItemHandler handler = m_zipHandler.GetItemHandler(m_fullName);

      // A null handler is reported as an internal failure rather than a missing item. Existence is
      // tested separately through the handler's Exists property.
      if (handler == null)
        throw new FileSystemInternalException(
          "The main ZipHandler did not return a valid ZipItemHandler.");
     
      return handler;
    }


    /// <summary>
    /// Prepares an exception to be passed back to the caller for consistency.
    /// </summary>
    /// <param name="except">The exception to prepare.</param>
    /// <returns>The exception to throw to the caller.</returns>
    private Exception PrepareException(Exception except)
    {
      // File system exceptions are completed with the item and zip archive information.
      FileSystemException fsException = except as FileSystemException;
      if (fsException != null)
      {
        ZipException zipException = except as ZipException;

        // flavour of exception?
        if (zipException != null)
          if (zipException.ZipFile == null)
            zipException.ZipFile = m_zipHandler.LastZipFile;    // Part of the extended error return information.

        // The item is filled in only if it is not already set, so an exception raised for a
        // different item keeps that item.
        if (fsException.Item == null)
          fsException.Item = this;

        return fsException;
      }

      // NotSupportedException is checked before the public-exception filter, so it always becomes
      // a FileSystemNotSupportedException.
      if (except is NotSupportedException)
        return new FileSystemNotSupportedException(this, except);

      if (ExceptionFilter.IsPublicException(except))
        return except;

      // In all other cases wrap in an internal exception, caller
      // probably won't be able to do anything particularly helpful anyway.
      return new FileSystemInternalException(this, except);
    }


    #endregion
  }
}
