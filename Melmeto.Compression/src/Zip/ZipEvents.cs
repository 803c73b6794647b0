using System;
using System.ComponentModel;

using Melmeto.Compression.FileSystem;

namespace Melmeto.Compression.Zip {
    /// <summary>
    /// Event information for zip specific files operations.
    /// </summary>
    public class ZipEvents : FileSystemEvents {

        /// <summary>
        /// Each field backs one event and is null while that event has no subscribers. The Wants*
        /// predicates rely on that null.
        /// </summary>
        private ReadingZipItemProgressionEventHandler readingZipItemProgressionHandler;
        private BuildingZipItemProgressionEventHandler buildingZipItemProgressionHandler;
        private BuildingZipByteProgressionEventHandler buildingZipByteProgressionHandler;
        private CopyingZipByteProgressionEventHandler copyingZipByteProgressionHandler;
        private GatheringZipContentByteProgressionEventHandler gatheringZipContentByteProgressionHandler;
        private DiskRequiredEventHandler diskRequiredHandler;

        /// <summary>
        /// Occurs when an item is read during a zip extraction.
        /// </summary>
        public event ReadingZipItemProgressionEventHandler ReadingZipItemProgression {
            add {
                // Lock-free subscribe. Take a snapshot, build a new combined delegate from it, and
                // publish it only if the field still holds that snapshot.
                ReadingZipItemProgressionEventHandler delegateValue = this.readingZipItemProgressionHandler;
                ReadingZipItemProgressionEventHandler oldDelegateValue;
                // If another thread changed the field between the read and the CompareExchange,
                // the exchange returns that newer value and the loop retries with it. A plain
                // assignment here could drop a handler added at the same time.
                do {
                    oldDelegateValue = delegateValue;
                    // Delegate.Combine never changes its inputs. It returns a new invocation list,
                    // or simply value when the snapshot is null, so a snapshot read by another
                    // thread stays valid.
                    ReadingZipItemProgressionEventHandler newDelegateValue = (ReadingZipItemProgressionEventHandler)Delegate.Combine(oldDelegateValue, value);
                    // CompareExchange returns what the field held before the call. When that
                    // equals the snapshot, the new delegate is in place and the loop ends.
                    delegateValue = System.Threading.Interlocked.CompareExchange(ref this.readingZipItemProgressionHandler, newDelegateValue, oldDelegateValue);
                } while (delegateValue != oldDelegateValue);
            }
            remove {
                // Lock-free unsubscribe, the same compare-and-retry pattern as add.
                ReadingZipItemProgressionEventHandler delegateValue = this.readingZipItemProgressionHandler;
                ReadingZipItemProgressionEventHandler oldDelegateValue;
                do {
                    oldDelegateValue = delegateValue;
                    // Delegate.Remove drops the last occurrence of value. It returns the same list
                    // when value is not subscribed, and null when value was the only handler. That
                    // null makes WantsReadingZipItemProgression false again.
                    ReadingZipItemProgressionEventHandler newDelegateValue = (ReadingZipItemProgressionEventHandler)Delegate.Remove(oldDelegateValue, value);
                    delegateValue = System.Threading.Interlocked.CompareExchange(ref this.readingZipItemProgressionHandler, newDelegateValue, oldDelegateValue);
                } while (delegateValue != oldDelegateValue);
            }
        }

        /// <summary>
        /// Occurs when an item is added during the creation of a zip archive.
        /// </summary>
        public event BuildingZipItemProgressionEventHandler BuildingZipItemProgression {
            add {
                // Same compare-and-retry subscribe as ReadingZipItemProgression. Concurrent add
                // and remove calls never lose each other's changes.
                BuildingZipItemProgressionEventHandler delegateValue = this.buildingZipItemProgressionHandler;
                BuildingZipItemProgressionEventHandler oldDelegateValue;
                do {
                    oldDelegateValue = delegateValue;
                    BuildingZipItemProgressionEventHandler newDelegateValue = (BuildingZipItemProgressionEventHandler)Delegate.Combine(oldDelegateValue, value);
                    delegateValue = System.Threading.Interlocked.CompareExchange(ref this.buildingZipItemProgressionHandler, newDelegateValue, oldDelegateValue);
                } while (delegateValue != oldDelegateValue);
            }
            remove {
                // Same compare-and-retry unsubscribe. Removing the last handler leaves the field
                // null.
                BuildingZipItemProgressionEventHandler delegateValue = this.buildingZipItemProgressionHandler;
                BuildingZipItemProgressionEventHandler oldDelegateValue;
                do {
                    oldDelegateValue = delegateValue;
                    BuildingZipItemProgressionEventHandler newDelegateValue = (BuildingZipItemProgressionEventHandler)Delegate.Remove(oldDelegateValue, value);
                    delegateValue = System.Threading.Interlocked.CompareExchange(ref this.buildingZipItemProgressionHandler, newDelegateValue, oldDelegateValue);
                } while (delegateValue != oldDelegateValue);
            }
        }

