/*
 * Holds the four public event handlers and tells sessions, through the Wants properties, whether
 * computing and raising each event is worth doing. Subscriptions change without locks, the On
 * methods check their arguments and invoke whatever handler is current, and BeginSubOperation and
 * EndSubOperation keep a nesting count. While that count is above zero, item and byte progression
 * are silenced, so an operation built from inner operations reports only its own progress. Derived
 * classes such as the shared Empty instance override every member to opt out entirely.
 */
using System;
using System.Threading;

namespace Melmeto.Compression.FileSystem
{
  /// <summary>
  /// Manages FileSystem events coalescence and avoids events from being fired when not necessary.
  /// </summary>
	public class FileSystemEvents
	{
		#region Public static properties

    /// <summary>
    /// One shared EmptyFileSystemEvents, created once in a static field, for callers that want no
    /// events.
    /// </summary>
    public static FileSystemEvents Empty
    {
      get { return m_empty; }
    }

		#endregion

		#region Public events

    public event ScanningFolderEventHandler ScanningFolder
    {
      // Lock-free subscribe: combine the handler into a snapshot and publish it only if the field
      // still holds that snapshot. If another thread changed the field first, CompareExchange
      // returns the newer value, which differs from the comparand, so the loop retries on top of
      // it and neither subscription is lost.
      add
			{
				ScanningFolderEventHandler initialHandler = this.m_scanningFolder;
				ScanningFolderEventHandler comparand;

				do
				{
					comparand = initialHandler;
					ScanningFolderEventHandler newHandler = (ScanningFolderEventHandler)Delegate.Combine( comparand, value );
					initialHandler = Interlocked.CompareExchange<ScanningFolderEventHandler>( ref m_scanningFolder, newHandler, comparand );
				}
				while( initialHandler != comparand );
			}

			// Same retry loop as add, using Delegate.Remove; removing a handler that is not
			// subscribed leaves the list as it was.
			remove
			{
				ScanningFolderEventHandler initialHandler = this.m_scanningFolder;
				ScanningFolderEventHandler comparand;

				do
				{
					comparand = initialHandler;
					ScanningFolderEventHandler newHandler = (ScanningFolderEventHandler)Delegate.Remove( comparand, value );
					initialHandler = Interlocked.CompareExchange<ScanningFolderEventHandler>( ref m_scanningFolder, newHandler, comparand );
				}
				while( initialHandler != comparand );
			}
    }

    /// <summary>
    /// Same compare-exchange add and remove scheme as ScanningFolder, applied to the item
    /// progression field.
    /// </summary>
    public event ItemProgressionEventHandler ItemProgression
		{
			add
			{
				ItemProgressionEventHandler initialHandler = this.m_itemProgression;
				ItemProgressionEventHandler comparand;

				do
				{
					comparand = initialHandler;
					ItemProgressionEventHandler newHandler = (ItemProgressionEventHandler)Delegate.Combine( comparand, value );
					initialHandler = Interlocked.CompareExchange<ItemProgressionEventHandler>( ref m_itemProgression, newHandler, comparand );
				}
				while( initialHandler != comparand );
			}

			remove
			{
				ItemProgressionEventHandler initialHandler = this.m_itemProgression;
				ItemProgressionEventHandler comparand;

				do
				{
					comparand = initialHandler;
					ItemProgressionEventHandler newHandler = (ItemProgressionEventHandler)Delegate.Remove( comparand, value );
					initialHandler = Interlocked.CompareExchange<ItemProgressionEventHandler>( ref m_itemProgression, newHandler, comparand );
				}
				while( initialHandler != comparand );
			}
    }

    public event ByteProgressionEventHandler ByteProgression
		{
			add
			{
				ByteProgressionEventHandler initialHandler = this.m_byteProgression;
				ByteProgressionEventHandler comparand;

				do
				{
					comparand = initialHandler;
					ByteProgressionEventHandler newHandler = (ByteProgressionEventHandler)Delegate.Combine( comparand, value );
					initialHandler = Interlocked.CompareExchange<ByteProgressionEventHandler>( ref m_byteProgression, newHandler, comparand );
				}
				while( initialHandler != comparand );
			}

			remove
			{
				ByteProgressionEventHandler initialHandler = this.m_byteProgression;
				ByteProgressionEventHandler comparand;

				do
				{
					comparand = initialHandler;
					ByteProgressionEventHandler newHandler = (ByteProgressionEventHandler)Delegate.Remove( comparand, value );
					initialHandler = Interlocked.CompareExchange<ByteProgressionEventHandler>( ref m_byteProgression, newHandler, comparand );
				}
				while( initialHandler != comparand );
			}
    }
    
