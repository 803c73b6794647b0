/*
 * Per-operation state shared between an operation and its FileSystemEvents. It queues source and
 * target item pairs, can re-sort them, adds up item and byte totals, and raises each event only
 * when the matching Wants property is true. Callers add pairs with OnNewItemToProcess, then take
 * them with GetNextItemPair, which announces each item and raises a final completion event once
 * the queue is empty and all items are processed. Bytes are reported through OnBytesProcessed and
 * OnBytesCompleted, and failures through OnException. One set of argument objects is reused for
 * every raise, user data a handler stores is carried to the next event, and handler exceptions are
 * rethrown wrapped in TargetInvocationException.
 */
using System;
using System.Reflection;
using Melmeto.Compression.Utils.Exceptions;
using System.Collections.Generic;

namespace Melmeto.Compression.FileSystem
{
  /// <summary>
  /// Manages FileSystemEvents, the stack of items to process and defines overridable methods
  ///  that a derived class could redefine to call the user callback.
  /// </summary>
  public class FileSystemEventsSession
  {
    protected ProgressionInfo m_currentFileBytes;
    protected ProgressionInfo m_allFilesBytes;
    protected ProgressionInfo m_allItems;

    protected Queue<ItemPair> m_itemPairQueue = new Queue<ItemPair>();

    protected SortedList<ItemPair, ItemPair> m_itemPairList;
    private IComparer<ItemPair> m_itemPairListComparer;

    protected ScanningFolderEventArgs  m_scanningFolderArgs;
    protected ByteProgressionEventArgs m_byteProgressionArgs;
    protected ItemProgressionEventArgs m_itemProgressionArgs;
    protected ItemExceptionEventArgs   m_itemExceptionArgs;

    protected FileSystemItem     m_currentItem;
    protected FileSystemItem     m_targetItem;
    protected FileSystemEvents m_events;
    protected object m_sender;
    protected object m_userData;

    protected internal FileSystemEventsSession( FileSystemEvents events, object sender, object userData )
    {
      m_events = events;
      m_sender = sender;
      m_userData = userData;

      m_currentFileBytes = new ProgressionInfo();
      m_allFilesBytes    = new ProgressionInfo();
      m_allItems         = new ProgressionInfo();

      m_scanningFolderArgs = new ScanningFolderEventArgs();
      // The byte arguments hold these same counter objects, so later updates to the counters are
      // what handlers see without re-assigning anything.
      m_byteProgressionArgs = new ByteProgressionEventArgs( m_currentFileBytes, m_allFilesBytes );
      m_itemProgressionArgs = new ItemProgressionEventArgs( m_allItems );
      m_itemExceptionArgs = new ItemExceptionEventArgs();
    }

    internal FileSystemEventsSession( FileSystemEvents events, object sender )
    {
      m_events = events;
      m_sender = sender;
    }

    /// <summary>
    /// Dropping the sorted list and comparer returns the session to queue mode, so a later
    /// AssignComparer may install a different comparer.
    /// </summary>
    internal void Reset()
    {
      m_itemPairQueue.Clear();
      m_itemPairList = null;
      m_itemPairListComparer = null;
    }

    public FileSystemEvents   Events { get{ return m_events; } }
    public object    UserData { get{ return m_userData; } }
    
    public FileSystemItem CurrentItem { get{ return m_currentItem; } set { m_currentItem = value; } }
    public FileSystemItem TargetItem  { get{ return m_targetItem;  } set { m_targetItem = value; } }

    public bool IsEmpty
    {
      get
      {
        // Once a sorted list exists, every queued pair has been moved into it and new pairs go
        // there, so the queue is ignored.
        if( m_itemPairList == null )
          return m_itemPairQueue.Count == 0;
        else
          return m_itemPairList.Count == 0;
      }
    }

    #region Events Backend

    public void OnScanningFolder( AbstractFolder currentFolder )
    {
      if( m_events.WantsScanningFolder )
      {
        m_scanningFolderArgs.CurrentItem = currentFolder;
        m_scanningFolderArgs.UserData = m_userData;

        try
        {
          m_events.OnScanningFolder( m_sender, m_scanningFolderArgs );
        }
        catch( Exception ex )
        {
          throw new TargetInvocationException(ex);
        }

        m_userData = m_scanningFolderArgs.UserData;
      }
    }

