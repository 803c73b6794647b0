/*
 * Presents one AbstractFile as the only child of a root folder that cannot be changed. Every
 * setter, as well as DoCreate and DoDelete, throws a FileSystemInternalException, because their
 * messages expect root folders to be stopped before reaching them. The name comes from the hash
 * code, the timestamps are fixed at construction, and file lookups succeed only for the wrapped
 * file's full name. DoRefresh passes through to that file.
 */
namespace Melmeto.Compression.FileSystem
{
	using System;
	using System.IO;

	internal class SingleFileFolder : AbstractFolder
	{
		public SingleFileFolder(AbstractFile file)
		{
			m_file = file;
			// Field initializers run before the constructor body, so m_creationDateTime already
			// holds DateTime.Now and all three timestamps end up equal.
			m_lastAccessDateTime = this.m_creationDateTime;
			m_lastWriteDateTime = this.m_creationDateTime;
		}

		#region Private Members

		private AbstractFile m_file;
		private DateTime m_lastWriteDateTime;
		private DateTime m_lastAccessDateTime;
		private DateTime m_creationDateTime = DateTime.Now;
		#endregion

		#region Protected Properties

		protected override string DoName
		{
			// A hash code of 77 gives "SFF77", and DoFullName then gives "SFF77:\" with a literal
			// backslash.
			get	{ return "SFF" + GetHashCode(); }
			set { throw new FileSystemInternalException("Should have been caught since we are a root folder.", this); }
		}

		protected override string DoFullName
		{
			get	{ return Name + ":\\"; }
		}

		protected override FileAttributes DoAttributes
		{
			get { return FileAttributes.Directory | FileAttributes.Normal;  }
			set { throw new FileSystemInternalException("Should have been caught since we are a root folder.", this); }
		}

		protected override DateTime DoCreationDateTime
		{
			get { return m_creationDateTime; }
			set { throw new FileSystemInternalException("Should have been caught since we are a root folder.", this); }
		}
		
		protected override DateTime DoLastWriteDateTime
		{
			get { return m_lastWriteDateTime; }
			set { throw new FileSystemInternalException("Should have been caught since we are a root folder.", this); }
		}
		
		protected override DateTime DoLastAccessDateTime
		{
			get { return m_lastAccessDateTime; }
			set { throw new FileSystemInternalException("Should have been caught since we are a root folder.", this); }
		}
		
		protected override AbstractFolder DoParentFolder
		{
			get
			{
				return null;
			}
		}

		protected override AbstractFolder DoRootFolder
		{
			get { return this; }
		}

		protected override bool DoExists
		{
			get { return true; }
		}

		protected override IBatchUpdateable BatchUpdateable
		{
			get
			{
				return null;
			}
		}
		 
		protected override bool DoIsRoot { get { return true; } }

		#endregion

		#region Protected Methods

		protected internal override void DoDelete(FileSystemEventsSession session)
		{
			throw new FileSystemInternalException("Should have been caught since we are a root folder.", this);
		}

		protected internal override void DoCreate(FileSystemEventsSession session)
		{
			throw new FileSystemInternalException("Should have been caught since we are a root folder.", this);
		}

		protected override void DoRefresh(FileSystemEventsSession session)
		{       
			if (m_file != null)
			{
				m_file.Refresh();
			}
		}

		#endregion

		#region Public Methods 

		public override bool IsSameAs(FileSystemItem target)
		{
			// Reference comparison, so only this same instance matches.
			return target == this;
		}

		protected override bool IsPathRooted(string path)
		{
			// Every path counts as rooted in this folder.
			return true;
		}

		#endregion

		#region non-IO methods

		protected override FileSystemItem[] DoGetChildItems(FileSystemEventsSession session)
		{
			// A missing or non-existing file yields an empty array, so listing never returns a
			// file that does not exist.
			if (m_file == null || !m_file.Exists)
			{
				return new FileSystemItem[0];
			}
			return new FileSystemItem[]{m_file};
		}

		protected override AbstractFile DoGetFile(FileSystemEventsSession session, string fileName)
		{
			// The argument is compared with the file's full name by exact string equality, so a
			// short name does not match.
			if (m_file == null || m_file.FullName != fileName)
			{
				throw new FileSystemNotSupportedException("You can only get the original file from this root folder.", this);
			}
			return m_file;
		}

		protected override AbstractFolder DoGetFolder(FileSystemEventsSession session, string folderName)
		{
			// This folder never has subfolders.
			throw new FileSystemNotSupportedException("You can only get the original file from this root folder.", this);
		}

		#endregion
	}
}
