using System;
using System.ComponentModel;
using System.IO;

using Melmeto.Compression.FileSystem;
using Melmeto.Compression.Utils.Exceptions;
using Melmeto.Compression.Utils.Streams;

namespace Melmeto.Compression.Zip.Sfx
{
	/// <summary>
	/// This class represents the prefix for a ZIP file self-extractor, or SFX. It shouldn't be
	/// instantiated directly.
	/// </summary>
  public class SfxPrefix : INotifyChanges
  {
    #region Public events

    private ChangedEventHandler ChangedStorage = null;

    #endregion public events

    // ***********************************************************************************************
    internal MemoryFile m_sourceModule = null;
    
    #region Constructors

    // ***********************************************************************************************
    /// <summary>
    /// Constructs an instance of the <see cref="SfxPrefix"/> class.
    /// </summary>
    public SfxPrefix()
    {
      // Starts with an empty in-memory file. SourceModuleSize reports 0 until a module is set.
      m_sourceModule = new MemoryFile();
    }

    // ***********************************************************************************************
    /// <summary>
    /// Constructs an instance of the <see cref="SfxPrefix"/> class for the specified SFX module file.
    /// </summary>
    /// <param name="sfxModule">A <see cref="AbstractFile"/> object representing the SFX module that
    /// you wish to use as the SFX prefix. This module is what appears at the top of the resulting
    /// file (prepended to the ZIP archive data).</param>
    public SfxPrefix( AbstractFile sfxModule )
    {
      SetSourceModule( sfxModule );
    }

    /// <summary>
    /// The int parameter does nothing except give this internal overload a different signature from
    /// the public one. The given storage is used directly, without being copied.
    /// </summary>
    internal SfxPrefix( MemoryFile storageFile, int dummy )
    {
      SetInternalSourceModule( storageFile );
    }

		#endregion Constructors

		#region Public properties

    /// <summary>
    /// Returns the size of the source SFX module (prefix).
    /// </summary>
    public long SourceModuleSize
    {
      get
      {
        // A missing backing file is reported as size 0 instead of being queried for its size.
        if ( !m_sourceModule.Exists )
          return 0;
        
        return m_sourceModule.Size;
      }
    }

		#endregion Public properties

		#region Public methods

    #region SetSourceModule( AbstractFile sfxModule )

    // ***********************************************************************************************
    /// <summary>
    /// Sets the source SFX Module (prefix) from one file.
    /// </summary>
    /// <param name="sfxModule">The file to use as the SFX prefix. It cannot be null; to remove the SFX,
    /// set the <see cref="ZipArchive.SfxPrefix"/> property to null instead.</param>
    public void SetSourceModule( AbstractFile sfxModule )
    {
      if ( sfxModule == null )
        throw new ArgumentNullException( "sfxModule", "The SFX module cannot be null. To remove any ZIP file SFX, set the ZipArchive's SfxPrefix property to null." );

      //set the source module (prefix)
      using ( Stream moduleInput = sfxModule.OpenRead( FileShare.Read ) )
      {
        // A size of -1 copies the module up to the end of its stream.
        SetInternalSourceModule( CreatePrefixStorage( moduleInput, -1 ) );
      }
    }
		
		#endregion SetSourceModule( AbstractFile sfxModule )

    #region SetInternalSourceModule( MemoryFile storageFile )

    // ***********************************************************************************************
    protected virtual void SetInternalSourceModule( MemoryFile storageFile )
    {
      if ( storageFile == null )
        throw new ArgumentNullException( "storageFile", "The storage file cannot be null." );

      m_sourceModule = storageFile;

      // Every replacement of the module raises Changed, including the one made during
      // construction.
      OnChanged();
    }

    #endregion SetInternalSourceModule( MemoryFile storageFile )

    #region WriteSfxPrefix ( Stream stream )

    // ***********************************************************************************************
    /// <summary>
    /// Writes the source SFX module to a stream.
    /// </summary>
    /// <param name="stream">The output stream to write to. It must be writable.</param>
    protected internal virtual void WriteSfxPrefix( Stream stream )
    {
      if ( stream == null )
        throw new ArgumentNullException( "stream", "You must provide the stream to write the prefix to." );

      // This is checked before any copying starts, so a read-only stream fails without anything
      // being written.
      if ( ! stream.CanWrite )
        throw new ArgumentException( "The stream must be writable.", "stream" );

      StreamFile outFile = new StreamFile( stream, "stream" );

      // The whole stored module is written at the stream's current position, ahead of whatever
      // archive data follows.
      m_sourceModule.CopyTo( outFile, true );
    }

		#endregion WriteSfxPrefix ( Stream stream )

    #region CreatePrefixStorage( Stream prefixSource, long prefixSize )

    // ***********************************************************************************************
    internal static MemoryFile CreatePrefixStorage( Stream prefixSource, long prefixSize )
    {
      if ( prefixSource == null )
        throw new ArgumentNullException( "prefixSource" );

      // The only valid sizes are -1 (read to end of stream) or a positive count. Zero and values
      // below -1 are rejected.
      if ( prefixSize < -1 || prefixSize == 0 )
        ThrowException.ThrowArgumentOutOfRangeException( "prefixSize", prefixSize, "The module size can be -1 for up to end-of-file, or a value greater than 0." );

      MemoryFile storageFile = new MemoryFile();

      // The in-memory file may not exist yet; it has to be created before it can be opened for
      // writing.
      if ( ! storageFile.Exists )
        storageFile.Create();

      using ( Stream prefixStorage = storageFile.OpenWrite( true ) )
      {
        // The copy starts at prefixSource's current position. The storage stream is closed when
        // the block ends, before the file is returned.
        StreamCopy.Copy( prefixSource, prefixStorage, prefixSize );
      }

      return storageFile;
    }

    #endregion CreatePrefixStorage( Stream prefixSource, long prefixSize )

    #region CreateSfxPrefix( Stream prefixSource, long prefixSize )

    // ***********************************************************************************************
    internal static SfxPrefix CreateSfxPrefix( Stream prefixSource, long prefixSize )
    {
      MemoryFile storageFile = CreatePrefixStorage( prefixSource, prefixSize );

      try
      {
        // The storage is offered first to the specialized prefix type. If that type rejects the
        // module or fails its license check, the generic prefix below wraps the same storage
        // instead.
        XceedSfxPrefix xceedSfxPrefix = new XceedSfxPrefix( storageFile, 0 );

        return xceedSfxPrefix;
      }
      catch ( InvalidSfxModuleException )
      {
      }
      catch ( System.ComponentModel.LicenseException )
      {
      }

      // The fallback reuses the storage that was already filled, so the source stream is read only
      // once.
      return new SfxPrefix( storageFile, 0 );
    }

		#endregion CreateSfxPrefix( Stream prefixSource, long prefixSize )

		#endregion Public methods

    #region INotifyChanges members

    // ***********************************************************************************************
    event ChangedEventHandler INotifyChanges.Changed
    {
      add
      {
        // This event is implemented explicitly; subscribers attach to it through INotifyChanges.
        this.ChangedStorage += value;
      }
      remove
      {
        this.ChangedStorage -= value;
      }
    }

	  #endregion INotifyChanges members

		#region Protected methods
    // ***********************************************************************************************
    protected virtual void OnChanged()
    {
      // This is virtual so derived prefixes can add their own handling. The event is raised only
      // when someone is subscribed.
      if ( this.ChangedStorage != null )
        this.ChangedStorage( this, new EventArgs() );
    }
		#endregion Protected methods
	}
}
