/*
 * Defines the FileSystem exception family: a base class that can carry a FileSystemItem, and
 * derived classes that each fix a default message for one failure kind. The kinds are internal
 * failure, I/O, unsupported operation, item exists, item missing, read-only and root folder. Each
 * constructor only chains to the base with either that default or the caller's message, plus an
 * optional item and inner exception. The base Message appends details of the item, so every
 * derived class reports which item failed without code of its own.
 */
using System;
using Melmeto.Compression.Utils.Environment;

namespace Melmeto.Compression.FileSystem
{
  /// <summary>
  /// Base class for all other FileSystem exceptions.
  /// </summary>
  public class FileSystemException : ApplicationException
  {
    public FileSystemException( string message ) : base( message )
    {
    }

    public FileSystemException( string message, Exception inner ) : base( message, inner )
    {
    }

    /// <summary>
    /// The item is kept only in the field; it is not folded into the message text until Message is
    /// read.
    /// </summary>
    public FileSystemException( string message, FileSystemItem item ) : base( message )
    {
      m_item = item;
    }

    public FileSystemException( string message, FileSystemItem item, Exception inner ) : base( message, inner )
    {
      m_item = item;
    }

    /// <summary>
    /// Settable after construction, so a handler can attach or change the item before the text is
    /// read; Message reads it each time rather than caching it.
    /// </summary>
    public FileSystemItem Item
    {
      get{ return m_item; }
      set{ m_item = value; }
    }

    /// <summary>
    /// Builds the text on every read: the base message alone when there is no item, otherwise
    /// followed by a newline, the item's runtime type name, another newline and its FullName.
    /// </summary>
    public override string Message
    {
      get
      {
        string message = base.Message;

        if( null != Item )
        {
          // Reading FullName or the type can itself throw; any such failure drops the details and
          // returns just the base message.
          try
          {
            message += XceedEnvironment.NewLine +
              "Type: "         + Item.GetType().ToString() + XceedEnvironment.NewLine +
              "FullName: "     + Item.FullName;
          }
          catch //so we preserve the original exception.
          {
          }
        }
 
        return message;
      }
    }

    private FileSystemItem m_item;
  }

  /// <summary>
  /// An unknown/unhandled/unexpected exception.
  ///  (a programming bug)
  /// </summary>
  public class FileSystemInternalException : FileSystemException
  {
    /// <summary>
    /// Used by the constructors that take no message, including the one wrapping an arbitrary inner
    /// exception, which the session uses for non-public exceptions.
    /// </summary>
    private const string m_defaultMessage =
      "An unexpected internal failure occurred in the FileSystem component, or one of its descendants.";

    public FileSystemInternalException() : base( m_defaultMessage )
    {
    }
	
    public FileSystemInternalException( FileSystemItem item ) : base( m_defaultMessage, item )
    {
    }

    public FileSystemInternalException( string message ) : base( message )
    {
    }
	
    public FileSystemInternalException( string message, FileSystemItem item ) : base( message, item )
    {
    }

    /// <summary>
    /// Wraps an unexpected exception while keeping it as InnerException, so the original type and
    /// stack survive under the generic message.
    /// </summary>
    public FileSystemInternalException( Exception inner ) : base( m_defaultMessage, inner )
    {
    }
	
    public FileSystemInternalException( FileSystemItem item, Exception inner ) 
      : base( m_defaultMessage, item, inner )
    {
    }
	
    public FileSystemInternalException( string message, Exception inner ) 
      : base( message, inner )
    {
    }
	
    public FileSystemInternalException( string message, FileSystemItem item, Exception inner ) 
      : base( message, item, inner )
    {
    }
  }
  
  /// <summary>
  /// An exception having to do with file I/O.
  /// </summary>
  public class FileSystemIOException : FileSystemException
  {
    /// <summary>
    /// Every I/O constructor except the message-only one requires an item and an inner exception,
    /// so the failing file and the underlying I/O error travel together.
    /// </summary>
    private const string m_defaultMessage =
      "An I/O exception occurred while reading from or writing to a file item.";

    public FileSystemIOException( FileSystemItem item, Exception inner ) 
      : base( m_defaultMessage, item, inner )
    {
    }
	
    public FileSystemIOException( string message, FileSystemItem item, Exception inner ) 
      : base( message, item, inner )
    {
    }
	
    /// <summary>
    /// The only I/O constructor without an item or inner exception; Message then adds no item
    /// details.
    /// </summary>
    public FileSystemIOException( string message ) : base( message )
    {
    }
  }

