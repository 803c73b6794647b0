/*
 * Declares a collection contract joining IEnumerable<T> and ICollection with Add, an out-parameter
 * Remove, and ToArray.
 */
namespace Melmeto.Common.ConcurrentCollections
{
	using System.Collections;
	using System.Collections.Generic;


	#region interface IConcurrentCollection<T>
	public interface IConcurrentCollection<T> : IEnumerable<T>, ICollection
	{


		bool Add(T item);

		bool Remove(out T item);

		T[] ToArray();
	}
	#endregion
}
