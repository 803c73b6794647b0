namespace Melmeto.Compression.FileSystem
{
    #region Using directives
    using System;
    using System.Collections.Generic;
    using System.IO;

    using Melmeto.Compression;
    using Melmeto.Compression.FileSystem;
    #endregion

    /// <summary>
    /// This item is used when a multiple item source list needs to be processed.
    /// </summary>
    public sealed class MultipleItemListFolder : AbstractFolder
    {
        /// <summary>
        /// The list that will be processed.
        /// </summary>
        /// <value>The list.</value>
        private List<FileSystemItem> m_fileSystemItemList;

        /// <summary>
        /// Flag used to preserve the paths before copying the files.
        /// </summary>
        /// <value><c>true</c> if [preserve paths]; otherwise, <c>false</c>.</value>
        private bool m_preservePaths;

        /// <summary>
        /// Flag used to abort the current operation.
        /// </summary>
        /// <value><c>true</c> if [abort current operation]; otherwise, <c>false</c>.</value>
        private bool m_abortCurrentOperation;

        /// <summary>
        /// Initializes a new instance of the <see cref="MultipleItemListFolder"/> class.
        /// </summary>
        public MultipleItemListFolder(List<FileSystemItem> fileList, bool preservePaths)
        {
            // This virtual folder has no name, parent or existence. Its only content is this list,
            // used as the source of a batch copy, move, create or delete. The list is kept by
            // reference, not copied, so changes made to it before an operation show up in
            // DoGetChildItems and BuildList.
            m_fileSystemItemList = fileList;
            // With preservePaths, BuildList recreates each item's source folders under the
            // destination.
            m_preservePaths = preservePaths;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [abort current operation].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [abort current operation]; otherwise, <c>false</c>.
        /// </value>
        public bool AbortCurrentOperation
        {
            get { return m_abortCurrentOperation; }
            // This flag is read at the start of each pass in the List* loops and reset to false
            // when it stops one, so the next operation starts unaborted. Items already processed
            // are not undone.
            set { m_abortCurrentOperation = value; }
        }

        /// <summary>
        /// Gets or sets the name of this item if the item is virtual. This member must be overriden in directory implementations.
        /// </summary>
        /// <value>The name of the sart item.</value>
        protected override string DoName
        {
            get
            {
                // Name and full name are empty because this folder stands for no real location.
                return String.Empty;
            }
            set
            {
            }
        }

        /// <summary>
        /// Gets the full name of this item if the item is virtual. This member must be overriden in directory implementatinos.
        /// </summary>
        /// <value>The full name of the start item.</value>
        protected override string DoFullName
        {
            get
            {
                return String.Empty;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this file system item has attributes
        /// </summary>
        /// <value><c>true</c> if this file system item has attributes; otherwise, <c>false</c>.</value>
        protected override bool DoHasAttributes
        {
            get
            {
                // Each Has* flag here is false, and the matching attribute or date property throws
                // NotSupportedException on get and set.
                return false;
            }
        }

        /// <summary>
        /// Gets or sets the file attributes for this item if the item is virtual.
        /// </summary>
        /// <value>The attributes of the start item.</value>
        protected override FileAttributes DoAttributes
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Gets a value indicating whether this file system item has a creation date time
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this file system item has creation date time; otherwise, <c>false</c>.
        /// </value>
        protected override bool DoHasCreationDateTime
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets or sets the creation date and time for this item if the item is virtual.
        /// </summary>
        /// <value>The creation date time.</value>
        protected override DateTime DoCreationDateTime
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Gets a value indicating whether this file system item has a last write date time
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this file system item has last write date time; otherwise, <c>false</c>.
        /// </value>
        protected override bool DoHasLastWriteDateTime
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets or sets the date time the file or directory was last written to.
        /// </summary>
        /// <value>The last write date time.</value>
        protected override DateTime DoLastWriteDateTime
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Gets a value indicating whether this file system item has a last access date time
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this file system item has last access date time; otherwise, <c>false</c>.
        /// </value>
        protected override bool DoHasLastAccessDateTime
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets or sets the date and time the file or directory was last accessed.
        /// </summary>
        /// <value>The last access date time.</value>
        protected override DateTime DoLastAccessDateTime
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Gets the parent abstract folder for the current item.
        /// This member must be overriden.
        /// </summary>
        /// <value>The parent folder of the start item.</value>
        protected override AbstractFolder DoParentFolder
        {
            get
            {
                // There is no parent or root folder, yet DoIsRoot reports true.
                return null;
            }
        }

        /// <summary>
        /// Gets the root abstract folder for the current item.
        /// This member must be overriden.
        /// </summary>
        /// <value>The root folder of the start item.</value>
        protected override AbstractFolder DoRootFolder
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this misc. item is considered to be the root of the folder tree it belongs to.
        /// </summary>
        /// <value><c>true</c> if this instance is root folder; otherwise, <c>false</c>.</value>
        protected override bool DoIsRoot
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the misc. item exists.
        /// This member must be overriden.
        /// </summary>
        /// <value><c>true</c> if the start item exists; otherwise, <c>false</c>.</value>
        protected override bool DoExists
        {
            get
            {
                // This folder reports as non-existent even when the list holds items.
                return false;
            }
        }

        /// <summary>
        /// Gets all the FileSystemItem ie that are present in this parent folder.
        /// This member must be overriden.
        /// </summary>
        /// <returns>The FileSystemItem that are in the current virtual folder.</returns>
        /// <param name="session">An optional session containing more information about the current operation.</param>
        protected override FileSystemItem[] DoGetChildItems(FileSystemEventsSession session)
        {
            // We return all the items in this folder
            return m_fileSystemItemList.ToArray();
        }

        /// <summary>
        /// Gets the file in the parent that has the specified name.
        /// The file may not exist if there is no file which matches this name in the current folder.
        /// This member must be overriden.
        /// </summary>
        /// <param name="fileName">The file name.</param>
        /// <returns>The AbstractFile that was found as per specified name.</returns>
        /// <param name="session">An optional session containing more information about the current operation.</param>
        protected override AbstractFile DoGetFile(FileSystemEventsSession session, string fileName)
        {
            // There is no such file as virtual folder
            return null;
        }

        /// <summary>
        /// Gets the folder in the parent that has the specified name.
        /// The folder may not exist if there is no folder which matches this name in the current folder.
        /// This member must be overriden.
        /// </summary>
        /// <param name="folderName">The folder name.</param>
        /// <returns>The AbstractFolder that was found as per specified name.</returns>
        /// <param name="session">An optional session containing more information about the current operation.</param>
        protected override AbstractFolder DoGetFolder(FileSystemEventsSession session, string folderName)
        {
            // There is no such virtual folder
            return null;
        }

        /// <summary>
        /// Refreshes this misc. item by updating its attributes and dates to reflect the item on disk.
        /// This member must be overriden.
        /// </summary>
        /// <param name="session">An optional session containing more information about the current operation.</param>
        protected override void DoRefresh(FileSystemEventsSession session)
        {
            // We have nothing to refresh
            throw new NotSupportedException();
        }

        /// <summary>
        /// Creates the file or folder attached to this misc. item. This member must be overriden.
        /// If the misc. item is a file, then folders may need to be created to hold this file.
        /// </summary>
        /// <param name="session">An optional session containing more information about the current operation.</param>
        protected internal override void DoCreate(FileSystemEventsSession session)
        {
            // Virtual folder cannot be created
            throw new NotSupportedException();
        }

        /// <summary>
        /// Deletes the file or folder attached to this misc. item.
        /// This member must be overriden.
        /// </summary>
        /// <param name="session">An optional session containing more information about the current operation.</param>
        protected internal override void DoDelete(FileSystemEventsSession session)
        {
            // Virtual folder cannot be deleted
            throw new NotSupportedException();
        }

        /// <summary>
        /// Determines whether the current file system item is the same as the other file system item.
        /// This member must be overriden in due course.
        /// </summary>
        /// <param name="target">The other file system item.</param>
        /// <returns>
        /// True if both items are considered the same, i.e.: the same type of items and the same FullName.
        /// </returns>
        public override bool IsSameAs(FileSystemItem target)
        {
            // We don't know what to do with a virtual folder
            throw new NotSupportedException();
        }

        /// <summary>
        /// Determines whether the directory is path rooted. This method is used to ensure that the target directory 
        /// of a copy or move operation is not rooted if a next features setting is enabled. This is used in tar 
        /// containers.
        /// This member must be overriden.
        /// </summary>
        /// <param name="path">The path to verify.</param>
        /// <returns>
        /// 	<c>true</c> if the path starts with a root such as / or \ or a C :...; otherwise, <c>false</c>.
        /// </returns>
        protected override bool IsPathRooted(string path)
        {
            // Not needed
            throw new NotSupportedException();
        }

        /// <summary>
        /// Builds the event directed list of all FileSystemItems to process based on filter conditions.
        /// This member must be overriden.
        /// </summary>
        /// <param name="session">The session to use.</param>
        /// <param name="destination">The item to store the source items, can be a single file or a containing folder.</param>
        /// <param name="forward">True to construct list in forward mode, ie: add each additional subfolder's sources before the parent's.</param>
        /// <param name="recursive">True for recursion into subfolders.</param>
        /// <param name="includeFolders">True to include sub-folders.</param>
        /// <param name="filters">An array of Filters.</param>
        protected internal override void BuildList(FileSystemEventsSession session, FileSystemItem destination, bool forward,
            bool recursive, bool includeFolders, Filter[] filters)
        {
            // One (source, target) pair is queued per list item, in list order. The forward,
            // recursive, includeFolders and filters arguments are not used here.
            foreach (FileSystemItem fsItem in m_fileSystemItemList)
            {
                string fromFolder = String.Empty;
                try
                {
                    // A root path gives null and a bare name gives an empty string, and both set
                    // rootFlag.
                    fromFolder = Path.GetDirectoryName(fsItem.FullName);
                }
                catch (PathTooLongException ex)
                {
                    throw new FileSystemIOException("The parent folder full name is too long for item : " + fsItem.FullName, null, ex);
                }
                bool rootFlag = false;
                if (String.IsNullOrEmpty(fromFolder))
                {
                    rootFlag = true;
                    fromFolder = ".";
                }

                // For example, "C:\data\logs\a.txt" gives root "C:\", folder "C:\data\logs" and
                // target destination\data\logs\a.txt. The root itself is dropped, so items from
                // different drives with the same folders meet in one place.
                if (m_preservePaths)
                {
                    AbstractFolder destFolder = null;
                    // Preserving paths needs a folder destination, because a file destination
                    // fails this cast with InvalidCastException.
                    AbstractFolder rootItem = (AbstractFolder)destination;

                    // Check first if this is a local folder or not
                    string rootPath = String.Empty;
                    try
                    {
                        rootPath = Path.GetPathRoot(fsItem.FullName);
                    }
                    catch (PathTooLongException ex)
                    {
                        throw new FileSystemIOException("The parent's full name is too long for item : " + fsItem.FullName, null, ex);
                    }
                    // Items directly under a root, or with a relative full name (empty root), go
                    // straight into destination.
                    if (rootFlag || String.IsNullOrEmpty(rootPath) || fromFolder == rootPath)
                    {
                        destFolder = rootItem;
                    }
                    else
                    {
                        // Ge the difference between the fromFolder and the rootpath
                        string pathToUse = fromFolder.Substring(rootPath.Length);
                        // Build the destFolder
                        destFolder = rootItem.GetFolder(pathToUse);
                    }

                    // The target is resolved by name and need not exist yet.
                    session.OnNewItemToProcess(fsItem, destFolder.GetFile(fsItem.Name));
                }
                else
                {
                    // Without preserved paths, a folder destination receives each item under its
                    // own name, while a file destination becomes the target of every item.
                    if (destination is AbstractFolder)
                    {
                        session.OnNewItemToProcess(fsItem, ((AbstractFolder)destination).GetFile(
                                                               fsItem.Name));
                    }
                    else
                    {
                        session.OnNewItemToProcess(fsItem, destination);
                    }
                }
            }
        }


        /// <summary>
        /// Gets the event directed list of FileSystemItems to process, along with their destination,
        /// and copy each source to its destination.
        /// </summary>
        /// <param name="session">The session settings.</param>
        /// <param name="replaceExistingFiles">Flag that indicates whether we should overwrite already existing files with the new files.</param>
        protected override FileSystemItem ListCopyTo(FileSystemEventsSession session, bool replaceExistingFiles)
        {
            // The first pair is fetched outside the loop and its target is returned, even after an
            // abort. ListMoveTo returns the last target instead.
            ItemPair itemPair = session.GetNextItemPair(true);
            ItemPair lastItemPair = itemPair;

            do
            {
                // The abort flag is checked before each item.
                if (m_abortCurrentOperation)
                {
                    // Reset the flag
                    m_abortCurrentOperation = false;

                    // Exit loop
                    break;
                }

                // Despite its name, lastItemPair is the pair about to be processed, and the next
                // one is fetched only after it is done.
                if (lastItemPair != null)
                {
                    ListCopyToCore(session, lastItemPair, replaceExistingFiles);
                    // Move to next item of the queue
                    lastItemPair = session.GetNextItemPair(true);
                }
            } while (lastItemPair != null);

            // Return last built item
            return itemPair != null ? itemPair.target : null;

        }

        /// <summary>
        /// Gets the event directed list of FileSystemItems to process, along with their destination,
        /// and run the create operation.
        /// </summary>
        /// <param name="session">The session settings.</param>
        protected override void ListCreate(FileSystemEventsSession session)
        {
            ItemPair itemPair;

            do
            {
                // Check if we must abort current operation
                if (m_abortCurrentOperation)
                {
                    // Reset the flag
                    m_abortCurrentOperation = false;

                    // Exit loop
                    return;
                }

                // Create and delete pass false to GetNextItemPair, where copy and move pass true.
                itemPair = session.GetNextItemPair(false);
                if (itemPair != null)
                {
                    ListCreateCore(session, itemPair);
                }
            } while (itemPair != null);
        }

        /// <summary>
        /// Gets the event directed list of FileSystemItems to process, along with their destination,
        /// and run the delete operation for each item in the queue.
        /// </summary>
        /// <param name="session">The data session.</param>
        protected override void ListDelete(FileSystemEventsSession session)
        {
            ItemPair itemPair;

            do
            {
                // An abort returns at once, and earlier deletes remain.
                if (m_abortCurrentOperation)
                {
                    // Reset the flag
                    m_abortCurrentOperation = false;

                    // Exit loop
                    return;
                }

                itemPair = session.GetNextItemPair(false);
                if (itemPair != null)
                {
                    ListDeleteCore(session, itemPair);
                }
            } while (itemPair != null);
        }

        /// <summary>
        /// Gets the event directed list of FileSystemItems to process, along with their destination,
        /// and move each source to its destination.
        /// </summary>
        /// <param name="session">The data session.</param>
        /// <param name="replaceExistingFiles">Flag that indicates whether we should overwrite already existing files with the new files.</param>
        protected override FileSystemItem ListMoveTo(FileSystemEventsSession session, bool replaceExistingFiles)
        {
            ItemPair itemPair;
            ItemPair lastItemPair = null;

            do
            {
                if (m_abortCurrentOperation)
                {
                    // Reset the flag
                    m_abortCurrentOperation = false;

                    // Exit loop
                    break;
                }

                itemPair = session.GetNextItemPair(true);
                if (itemPair != null)
                {
                    // Save the last item pair
                    lastItemPair = itemPair;

                    ListMoveToCore(session, itemPair, replaceExistingFiles);
                }
            } while (itemPair != null);

            // An abort before the first item, or an empty queue, leaves no pair and ends in
            // FileSystemInternalException.
            if (lastItemPair != null)
            {
                return lastItemPair.target;
            }
            throw new FileSystemInternalException("The lastItemPair is null in ListMoveTo");
        }


    }
}
