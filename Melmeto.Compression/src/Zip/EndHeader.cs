/*
 * Holds the fields of a zip archive's end-of-central-directory record and its Zip64 counterparts,
 * reading them through a BinaryReader and writing them to a ZipStream. Reading fills the object in
 * pieces: ReadFromStream for the classic record, then ReadZip64EndLocator and ReadZip64EndHeader
 * for the Zip64 locator and record, each overwriting the fields it covers. From the current
 * values, Zip64Format decides whether the writer must put the Zip64 locator before the classic
 * record, and WriteZip64EndHeader writes the Zip64 record on its own. Each write method builds its
 * record in memory and hands it to the ZipStream in a single call.
 */
using System;
using System.IO;
using System.Text;

using Melmeto.Compression.FileSystem;

namespace Melmeto.Compression.Zip
{
  internal sealed class EndHeader
  {
    /// <summary>
    /// Record signatures, written as the first four bytes of the Zip64 record, the Zip64 locator
    /// and the classic record.
    /// </summary>
    public const uint Zip64Signature = 0x06064b50, Zip64LocatorSignature = 0x07064b50, Signature = 0x06054b50;

    private long m_currentOffset;
    /// <summary>
    /// The disk number starts at UInt32.MaxValue, so a new EndHeader reports Zip64Format as true
    /// until DiskNumber is set.
    /// </summary>
    private uint m_currentDiskNumber = UInt32.MaxValue, m_centralDiskNumber;
    private ulong m_nbCentralOnCurrDisk, m_nbCentralHeaders, m_centralDirSize;
    private long m_centralDirOffset = 0;
    private string m_zipComment = String.Empty;
    private ushort m_zipCommentLength = 0;
    private uint m_zip64EndHeaderDisk;
    private long m_zip64EndHeaderOffset;

    public EndHeader()
    {
    }

    /// <summary>
    /// Copies only the comment; disk numbers, counts and offsets take their defaults, including the
    /// disk number that forces Zip64Format.
    /// </summary>
    public EndHeader( EndHeader original )
    {
      this.ZipComment = original.ZipComment;
    }

    public EndHeader( BinaryReader reader )
    {
      this.ReadFromStream( reader );
    }

    #region Public Properties

    public uint DiskNumber
    {
      get
      {
        return m_currentDiskNumber;
      }
      set
      {
        m_currentDiskNumber = value;
      }
    }

    public long Offset
    {
      get
      {
        return m_currentOffset;
      }
      set
      {
        m_currentOffset = value;
      }
    }

    public uint CentralDiskNumber
    {
      get
      {
        return m_centralDiskNumber;
      }
      set
      {
        m_centralDiskNumber = value;
      }
    }

    public ulong CentralHeadersCurrentDisk
    {
      get
      {
        return m_nbCentralOnCurrDisk;
      }
      set
      {
        m_nbCentralOnCurrDisk = value;
      }
    }

    public ulong CentralHeadersTotal
    {
      get
      {
        return m_nbCentralHeaders;
      }
      set
      {
        m_nbCentralHeaders = value;
      }
    }

    public ulong CentralDirectorySize
    {
      get
      {
        return m_centralDirSize;
      }
      set
      {
        m_centralDirSize = value;
      }
    }

    public long CentralDirectoryOffset
    {
      get
      {
        return m_centralDirOffset;
      }
      set
      {
        m_centralDirOffset = value;
      }
    }

    public string ZipComment
    {
      get
      {
        return m_zipComment;
      }
      set
      {
        // This limit counts characters; WriteToStream limits the encoded byte count separately.
        if ( value.Length > ushort.MaxValue )
        {
          throw new ArgumentException( "The zip comment can not exceed " + ushort.MaxValue + " characters." );
        }

        m_zipCommentLength = ( ushort )value.Length;
        m_zipComment = value;
      }
    }