        /// <summary>
        /// Occurs when part of bytes are read from uncompressed disk to create a zip archive.
        /// </summary>
        public event BuildingZipByteProgressionEventHandler BuildingZipByteProgression {
            add {
                // Same compare-and-retry subscribe as the other events.
                BuildingZipByteProgressionEventHandler delegateValue = this.buildingZipByteProgressionHandler;
                BuildingZipByteProgressionEventHandler oldDelegateValue;
                do {
                    oldDelegateValue = delegateValue;
                    BuildingZipByteProgressionEventHandler newDelegateValue = (BuildingZipByteProgressionEventHandler)Delegate.Combine(oldDelegateValue, value);
                    delegateValue = System.Threading.Interlocked.CompareExchange(ref this.buildingZipByteProgressionHandler, newDelegateValue, oldDelegateValue);
                } while (delegateValue != oldDelegateValue);
            }
            remove {
                // Same compare-and-retry unsubscribe. Removing the last handler leaves the field
                // null.
                BuildingZipByteProgressionEventHandler delegateValue = this.buildingZipByteProgressionHandler;
                BuildingZipByteProgressionEventHandler oldDelegateValue;
                do {
                    oldDelegateValue = delegateValue;
                    BuildingZipByteProgressionEventHandler newDelegateValue = (BuildingZipByteProgressionEventHandler)Delegate.Remove(oldDelegateValue, value);
                    delegateValue = System.Threading.Interlocked.CompareExchange(ref this.buildingZipByteProgressionHandler, newDelegateValue, oldDelegateValue);
                } while (delegateValue != oldDelegateValue);
            }
        }

        /// <summary>
        /// Occurs when part of bytes are read from the disk to create the zip archive.
        /// </summary>
        /// <remarks>
        /// This event is only raised when the target of the zip file is not the final content
        /// buffer. For instance, compression operations that create a zip archive on disk,
        /// would raise this event and not <see cref="GatheringZipContentByteProgression"/>.
        /// However, compression operations that create an in-memory stream instead of writing
        /// to disk, would raise <see cref="GatheringZipContentByteProgression"/> and not this
        /// event. This avoids the need for the second step in the operation (that is, copying
        /// from disk into memory) and makes the operation run more quickly in general.
        /// </remarks>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("This event is no longer raised as the zip file is now created directly in its final destination. You can use the GatheringZipContentByteProgression event to retrieve progress information during the step preceding the creation of the zip file.")]
        public event CopyingZipByteProgressionEventHandler CopyingZipByteProgression {
            add {
                // Subscriptions to this event are still stored, so existing client code keeps
                // compiling and running. The attributes only hide the event and warn about it.
                CopyingZipByteProgressionEventHandler delegateValue = this.copyingZipByteProgressionHandler;
                CopyingZipByteProgressionEventHandler oldDelegateValue;
                do {
                    oldDelegateValue = delegateValue;
                    CopyingZipByteProgressionEventHandler newDelegateValue = (CopyingZipByteProgressionEventHandler)Delegate.Combine(oldDelegateValue, value);
                    delegateValue = System.Threading.Interlocked.CompareExchange(ref this.copyingZipByteProgressionHandler, newDelegateValue, oldDelegateValue);
                } while (delegateValue != oldDelegateValue);
            }
            remove {
                // Same compare-and-retry unsubscribe as the other events.
                CopyingZipByteProgressionEventHandler delegateValue = this.copyingZipByteProgressionHandler;
                CopyingZipByteProgressionEventHandler oldDelegateValue;
                do {
                    oldDelegateValue = delegateValue;
                    CopyingZipByteProgressionEventHandler newDelegateValue = (CopyingZipByteProgressionEventHandler)Delegate.Remove(oldDelegateValue, value);
                    delegateValue = System.Threading.Interlocked.CompareExchange(ref this.copyingZipByteProgressionHandler, newDelegateValue, oldDelegateValue);
                } while (delegateValue != oldDelegateValue);
            }
        }