  /// <summary>
  /// An exception having to do with an unsupported operation on a FileSystemItem.
  /// </summary>
  public class FileSystemNotSupportedException : FileSystemException
  {
    /// <summary>
    /// Reported against an item whose kind cannot perform the requested operation; every
    /// constructor requires the item.
    /// </summary>
    private const string m_defaultMessage =
      "The requested operation is not supported by the item.";

    public FileSystemNotSupportedException( FileSystemItem item ) : base( m_defaultMessage, item )
    {
    }
	
    public FileSystemNotSupportedException( string message, FileSystemItem item ) : base( message, item )
    {
    }
	
    public FileSystemNotSupportedException( FileSystemItem item, Exception inner ) 
      : base( m_defaultMessage, item, inner )
    {
    }
	
    public FileSystemNotSupportedException( string message, FileSystemItem item, Exception inner ) 
      : base( message, item, inner )
    {
    }
  }

  /// <summary>
  /// An exception having to do when an item already exists where it should not.
  /// </summary>
  public class ItemAlreadyExistsException : FileSystemException
  {
    private const string m_defaultMessage =
      "Cannot perform the requested operation on an item that exists.";

    /// <summary>
    /// The parameterless form lets code raise the error before it has an item to attach; Item can
    /// be set afterwards.
    /// </summary>
    public ItemAlreadyExistsException() : base( m_defaultMessage )
    {
    }

    public ItemAlreadyExistsException( FileSystemItem item ) : base( m_defaultMessage, item )
    {
    }
	
    public ItemAlreadyExistsException( string message, FileSystemItem item ) : base( message, item )
    {
    }
	
    public ItemAlreadyExistsException( FileSystemItem item, Exception inner ) : base( m_defaultMessage, item, inner )
    {
    }
	
    public ItemAlreadyExistsException( string message, FileSystemItem item, Exception inner ) 
      : base( message, item, inner )
    {
    }
  }

  /// <summary>
  /// An exception having to do when an item does not exist it should.
  /// </summary>
  public class ItemDoesNotExistException : FileSystemException
  {
    private const string m_defaultMessage =
      "Cannot perform the requested operation on an item that does not exist.";

    /// <summary>
    /// As with ItemAlreadyExistsException, the parameterless form leaves Item null until set.
    /// </summary>
    public ItemDoesNotExistException() : base( m_defaultMessage )
    {
    }

    public ItemDoesNotExistException( FileSystemItem item ) : base( m_defaultMessage, item )
    {
    }
	
    public ItemDoesNotExistException( string message, FileSystemItem item ) : base( message, item )
    {
    }
	
    public ItemDoesNotExistException( FileSystemItem item, Exception inner ) : 
      base( m_defaultMessage, item, inner )
    {
    }
	
    public ItemDoesNotExistException( string message, FileSystemItem item, Exception inner ) 
      : base( message, item, inner )
    {
    }
  }

  /// <summary>
  /// An exception having to do when an item is read-only when the operation 
  ///  called for the item not to be read-only.
  /// </summary>
  public class ItemIsReadOnlyException : FileSystemException
  {
    private const string m_defaultMessage =
      "Cannot perform the requested operation on an item that has the read-only attribute.";

    /// <summary>
    /// Unlike the exists and missing exceptions, there is no parameterless form, so a read-only
    /// failure always names its item.
    /// </summary>
    public ItemIsReadOnlyException( FileSystemItem item ) : base( m_defaultMessage, item )
    {
    }
	
    public ItemIsReadOnlyException( string message, FileSystemItem item ) : base( message, item )
    {
    }
	
    public ItemIsReadOnlyException( FileSystemItem item, Exception inner ) : 
      base( m_defaultMessage, item, inner )
    {
    }
	
    public ItemIsReadOnlyException( string message, FileSystemItem item, Exception inner ) 
      : base( message, item, inner )
    {
    }
  }

  /// <summary>
  /// An exception having to do when an FileSystemItem represents a root folder.
  /// </summary>
  public class ItemIsRootFolderException : FileSystemException
  {
    private const string m_defaultMessage =
      "Cannot perform the requested operation on an item that is a root folder.";

    /// <summary>
    /// Every constructor requires the item, so the message always identifies which root folder was
    /// targeted.
    /// </summary>
    public ItemIsRootFolderException( FileSystemItem item ) : base( m_defaultMessage, item )
    {
    }
	
    public ItemIsRootFolderException( string message, FileSystemItem item ) : base( message, item )
    {
    }
	
    public ItemIsRootFolderException( FileSystemItem item, Exception inner ) : 
      base( m_defaultMessage, item, inner )
    {
    }
	
    public ItemIsRootFolderException( string message, FileSystemItem item, Exception inner ) 
      : base( message, item, inner )
    {
    }
  }
}