    /// <summary>
    /// True when any value does not fit the classic record's 16-bit or 32-bit fields. A count of
    /// exactly 65535 or a size of exactly 4294967295 already qualifies.
    /// </summary>
    public bool Zip64Format
    {
      get
      {
        return m_currentDiskNumber >= ( uint )ushort.MaxValue // This is the number of disks not the disk number.
          || m_centralDiskNumber >= ( uint )ushort.MaxValue
          || m_nbCentralOnCurrDisk >= ( ulong )ushort.MaxValue
          || m_nbCentralHeaders >= ( ulong )ushort.MaxValue
          || m_centralDirSize >= ( ulong )uint.MaxValue
          || !( m_centralDirOffset < ( long )uint.MaxValue );
      }
    }

    public uint Zip64EndHeaderDiskNumber
    {
      get
      {
        return m_zip64EndHeaderDisk;
      }
      set
      {
        m_zip64EndHeaderDisk = value;
      }
    }

    public long Zip64EndHeaderOffset
    {
      get
      {
        return m_zip64EndHeaderOffset;
      }
      set
      {
        m_zip64EndHeaderOffset = value;
      }
    }
    

    #endregion

    /// <summary>
    /// Reads the classic record's fields in order, starting at the reader's current position, which
    /// becomes Offset. No signature is read here, so the reader must already be past it.
    /// </summary>
    public void ReadFromStream( BinaryReader reader )
    {
      if ( reader == null )
      {
        throw new ArgumentNullException( "reader" );
      }

      m_currentOffset = reader.BaseStream.Position;

      // The 16-bit disk and count fields widen into the larger types shared with the Zip64 record.
      m_currentDiskNumber = reader.ReadUInt16();
      m_centralDiskNumber = reader.ReadUInt16();
      m_nbCentralOnCurrDisk = reader.ReadUInt16();
      m_nbCentralHeaders = reader.ReadUInt16();
      m_centralDirSize = reader.ReadUInt32();
      m_centralDirOffset = reader.ReadUInt32();
      m_zipCommentLength = reader.ReadUInt16();

      // With no comment, m_zipComment keeps its previous value, which is empty for a new instance.
      if ( m_zipCommentLength > 0 )
      {
        byte[] zipCommentBytes = reader.ReadBytes( ( int )m_zipCommentLength );

        // ReadBytes returns fewer bytes at the end of the stream instead of throwing, hence the
        // length check.
        if ( zipCommentBytes.Length != m_zipCommentLength )
        {
          throw new EndOfStreamException( "Unexpected end of stream while reading an ending header from a zip file." );
        }

        m_zipComment = System.Text.Encoding.Default.GetString( zipCommentBytes, 0, zipCommentBytes.Length );        
      }
    }

    /// <summary>
    /// Reads the Zip64 record body from the reader's position, past its signature, and replaces the
    /// disk numbers, counts, size and offset with their 64-bit forms; the comment is left
    /// untouched.
    /// </summary>
    public void ReadZip64EndHeader( BinaryReader reader )
    {
      if ( reader == null )
      {
        throw new ArgumentNullException( "reader" );
      }

      m_currentOffset = reader.BaseStream.Position;
      reader.ReadUInt64(); // Unused data.
      reader.ReadUInt16(); // VersionMadeBy: this is used for zip creation so its not needed while unziping.
      reader.ReadUInt16(); // VersionToExtract: another version indicator that is not needed by us.
      m_currentDiskNumber = reader.ReadUInt32();
      m_centralDiskNumber = reader.ReadUInt32();
      m_nbCentralOnCurrDisk = reader.ReadUInt64();
      m_nbCentralHeaders = reader.ReadUInt64();
      m_centralDirSize = reader.ReadUInt64();
      m_centralDirOffset = ( long )reader.ReadUInt64();
    }

