using System;
using System.Collections.Generic;

namespace Melmeto.ManagementConsole.Internal
{
	///<summary>
	/// Extensions for <see cref="ICollection{T}"/>
	///</summary>
	static class CollectionExtensions
	{
		///<summary>
		/// Performs an action on each item in a collection
		///</summary>
		///<param name="collection">
		/// Collection to perform action on.
		///</param>
		///<param name="action">
		/// Action to perform.
		///</param>
		///<typeparam name="T">
		/// Type of item
		///</typeparam>
		///<exception cref="ArgumentNullException">
		///<c>action</c> is <see langword="null"/>
		///</exception>
		public static void ForEach<T>(this IEnumerable<T> collection, Action<T> action)
		{
			// A null action throws, but a null collection is treated as empty. Items are visited
			// in enumeration order.
			if (action == null) 
			{
				throw new ArgumentNullException("action");
			}
			if (collection != null)
			{
				foreach (var item in collection)
				{
					action(item);
				}
			}
		}
	}
}
