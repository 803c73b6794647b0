/*
 * Represents one folder of the in-memory tree and owns its children in two Hashtables keyed by
 * name, one for files and one for subfolders. GetFile and GetFolder split a path at the first
 * separator, find or add the child for the first segment, and recurse on the rest. A lookup
 * therefore builds any missing handlers along the way without marking them as existing.
 * GetChildItems lists only children whose Exists is true, and RenameItem rekeys a child when its
 * Name is set. Create and Delete only flip the exists flag.
 */
namespace Melmeto.Compression.FileSystem
{
	using System;
	using System.Collections;
	using System.IO;

	internal class MemoryFolderHandler : MemoryHandler
	{
		/// <summary>
		/// Keyed by each child's Name; entries stay after Delete, so looking up the same path again
		/// returns the same handler.
		/// </summary>
		private Hashtable m_files = new Hashtable();
		private Hashtable m_folders = new Hashtable();

		public MemoryFolderHandler(MemoryFolderHandler parent, string name) : base(parent, name)
		{
		}

		public override string FullName
		{
			// The trailing separator lets child names be appended directly: parent "RAM5:\" plus
			// "docs" gives "RAM5:\docs\".
			get { return Parent.FullName + Name + Path.DirectorySeparatorChar; }
		}

		public override void Create()
		{
			m_exists = true;
		}

		public override void Delete()
		{
			// Only this folder's flag changes; children stay in the tables with their own exists
			// state.
			m_exists = false;
		}

		public MemoryHandler[] GetChildItems()
		{
			// The capacity is only a size hint; folders are listed before files.
			ArrayList children = new ArrayList(m_files.Count + m_folders.Count);
			lock (m_folders.SyncRoot)
			{
				foreach (DictionaryEntry entry in m_folders)
				{
					MemoryHandler child = (MemoryHandler)entry.Value;
					if (child.Exists)
					{
						children.Add(child);
					}
				}
			}
			lock (m_files.SyncRoot)
			{
				foreach (DictionaryEntry entry in m_files)
				{
					MemoryHandler child = (MemoryHandler)entry.Value;
					if (child.Exists)
					{
						children.Add(child);
					}
				}
			}
			return (MemoryHandler[])children.ToArray(typeof(MemoryHandler));
		}

		/// <summary>
		/// Adds a file with a generated name and throws instead of reusing an entry if that name is
		/// already taken.
		/// </summary>
		public MemoryFileHandler GetFile()
		{
			MemoryFileHandler file = new MemoryFileHandler(this);
			lock (m_files.SyncRoot)
			{
				if (m_files.Contains(file.Name)) 
				{
					throw new FileSystemInternalException("Failed to create a unique MemoryFile.");
				}
				m_files.Add(file.Name, file);
			}
			return file;
		}

        public MemoryFileHandler GetFile(string name)
		{
			if (name == null)
			{
				throw new ArgumentNullException("name");
			}
			// One leading separator is stripped, so "\a\b.txt" becomes "a\b.txt", which splits
			// into myName "a" and relative "b.txt".
			if (name.StartsWith(Path.DirectorySeparatorChar.ToString()))
			{
				name = name.Substring(1, name.Length - 1);
			}
			if (name.Length == 0)
			{
				throw new ArgumentException("The filename is empty.", "name");
			}

			// The next item to look for - if dealing with a relative name.
			int index = name.IndexOf(Path.DirectorySeparatorChar);

			// The name of the child item to create or retrieve.
			string myName = (index == -1 ? name : name.Substring(0, index));
			// The remainder of the name to look for.
			string relative = (index == -1 ? String.Empty : name.Substring(index + 1, name.Length - index - 1));

			// A name made of a single separator after stripping, such as two separators in total,
			// gives two empty parts and is rejected; "a\" instead gives myName "a" with an empty
			// relative, so it is looked up as a file named "a" here.
			if (myName.Length == 0 && relative.Length == 0)
			{
				throw new ArgumentException("The filename is empty.");
			}

			// Check to see if it's in this directory
			if (relative.Length == 0) 
			{
				lock (m_files.SyncRoot)
				{
					MemoryFileHandler entry = (MemoryFileHandler) m_files[myName];
					if (entry == null)
					{
						// Create a new file, but don't call create yet
						entry = new MemoryFileHandler(this, myName);
						m_files.Add(myName, entry);
					}
					return entry;
				}
				// Call create later when OK to do so
			} 
			else 
			{
				// Get (and create if necessary) the parent folder for recursion
				MemoryFolderHandler entry = null;
				lock(m_folders.SyncRoot)
				{
					entry = (MemoryFolderHandler) m_folders[myName];
					if (entry == null)
					{
						entry = new MemoryFolderHandler(this, myName);
						m_folders.Add(myName, entry);
					}
				}
				// Intermediate folders are added but never created here, so they stay non-existing
				// until created on their own.
				return entry.GetFile(relative);
			}
		}

