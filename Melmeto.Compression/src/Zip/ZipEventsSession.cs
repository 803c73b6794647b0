using System;
using System.ComponentModel;
using System.Reflection;
using Melmeto.Compression.FileSystem;

namespace Melmeto.Compression.Zip
{
    /// <summary>
    /// Every ZipEvents object has one EventsSession object to track additional state.
    /// </summary>
    public class ZipEventsSession : FileSystemEventsSession
    {
        // we keep private event args objects so that we don't allocate one per event
        // we only modify the required values between events, but keep all other
        // values the same (constant)
        protected internal ZipEventsSession(ZipEvents events, object sender, object userData) : base(events, sender, userData)
        {
            // Kept separately from the base session's copy so the Wants* checks and On* calls
            // below reach the zip-specific members without a cast.
            m_zipEvents = events;

            // initialize temporary progression objects
            m_zipCurrentFileBytes = new ProgressionInfo();
            // The byte args objects all share these two ProgressionInfo instances, so building,
            // copying and gathering progress read the same counters; reset them through the
            // Initialize methods before a new series.
            m_zipAllFilesBytes = new ProgressionInfo();
            // Shared by the reading and building item args, so both item series count into one
            // Processed value.
            m_zipAllItems = new ProgressionInfo();

            // initialize the EventArgs objects
            m_readingZipItemProgressionArgs = new ItemProgressionEventArgs(m_zipAllItems);
            // The args objects hold references to the ProgressionInfo instances, so updating
            // Processed and Total on those instances is seen by handlers without building new args
            // per event.
            m_buildingZipByteProgressionArgs = new ByteProgressionEventArgs(m_zipCurrentFileBytes, m_zipAllFilesBytes);
            m_buildingZipItemProgressionArgs = new ItemProgressionEventArgs(m_zipAllItems);
            m_copyingZipByteProgressionArgs = new ByteProgressionEventArgs(m_zipCurrentFileBytes, m_zipAllFilesBytes);
            m_gatheringZipContentByteProgressionArgs = new ByteProgressionEventArgs(m_zipCurrentFileBytes, m_zipAllFilesBytes);
        }

        #region Fields (9) 

        /// <summary>
        /// The event bundle associated with this session.
        /// </summary>
        protected ZipEvents m_zipEvents;
        
        // reuse the same event argument objects
        /// <summary>
        /// User data for each operation progression.
        /// </summary>
        protected ItemProgressionEventArgs m_readingZipItemProgressionArgs;
        /// <summary>
        /// User data for each operation progression.
        /// </summary>
        protected ByteProgressionEventArgs m_buildingZipByteProgressionArgs;
        /// <summary>
        /// User data for each operation progression.
        /// </summary>
        protected ItemProgressionEventArgs m_buildingZipItemProgressionArgs;
        /// <summary>
        /// User data for each operation progression.
        /// </summary>
        protected ByteProgressionEventArgs m_copyingZipByteProgressionArgs;
        /// <summary>
        /// User data for each operation progression.
        /// </summary>
        protected ByteProgressionEventArgs m_gatheringZipContentByteProgressionArgs;

        // These are temporary objects used by the event args objects to do less
        // allocation for each event while reporting progression

        /// <summary>
        /// Progression of bytes of the current file in a zip operation.
        /// </summary>
        protected ProgressionInfo m_zipCurrentFileBytes;
        /// <summary>
        /// Progression of bytes of all files in a zip operation.
        /// </summary>
        protected ProgressionInfo m_zipAllFilesBytes;
        /// <summary>
        /// Progression of all items in a zip operation.
        /// </summary>
        protected ProgressionInfo m_zipAllItems;

        #endregion Fields 

        #region Properties (1) 

        /// <summary>
        /// The event bundle associated with this session.
        /// </summary>
        public ZipEvents Events { get { return m_zipEvents; } }
        #endregion Properties 

        #region Methods (14) 

