using System;

namespace Melmeto.Compression.FileSystem
{
	/// <summary>Which kind of items a filter applies to.</summary>
	public enum FilterScope
	{
		File = 1,
		Folder = 2,
		All = File | Folder
	}

	/// <summary>The answer of a filter for one item.</summary>
	public enum FilterResult
	{
		Accept,
		Reject,
		NotApplicable
	}

	/// <summary>What an operation does after an item raised an exception.</summary>
	public enum ItemExceptionAction
	{
		Abort,
		Ignore,
		Retry
	}

	/// <summary>An object that can hold its changes until EndUpdate.</summary>
	public interface IBatchUpdateable
	{
		void BeginUpdate();
		void EndUpdate();
		void BeginUpdate( FileSystemEvents events, object userData );
		void EndUpdate( FileSystemEvents events, object userData );
	}

	/// <summary>A source item and the target item it is processed into.</summary>
	public class ItemPair
	{
		public FileSystemItem current;
		public FileSystemItem target;

		public ItemPair( FileSystemItem current, FileSystemItem target )
		{
			this.current = current;
			this.target = target;
		}
	}

	/// <summary>The base of the file system events' arguments.</summary>
	public class FileSystemEventArgs : EventArgs
	{
		private object m_userData;
		private FileSystemItem m_currentItem;
		private FileSystemItem m_targetItem;

		protected internal FileSystemEventArgs() {}

		public FileSystemItem CurrentItem
		{
			get { return m_currentItem; }
			internal set { m_currentItem = value; }
		}

		public FileSystemItem TargetItem
		{
			get { return m_targetItem; }
			internal set { m_targetItem = value; }
		}

		public object UserData
		{
			get { return m_userData; }
			set { m_userData = value; }
		}
	}

	/// <summary>The arguments of the ScanningFolder event.</summary>
	public class ScanningFolderEventArgs : FileSystemEventArgs
	{
		internal ScanningFolderEventArgs() {}

		public new AbstractFolder CurrentItem
		{
			get { return (AbstractFolder)base.CurrentItem; }
			internal set { base.CurrentItem = value; }
		}
	}

	/// <summary>The arguments of the ItemProgression events.</summary>
	public class ItemProgressionEventArgs : FileSystemEventArgs
	{
		private ProgressionInfo m_allItems;

		internal ItemProgressionEventArgs( ProgressionInfo allItems )
		{
			m_allItems = allItems;
		}


		public ProgressionInfo AllItems
		{
			get { return m_allItems; }
		}
	}

	/// <summary>The arguments of the ByteProgression events.</summary>
	public class ByteProgressionEventArgs : FileSystemEventArgs
	{
		private ProgressionInfo m_currentFileBytes;
		private ProgressionInfo m_allFilesBytes;

		internal ByteProgressionEventArgs( ProgressionInfo currentFileBytes, ProgressionInfo allFilesBytes )
		{
			m_currentFileBytes = currentFileBytes;
			m_allFilesBytes = allFilesBytes;
		}


		public ProgressionInfo CurrentFileBytes
		{
			get { return m_currentFileBytes; }
		}

		public ProgressionInfo AllFilesBytes
		{
			get { return m_allFilesBytes; }
		}
	}

	/// <summary>The arguments of the ItemException event.</summary>
	public class ItemExceptionEventArgs : FileSystemEventArgs
	{
		private Exception m_exception;
		private ItemExceptionAction m_action = ItemExceptionAction.Abort;

		internal ItemExceptionEventArgs() {}


		public Exception Exception
		{
			get { return m_exception; }
			set { m_exception = value; }
		}

		public ItemExceptionAction Action
		{
			get { return m_action; }
			set { m_action = value; }
		}
	}

	public delegate void ScanningFolderEventHandler( object sender, ScanningFolderEventArgs e );
	public delegate void ItemProgressionEventHandler( object sender, ItemProgressionEventArgs e );
	public delegate void ByteProgressionEventHandler( object sender, ByteProgressionEventArgs e );
	public delegate void ItemExceptionEventHandler( object sender, ItemExceptionEventArgs e );
}