    public event ItemExceptionEventHandler ItemException
		{
			add
			{
				ItemExceptionEventHandler initialHandler = this.m_itemException;
				ItemExceptionEventHandler comparand;

				do
				{
					comparand = initialHandler;
					ItemExceptionEventHandler newHandler = (ItemExceptionEventHandler)Delegate.Combine( comparand, value );
					initialHandler = Interlocked.CompareExchange<ItemExceptionEventHandler>( ref m_itemException, newHandler, comparand );
				}
				while( initialHandler != comparand );
			}

			remove
			{
				ItemExceptionEventHandler initialHandler = this.m_itemException;
				ItemExceptionEventHandler comparand;

				do
				{
					comparand = initialHandler;
					ItemExceptionEventHandler newHandler = (ItemExceptionEventHandler)Delegate.Remove( comparand, value );
					initialHandler = Interlocked.CompareExchange<ItemExceptionEventHandler>( ref m_itemException, newHandler, comparand );
				}
				while( initialHandler != comparand );
			}
    }
    #endregion Public events

    #region Public methods

    /// <summary>
    /// Each session gets its own counters and argument objects but shares this object's handlers
    /// and sub-operation count.
    /// </summary>
    public virtual FileSystemEventsSession CreateSession( object sender, object userData )
    {
      return new FileSystemEventsSession( this, sender, userData );
    }

    /// <summary>
    /// Calls must be paired with EndSubOperation; while any pair is open, WantsItemProgression and
    /// WantsByteProgression return false even if handlers are attached.
    /// </summary>
    public virtual void BeginSubOperation()
    {
      ++this.m_subOperationCount;
    }

    public virtual void EndSubOperation()
    {
      // There is no lower bound; a negative count passes the greater-than-zero checks, so
      // progression is reported as if no sub-operation were open.
      --this.m_subOperationCount;
    }

    #endregion

    #region Internal virtual methods

    /// <summary>
    /// Scanning and exception events ignore the sub-operation count, so inner operations still
    /// report folders scanned and can still ask a handler what to do on failure.
    /// </summary>
    protected internal virtual bool WantsScanningFolder
    {
      get { return ( null != this.m_scanningFolder ); }
    }

    protected internal virtual bool WantsItemProgression
      {
      get 
      {
        // Checked before the handler, so a nested operation reports no item progress even when a
        // subscriber exists.
        if( m_subOperationCount > 0 )
          return false;

        return ( null != this.m_itemProgression ); 
      }
    }

    protected internal virtual bool WantsByteProgression
    {
      get 
      {
        if( m_subOperationCount > 0 )
          return false;

        return ( null != this.m_byteProgression ); 
      }
    }

    protected internal virtual bool WantsItemException
    {
      get { return ( null != this.m_itemException ); }
    }

    protected internal virtual void OnByteProgression( object sender, ByteProgressionEventArgs e )
    {
      // Arguments are checked before the handler is read, so a null sender or argument object
      // throws even when nobody is subscribed.
      ValidateParams( sender, e );
      // The handler is read once into a local, so a handler removed on another thread
      // between the test and the call does not leave a null to be invoked.
      ByteProgressionEventHandler handler = this.m_byteProgression;
      if( null != handler )
        handler( sender, e );
    }

    protected internal virtual void OnItemProgression( object sender, ItemProgressionEventArgs e )
    {
      ValidateParams( sender, e );
      ItemProgressionEventHandler handler = this.m_itemProgression;
      if( null != handler )
        handler( sender, e );
    }

    protected internal virtual void OnScanningFolder( object sender, ScanningFolderEventArgs e )
    {      
      ValidateParams(sender, e);
      ScanningFolderEventHandler handler = this.m_scanningFolder;
      if( null != handler )
        handler( sender, e );
    }
    
    protected internal virtual void OnItemException( object sender, ItemExceptionEventArgs e )
    {
      ValidateParams( sender, e );
      ItemExceptionEventHandler handler = this.m_itemException;
      if( null != handler )
        handler( sender, e );
    }

    #endregion Internal virtual methods

    #region Protected methods

		/// <summary>
		/// Throws ArgumentNullException naming whichever of sender or e is null, checking sender
		/// first.
		/// </summary>
		protected void ValidateParams( object sender, FileSystemEventArgs e )
    {
			if( sender == null )
			{
				throw new ArgumentNullException( "sender", "Unable to raise an event from a null sender." );
			}

			if( e == null )
			{
				throw new ArgumentNullException( "e", "Unable to raise an event with null argument object." );
			}
    }

    #endregion Protected methods

    #region Private fields

    private static EmptyFileSystemEvents m_empty = new EmptyFileSystemEvents();

		private ScanningFolderEventHandler m_scanningFolder = null;
    private ItemProgressionEventHandler m_itemProgression = null;
    private ByteProgressionEventHandler m_byteProgression = null;
    private ItemExceptionEventHandler   m_itemException = null;
    /// <summary>
    /// Changed with plain increments and decrements, unlike the handler fields, which use
    /// compare-exchange.
    /// </summary>
    private int m_subOperationCount = 0;

    #endregion Private fields
  }
}