    public void OnNewItemToProcess( FileSystemItem currentItem, FileSystemItem targetItem )
    {
      // A pair is stored if either side is non-null, but the item total below grows on every call,
      // even when both are null.
      if( currentItem != null || targetItem != null )
      {
        ItemPair ip = new ItemPair( currentItem, targetItem );

        if( m_itemPairList == null )
          m_itemPairQueue.Enqueue( ip );
        else
          m_itemPairList.Add( ip, ip );
      }

      if( m_events.WantsByteProgression && currentItem is AbstractFile && currentItem.Exists )
      {
        long fileSize = ((AbstractFile)currentItem).Size;
        // Missing files and zero-size files add nothing to the overall byte total.
        if( fileSize > 0 )
          m_allFilesBytes.Total += fileSize;
      }

      if( m_events.WantsItemProgression )
        ++m_allItems.Total;
    }

    public void OnProcessingNewItem( FileSystemItem current, FileSystemItem target, bool raiseBytesProgression )
    {
      CurrentItem = current;
      TargetItem = target;

      if( m_events.WantsItemProgression )
      {
        m_itemProgressionArgs.CurrentItem = CurrentItem;
        m_itemProgressionArgs.TargetItem  = TargetItem;
        m_itemProgressionArgs.UserData = m_userData;

        try
        {
          // Raised before Processed is incremented, so a handler sees the count of items finished
          // before this one: for the first of three items, 0 of 3.
          m_events.OnItemProgression( m_sender, m_itemProgressionArgs );
        }
        catch( Exception ex )
        {
          throw new TargetInvocationException(ex);
        }

        m_userData = m_itemProgressionArgs.UserData;

        ++m_allItems.Processed;
      }

      if( m_events.WantsByteProgression )
      {
        if( raiseBytesProgression )
        {
          m_byteProgressionArgs.CurrentItem = CurrentItem;
          m_byteProgressionArgs.TargetItem  = TargetItem;

          // The per-file counters restart for each item and then take the file's size as Total;
          // the event raised below therefore always reports 0 bytes processed for that file.
          m_currentFileBytes.Total = 0;
          m_currentFileBytes.Processed = 0;

          if( current is AbstractFile && current.Exists )
          {
            long fileSize = ((AbstractFile)current).Size;
            if( fileSize > 0 )
              m_currentFileBytes.Total += fileSize;
          }

          m_byteProgressionArgs.UserData = m_userData;

          try
          {
            m_events.OnByteProgression( m_sender, m_byteProgressionArgs );
          }
          catch( Exception ex )
          {
            throw new TargetInvocationException(ex);
          }

          m_userData = m_byteProgressionArgs.UserData;
        }
      }
    }

    public ItemPair GetNextItemPair( bool raiseBytesProgression )
    {
      if( IsEmpty )
      {
        // The completion event fires only when every counted item has been taken. The null test
        // covers sessions from the two-argument constructor, and OnCompletion checks
        // WantsItemProgression before touching anything.
        if( m_allItems == null || m_allItems.Processed == m_allItems.Total )
          OnCompletion();
        return null;
      }

      ItemPair ip = null;
      if( m_itemPairList == null )
        ip = m_itemPairQueue.Dequeue();
      else
      {
        // In sorted mode the pair with the smallest key under the comparer is taken first.
        ip = m_itemPairList.Values[0];
        m_itemPairList.RemoveAt(0);
      }

      if( ip.current is AbstractFile )
      {
        OnProcessingNewItem( ip.current, ip.target, raiseBytesProgression );
      }
      else
      {
        // Non-file items never trigger the initial byte event, whatever the caller asked for.
        OnProcessingNewItem( ip.current, ip.target, false );
      }
      return ip;
    }

    public void OnBytesProcessed( long increment )
    {
      if( m_events.WantsByteProgression )
      {
        // Counts whole 64 KiB blocks by integer division, whatever the variable's name says. For
        // example, with 60000 bytes done and an increment of 10000, the block index moves from 0
        // to 1 and an event fires; an increment of 1000 keeps it at 0 and raises nothing.
        int currentPercentProcessed = (int)( m_currentFileBytes.Processed / 64 / 1024 );

        m_currentFileBytes.Processed += increment;
        m_allFilesBytes.Processed += increment;

        m_byteProgressionArgs.UserData = m_userData;

        // The Percent test also raises an event when the file finishes, even if the last step does
        // not cross a block boundary.
        if( m_currentFileBytes.Processed / 64 / 1024 > currentPercentProcessed || m_currentFileBytes.Percent == 100 )
        {
          try
          {
            m_events.OnByteProgression( m_sender, m_byteProgressionArgs );
          }
          catch( Exception ex )
          {
            throw new TargetInvocationException(ex);
          }
        }

        m_userData = m_byteProgressionArgs.UserData;
      }
    }

