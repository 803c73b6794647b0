/*
 * Top of an in-memory tree, named by a drive-like world name. A static table maps world names to
 * weak references to roots, so the same name resolves to the same tree while that root is still
 * reachable. GetRoot returns the registered root or makes and registers a new one, and the public
 * constructor picks an unused "RAM" name. Both sweep dead entries with CleanWorlds once the table
 * has grown by more than CLEANUP_THRESHOLD entries since the last sweep, and both work on the
 * table under its SyncRoot lock.
 */
namespace Melmeto.Compression.FileSystem
{
	using System;
	using System.Collections;
	using System.IO;

	internal class MemoryRootHandler : MemoryFolderHandler
	{
		#region Private section

		/// <summary>
		/// Creates a new <seealso cref="MemoryRootHandler"/> with the specified <paramref name="worldName"/>.
		/// </summary>
		/// <param name="worldName">The name of the virtual memory drive.</param>
		private MemoryRootHandler(string worldName) : base(null, String.Empty)
		{
			if (worldName == null || worldName.Length == 0)
			{
				throw new FileSystemInternalException("Invalid virtual memory drive name.");
			}
			this.m_worldName = worldName;
			m_exists = true;
		}

		#endregion

		/// <summary>
		/// Creates a new <seealso cref="MemoryRootHandler"/> with a random name.
		/// </summary>
		public MemoryRootHandler() : base(null, String.Empty)
		{
			// Starts from the hash code and steps past names held by live roots: if "RAM42" is
			// alive it tries "RAM43". A dead entry under the candidate name is removed and that
			// name is used.
			int index = this.GetHashCode();
			m_worldName = "RAM" + index;
			lock (mg_worlds.SyncRoot)
			{
				WeakReference entry = mg_worlds[m_worldName] as WeakReference;
				while (entry != null)
				{
					if (entry.IsAlive)
					{
						m_worldName = "RAM" + (++index);
						entry = mg_worlds[m_worldName] as WeakReference;
					} 
					else 
					{
						mg_worlds.Remove(m_worldName);
						entry = null;
					}
				}
				// If the last sweep left 10 entries, the next one runs once the count passes 60.
				if (mg_lastCleanupCount + CLEANUP_THRESHOLD < mg_worlds.Count)
				{
					CleanWorlds();
				}
				mg_worlds.Add(m_worldName, new WeakReference(this));
			}
			m_exists = true;
		}

		private string m_worldName = String.Empty;
		public override string FullName
		{
			// For example "RAM42:" followed by the separator, so child names can be appended
			// directly.
			get { return m_worldName + ":" + Path.DirectorySeparatorChar; }
		}

		public override MemoryRootHandler Root
		{
			get { return this; }
		}

		public string WorldName
		{
			get { return m_worldName; }
		}

		/// <summary>
		/// The root counts as existing from construction, so Create and Delete leave it unchanged.
		/// </summary>
		public override void Create()
		{
		}

		public override void Delete()
		{
		}

		public static MemoryRootHandler GetRoot(string worldName)
		{
			lock (mg_worlds.SyncRoot)
			{
				MemoryRootHandler result = null;
				if (mg_worlds.Contains(worldName))
				{
					WeakReference entry = mg_worlds[worldName] as WeakReference;
					// An entry that is not a WeakReference, or whose target has been collected, is
					// removed, and a new empty root is registered under the same name.
					if (entry == null)
					{
						mg_worlds.Remove(worldName);
					} 
					else 
					{
						result = entry.Target as MemoryRootHandler;
						if (result == null)
						{
							mg_worlds.Remove(worldName);
						}
						else 
						{
							return result;
						}
					}
				}
				if (mg_lastCleanupCount + CLEANUP_THRESHOLD < mg_worlds.Count)
				{
					CleanWorlds();
				}
				result = new MemoryRootHandler(worldName);
				mg_worlds.Add(worldName, new WeakReference(result));
				return result;
			}
		}

		public static MemoryRootHandler GetRoot(ref string fullName)
		{
			// Splits at the first colon only: "RAM1:\a\b" gives the root "RAM1", and "\a\b" is
			// handed back through the ref parameter. A missing colon or an empty side throws.
			string[] items = fullName.Split(new char[]{':'}, 2);
			if (items.Length != 2 || items[0].Length == 0 || items[1].Length == 0)
			{
				throw new ArgumentException("The memory file name must contain a root part and a file name.", "fullName");
			}
			MemoryRootHandler root = GetRoot(items[0]);
			fullName = items[1];

			return root;
		}

		/// <summary>
		/// Kills worlds that no longer reference existing objects.
		/// </summary>
		private static void CleanWorlds()
		{
			ArrayList keysToRemove = new ArrayList(mg_worlds.Count);
			foreach (string key in mg_worlds.Keys)
			{
				WeakReference worldRef = mg_worlds[key] as WeakReference;
				if (!worldRef.IsAlive)
				{
					keysToRemove.Add(key);
				}
			}
			foreach (string key in keysToRemove)
			{
				mg_worlds.Remove(key);
			}
			// Baseline for the next threshold check.
			mg_lastCleanupCount = mg_worlds.Count;
		}

		private const long CLEANUP_THRESHOLD = 50;
		private static long mg_lastCleanupCount = 0;
		private static Hashtable mg_worlds = new Hashtable();
	}
}