    /// <summary>
    /// Reads the locator body: the disk and offset of the Zip64 record, then the total number of
    /// disks.
    /// </summary>
    public void ReadZip64EndLocator( BinaryReader reader )
    {
      if ( reader == null )
      {
        throw new ArgumentNullException( "reader" );
      }

      m_zip64EndHeaderDisk = reader.ReadUInt32();
      m_zip64EndHeaderOffset = ( long )reader.ReadUInt64();
      m_currentDiskNumber = reader.ReadUInt32();

      // Convert the disk count to a disk number.
      if ( m_currentDiskNumber > 0 )
      {
        // Example: a total of 3 disks gives disk number 2, while a count of 0 stays 0 instead of
        // wrapping to UInt32.MaxValue. WriteToStream adds the 1 back.
        m_currentDiskNumber--;
      }
    }

    /// <summary>
    /// Writes the Zip64 locator when Zip64Format is true, then the classic record with its comment;
    /// the classic fields go through ItemHeader.SafeUInt16 and SafeUInt32.
    /// </summary>
    public void WriteToStream( ZipStream stream )
    {
      if ( stream == null )
      {
        throw new ArgumentNullException( "stream" );
      }

      MemoryStream tempStream = new MemoryStream();
      BinaryWriter writer = new BinaryWriter( tempStream );

      try
      {
        if( this.Zip64Format )
        {
          writer.Write( Zip64LocatorSignature );
          writer.Write( this.Zip64EndHeaderDiskNumber );
          writer.Write( ( ulong )this.Zip64EndHeaderOffset );
          // The locator stores the disk count, the inverse of the decrement in
          // ReadZip64EndLocator.
          writer.Write( this.DiskNumber + 1 );
        }

        writer.Write( Signature );
        writer.Write( ItemHeader.SafeUInt16( m_currentDiskNumber ) );
        writer.Write( ItemHeader.SafeUInt16( m_centralDiskNumber ) );
        writer.Write( ItemHeader.SafeUInt16( m_nbCentralOnCurrDisk ) );
        writer.Write( ItemHeader.SafeUInt16( m_nbCentralHeaders ) );
        writer.Write( ItemHeader.SafeUInt32( m_centralDirSize ) );
        writer.Write( ItemHeader.SafeUInt32( m_centralDirOffset ) );
        byte[] zipCommentBytes = System.Text.Encoding.Default.GetBytes( m_zipComment );
        // The setter limits characters, but the encoded comment can have more bytes; clamping
        // keeps the length field within 16 bits and cuts the written bytes to match.
        ushort zipCommentByteCount = ( ushort )Math.Min( zipCommentBytes.Length, ushort.MaxValue );
        writer.Write( zipCommentByteCount );

        if ( zipCommentByteCount > 0 )
        {
          writer.Write( zipCommentBytes, 0, zipCommentByteCount );
        }
      }
      finally
      {
        writer.Close();
      }

      // ToArray still works even though closing the writer closed the MemoryStream.
      byte[] buffer = tempStream.ToArray();
      stream.WriteNoBreak( buffer, 0, buffer.Length );
    }

    /// <summary>
    /// Writes the fixed-size Zip64 record with no extensible data after it.
    /// </summary>
    public void WriteZip64EndHeader( ZipStream stream )
    {
      if( stream == null )
      {
        throw new ArgumentNullException( "stream" );
      }

      MemoryStream tempStream = new MemoryStream();
      BinaryWriter writer = new BinaryWriter( tempStream );

      try
      {
        writer.Write( Zip64Signature );
        // Size of the record after this field: 2 + 2 + 4 + 4 + 8 × 4 = 44 bytes, exactly what the
        // following writes produce.
        writer.Write( ( ulong )44);        
        writer.Write( ( ushort )45 );
        writer.Write( ( ushort )45 );
        writer.Write( this.DiskNumber );
        writer.Write( this.CentralDiskNumber );
        writer.Write( this.CentralHeadersCurrentDisk );
        writer.Write( this.CentralHeadersTotal );
        writer.Write( this.CentralDirectorySize );
        writer.Write( ( ulong )this.CentralDirectoryOffset );
      }
      finally
      {
        writer.Close();
      }

      byte[] buffer = tempStream.ToArray();
      stream.WriteNoBreak( buffer, 0, buffer.Length );
    }
  }
}
