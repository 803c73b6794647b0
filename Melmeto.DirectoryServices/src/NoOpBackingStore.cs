namespace Melmeto.DirectoryServices
{
	using System;
	using System.Collections;

	using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
	using Microsoft.Practices.EnterpriseLibrary.Caching;
	using Microsoft.Practices.EnterpriseLibrary.Caching.Configuration;

	/// <summary>
	/// Represents a no-op implementation of the Enterprise Library backing storage mechanism.
	/// This class allows complete disablement of caching for any given ICacheManager instance.
	/// </summary>
	[ConfigurationElementType(typeof(CacheStorageData))]
	public sealed class NoOpBackingStore : IBackingStore
	{
		#region constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="NoOpBackingStore"/> class. 
		/// </summary>
		public NoOpBackingStore()
		{
		}
		#endregion

		public void Dispose()
		{
		}

		public void Add(CacheItem newCacheItem)
		{
		}

		public void Remove(String key)
		{
		}

		public void UpdateLastAccessedTime(String key, DateTime timestamp)
		{
		}

		public void Flush()
		{
		}

		public Hashtable Load()
		{
			// Returns a table that ignores writes, so nothing can be stored even through the
			// loaded table.
			return new NoOpHashtable();
		}

		public Int32 Count
		{
			get
			{
				return 0;
			}
		}

		#region associated types

		/// <summary>
		/// Implements a no-op <see cref="Hashtable"/> for the backing store.
		/// </summary>
		sealed class NoOpHashtable : Hashtable
		{
			public override void Add(Object key, Object value)
			{
			}

			public override Object this[Object key]
			{
				get
				{
					return null;
				}

				set
				{
				}
			}
		}
		#endregion
	}
}
