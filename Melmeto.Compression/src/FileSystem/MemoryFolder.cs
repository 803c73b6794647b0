namespace Melmeto.Compression.FileSystem
{
	using System;

	using Melmeto.Compression.Utils.Exceptions;

	/// <summary>
	/// Public folder on a virtual memory drive. It stores only its root and its path relative to
	/// that root, and looks up the handler again on every access. The handlers therefore stay the
	/// single source of state.
	/// </summary>
	public class MemoryFolder : AbstractFolder
	{
		private MemoryRootHandler	m_root;
		private string				m_folderName;


		/// <summary>
		/// Creates a virtual memory drive  
		/// </summary>
		public MemoryFolder()
		{
			m_root = new MemoryRootHandler();
			m_folderName = String.Empty;
			m_isRoot = true;
		}

		/// <summary>
		/// Creates a MemoryFolder given the full name of the memory folder
		/// </summary>
		/// <param name="fullName">The full name of the MemoryFolder</param>
		public MemoryFolder(string fullName)
		{
			if (fullName == null)
			{
				throw new ArgumentNullException("fullName");
			}
			if (fullName.Length == 0)
			{
				throw new ArgumentException("The memory folder name cannot be empty.", "fullName");
			}
			fullName = fullName.Replace(System.IO.Path.AltDirectorySeparatorChar, System.IO.Path.DirectorySeparatorChar);

			// getting the root handler from the fullname
			m_root = MemoryRootHandler.GetRoot(ref fullName);

			// If we only have the root in the full name => the root folder
			if (fullName.Length == 0)
			{
				m_folderName = String.Empty;
			}
			// else, we get the Handler for the MemoryFolder
			else
			{
				// GetFolder creates missing handlers along the path without marking them as
				// existing. Taking the name back from the handler normalizes leading and trailing
				// separators.
				MemoryFolderHandler handler = m_root.GetFolder(fullName);
				// For example, root "RAM1:\" with handler "RAM1:\a\b\" gives m_folderName "a\b\".
				m_folderName = handler.FullName.Substring(m_root.FullName.Length);
			}
			// An empty relative name means this folder is the drive root.
			m_isRoot = m_folderName.Length == 0;
		}

		/// <summary>
		/// Creates a MemoryFolder from a rootName and a fileName
		/// </summary>
		/// <param name="rootName">The name of the root folder</param>
		/// <param name="fullPath">The full name of the MemoryFolder</param>
		public MemoryFolder(string rootName, string fullPath)
		{
			if (rootName == null)
			{
				throw new ArgumentNullException("rootName");
			}
			if (fullPath == null)
			{
				throw new ArgumentNullException("fullPath");
			}
			if (rootName.Length == 0)
			{
				throw new ArgumentException("The virtual memory drive name cannot be empty.", "rootName");
			}
			fullPath = fullPath.Replace(System.IO.Path.AltDirectorySeparatorChar, System.IO.Path.DirectorySeparatorChar);

			// getting the root handler from the rootName
			m_root = MemoryRootHandler.GetRoot(rootName);
			
			// getting the MemoryFolderHandler
			MemoryFolderHandler handler = m_root.GetFolder(fullPath);
			// - the handler's full name starts with the root's full name
			// - we remove this from our handler
			m_folderName = handler.FullName.Substring(m_root.FullName.Length);
			m_isRoot = m_folderName.Length == 0;
		}

		/// <summary>
		/// Creates a new MemoryFolder from the specified <paramref name="handler"/>.
		/// </summary>
		/// <param name="handler">
		/// The <seealso cref="MemoryFolderHandler"/> of the new MemoryFolder
		/// </param>

		internal MemoryFolder(MemoryFolderHandler handler)
		{
			m_root = handler.Root;
			m_folderName = handler.FullName.Substring(m_root.FullName.Length);
			m_isRoot = m_folderName.Length == 0;
		}


		/// <summary>
		/// Property to change the Name of a MemoryFolder
		/// </summary>
		protected override string DoName
		{
			get
			{
				MemoryFolderHandler folderHandler = m_root.GetFolder(m_folderName);
				return folderHandler.Name;
			}
			set
			{
				MemoryFolderHandler	folderHandler = m_root.GetFolder(m_folderName);
				folderHandler.Name = value;

				// have to change the folder name since there is no watcher left
				m_folderName = folderHandler.FullName.Substring(m_root.FullName.Length);
			}
		}

		/// <summary>
		/// to get the full path of a MemoryFolder
		/// </summary>
		protected override string DoFullName
		{
			get
			{
				return m_root.FullName + m_folderName;
			}
		}

		/// <summary>
		/// get or Set the Attributes of a MemoryFolder
		/// </summary>
		protected override System.IO.FileAttributes DoAttributes
		{
			get
			{
				MemoryFolderHandler folderHandler = m_root.GetFolder(m_folderName);
				// Directory is always reported, whatever the handler stores.
				return folderHandler.Attributes | System.IO.FileAttributes.Directory;
			}
			set
			{	
				MemoryFolderHandler	folderHandler = m_root.GetFolder(m_folderName);
				folderHandler.Attributes = value;
			}
		}

		/// <summary>
		/// get or set the Date and Time when the MemoryFolder was created
		/// </summary>
		protected override DateTime DoCreationDateTime
		{
			get 
			{
				MemoryFolderHandler	folderHandler = m_root.GetFolder(m_folderName);
				return folderHandler.CreationDateTime;
				
			}
			set 
			{
				MemoryFolderHandler folderHandler = m_root.GetFolder(m_folderName);
				folderHandler.CreationDateTime = value;

			}
		}

		/// <summary>
		/// get or set the Date and Time when the MemoryFolder where last written to
		/// </summary>
		protected override DateTime DoLastWriteDateTime
		{
			get 
			{
				MemoryFolderHandler	folderHandler = m_root.GetFolder(m_folderName);
				return folderHandler.LastWriteDateTime;
			}
			set 
			{
				MemoryFolderHandler	folderHandler = m_root.GetFolder(m_folderName);
				folderHandler.LastWriteDateTime = value;
			}
		}

		/// <summary>
		/// get or set the Date and Time when the MemoryFolder where last accesed
		/// </summary>
		protected override DateTime DoLastAccessDateTime
		{
			get 
			{
				MemoryFolderHandler	folderHandler = m_root.GetFolder(m_folderName);
				return folderHandler.LastAccessDateTime;
			}
			set
			{
				MemoryFolderHandler	folderHandler = m_root.GetFolder(m_folderName);
				folderHandler.LastAccessDateTime = value;
			}
		}

		/// <summary>
		/// to get the Parent of a MemoryFolder
		/// </summary>
		protected override AbstractFolder DoParentFolder
		{
			get
			{
				MemoryFolderHandler	folderHandler = m_root.GetFolder(m_folderName);

				if (folderHandler.Parent == null)
				{
					return null;
				}
				// Wraps the parent handler. Only the root handler has a null parent.
				return new MemoryFolder(folderHandler.Parent);
			}
		}

		/// <summary>
		/// to get the root folder of a MemoryFolder
		/// </summary>
		protected override AbstractFolder DoRootFolder
		{
			get 
			{
				if (this.IsRoot)
				{
					return this;
				}
				// A root handler wraps to a MemoryFolder with an empty relative name.
				return new MemoryFolder(m_root);
			}
		}

		
		/// <summary>
		/// to test if a MemoryFolder exists
		/// </summary>
		protected override bool DoExists
		{
			get
			{
				MemoryFolderHandler	folderHandler = m_root.GetFolder(m_folderName);
				return folderHandler.Exists;
			}
		}

		/// <summary>
		/// to get the IBatchUpdateable of a MemoryFolder
		/// </summary>
		protected override IBatchUpdateable BatchUpdateable
		{
            // Memory folders do not support batch updates.
            get { return null; }
		}

		/// <summary>
		/// Create the MemoryFolder in the filesystem
		/// </summary>
		/// <param name="session"></param>
		protected internal override void DoCreate(FileSystemEventsSession session)
		{       
			MemoryFolderHandler folderHandler = m_root.GetFolder(m_folderName);

			if (folderHandler.Exists)
			{
				throw new ItemAlreadyExistsException(this);
			}
			// A folder can only be created inside an existing parent. The missing parent here is
			// treated as an internal error, not a user error.
			if (folderHandler.Parent != null && !folderHandler.Parent.Exists)
			{
				throw new FileSystemInternalException("An unexpected attempt was made to create an item in a folder that does not exist.", this);
			}

			try
			{
				folderHandler.Create();
			} 
			catch(Exception except)
			{
				// Errors are converted to file-system exceptions that carry this folder as their
				// item.
				throw PrepareException(except);
			}
		}

		/// <summary>
		/// Deletes a memory folder from a memory system
		/// </summary>
		/// <param name="session">
		/// an open FileSystemEventSession that binds the current folder to the filesystem
		/// </param>
		protected internal override void DoDelete(FileSystemEventsSession session)
		{
			MemoryFolderHandler folderHandler = m_root.GetFolder(m_folderName);

			if (!folderHandler.Exists)
			{
				throw new ItemDoesNotExistException(this);
			}
			if ((this.DoAttributes & System.IO.FileAttributes.ReadOnly) == System.IO.FileAttributes.ReadOnly)
			{
				throw new ItemIsReadOnlyException(this);
			}

			try 
			{
				// Only the Exists flag is cleared. Children keep their handlers and their own
				// Exists state.
				folderHandler.Delete();
			} 
			catch(Exception except)
			{
				throw PrepareException(except);
			}
		}

		/// <summary>
		/// to refresh the information about the MemoryFolder
		/// </summary>
		/// <param name="session"></param>
		protected override void DoRefresh(FileSystemEventsSession session)
		{ 
			// nothing to refresh, the handler always holds the current state
		}


		/// <summary>
		/// to check if a MemoryFolder is the same as the current MemoryFolder
		/// </summary>
		/// <param name="target"></param>
		/// <returns>true if the fileName are the same</returns>
		public override bool IsSameAs(FileSystemItem target)
		{
			// Only MemoryFolders can match; files and other folder types with the same text never
			// do.
			if (target == null || ! (target is MemoryFolder))
			{
				return false;
			}
			return this.FullName == target.FullName;
		}

		/// <summary>
		/// Determines whether the specified path is fully qualified.
		/// </summary>
		/// <param name="path">the path to check.</param>
		/// <returns>true if path contains the root directory, otherwise false.</returns>
		protected override bool IsPathRooted(string path)
		{
			// A leading separator marks a path relative to the drive, not rooted. Otherwise it
			// counts as rooted when Path.GetPathRoot finds a root such as "X:".
			path = path.Replace(System.IO.Path.AltDirectorySeparatorChar, System.IO.Path.DirectorySeparatorChar);
			if (path.StartsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
			{
				return false;
			}

			string root = String.Empty;
			try
			{
				root = System.IO.Path.GetPathRoot(path);
			} 
			catch (System.IO.PathTooLongException except)
			{
				throw new FileSystemIOException("The root's full name is too long for item : " + path, null, except);
			}
			return root != null && root.Length > 0;
		}
        /// <summary>
        /// Returns all the items inside a MemoryFolder.
        /// </summary>
        /// <returns>All the items inside a MemoryFolder.</returns>
        protected override FileSystemItem[] DoGetChildItems(FileSystemEventsSession session)
		{
			MemoryFolderHandler folderHandler = m_root.GetFolder(m_folderName);
			// Only children whose Exists is true are listed.
			MemoryHandler[] handlers = folderHandler.GetChildItems();
			FileSystemItem[] items = new FileSystemItem[handlers.Length];
			for (int i = 0; i < handlers.Length; i++)
			{
				if (handlers[i] is MemoryFileHandler)
				{
					// Every handler that is not a file is treated as a folder.
					items[i] = new MemoryFile(handlers[i] as MemoryFileHandler);
				}
				else 
				{
					items[i] = new MemoryFolder(handlers[i] as MemoryFolderHandler);
				}
			}
			return items;
		}

        /// <summary>
        /// Returns a file corresponding to this folder.
        /// </summary>
        /// <param name="session">a fileSystemEventsssion that binds the MemoryFile to the system.</param>
        /// <param name="name">the name of the file.</param>
        /// <returns>the associated MemoryFile.</returns>
        protected override AbstractFile DoGetFile(FileSystemEventsSession session, string name)
		{
			MemoryFolderHandler folderHandler = m_root.GetFolder(m_folderName);
			// May return a handler that does not exist yet, with intermediate folders created as
			// unexisting nodes.
			MemoryFileHandler fileHandler = folderHandler.GetFile(name);
			return new MemoryFile(fileHandler);
		}

        /// <summary>
        /// Returns the folder with a specific name
        /// </summary>
        /// <param name="session">a fileSystemEventsSession that binds the MemoryFolder to the system.</param>
        /// <param name="name">the name of the folder.</param>
        /// <returns>the MemoryFolder corresponding to the name</returns>
        protected override AbstractFolder DoGetFolder(FileSystemEventsSession session, string name)
		{
			MemoryFolderHandler folderHandler = m_root.GetFolder(m_folderName);
			MemoryFolderHandler newHandler = folderHandler.GetFolder(name);
			return new MemoryFolder(newHandler);
		}

		/// <summary>
		/// Returns the exception to throw without throwing it, so callers can write "throw
		/// PrepareException(e)".
		/// </summary>
		private Exception PrepareException(Exception except)
		{
			FileSystemException fsExcept = except as FileSystemException;
			if (fsExcept != null)
			{
				// An item already set on the exception is kept.
				if (fsExcept.Item == null)
				{
					fsExcept.Item = this;
				}
				return fsExcept;
			}

			if (except is NotSupportedException)
			{
				return new FileSystemNotSupportedException(this, except);
			}

            // Exceptions considered public pass unchanged; any other exception is wrapped as
            // internal.
            if (ExceptionFilter.IsPublicException(except))
			{
				return except;
			}

			return new FileSystemInternalException(this, except);
		}
	}
}