        /// <summary>
        /// Occurs when part of bytes are read to create a zip archive.
        /// </summary>
        /// <remarks>
        /// This event is only raised when the target of the zip file is the final content
        /// buffer. For instance, compression operations that create an in-memory stream
        /// instead of writing to disk, would raise this event and not
        /// <see cref="BuildingZipByteProgression"/>.
        /// </remarks>
        public event GatheringZipContentByteProgressionEventHandler GatheringZipContentByteProgression {
            add {
                // Same compare-and-retry subscribe as the other events.
                GatheringZipContentByteProgressionEventHandler delegateValue = this.gatheringZipContentByteProgressionHandler;
                GatheringZipContentByteProgressionEventHandler oldDelegateValue;
                do {
                    oldDelegateValue = delegateValue;
                    GatheringZipContentByteProgressionEventHandler newDelegateValue = (GatheringZipContentByteProgressionEventHandler)Delegate.Combine(oldDelegateValue, value);
                    delegateValue = System.Threading.Interlocked.CompareExchange(ref this.gatheringZipContentByteProgressionHandler, newDelegateValue, oldDelegateValue);
                } while (delegateValue != oldDelegateValue);
            }
            remove {
                // Same compare-and-retry unsubscribe. Removing the last handler leaves the field
                // null.
                GatheringZipContentByteProgressionEventHandler delegateValue = this.gatheringZipContentByteProgressionHandler;
                GatheringZipContentByteProgressionEventHandler oldDelegateValue;
                do {
                    oldDelegateValue = delegateValue;
                    GatheringZipContentByteProgressionEventHandler newDelegateValue = (GatheringZipContentByteProgressionEventHandler)Delegate.Remove(oldDelegateValue, value);
                    delegateValue = System.Threading.Interlocked.CompareExchange(ref this.gatheringZipContentByteProgressionHandler, newDelegateValue, oldDelegateValue);
                } while (delegateValue != oldDelegateValue);
            }
        }

        /// <summary>
        /// Occurs when processing large batch file to be compressed or extracted into several disks.
        /// </summary>
        public event DiskRequiredEventHandler DiskRequired {
            add {
                // Same compare-and-retry subscribe as the other events.
                DiskRequiredEventHandler delegateValue = this.diskRequiredHandler;
                DiskRequiredEventHandler oldDelegateValue;
                do {
                    oldDelegateValue = delegateValue;
                    DiskRequiredEventHandler newDelegateValue = (DiskRequiredEventHandler)Delegate.Combine(oldDelegateValue, value);
                    delegateValue = System.Threading.Interlocked.CompareExchange(ref this.diskRequiredHandler, newDelegateValue, oldDelegateValue);
                } while (delegateValue != oldDelegateValue);
            }
            remove {
                // Same compare-and-retry unsubscribe. Removing the last handler leaves the field
                // null.
                DiskRequiredEventHandler delegateValue = this.diskRequiredHandler;
                DiskRequiredEventHandler oldDelegateValue;
                do {
                    oldDelegateValue = delegateValue;
                    DiskRequiredEventHandler newDelegateValue = (DiskRequiredEventHandler)Delegate.Remove(oldDelegateValue, value);
                    delegateValue = System.Threading.Interlocked.CompareExchange(ref this.diskRequiredHandler, newDelegateValue, oldDelegateValue);
                } while (delegateValue != oldDelegateValue);
            }
        }
        
        /// <summary>
        /// A zip compression or extraction operation is starting.
        /// </summary>
        /// <param name="sender">The information center of the current operation.</param>
        /// <param name="userData">Contextual information for the ongoing operation session.</param>
        public override FileSystemEventsSession CreateSession(object sender, object userData) {

            // Every call returns a new session bound to this instance, so each operation carries
            // its own sender and userData. The session holds this instance, which lets it reach
            // the handlers subscribed here.
            return new ZipEventsSession(this, sender, userData);
        }

        #region Event notification predicates
        /// <summary>
        /// Determines if a client indicated interest in <see cref="ReadingZipItemProgression"/>
        ///  events.
        /// </summary>
        /// <value>
        /// True if some type indicated such interest, false otherwise
        /// </value>
        protected internal virtual bool WantsReadingZipItemProgression {
            // A caller can test this before building an ItemProgressionEventArgs and skip that
            // work when nobody listens. The virtual lets a subclass report interest without
            // holding any handler.
            get { return this.readingZipItemProgressionHandler != null; }
        }

        /// <summary>
        /// Determines if a client indicated interest in <see cref="BuildingZipItemProgression"/>
        ///  events.
        /// </summary>
        /// <value>
        /// True if some type indicated such interest, false otherwise
        /// </value>
        protected internal virtual bool WantsBuildingZipItemProgression {
            // A false value lets the caller skip building event data for every added item.
            get { return this.buildingZipItemProgressionHandler != null; }
        }
        
        /// <summary>
        /// Determines if a client indicated interest in <see cref="BuildingZipByteProgression"/>
        ///  events.
        /// </summary>
        /// <value>
        /// True if some type indicated such interest, false otherwise
        /// </value>
        protected internal virtual bool WantsBuildingZipByteProgression {
            // Byte progression can be reported often during a build, so this check lets the caller
            // avoid creating event data when nobody listens.
            get { return this.buildingZipByteProgressionHandler != null; }
        }
        
