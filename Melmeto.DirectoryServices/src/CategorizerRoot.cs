using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Melmeto.Common;
using Microsoft.Practices.EnterpriseLibrary.Caching;


namespace Melmeto.DirectoryServices
{
	/// <summary>
	/// Base class for categorizers.
	/// </summary>
	public abstract class CategorizerRoot : IDisposable
	{


        #region Constructors

		/// <summary>
		/// Protected constructor.  Only derived classes may be constructed.
		/// </summary>
		protected CategorizerRoot() : this(null)
		{
		}


		/// <summary>
		/// Protected constructor.  Only derived classes may be constructed.
		/// </summary>
		/// <param name="root">
		/// The root of your local data tree.  Only classes that produce lookup tables
		/// (such as Active Directory.Organization) should leave this null.
		/// </param>
		protected CategorizerRoot(LocalDirectoryEntry root)
		{
			// Root may be null. Root returns it unchanged, with no check.
			m_Root = root;
		}

		#endregion

		private readonly HashSet<string> m_RequiredProperties = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
		private readonly LocalDirectoryEntry m_Root;

		#region Fields

		/// <summary>
		/// Dispose reads this through EmptyCacheImpl, so it must still return a usable cache at
		/// that point.
		/// </summary>
		protected abstract ICacheManager Cache { get; }

	    private readonly EventRaiser<EventArgs> m_CacheFlushed = EventRaiser<EventArgs>.Create(EventRaiserMode.ThreadPool);

		#endregion

	    #region Extension Points

		#region CacheFlushed

		/// <summary>
		/// Fires after a call to <see cref="EmptyCache" /> to indicate
		/// that the cache of this categorizer is now empty.
		/// </summary>
		/// <value>EventArgs</value>
		/// <filterPriority>1</filterPriority>
		public event EventHandler<EventArgs> CacheFlushed
		{
			add
			{
				m_CacheFlushed.AddHandler(value);
			}
			remove
			{
				m_CacheFlushed.RemoveHandler(value);
			}
		}

		#endregion

		#endregion

		#region Methods

		#region Plumbing

		/// <summary>
		/// Raises the <see cref="CacheFlushed"/> event and calls the matching protected method so that
		/// events can be overridden in derived classes.
		/// </summary>
		/// <param name="e">EventArgs</param>
		protected virtual void OnCacheFlushed(EventArgs e)
		{
			// An override that skips the base call stops CacheFlushed from reaching subscribers.
			m_CacheFlushed.Raise(this, e);
		}

		/// <summary>
		/// Actually removes all items from the cache.  This is the only call in this
		/// class that should directly interact with the cache, because it's the
		/// only thing giving us a chance to take a write-lock.
		/// </summary>
		private void EmptyCache()
		{
			// The flush runs under the subclass's write lock, so readers using the read-lock hooks
			// never see a half-emptied cache.
			AcquireWriteLock();
			// The finally releases the write lock even if the flush throws. The exception then
			// propagates, so CacheFlushed is not raised.
			try
			{
				EmptyCacheImpl();
			}
			finally
			{
				ReleaseWriteLock();
			}

			//  do not fire events while holding a lock
			OnCacheFlushed(EventArgs.Empty);
		}

		#endregion

		#region Locking, Properties, and other hooks

		/// <summary>
		/// Adds any additional LDAP properties that derived classes need by adding
		/// them to <paramref name="properties" />
		/// </summary>
		/// <param name="properties">The list of properties to add your own to.</param>
		/// <example>
		/// Don't forget to ALWAYS call the base class's functionality
		/// before your own!
		/// </example>
		///<code>
		///protected override void AddAdditionalProperties(ICollection&lt;string&gt; properties)
		///{
		///    base.AddAdditionalProperties(properties);
		///    properties.Add("telephoneNumber");
		///    properties.Add("postalAddress");
		///}
		///</code>
		protected virtual void AddAdditionalProperties(ICollection<string> properties)
		{
		}

