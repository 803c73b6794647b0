/*
 * Exception for zip archive failures that carries the archive file along with the failing item and
 * inner exception handed to FileSystemException, and appends the archive's full name to Message
 * when a file is set.
 */
using System;
using Melmeto.Compression.FileSystem;
using Melmeto.Compression.Utils.Environment;

namespace Melmeto.Compression.Zip
{
  public class ZipException : FileSystemException
  {
    private AbstractFile m_zipFile;

    public override string Message
    {
      get
      {
        string message = base.Message;

        if( this.ZipFile != null)
        {
          // Any exception from reading FullName is swallowed, so Message falls back to the base
          // text.
          try
          {
            return message + XceedEnvironment.NewLine + "Zip file: " + this.ZipFile.FullName;
          }
          catch
          {
          }
        }

        return message;
      }
    }

    public ZipException( string message ) 
      : this( message, null, null, null )
    {
    }

    public ZipException( string message, AbstractFile zipFile ) 
      : this( message, zipFile, null, null )
    {
    }

    public ZipException( string message, AbstractFile zipFile, Exception inner )
      : this( message, zipFile, null, inner )
    {
    }

    public ZipException( string message, AbstractFile zipFile, FileSystemItem item )
      : this( message, zipFile, item, null )
    {
    }

    /// <summary>
    /// Every other constructor chains here, passing null for the arguments it lacks.
    /// </summary>
    public ZipException( string message, AbstractFile zipFile, FileSystemItem item, Exception inner )
      : base( message, item, inner )
    {
      m_zipFile = zipFile;
    }

    public AbstractFile ZipFile
    {
      get
      {
        return m_zipFile;
      }
      set
      {
        m_zipFile = value;
      }
    }
  }
}