    public void OnBytesCompleted()
    {
      // Tops Processed up to Total through OnBytesProcessed: with Total 100 and Processed 40, it
      // adds 60 to both counters. Nothing happens when Processed already equals or exceeds Total.
      if( m_events.WantsByteProgression && m_currentFileBytes.Total - m_currentFileBytes.Processed > 0 )
        OnBytesProcessed( m_currentFileBytes.Total - m_currentFileBytes.Processed );
    }

    public void OnUndoBytesProcessed()
    {
      // Takes this file's bytes back out of the overall count only; the per-file counter keeps its
      // value until the next item resets it.
      if( m_events.WantsByteProgression )
        m_allFilesBytes.Processed -= m_currentFileBytes.Processed;

    }

    public bool OnException( Exception except )
    {
      // Exceptions that are neither FileSystem exceptions nor passed by
      // ExceptionFilter.IsPublicException are wrapped, so handlers and callers see either a
      // FileSystemException or a public exception.
      if( !( except is FileSystemException ) && !ExceptionFilter.IsPublicException( except ) )
        except = new FileSystemInternalException( except );

      if( m_events.WantsItemException )
      {
        m_itemExceptionArgs.CurrentItem = CurrentItem;
        m_itemExceptionArgs.TargetItem  = TargetItem;
        // Reset to Abort before every raise, so a handler that does not choose an action aborts
        // the operation.
        m_itemExceptionArgs.Action      = ItemExceptionAction.Abort;
        m_itemExceptionArgs.Exception   = except;

        m_itemExceptionArgs.UserData = m_userData;

        try
        {
          m_events.OnItemException( m_sender, m_itemExceptionArgs );
        }
        catch( Exception ex )
        {
          throw new TargetInvocationException(ex);
        }

        m_userData = m_itemExceptionArgs.UserData;

        if( m_itemExceptionArgs.Action == ItemExceptionAction.Abort )
          throw m_itemExceptionArgs.Exception;

        // Returns true only for Retry; any other action that is not Abort returns false, and the
        // caller continues without retrying.
        return ( m_itemExceptionArgs.Action == ItemExceptionAction.Retry );
      }
      else
      {
        // With no exception handler, every failure propagates.
        throw except;
      }
    }

    public void OnCompletion()
    {
      // Re-sends the item arguments still holding the last item, then clears the current and
      // target items. No event is raised if no item was ever counted as processed.
      if( m_events.WantsItemProgression && m_itemProgressionArgs.AllItems.Processed > 0 )
      {
        m_itemProgressionArgs.UserData = m_userData;

        try
        {
          m_events.OnItemProgression( m_sender, m_itemProgressionArgs );
        }
        catch( Exception ex )
        {
          throw new TargetInvocationException(ex);
        }

        m_itemProgressionArgs.CurrentItem = null;
        m_itemProgressionArgs.TargetItem  = null;
        m_userData = m_itemProgressionArgs.UserData;
      }
    }

    #endregion  Events Backend

    #region Sorting methods

    public bool AssignComparer( IComparer<ItemPair> comparer )
    {
      if( comparer == null )
        throw new ArgumentNullException( "comparer" );

      if( null != m_itemPairList )
      {
        // Comparers are compared by reference, so an equal but separate comparer instance is also
        // rejected.
        if( m_itemPairListComparer != comparer )
          throw new FileSystemInternalException( "Already using a different comparer." );

        // Returns false when the same comparer is already installed, true when the pairs have just
        // been moved into a new sorted list.
        return false;
      }
      else
      {
        m_itemPairList = new SortedList<ItemPair, ItemPair>( comparer );
        m_itemPairListComparer = comparer;

        // Moves the pending pairs into the list in queue order; pairs the comparer ranks equal
        // throw, as SortedList does not accept duplicate keys.
        while( m_itemPairQueue.Count > 0 )
        {
          ItemPair ip = m_itemPairQueue.Dequeue();
          m_itemPairList.Add( ip, ip );
        }
      }

      return true;
    }

    #endregion
  }
}