		/// <summary>
		/// Gets a read-lock if your subclass has one to offer.
		/// </summary>
		/// <example>
		/// Don't forget to always call the base class's functionality
		/// before your own!
		/// </example>
		protected virtual void AcquireReadLock()
		{
		}

		/// <summary>
		/// Gets an upgradable-read-lock if your subclass has one to offer.
		/// </summary>
		/// <example>
		/// Don't forget to ALWAYS call the base class's functionality
		/// before your own!
		/// </example>
		protected virtual void AcquireUpgradableReadLock()
		{
		}

		/// <summary>
		/// Releases the read/write lock if your subclass has one to offer.
		/// </summary>
		/// <example>
		/// Don't forget to always call the base class's functionality
		/// before your own!
		/// </example>
		protected virtual void ReleaseReadLock()
		{
		}
		/// <summary>
		/// Releases an upgradable-read-lock if your subclass has one to offer.
		/// </summary>
		/// <example>
		/// Don't forget to ALWAYS call the base class's functionality
		/// before your own!
		/// </example>
		protected virtual void ReleaseUpgradableReadLock()
		{
		}

		/// <summary>
		/// Gets a write-lock if your subclass has one to offer.
		/// </summary>
		/// <example>
		/// Don't forget to ALWAYS call the base class's functionality
		/// before your own!
		/// </example>
		protected virtual void AcquireWriteLock()
		{
		}
		/// <summary>
		/// Releases the write lock if your subclass has one to offer.
		/// </summary>
		/// <example>
		/// Don't forget to ALWAYS call the base class's functionality
		/// before your own!
		/// </example>
		protected virtual void ReleaseWriteLock()
		{
		}

		/// <summary>
		/// This runs only from EmptyCache, between AcquireWriteLock and ReleaseWriteLock. Overrides
		/// should not expect to take that lock themselves.
		/// </summary>
		protected virtual void EmptyCacheImpl()
		{
			Cache.Flush();
		}

		#endregion

		#region IDisposable Members
		/// <summary>
		/// Releases resources consumed by this object.
		/// </summary>
		/// <param name="disposing">
		/// indicates the component is being disposed (by the client) and not just
		/// cleaned up by the garbage collector.
		/// </param>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				// The cache is flushed only on an explicit Dispose, not from a finalizer. Nothing
				// records an earlier disposal, so each call flushes and raises CacheFlushed again.
				EmptyCache();
			}
		}

		#endregion

		/// <summary>
		/// The local LDAP tree managed by this object
		/// </summary>
		public LocalDirectoryEntry Root
		{
			get
			{
				return m_Root;
			}
		}

		/// <summary>
		/// Gets a list of all LDAP properties that this object and its derived classes
		/// require.  These should all be downloaded whenever someone queries the 
		/// underlying LDAP directory.
		/// </summary>
		public IEnumerable<string> GetRequiredProperties()
		{
			// Return a copy so the client code can't change the collection on us.
			var list = new HashSet<string>(m_RequiredProperties, StringComparer.OrdinalIgnoreCase);
			// Subclass properties are added to the fresh copy on every call and never stored in
			// m_RequiredProperties. Because the copy ignores case, "Mail" and "mail" end up as one
			// entry.
			this.AddAdditionalProperties(list);
			return list;
		}

		/// <summary>
		/// Caches property of DirectoryEntry.
		/// </summary>
		/// <param name="property"></param>
		public void RequestCachedProperty(string property)
		{
			// Null or empty names are dropped silently. Names differing only by case are stored
			// once.
			if (!string.IsNullOrEmpty(property))
			{
				m_RequiredProperties.Add(property);
			}
		}

	    /// <summary>
		/// Releases resources consumed by this object
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly")]
		public void Dispose()
		{
			this.Dispose(true);
			// No finalizer is declared here. This keeps a finalizer in a derived class from
			// running after Dispose has already cleaned up.
			GC.SuppressFinalize(this);
		}

		#endregion
	}
}
