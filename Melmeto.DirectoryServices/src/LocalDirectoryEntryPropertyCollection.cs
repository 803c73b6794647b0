namespace Melmeto.DirectoryServices
{
	using System;
	using System.Collections.Generic;


	/// <summary>
	/// Represents a collection of properties associated with a LocalDirectoryEntry property. Since some properties are multi-valued, this collection will always
	/// be a collection of collections. However, if a particular entry does not have multiple values for a given property name, the collection will encapsulate
	/// a single value within a <see cref="List&lt;T&gt;" /> instance. For example, if a given LocalDirectoryEntry instance has a DisplayName property with the value
	/// "Peter", its <c>PropertyValues</c> property would contain a single string value within the associated <see cref="List&lt;T&gt;">List</see> instance for the
	/// key "DisplayName".
	/// </summary>
	[Serializable]
	public class LocalDirectoryEntryPropertyCollection : SortedDictionary<string, List<object>>
	{
		#region fields

		/// <summary>
		/// Reference to the parent LocalDirectoryEntry instance for this collection.
		/// </summary>
		private LocalDirectoryEntry parentLocalDirectoryEntry;
		#endregion

		#region methods

		/// <summary>
		/// Adds the specified key/value pair to the collection.
		/// </summary>
		/// <param name="key">The property name for the property value pair.</param>
		/// <param name="value">The value associated with the property name.</param>
		internal void Add(String key, List<object> value)
		{
			// Replaces any list already stored under the key instead of appending to it.
			// Comparison ignores case, so "CN" and "cn" count as the same key.
			base[key] = value;
		}

		/// <summary>
		/// Adds the specified key/value pair to the collection.
		/// </summary>
		/// <param name="key">The property name for the property value pair.</param>
		/// <param name="value">The single value associated with the property name.</param>
		public void Add(String key, object value)
		{
			if(!this.ContainsKey(key))
			{
				var newCollection = new List<object>( );

				// A null first value leaves an empty list under the key, which still records that
				// the property was requested. A null passed for an existing key, however, is
				// appended as a null element.
				if(value != null)
				{
					newCollection.Add(value);
				}

				this.Add(key, newCollection);
			}
			else
			{
				this[key].Add(value);
			}
		}

		#endregion

		#region properties

		/// <summary>
		/// Indexer to allow retrieval of property values by property name.
		/// </summary>
		/// <param name="propertyName">The property name to return.</param>
		/// <returns>The property value associated with the specified property name.</returns>
		public new List<object> this[String propertyName]
		{
			get
			{
				if(!ContainsKey(propertyName))
				{
					// Reading a property that was not requested throws instead of returning an
					// empty list. Callers that are unsure whether a property was loaded should
					// check ContainsKey first.
					throw new ArgumentOutOfRangeException(propertyName, "This property has not been requested");
				}

				return base[propertyName];
			}
		}
		#endregion

		#region constructors

		/// <summary>
		/// Constructs the collection, specifying the parent of the collection.
		/// </summary>
		/// <param name="localDirectoryEntry">The parent LocalDirectoryEntry</param>
		internal LocalDirectoryEntryPropertyCollection(LocalDirectoryEntry localDirectoryEntry)
			: base(StringComparer.InvariantCultureIgnoreCase)
		{
			// The base dictionary uses an invariant, case-insensitive comparer, so property names
			// match whatever casing the directory returns.
			this.parentLocalDirectoryEntry = localDirectoryEntry;
		}
		#endregion
	}
}
