/*
 * Wraps a zip entry's data stream with password-based encryption in one direction, chosen at
 * construction. When writing, it first emits a random salt and a two-byte password verifier, then
 * encrypts each buffer in place before passing it on. When reading, it consumes and checks that
 * same header, then decrypts whatever it reads. With authentication enabled, both directions feed
 * the ciphertext into an HMAC-SHA1. On writing, disposal appends the first ten MAC bytes as a
 * footer; on reading, a HeaderFooterStream holds those trailing bytes back so disposal can compare
 * them. All data must therefore pass through before Dispose, which also closes the inner stream.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using Melmeto.Compression.Utils.Streams;
using Melmeto.Compression.Utils.Exceptions;
using Melmeto.Compression.Utils.Encryption;

namespace Melmeto.Compression.Zip
{
  using Compression = Melmeto.Compression;
  internal class AesEncryptionStream :
    Stream
  {
    /// <summary>
    /// Number of bytes of the HMAC-SHA1 result stored as the footer; the full hash is 20 bytes, and
    /// only this prefix is written and compared.
    /// </summary>
    public const int AuthenticationCodeLength = 10;

    private bool m_disposed;
    private Stream m_innerStream;
    // The stream used for reading in order to have the authentication code
    // at the end of the stream. When writing, this variable is null.
    private HeaderFooterStream m_footerStream;
    /// <summary>
    /// Created once per stream and used by every Read or Write call, so data has to go through in
    /// stream order.
    /// </summary>
    private RijndaelCtrMode m_rijndael;
    /// <summary>
    /// Null when authentication is off; otherwise it accumulates every ciphertext byte until
    /// Dispose finalizes it.
    /// </summary>
    private HMACSHA1 m_hmacSha1;
    // For reading, this indicates if the ZipStream has
    // to check for the authentication code.
    //
    // For writing, it indicates if the authentication code
    // is written as a footer.
    private bool m_computeAuthenticationCode;
    // The HMACSHA1 authentication key.
    private byte[] m_authenticationKey;

    /// <summary>
    /// Same as the full constructor, with authentication enabled.
    /// </summary>
    public AesEncryptionStream( Stream innerStream, string password, int strength, bool writing ) :
      this( innerStream, password, strength, writing, true )
    {
    }

    /// <summary>
    /// Reads or writes the salt and verifier on the inner stream right away, so the inner stream
    /// must be positioned at the start of the encrypted entry. Reading with a wrong password throws
    /// InvalidDecryptionPasswordException, and any strength other than 128, 192 or 256 throws
    /// ArgumentException.
    /// </summary>
    public AesEncryptionStream( Stream innerStream, string password, int strength, bool writing, bool computeAuthenticationCode )
    {
      if( innerStream == null )
      {
        throw new ArgumentException( "innerStream" );
      }
      if( writing
        && !innerStream.CanWrite )
      {
        throw new ArgumentException( "The inner stream must be writable.", "innerStream" );
      }
      if( !writing
      && !innerStream.CanRead )
      {
        throw new ArgumentException( "The inner stream must be readable.", "innerStream" );
      }
      if( password == null )
      {
        throw new ArgumentNullException( "password" );
      }
      if( password.Length == 0 )
      {
        throw new ArgumentException( "The password cannot be empty.", "password" );
      }

      switch( strength )
      {
      case 128:
      case 192:
      case 256:
        m_innerStream = innerStream;

        // Write the salt.
        byte[] salt = new byte[strength / 16];
        // The salt is strength / 16 bytes: 8 for 128, 12 for 192, 16 for 256. On write it is
        // random and emitted first; on read it is the first bytes of the inner stream.
        if( writing )
        {
          using( RNGCryptoServiceProvider randomProvider = new RNGCryptoServiceProvider() )
          {
            randomProvider.GetBytes( salt );
          }
          innerStream.Write( salt, 0, salt.Length );
        }
        else
        {
          int saltOffset = 0;
          // Read may return fewer bytes than asked for, so loop until the salt is full; a zero
          // return means the entry ended inside its header.
          while( saltOffset < salt.Length )
          {
            int readLength = innerStream.Read( salt, saltOffset, salt.Length - saltOffset );
            if( readLength == 0 )
            {
              throw new IOException( "Unexpected end of stream while reading encrypted stream." );
            }
            saltOffset += readLength;
          }
        }

        // Generates the keys.
        DeriveBytesRfc2898 pbkdf2 = new DeriveBytesRfc2898( password, salt );
        // Key length in bytes: 16, 24 or 32 for the three strengths.
        int keyLength = strength / 8;
        // The three GetBytes calls run in this fixed order on one instance on both the write and
        // read side, so each side gets the same encryption key, authentication key and verifier
        // from the same password and salt.
        byte[] cryptKey = pbkdf2.GetBytes( keyLength );
        byte[] authenticationKey = pbkdf2.GetBytes( keyLength );
        byte[] verifierKey = pbkdf2.GetBytes( 2 );

        // Write the verifier key.
        if( writing )
        {
          // The two verifier bytes follow the salt and let a reader reject a wrong password before
          // decrypting anything.
          innerStream.Write( verifierKey, 0, verifierKey.Length );
        }
        else
        {
          byte[] verifierKeyReadFromFile = new byte[ 2 ];
          // A short first read is retried once for the second byte; if either read returns zero,
          // the header is treated as truncated.
          int readLength = innerStream.Read( verifierKeyReadFromFile, 0, 2 );
          if( readLength == 1 )
          {
            readLength = innerStream.Read( verifierKeyReadFromFile, 1, 1 );
          }

          if( readLength == 0 )
          {
            throw new IOException( "Unexpected end of stream while reading encrypted stream." );
          }
          else if( ( verifierKey[ 0 ] != verifierKeyReadFromFile[ 0 ] )
            || ( verifierKey[ 1 ] != verifierKeyReadFromFile[ 1 ] ) )
          {
            // This checks only the two verifier bytes; with authentication on, the data itself is
            // checked against the MAC footer in Dispose.
            throw new InvalidDecryptionPasswordException( "The provided password does not match the verifier key." );
          }
        }

        // Create the encryption objects.
        m_rijndael = new RijndaelCtrMode( cryptKey, 16 );
        // Only a reading stream gets m_footerStream, and CanRead, CanWrite, Read, Write and Flush
        // use its presence to tell the direction.
        if( !writing )
        {
          // If the authentication code is used, we have to wrap the stream in order to know
          // where the stream must stop.
          m_footerStream = new HeaderFooterStream( m_innerStream ); 

          if( computeAuthenticationCode )
          {
            // Holding back the last ten bytes keeps the stored MAC out of what Read returns and
            // out of the hash; Dispose retrieves them through GetFooter.
            m_footerStream.ReservedFooter = AuthenticationCodeLength;
          }
        }

        if( computeAuthenticationCode )
        {
          m_hmacSha1 = new HMACSHA1( authenticationKey );
        }

        m_computeAuthenticationCode = computeAuthenticationCode;
        // Kept even when authentication is off, so AuthenticationKey is available whenever
        // construction succeeded.
        m_authenticationKey = authenticationKey;
        break;

      default:
        throw new ArgumentException( "The strength must be 128, 192 or 256.", "strength" );
      }
    }

    public byte[] AuthenticationKey
    {
      get
      {
        return m_authenticationKey;
      }
    }


    /// <summary>
    /// True only for a stream built for reading, the one case where m_footerStream exists.
    /// </summary>
    public override bool CanRead
    {
      get
      {
        return !( m_footerStream == null );
      }
    }

    public override bool CanSeek
    {
      get
      {
        return false;
      }
    }

    public override bool CanWrite
    {
      get
      {
        return m_footerStream == null;
      }

    }

    public override long Length
    {
      get
      {
        throw new NotSupportedException( "Cannot return the length of an AesEncryptionStream." );
      }
    }

    public override long Position
    {
      get
      {
        throw new NotSupportedException( "Cannot return the position of an AesEncryptionStream." );
      }

      set
      {
        throw new NotSupportedException( "Cannot seek in an AesEncryptionStream." );
      }
    }

    /// <summary>
    /// Flushes whichever stream the data flows through: the inner stream when writing, the footer
    /// wrapper when reading.
    /// </summary>
    public override void Flush()
    {
      if( m_footerStream == null )
      {
        m_innerStream.Flush();
      }
      else
      {
        m_footerStream.Flush();
      }
    }

    /// <summary>
    /// Reads raw bytes into the caller's buffer and decrypts that region in place. With
    /// authentication on, the bytes come through the footer wrapper, so the trailing MAC is never
    /// returned.
    /// </summary>
    public override int Read( byte[] buffer, int offset, int count )
    {
      int totalBytesRead;
      if( m_computeAuthenticationCode )
      {
        if( m_footerStream == null )
        {
          throw new NotSupportedException( "Cannot read from this stream. It is open for writing." );
        }

        totalBytesRead = m_footerStream.Read( buffer, offset, count );
      }
      else
      {
        totalBytesRead = m_innerStream.Read( buffer, offset, count );
      }

      if( totalBytesRead > 0 )
      {
        if( m_computeAuthenticationCode )
        {
          // Hash the ciphertext before decrypting it, just as Write hashes after encrypting, so
          // both sides hash identical bytes. Input and output point at the same region, so the
          // data stays as it is.
          m_hmacSha1.TransformBlock( buffer, offset, totalBytesRead, buffer, offset );
        }

        // The same Encrypt call used in Write turns the ciphertext back into plain data.
        m_rijndael.Encrypt( buffer, offset, totalBytesRead );
      }

      return totalBytesRead;
    }

    public override long Seek( long offset, SeekOrigin origin )
    {
      throw new NotSupportedException( "Cannot seek in an AesEncryptionStream." );
    }

    public override void SetLength( long value )
    {
      throw new NotSupportedException( "Cannot set the length of an AesEncryptionStream." );
    }

    /// <summary>
    /// Encrypts the caller's buffer region in place before writing it, so after the call that
    /// region holds ciphertext instead of the caller's data.
    /// </summary>
    public override void Write( byte[] buffer, int offset, int count )
    {
      if( ( m_computeAuthenticationCode )
      && ( m_footerStream != null ) )
      {
        throw new NotSupportedException( "Cannot write in this stream. It is open for reading." );
      }
      if( buffer == null )
      {
        throw new ArgumentNullException( "buffer" );
      }
      if( offset < 0 )
      {
        ThrowException.ThrowArgumentOutOfRangeException( "offset", offset, "The offset cannot be less than zero." );
      }
      if( count < 0 )
      {
        ThrowException.ThrowArgumentOutOfRangeException( "count", count, "The count cannot be less than zero." );
      }
      if( count > ( buffer.Length - offset ) )
      {
        ThrowException.ThrowArgumentOutOfRangeException( "count", count, "The count exceeds the buffer's remaining length after offset." );
      }

      if( count > 0 )
      {
        // Encrypt first, so the MAC covers the ciphertext, matching the order Read uses on the
        // other side.
        m_rijndael.Encrypt( buffer, offset, count );

        if( m_computeAuthenticationCode )
        {
          m_hmacSha1.TransformBlock( buffer, offset, count, buffer, offset );
        }
      }

      // A zero count still reaches the inner stream, as an empty write.
      m_innerStream.Write( buffer, offset, count );
    }

    /// <summary>
    /// Calls Dispose(false), which skips the MAC footer and does not close the inner stream; only
    /// the fields are released.
    /// </summary>
    ~AesEncryptionStream()
    {
      Dispose( false );
    }

    /// <summary>
    /// With disposing true, authentication is finished first: a writer appends the MAC footer
    /// before the inner stream is closed, and a reader compares the stored footer. A mismatch is
    /// thrown only after the stream is closed and marked disposed, so a second Dispose does not
    /// throw again.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      bool authenticationMismatch = false;
      if( !m_disposed )
      {
        if( disposing )
        {
          if( m_computeAuthenticationCode )
          {
            if( m_footerStream == null )
            {
              // An empty final block completes the HMAC over everything already passed to
              // TransformBlock.
              m_hmacSha1.TransformFinalBlock( new byte[] { }, 0, 0 );
              byte[] authenticationValue = m_hmacSha1.Hash;

              // The HMACSHA1 algorithm produces a 20 byte authentication value.
              // The first 10 bytes will be the same independently of the
              // authentication code's length. So we take the length from the zero index.
              if( authenticationValue.Length < AuthenticationCodeLength )
              {
                throw new Compression.FileSystem.FileSystemInternalException( "Unexpected HMACSHA1 authentication value length." );
              }

              // Written straight to the inner stream, bypassing Write, so the footer is neither
              // encrypted nor hashed.
              m_innerStream.Write( authenticationValue, 0, AuthenticationCodeLength );
            }
            else
            {
              // The footer size is ReservedFooter, which is ten here because the reading
              // constructor set it when authentication was on.
              byte[] authenticationValueReadFromFile = new byte[ m_footerStream.ReservedFooter ];
              m_footerStream.GetFooter( authenticationValueReadFromFile, 0 );

              m_hmacSha1.TransformFinalBlock( new byte[] { }, 0, 0 );
              byte[] authenticationValue = m_hmacSha1.Hash;

              // The HMACSHA1 algorithm produces a 20 byte authentication value,
              // but the first 10 bytes will be the same independently of the
              // authentication code's length. So we take the file's length.
              if( authenticationValue.Length < authenticationValueReadFromFile.Length )
              {
                throw new Compression.FileSystem.FileSystemInternalException( "Unexpected HMACSHA1 authentication value length." );
              }

              // Compares only as many bytes as were stored, e.g. the first 10 of the 20-byte hash;
              // the first differing byte marks a mismatch.
              for( int byteIndex = 0; byteIndex < authenticationValueReadFromFile.Length; byteIndex++ )
              {
                if( ( authenticationValue[ byteIndex ] != authenticationValueReadFromFile[ byteIndex ] ) )
                {
                  authenticationMismatch = true;
                  break;
                }
              }
            }

            m_hmacSha1.Clear();
          }

          // The inner stream is closed on both paths, including before an authentication mismatch
          // is thrown.
          m_innerStream.Close();
          m_rijndael.Dispose();
        }

        // Fields are released on both the disposing and finalizer paths; m_disposed keeps this
        // block from running twice.
        m_innerStream = null;
        m_rijndael = null;
        m_hmacSha1 = null;
        m_disposed = true;

        if( authenticationMismatch )
        {
          throw new ZipIOException( "The calculated authentication value does not match the reported value." );
        }
      }
    }

    private void CheckIfDisposed()
    {
      if( m_disposed )
      {
        throw new ObjectDisposedException( "ChecksumStream", "Cannot access a stream once it has been closed." );
      }
    }
  }
}
