namespace Melmeto.Compression.FileSystem.Quick
{
    #region Using directives
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;

    using Melmeto.Compression.FileSystem;
    #endregion

    /// <summary>
    /// This class is used to implement a quick action that returns a specific type
    /// of FileSystemItem.
    /// It is not supposed to be used externally, that's why the memberes and constructor are protected.
    /// It is useful to create your own custom operations on FileSystemItems. You can, for example, implement
    /// specific type of compression formats, custom file or directory copy, custom deletion.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public abstract class AbstractQuickAction
    {
        /// <summary>
        /// Override this method. It is called everytime an item is found when querying the Contents
        /// of a FileSystemItem.
        /// </summary>
        /// <param name="fileSystemItem">The FileSystemItem user data container.</param>
        /// <returns>An object that can be returned by the FileSystemItem.GetContents() method.</returns>
        protected abstract AbstractQuickActionItem OnGetFolderContentItemFound(FileSystemItem fileSystemItem);

        /// <summary>
        /// Gets the contents of the folder received in parameter.
        /// </summary>
        /// <param name="folderToList">The folder to list.</param>
        /// <param name="recursive">True to list folder recursively, false for top level folder only.</param>
        /// <param name="filters">The filters.</param>
        /// <returns>The FileSystemItem details that were found.</returns>
        public AbstractQuickActionItem[] GetFolderContents(AbstractFolder folderToList, bool recursive, params string[] filters)
        {
            List<AbstractQuickActionItem> abstractQuickItemList = new List<AbstractQuickActionItem>();

            AbstractFile[] fileList = null;
            // Two or more patterns are joined by OrFilter, so a file matching any one of them is
            // listed. A null or single-element array is passed as it is.
            if (filters != null && filters.Length > 1)
            {
                fileList = folderToList.GetFiles(recursive, new OrFilter(filters));
            }
            else
            {
                fileList = folderToList.GetFiles(recursive, (object[])filters);
            }

            // One item is built per file by the subclass hook, in the order GetFiles returns them.
            foreach (AbstractFile file in fileList)
            {
                abstractQuickItemList.Add(OnGetFolderContentItemFound(file));
            }

            return abstractQuickItemList.ToArray();
        }

        /// <summary>
        /// Creates a item list from paths.
        /// </summary>
        /// <param name="sourceParentFolder">The source parent folder, used when not on local disk.</param>
        /// <param name="isFromLocalDisk">Indicates whether the file path was from local disk.</param>
        /// <param name="filePaths">The file paths.</param>
        /// <param name="recursive">True to create the itemlist recursively in case of folders.</param>
        /// <param name="notFilter">The not filter.</param>
        /// <returns>The item list found.</returns>
        public List<FileSystemItem> CreateItemListFromPaths(AbstractFolder sourceParentFolder, bool isFromLocalDisk, string[] filePaths, bool recursive, Filter notFilter)
        {
            {
                // Each path is split into a parent folder and a name pattern, so "docs\*.txt"
                // gives parent "docs" and pattern "*.txt". Results of all paths are appended, so
                // duplicate or overlapping paths yield duplicate items.
                List<FileSystemItem> sourceItemList = new List<FileSystemItem>();

                foreach (string fileItem in filePaths)
                {
                    // The first null or empty entry stops the whole call, and nothing gathered so
                    // far is returned.
                    if (String.IsNullOrEmpty(fileItem))
                    {
                        throw new NullReferenceException("A null or empty file path was detected");
                    }


                    string parent = String.Empty;
                    try
                    {
                        parent = Path.GetDirectoryName(fileItem);
                    }
                    catch (PathTooLongException ex)
                    {
                        throw new FileSystemIOException("The parent folder full name is too long for item : " + fileItem, null, ex);
                    }
                    string sourceFileName = Path.GetFileName(fileItem);

                    // Special case : empty parent folder
                    if (String.IsNullOrEmpty(parent))
                    {
                        // A bare name like "a.txt" has no parent. On disk that means the current
                        // directory; otherwise it means the root of sourceParentFolder.
                        if (isFromLocalDisk)
                        {
                            parent = ".";
                        }
                        else
                        {
                            parent = Path.DirectorySeparatorChar.ToString();
                        }
                    }
                    // A path ending in a separator has no file name, so every item of that folder
                    // is taken.
                    if (String.IsNullOrEmpty(sourceFileName))
                    {
                        sourceFileName = "*";
                    }



                    AbstractFolder fromParentFolder = null;
                    if (isFromLocalDisk)
                    {
                        try
                        {
                            // Relative disk parents resolve against the process's current
                            // directory.
                            fromParentFolder = new DiskFolder(Path.GetFullPath(parent));
                        }
                        catch (PathTooLongException ex)
                        {
                            throw new FileSystemIOException("The parent folder full name is too long for item : " + parent, null, ex);
                        }
                    }
                    else
                    {
                        // Either separator form means sourceParentFolder itself.
                        if (parent == Path.DirectorySeparatorChar.ToString() ||
                            parent == Path.AltDirectorySeparatorChar.ToString())
                        {
                            fromParentFolder = sourceParentFolder;
                        }
                        else
                        {
                            fromParentFolder = sourceParentFolder.GetFolder(parent);
                        }
                    }

                    // A missing parent throws and discards the items gathered for earlier paths.
                    if (!fromParentFolder.Exists)
                    {
                        throw new ApplicationException("The source parent folder does not exist: " + parent);
                    }

                    FileSystemItem[] srcItemList = null;
                    if (notFilter != null)
                    {
                        srcItemList = fromParentFolder.GetFiles(recursive, sourceFileName, notFilter);
                    }
                    else
                    {
                        srcItemList = fromParentFolder.GetFiles(recursive, sourceFileName);
                    }
                    sourceItemList.AddRange(srcItemList);
                }

                return sourceItemList;
            }
        }

        /// <summary>
        /// Removes the files from the folder which full names are specfied in the filesToRemove parameter.
        /// </summary>
        /// <param name="folder">The folder to remove the files from.</param>
        /// <param name="recursive">if set to <c>true</c> [recursive].</param>
        /// <param name="filesToRemove">The files to remove.</param>
        public void RemoveFiles(AbstractFolder folder, bool recursive, params string[] filesToRemove)
        {
            try
            {
                // An empty array is rejected before anything is deleted.
                if(filesToRemove == null || filesToRemove.Length == 0)
                {
                    throw new ArgumentNullException("filesToRemoveArray");
                }

                foreach (string fileToDelete in filesToRemove)
                {
                    string parentFolder = String.Empty;
                    try
                    {
                        parentFolder = Path.GetDirectoryName(fileToDelete);
                    }
                    catch (PathTooLongException ex)
                    {
                        throw new FileSystemIOException("The parent's full name is too long for item : " + fileToDelete, null, ex);
                    }
                    string filter = Path.GetFileName(fileToDelete);
                    // Special case : destination parent folder is empty
                    if (String.IsNullOrEmpty(parentFolder))
                    {
                        // A bare name targets the root of folder.
                        parentFolder = Path.DirectorySeparatorChar.ToString();
                    }
                    // A trailing separator is ensured here, so "sub" becomes "sub\" before
                    // GetFolder, and an empty parent turns into the root case checked below.
                    if (!(parentFolder.EndsWith(Path.DirectorySeparatorChar.ToString())
                        || parentFolder.EndsWith(Path.AltDirectorySeparatorChar.ToString())))
                    {
                        parentFolder += Path.DirectorySeparatorChar;
                    }
                    // Special case : empty filter
                    if (String.IsNullOrEmpty(filter))
                    {
                        filter = "*";
                    }

                    AbstractFolder fromParentFolder = null;
                    if (parentFolder == Path.DirectorySeparatorChar.ToString()
                    || parentFolder == Path.AltDirectorySeparatorChar.ToString())
                    {
                        fromParentFolder = folder;
                    }
                    else
                    {
                        fromParentFolder = folder.GetFolder(parentFolder);
                    }

                    if (!fromParentFolder.Exists)
                    {
                        throw new Exception("The folder does not exist : " + parentFolder);
                    }


                    // With recursive, the pattern also deletes matching files in subfolders. Files
                    // deleted for earlier paths stay deleted if a later path fails.
                    foreach (AbstractFile fileItem in fromParentFolder.GetFiles(recursive, filter))
                    {
                        if (fileItem.Exists)
                        {
                            fileItem.Delete();
                        }
                    }
                }
            }
            catch (FileSystemException ex)
            {
                // Only FileSystemException is wrapped. Other exceptions, including the argument
                // and missing-folder errors above, pass through unchanged.
                throw new ApplicationException("An error occurred while removing files from " + folder.HostedFullName, ex);
            }
        }

        /// <summary>
        /// The list of user data that is set to call respective delegate/event.
        /// </summary>
        protected SortedList<string, object[]> m_userDataList = new SortedList<string, object[]>();

        /// <summary>
        /// Adds the user data.
        /// </summary>
        /// <param name="eventName">Name of the event.</param>
        /// <param name="userData">The user data.</param>
        public void AddUserData(string eventName, object[] userData)
        {
            // SortedList.Add throws on a null or already present event name, so each event holds
            // one entry.
            m_userDataList.Add(eventName, userData);
        }

        /// <summary>
        /// Gets the user data.
        /// </summary>
        /// <param name="eventName">Name of the event.</param>
        /// <returns>The user data that was found or null.</returns>
        public object[] GetUserData(string eventName)
        {
            object[] result = null;
            // An unknown event name yields null.
            m_userDataList.TryGetValue(eventName, out result);
            return result;
        }

        /// <summary>
        /// Resets the user data.
        /// </summary>
        public void ResetUserData()
        {
            m_userDataList.Clear();
        }

    }
}