        /// <summary>
        /// Determines if a client indicated interest in <see cref="CopyingZipByteProgression"/>
        ///  events.
        /// </summary>
        /// <value>
        /// True if some type indicated such interest, false otherwise
        /// </value>
        protected internal virtual bool WantsCopyingZipByteProgression {
            // Still reflects subscriptions to the obsolete event, which can be added even though
            // the event is hidden.
            get { return this.copyingZipByteProgressionHandler != null; }
        }
        
        /// <summary>
        /// Determines if a client indicated interest in <see cref="GatheringZipContentByteProgression"/>
        ///  events.
        /// </summary>
        /// <value>
        /// True if some type indicated such interest, false otherwise
        /// </value>
        protected internal virtual bool WantsGatheringZipContentByteProgression {
            // A false value lets the caller skip event data while content is gathered in memory.
            get { return this.gatheringZipContentByteProgressionHandler != null; }
        }
        
        /// <summary>
        /// Determines if a client indicated interest in <see cref="DiskRequired"/>
        ///  events.
        /// </summary>
        /// <value>
        /// True if some type indicated such interest, false otherwise
        /// </value>
        protected internal virtual bool WantsDiskRequired {
            // Reports whether any client can answer a request for another disk.
            get { return this.diskRequiredHandler != null; }
        }

        #endregion

        #region Event sender methods

        /// <summary>
        /// A thread is reading a zip archive to extract its contents.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">Event's data specific to the importance of this event.</param>
        protected internal virtual void OnReadingZipItemProgression(object sender, ItemProgressionEventArgs e) {

            // Arguments are validated before the subscriber check, so invalid input is rejected
            // even when no handler is attached.
            ValidateParams(sender, e);

            // Without subscribers the field is null, and calling it would throw, so the call only
            // happens when a handler is present.
            ReadingZipItemProgressionEventHandler handler = this.readingZipItemProgressionHandler;
            if(handler != null) {
                handler(sender, e);
            }
        }
        
        /// <summary>
        /// A thread is building a zip archive.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">Event's data specific to the importance of this event.</param>
        protected internal virtual void OnBuildingZipItemProgression(object sender, ItemProgressionEventArgs e) {

            // Validation runs whether or not anyone listens, as in the other sender methods.
            ValidateParams(sender, e);

            // Handlers run on the calling thread, in subscription order, and an exception from one
            // stops the rest.
            BuildingZipItemProgressionEventHandler handler = this.buildingZipItemProgressionHandler;
            if(handler != null) {
                handler(sender, e);
            }
        }
        
        /// <summary>
        /// A thread is building a zip archive.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">Event's data specific to the importance of this event.</param>
        protected internal virtual void OnBuildingZipByteProgression(object sender, ByteProgressionEventArgs e) {

            // Validation runs whether or not anyone listens, as in the other sender methods.
            ValidateParams(sender, e);

            // Handlers run synchronously, so a slow handler slows the build by the same amount.
            BuildingZipByteProgressionEventHandler handler = this.buildingZipByteProgressionHandler;
            if(handler != null) {
                handler(sender, e);
            }
        }

        /// <summary>
        /// A thread is building a zip archive.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">Event's data specific to the importance of this event.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("This method should no longer be called as the zip file is now created directly in its final destination. You can override OnGatheringZipContentByteProgression to retrieve progress information during the step preceding the creation of the zip file.")]
        protected internal virtual void OnCopyingZipByteProgression(object sender, ByteProgressionEventArgs e) {

            // Still raises the event for any subscribers, even though the attributes steer callers
            // away from it.
            ValidateParams(sender, e);

            CopyingZipByteProgressionEventHandler handler = this.copyingZipByteProgressionHandler;
            if(handler != null) {
                handler(sender, e);
            }
        }
        
        /// <summary>
        /// A thread is building a zip archive.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">Event's data specific to the importance of this event.</param>
        protected internal virtual void OnGatheringZipContentByteProgression(object sender, ByteProgressionEventArgs e) {

            // Validation runs whether or not anyone listens, as in the other sender methods.
            ValidateParams(sender, e);

            // Handlers run synchronously on the thread that gathers the content.
            GatheringZipContentByteProgressionEventHandler handler = this.gatheringZipContentByteProgressionHandler;
            if(handler != null) {
                handler(sender, e);
            }
        }
        
        /// <summary>
        /// A thread is processing too much data for one disk.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">Event's data specific to the importance of this event.</param>
        protected internal virtual void OnDiskRequired(object sender, DiskRequiredEventArgs e) {

            // Validation runs whether or not anyone listens, as in the other sender methods.
            ValidateParams(sender, e);

            // With no subscriber, nothing here answers the request for a disk. The method simply
            // returns.
            DiskRequiredEventHandler handler = this.diskRequiredHandler;
            if(handler != null) {
                handler(sender, e);
            }
        }
        #endregion
    }
}