        /// <summary>
        /// Sets a new total number of items to be processed for this event session.
        /// And resets the item progress tracking.
        /// </summary>
        /// <param name="totalItems">Total items to be processed for this 
        /// progression event series.</param>
        public void InitializeTotalItems(long totalItems)
        {
            // Processed is reset before Total is set, so a handler never sees the old count
            // against the new total.
            m_zipAllItems.Processed = 0;
            m_zipAllItems.Total = totalItems;
        }

        /// <summary>
        /// Sets a new total number of bytes to be processed for this event session.
        /// And resets the byte progress tracking.
        /// </summary>
        /// <param name="totalBytes">Total bytes to be processed for this 
        /// progression event series.</param>
        public void InitializeTotalBytes(long totalBytes)
        {
            // Only the all-files counter is reset here; the current-file counter keeps its values
            // until InitializeCurrentTotalBytes is called.
            m_zipAllFilesBytes.Processed = 0;
            m_zipAllFilesBytes.Total = totalBytes;
        }

        /// <summary>
        /// Sets a new total number of bytes to be processed for this current
        /// item in the secondary progression.
        /// And resets the byte progress tracking.
        /// </summary>
        /// <param name="totalBytes">Total bytes to be processed for this 
        /// progression event series.</param>
        public void InitializeCurrentTotalBytes(long totalBytes)
        {
            // Processed must return to zero for each file, because the byte progression methods
            // treat a zero increment with zero processed as the first call and raise an initial
            // event.
            m_zipCurrentFileBytes.Processed = 0;
            m_zipCurrentFileBytes.Total = totalBytes;
        }

        /// <summary>
        /// Calls save event handlers
        /// </summary>
        /// <param name="currentItem">Current item being processed</param>
        public void OnReadingZipItemProgression(FileSystemItem currentItem)
        {
            // When no handler wants this event, nothing is raised and the item count is not
            // advanced either, so Processed stays at zero and OnReadingZipItemCompletion raises
            // nothing.
            if (m_zipEvents.WantsReadingZipItemProgression)
            {
                // update the arg properties
                m_readingZipItemProgressionArgs.CurrentItem = currentItem;
                // The args object is reused across events, so the current user data must be copied
                // in each time before raising.
                m_readingZipItemProgressionArgs.UserData = m_userData;

                // raise the events
                try
                {
                    // The item count is incremented after the handler runs, so the handler sees
                    // the count of items finished before this one.
                    m_zipEvents.OnReadingZipItemProgression(this.m_sender,
                        m_readingZipItemProgressionArgs);
                }
                catch (Exception ex)
                {
                    // Any handler exception is wrapped so callers can tell a failure in user event
                    // code from a failure in the archive code.
                    throw new TargetInvocationException(ex);
                }

                // Ignore the passed by value custom event data property.
                // Client must always return a bundle of the same passed type.
                // Archive.SavingItem will enforce that it is type is correct and not null

                // Just assign the last returned event bundle
                m_userData = m_readingZipItemProgressionArgs.UserData;

                // keep track of total items
                m_zipAllItems.Processed += 1;
            }
        }

        /// <summary>
        /// Calls save event handlers
        /// </summary>
        /// <param name="currentItem">The item currently being processed</param>
        public void OnBuildingZipItemProgression(FileSystemItem currentItem)
        {
            // As with reading, the item count advances only while a handler is registered.
            if (m_zipEvents.WantsBuildingZipItemProgression)
            {
                // update the arg properties
                m_buildingZipItemProgressionArgs.CurrentItem = currentItem;
                m_buildingZipItemProgressionArgs.UserData = m_userData;

                // raise the events
                try
                {
                    m_zipEvents.OnBuildingZipItemProgression(this.m_sender,
                        m_buildingZipItemProgressionArgs);
                }
                catch (Exception ex)
                {
                    throw new TargetInvocationException(ex);
                }

                // Ignore the passed by value custom event data property.
                // Client must always return a bundle of the same passed type.
                // Archive.SavingItem will enforce that it is type is correct and not null

                // Just assign the last returned event bundle
                m_userData = m_buildingZipItemProgressionArgs.UserData;

                // keep track of total items
                m_zipAllItems.Processed += 1;
            }
        }
        