        public MemoryFolderHandler GetFolder(string name)
		{
			if (name == null)
			{
				throw new ArgumentNullException("name");
			}

			// One trailing and one leading separator are trimmed; an empty result, such as from ""
			// or a single separator, names this folder.
			if (name.EndsWith(Path.DirectorySeparatorChar.ToString()))
			{
				name = name.Substring(0, name.Length - 1);
			}

			if (name.StartsWith(Path.DirectorySeparatorChar.ToString()))
			{
				name = name.Substring(1, name.Length - 1);
			}

			if (name.Length == 0)
			{
				return this;
			}

			int index = name.IndexOf(Path.DirectorySeparatorChar);
			string myName = (index == -1 ? name : name.Substring(0, index));
			string relative = (index == -1 ? String.Empty : name.Substring(index + 1, name.Length - index - 1));
			
			// Reached when three separators trim down to one, which splits into two empty parts
			// and also names this folder.
			if (myName.Length == 0 && relative.Length == 0)
			{
				return this;
			}
			MemoryFolderHandler entry = null;
			// Get (and create if necessary) the folder, we are dealing with a folder
			lock(m_folders.SyncRoot)
			{
				entry = (MemoryFolderHandler) m_folders[myName];
				if (entry == null)
				{
					entry = new MemoryFolderHandler(this, myName);
					m_folders.Add(myName, entry);
				}
			}
			if (relative.Length == 0)
			{
				return entry;
			}
			return entry.GetFolder(relative);
		}

		/// <summary>
		/// Rename an item. Notifies the parent so that the list of items may be modified accordingly.
		/// </summary>
		/// <param name="handler"></param>
		/// <param name="newName"></param>
		internal void RenameItem(MemoryHandler handler, string newName) 
		{
			// A target name blocks the rename only when its entry Exists; a non-existing
			// placeholder under newName is replaced by the renamed handler. This must run while
			// handler.Name still holds the old key, which is how MemoryHandler.Name calls it.
			if (handler is MemoryFolderHandler) 
			{
				if (m_folders.Contains(newName)) 
				{
					if (((MemoryHandler)m_folders[newName]).Exists)
					{
						throw new ItemAlreadyExistsException("Cannot rename item '" + handler.Name + "' to '" + newName + "'", null);
					}
				}

				if (!m_folders.Contains(handler.Name))
				{
					throw new FileSystemInternalException("Attempting to rename a folder not in its parent's list.");
				}

				lock (m_folders.SyncRoot)
				{
					m_folders.Remove(handler.Name);
					if (!m_folders.Contains(newName))
					{
						m_folders.Add(newName, handler);
					} 
					else 
					{
						m_folders.Remove(newName);
						m_folders.Add(newName, handler);
					}
				}
			} 
			else 
			{
				if (m_files.Contains(newName)) 
				{
					if (((MemoryHandler)m_files[newName]).Exists)
					{
						throw new ItemAlreadyExistsException("Cannot rename item '" + handler.Name + "' to '" + newName + "'", null);
					}
				}

				if (!m_files.Contains(handler.Name))
				{
					throw new FileSystemInternalException("Attempting to rename a file not in its parent's list.");
				}

				// Same rekeying as for folders: remove the old key, then put the handler under
				// newName, replacing any placeholder there.
				m_files.Remove(handler.Name);
				if (!m_files.Contains(newName))
				{
					m_files.Add(newName, handler);
				}
				else 
				{
					m_files.Remove(newName);
					m_files.Add(newName, handler);
				}
			}
		}
	}
}
