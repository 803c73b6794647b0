/*
 * Base for every node in the in-memory tree, holding a name, a parent link, attributes, three
 * timestamps and an exists flag that subclasses set in Create and Delete. Setting Name goes
 * through the parent's RenameItem so that the parent's tables stay keyed by the current name. A
 * node without a parent cannot be renamed this way.
 */
namespace Melmeto.Compression.FileSystem
{
	using System;
	using System.IO;

	internal abstract class MemoryHandler
    {
        /// <summary>
        /// A caller sets these to true after presetting a value; MemoryFileHandler.Create keeps
        /// only preset timestamps and then clears all four flags.
        /// </summary>
        public bool KnowsAttributes;
		public bool KnowsCreationTime;
		public bool KnowsLastWriteTime;
		public bool KnowsLastAccessTime;		

		private string m_name = String.Empty;
		private MemoryFolderHandler m_parent;

		private FileAttributes m_attributes;
		private DateTime m_creation;
		private DateTime m_lastWrite;
		private DateTime m_lastAccess;

		protected bool m_exists;

		public MemoryHandler(MemoryFolderHandler parent, string name)
		{
			m_parent = parent;
			m_name = name;

			m_attributes = FileAttributes.Normal;
			m_creation = DateTime.MinValue;
			m_lastAccess = DateTime.MinValue;
			m_lastWrite = DateTime.MinValue;
			KnowsAttributes = false;
			KnowsCreationTime = false;
			KnowsLastAccessTime = false;
			KnowsLastWriteTime = false;
		}

		public MemoryFolderHandler Parent
		{
			get { return m_parent; }
		}

		public virtual MemoryRootHandler Root
		{
			// Recurses up the parent chain until MemoryRootHandler's override returns itself.
			get { return m_parent.Root; }
		}

		public string Name
		{
			get { return m_name; }
			set 
			{
				if (m_parent == null)
				{
					throw new FileSystemInternalException("Attempting to rename root MemoryFolder."); 
				}

				// RenameItem finds the entry through the old m_name, so the field is assigned only
				// after it returns; if it throws, the name stays unchanged.
				m_parent.RenameItem(this, value);
				m_name = value;
			}
		}
		/// <summary>
		/// The full name of the MemoryHandler
		/// to be implemented by MemoryFileHandler and MemoryFolderHandler
		/// </summary>
		public abstract string FullName { get; }
		public virtual FileAttributes Attributes
		{
			get { return m_attributes; }
			set { m_attributes = value; }
		}
		
		public DateTime CreationDateTime
		{
			get { return m_creation; }
			set { m_creation = value; }
		}
		
		public DateTime LastWriteDateTime
		{
			get { return m_lastWrite; }
			set { m_lastWrite = value; }
		}
		
		public DateTime LastAccessDateTime
		{
			get { return m_lastAccess; }
			set { m_lastAccess = value; }
		}
		

		public bool Exists
        {
            get { return m_exists; }
        }

        public abstract void Create();

        public abstract void Delete();

		/// <summary>
		/// Sets the name of an item that was created without one.
		/// </summary>
		public void ForceName(string newName)
		{
			// Only an item built with an empty name can be named this way, and only once.
			if (m_name.Length > 0) 
			{
				throw new FileSystemInternalException("Attempting to force a name when the item already has one.");
			}
			m_name = newName;
		}
	}
}