        /// <summary>
        /// Explicitly reports byte progression changes equal to an amount of bytes
        /// proceseed since last progression event.
        /// If increment passed is 0 the first time, a single progression event is
        /// raised to initialize this feature.
        /// </summary>
        /// <param name="increment">The number of bytes copied since last progression</param>
        public void OnBuildingZipByteProgression(long increment)
        {
            // Everything below, including the byte counters, is skipped when no handler wants
            // building byte progress, so Processed is then not advanced by this method.
            if (m_zipEvents.WantsBuildingZipByteProgression)
            {
                // refresh the custom copy property
                m_buildingZipByteProgressionArgs.UserData = m_userData;

                // update the item progressions first

                // if this is the first time, initialize it
                if (increment == 0 && m_zipCurrentFileBytes.Processed == 0)
                    try
                    {
                        // initialize reporting
                        m_zipEvents.OnBuildingZipByteProgression(this.m_sender,
                            m_buildingZipByteProgressionArgs);
                    }
                    catch (Exception ex)
                    {
                        // The first event uses the counters as they are before the increment is
                        // added.
                        throw new TargetInvocationException(ex);
                    }

                // store the current 64kb tick which will be used to determine
                // which byte progression event to report
                int currentTick = (int)(m_zipCurrentFileBytes.Processed / 65536);

                // keep track of total bytes processed
                m_zipCurrentFileBytes.Processed += increment;
                // Events are throttled to one per 64 KB boundary crossed: with Processed at 65,000
                // and an increment of 1,000, the tick goes from 0 to 1 and an event is raised;
                // with an increment of 500 it stays at 0 and none is raised unless the file
                // reaches 100%.
                m_zipAllFilesBytes.Processed += increment;

                // determine if we need more progression updates based on a 64kb interval
                if (m_zipCurrentFileBytes.Processed / 65536 > currentTick
                    || m_zipCurrentFileBytes.Percent == 100)
                    try
                    {
                        // raise the events
                        m_zipEvents.OnBuildingZipByteProgression(this.m_sender,
                                                                 m_buildingZipByteProgressionArgs);
                    }
                    catch (Exception ex)
                    {
                        throw new TargetInvocationException(ex);
                    }

                // Ignore the passed by value custom event data property.
                // Client must always return a bundle of the same passed type.
                // ZipArchive will enforce that it is type is correct and not null

                // Just assign the last returned event bundle
                m_userData = m_buildingZipByteProgressionArgs.UserData;
            }
        }

        /// <summary>
        /// Explicitly reports byte progression changes equal to an amount of bytes
        /// proceseed since last progression event.
        /// If increment passed is 0 the first time, a single progression event is
        /// raised to initialize this feature.
        /// </summary>
        /// <param name="increment">The number of bytes copied since last progression</param>
        [Obsolete("This should no longer be called as the zip file is now created directly in its final destination. You can override OnGatheringZipContentByteProgression to retrieve progress information during the step preceding the creation of the zip file.",false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void OnCopyingZipByteProgression(long increment)
        {
            // Unlike the building and gathering variants, handler exceptions here are not wrapped
            // in TargetInvocationException.
            if (m_zipEvents.WantsCopyingZipByteProgression)
            {
                // if this is the first time, initialize it
                if (increment == 0 && m_zipCurrentFileBytes.Processed == 0)
                    // initialize reporting
                    m_zipEvents.OnCopyingZipByteProgression(this.m_sender,
                        m_copyingZipByteProgressionArgs);

                // store the current 64kb tick which will be used to determine
                // which byte progression event to report
                int currentTick = (int) (m_zipCurrentFileBytes.Processed/65536);

                // keep track of total bytes processed
                m_zipCurrentFileBytes.Processed += increment;
                // Here the user data is refreshed after the initial event has been raised, so that
                // first event carries whatever UserData the args held from earlier.
                m_zipAllFilesBytes.Processed += increment;

                // refresh the custom copy property
                m_copyingZipByteProgressionArgs.UserData = m_userData;

                // determine if we need more progression updates based on a 64kb interval
                if (m_zipCurrentFileBytes.Processed/65536 > currentTick ||
                    m_zipCurrentFileBytes.Percent == 100)
                    m_zipEvents.OnCopyingZipByteProgression(this.m_sender, m_copyingZipByteProgressionArgs);

                // Ignore the passed by value custom event data property.
                // Client must always return a bundle of the same passed type.
                // ZipArchive will enforce that it is type is correct and not null

                // Just assign the last returned event bundle
                m_userData = m_copyingZipByteProgressionArgs.UserData;
            }
        }


        /// <summary>
        /// Explicitly reports byte progression changes equal to an amount of bytes
        /// proceseed since last progression event.
        /// If increment passed is 0 the first time, a single progression event is
        /// raised to initialize this feature.
        /// </summary>
        /// <param name="increment">The number of bytes copied since last progression</param>
        public void OnGatheringZipContentByteProgression(long increment)
        {
            // Uses the same current-file and all-files counters as building progress, so both must
            // not run at once for the same file.
            if (m_zipEvents.WantsGatheringZipContentByteProgression)
            {
                // User data is refreshed before the initial event, so the first event already
                // carries the current user data.
                m_gatheringZipContentByteProgressionArgs.UserData = m_userData;

                // update the item progressions first

                // if this is the first time, initialize it
                if (increment == 0 && m_zipCurrentFileBytes.Processed == 0)
                    try
                    {
                        // initialize reporting
                        m_zipEvents.OnGatheringZipContentByteProgression(this.m_sender,
                            m_gatheringZipContentByteProgressionArgs);
                    }
                    catch (Exception ex)
                    {
                        throw new TargetInvocationException(ex);
                    }

                // store the current 64kb tick which will be used to determine
                // which byte progression event to report
                int currentTick = (int)(m_zipCurrentFileBytes.Processed / 65536);

                // keep track of total bytes processed
                m_zipCurrentFileBytes.Processed += increment;
                // The cast to int for the tick keeps files up to about 128 TB (int.MaxValue times
                // 64 KB) within range.
                m_zipAllFilesBytes.Processed += increment;

                
                // determine if we need more progression updates based on a 64kb interval
                if (m_zipCurrentFileBytes.Processed / 65536 > currentTick
                    || m_zipCurrentFileBytes.Percent == 100)
                    try
                    {
                        // raise the events
                        m_zipEvents.OnGatheringZipContentByteProgression(this.m_sender,
                                                                         m_gatheringZipContentByteProgressionArgs);
                    }
                    catch (Exception ex)
                    {
                        throw new TargetInvocationException(ex);
                    }

                // Ignore the passed by value custom event data property.
                // Client must always return a bundle of the same passed type.
                // ZipArchive will enforce that it is type is correct and not null

                // Just assign the last returned event bundle
                m_userData = m_gatheringZipContentByteProgressionArgs.UserData;
            }
        }

        /// <summary>
        /// Raised after an archive has been read to make sure a progression event is raised
        /// for the last item in an open file loop.
        /// </summary>
        public void OnBuildingZipItemCompletion()
        {
            // Processed is zero when no item event was raised, so the closing event is skipped for
            // an empty series or one raised with no handler registered.
            if (m_zipEvents.WantsBuildingZipItemProgression && m_buildingZipItemProgressionArgs.AllItems.Processed > 0)
            {
                // refresh the custom arg property
                m_buildingZipItemProgressionArgs.UserData = m_userData;

                // This repeats the last item event with the same CurrentItem, giving handlers a
                // final call once the loop has ended.
                try
                {
                    m_zipEvents.OnBuildingZipItemProgression(this.m_sender,
                        m_buildingZipItemProgressionArgs);
                }
                catch (Exception ex)
                {
                    throw new TargetInvocationException(ex);
                }

                // Reset the current item for future progression completion checks
                m_buildingZipItemProgressionArgs.CurrentItem = null;
                // Clearing the items after the closing event keeps a stale item from showing up in
                // a later series that reuses this args object.
                m_buildingZipItemProgressionArgs.TargetItem = null;

                // Ignore the passed by value custom event data property.
                // Client must always return a bundle of the same passed type.
                // ZipArchive will enforce that it is type is correct and not null

                // Just assign the last returned event bundle
                m_userData = m_buildingZipItemProgressionArgs.UserData;
            }
        }

        /// <summary>
        /// Raised after an archive has been read to make sure a progression event is raised
        /// for the last item in an open file loop.
        /// </summary>
        public void OnReadingZipItemCompletion()
        {
            // Same rule as building completion: nothing is raised unless at least one reading item
            // event was counted.
            if (m_zipEvents.WantsReadingZipItemProgression && m_readingZipItemProgressionArgs.AllItems.Processed > 0)
            {
                // refresh the custom arg property
                m_readingZipItemProgressionArgs.UserData = m_userData;

                try
                {
                    m_zipEvents.OnReadingZipItemProgression(this.m_sender,
                        m_readingZipItemProgressionArgs);
                }
                catch (Exception ex)
                {
                    throw new TargetInvocationException(ex);
                }

                // Reset the current item for future progression completion checks
                m_readingZipItemProgressionArgs.CurrentItem = null;
                m_readingZipItemProgressionArgs.TargetItem = null;

                // Ignore the passed by value custom event data property.
                // Client must always return a bundle of the same passed type.
                // ZipStream will enforce that it is type is correct and not null

                // Just assign the last returned event bundle
                m_userData = m_readingZipItemProgressionArgs.UserData;
            }
        }

        /// <summary>
        /// The copying byte completion event is obsolete; calling this always throws.
        /// </summary>
        public void OnCopyingZipByteCompletion()
        {
            // Always throws, so any caller still using the obsolete copying flow fails at once
            // instead of silently reporting nothing.
            throw new FileSystemInternalException("The CopyingZipByteCompletion event is now obsolete and should not be raised.");
        }

        /// <summary>
        /// Raised after a zip stream has been copied/compressed to ensure that
        /// byte progression completes on a 100% event.
        /// </summary>
        public void OnGatheringZipContentByteCompletion()
        {
            // Sends only the remaining bytes: with Total 100,000 and Processed 90,000 an increment
            // of 10,000 brings Percent to 100 and raises the final event; nothing is sent when
            // Processed already reached or passed Total.
            if (m_zipCurrentFileBytes.Total - m_zipCurrentFileBytes.Processed > 0)
                OnGatheringZipContentByteProgression(m_zipCurrentFileBytes.Total - m_zipCurrentFileBytes.Processed);
        }

        /// <summary>
        /// Raised after a zip stream has been copied/compressed to ensure that
        /// byte progression completes on a 100% event.
        /// </summary>
        public void OnBuildingZipByteCompletion()
        {
            // Relies on OnBuildingZipByteProgression raising at 100%, even when the remaining
            // bytes cross no 64 KB boundary.
            if (m_zipCurrentFileBytes.Total - m_zipCurrentFileBytes.Processed > 0)
                OnBuildingZipByteProgression(m_zipCurrentFileBytes.Total - m_zipCurrentFileBytes.Processed);
        }

        /// <summary>
        /// Raise the disk required progression.
        /// </summary>
        public void OnDiskRequired(DiskRequiredEventArgs e)
        {
            // The disk required args are created by the caller, not reused here; only the common
            // properties and user data are filled in.
            if (m_zipEvents.WantsDiskRequired)
            {
                // update common file system event args properties
                e.CurrentItem = m_currentItem;
                e.TargetItem = m_targetItem;

                // refresh the custom arg property
                e.UserData = m_userData;

                // raise the events
                try
                {
                    m_zipEvents.OnDiskRequired(m_sender, e);
                }
                catch (Exception ex)
                {
                    throw new TargetInvocationException(ex);
                }

                // Ignore the passed by value custom event data property.
                // Client must always return a bundle of the same passed type.
                // ZipArchive will enforce that it is type is correct and not null

                // Just assign the last returned event bundle
                m_userData = e.UserData;
            }
        }

        #endregion Methods 
    }
}
