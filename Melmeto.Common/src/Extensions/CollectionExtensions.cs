/*
 * Extension methods that link non-generic and generic collections and add iteration, bulk adds,
 * searches, conversions and partitioning. Each public method checks its arguments first. It then
 * calls a framework method when the receiver is an array, List<T> or StringCollection, or falls
 * back to the private Internal helpers. Convert, Where and Partition return lazily evaluated
 * sequences: their argument checks run at call time, but the supplied delegates run only when the
 * result is enumerated. Every BinarySearch path returns the found index or the bitwise complement
 * of the insertion point, as Array.BinarySearch does.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace Melmeto.Common.Extensions
{
	public static class CollectionExtensions
	{
		#region Internal methods

		/// <summary>
		/// Cast&lt;TSource&gt; yields each element as TSource and throws InvalidCastException
		/// during enumeration for an element of another type. The result is deferred, so the
		/// converter runs for each element only as the caller enumerates.
		/// </summary>
		private static IEnumerable<TResult> InternalConvert<TSource, TResult>(IEnumerable source,
			Func<TSource, TResult> converter)
		{
			return source.Cast<TSource>().Select(value => converter(value));
		}

		/// <summary>
		/// Searches the slice of length items starting at startIndex, which must be sorted in
		/// ascending order by comparer. When there are duplicates, any matching index may be
		/// returned.
		/// </summary>
		private static int InternalBinarySearch<T>(IList<T> source, int startIndex, int length, T value,
			IComparer<T> comparer)
		{
			int firstIndex = startIndex;
			// This bound is inclusive. A length of zero makes lastIndex smaller than firstIndex,
			// so the loop is skipped and ~startIndex is returned.
			int lastIndex = startIndex + length - 1;

			while (firstIndex <= lastIndex)
			{
				// The midpoint is computed from the difference instead of (first + last) / 2, so
				// the sum cannot overflow int for large indexes.
				int compareIndex = firstIndex + ((lastIndex - firstIndex) >> 1);
				int compareResult = comparer.Compare(source[compareIndex], value);

				if (compareResult == 0)
				{
					return compareIndex;
				}

				if (compareResult < 0)
				{
					firstIndex = compareIndex + 1;
				}
				else
				{
					lastIndex = compareIndex - 1;
				}
			}

			// When nothing matches, firstIndex is the insertion point, and it is returned
			// complemented so it is negative. Searching 5 in [1, 3, 7]: mid 1 (3 < 5) moves first
			// to 2, mid 2 (7 > 5) moves last to 1, the loop ends, the result is ~2 = -3, and ~(-3)
			// gives back 2.
			return ~firstIndex;
		}

		/// <summary>
		/// Same algorithm as the overload above, but it compares the key that getProperty extracts
		/// from each item with value, so the slice must be sorted by that key.
		/// </summary>
		private static int InternalBinarySearch<TItem, TProperty>(IList<TItem> source, int startIndex, int length,
			TProperty value, IComparer<TProperty> comparer, Func<TItem, TProperty> getProperty)
		{
			int firstIndex = startIndex;
			int lastIndex = startIndex + length - 1;

			while (firstIndex <= lastIndex)
			{
				int compareIndex = firstIndex + ((lastIndex - firstIndex) >> 1);
				int compareResult = comparer.Compare(getProperty(source[compareIndex]), value);

				if (compareResult == 0)
				{
					return compareIndex;
				}

				if (compareResult < 0)
				{
					firstIndex = compareIndex + 1;
				}
				else
				{
					lastIndex = compareIndex - 1;
				}
			}

			return ~firstIndex;
		}

		private static IEnumerable<TSource> InternalWhere<TSource>(IEnumerable source,
			Func<TSource, bool> predicate)
		{
			return source.Cast<TSource>().Where(item => predicate(item));
		}

		/// <summary>
		/// Iterator, so nothing runs until the result is enumerated. Full partitions are yielded as
		/// arrays of exactly partitionSize items, and the final short partition is a Take over the
		/// last array.
		/// </summary>
		private static IEnumerable<IEnumerable<T>> InternalPartition<T>(IEnumerable<T> source, int partitionSize)
		{
			T[] items = null;
			var index = 0;

			using (var enumerator = source.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					// The buffer is allocated on the first item after each yield. An empty source
					// therefore yields nothing, and a count that divides evenly yields no trailing
					// empty partition.
					T item = enumerator.Current;
					(items = items ?? new T[partitionSize])[index++] = item;

					if ((index % partitionSize) == 0)
					{
						yield return items;
						// Clearing the reference forces a fresh array for the next partition, so
						// an array already handed to the caller is never overwritten.
						items = null;
						index = 0;
					}
				}

				if (items != null)
				{
					// Handles the items left after the last full partition. For example, 7 items
					// with size 3 yield items 0 to 2, items 3 to 5, then the first element of a
					// third array through Take(1).
					yield return items.Take(index);
				}
			}
		}

		#endregion

		/// <summary>
		/// A null collection does nothing, while a null action throws. List&lt;T&gt; receivers go
		/// to List&lt;T&gt;.ForEach; any other sequence goes through a plain foreach.
		/// </summary>
		public static void ForEach<T>(this IEnumerable<T> collection, Action<T> action)
		{
			if (action == null)
			{
				throw new ArgumentNullException("action");
			}

			if (collection != null)
			{
				var list = collection as List<T>;

				if (list != null)
				{
					list.ForEach(action);
				}
				else
				{
					foreach (T item in collection)
					{
						action(item);
					}
				}
			}
		}

		/// <summary>
		/// Non-generic overload. The foreach casts each element to T, so an element of another type
		/// throws InvalidCastException partway through, after the earlier elements have already
		/// been passed to action.
		/// </summary>
		public static void ForEach<T>(this IEnumerable collection, Action<T> action)
		{
			if (action == null)
			{
				throw new ArgumentNullException("action");
			}

			if (collection != null)
			{
				foreach (T item in collection)
				{
					action(item);
				}
			}
		}

		/// <summary>
		/// Appends items in order and ignores a null items argument. A List&lt;T&gt; uses its own
		/// AddRange; other lists receive one Add call per item.
		/// </summary>
		public static void AddRange<T>(this IList<T> collection, IEnumerable<T> items)
		{
			if (collection == null)
			{
				throw new ArgumentNullException("collection");
			}

			if (items != null)
			{
				var list = collection as List<T>;

				if (list != null)
				{
					list.AddRange(items);
				}
				else
				{
					foreach (T item in items)
					{
						collection.Add(item);
					}
				}
			}
		}

		/// <summary>
		/// A string[] is passed to StringCollection.AddRange in one call; any other sequence is
		/// added item by item.
		/// </summary>
		public static void AddRange(this StringCollection collection, IEnumerable<string> items)
		{
			if (collection == null)
			{
				throw new ArgumentNullException("collection");
			}

			if (items != null)
			{
				string[] array = items as string[];

				if (array == null)
				{
					foreach (string item in items)
					{
						collection.Add(item);
					}
				}
				else
				{
					collection.AddRange(array);
				}
			}
		}

		public static void AddRange(this IList collection, IEnumerable items)
		{
			if (collection == null)
			{
				throw new ArgumentNullException("collection");
			}

			if (items != null)
			{
				foreach (object item in items)
				{
					collection.Add(item);
				}
			}
		}

		/// <summary>
		/// Returns the first element that satisfies predicate, or default(T) when none does, so a
		/// match equal to default(T) looks the same as no match. Each element is cast to T, and an
		/// element of another type throws InvalidCastException.
		/// </summary>
		public static T Find<T>(this IEnumerable source, Func<T, bool> predicate)
		{
			if (source == null)
			{
				throw new ArgumentNullException("source");
			}

			if (predicate == null)
			{
				throw new ArgumentNullException("predicate");
			}

			T result = default(T);

			foreach (T element in source)
			{
				if (predicate(element))
				{
					result = element;

					break;
				}
			}

			return result;
		}

		/// <summary>
		/// Generic form of the search above. It stops at the first match without enumerating the
		/// rest of the sequence.
		/// </summary>
		public static T Find<T>(this IEnumerable<T> source, Func<T, bool> predicate)
		{
			if (source == null)
			{
				throw new ArgumentNullException("source");
			}

			if (predicate == null)
			{
				throw new ArgumentNullException("predicate");
			}

			T result = default(T);

			foreach (T element in source)
			{
				if (predicate(element))
				{
					result = element;

					break;
				}
			}

			return result;
		}


		/// <summary>
		/// The arguments are checked here, outside the deferred query, so a null source or
		/// converter throws at the call rather than at first enumeration.
		/// </summary>
		public static IEnumerable<TResult> Convert<TSource, TResult>(this IEnumerable<TSource> source,
			Func<TSource, TResult> converter)
		{
			if (source == null)
			{
				throw new ArgumentNullException("source");
			}

			if (converter == null)
			{
				throw new ArgumentNullException("converter");
			}

			return InternalConvert(source, converter);
		}

		public static IEnumerable<TResult> Convert<TSource, TResult>(this IEnumerable source,
			Func<TSource, TResult> converter)
		{
			if (source == null)
			{
				throw new ArgumentNullException("source");
			}

			if (converter == null)
			{
				throw new ArgumentNullException("converter");
			}

			return InternalConvert(source, converter);
		}

		/// <summary>
		/// Arrays and List&lt;T&gt; use the framework's own search. Any other IList&lt;T&gt; uses
		/// InternalBinarySearch with Comparer&lt;T&gt;.Default, which orders by T's
		/// IComparable&lt;T&gt;. In every case the list must already be sorted in that order.
		/// </summary>
		public static int BinarySearch<T>(this IList<T> source, T item) where T : IComparable<T>
		{
			if (source == null)
			{
				throw new ArgumentNullException("source");
			}

			var items = source as T[];

			if (items != null)
			{
				return Array.BinarySearch(items, item);
			}

			var list = source as List<T>;

			if (list != null)
			{
				return list.BinarySearch(item);
			}

			return InternalBinarySearch(source, 0, source.Count, item, Comparer<T>.Default);
		}

		/// <summary>
		/// Searches the slice from index up to but not including index + length, which must lie
		/// inside the list. For example, index 2 and length 3 on a five-item list covers positions
		/// 2 to 4, and a match is reported as a position in the whole list.
		/// </summary>
		public static int BinarySearch<T>(this IList<T> source, int index, int length, T item) where T : IComparable<T>
		{
			if (source == null)
			{
				throw new ArgumentNullException("source");
			}

			if (index < 0)
			{
				throw new ArgumentOutOfRangeException("startIndex", index,
					"Index must be greater than or equal to zero");
			}

			if (index >= source.Count)
			{
				throw new ArgumentOutOfRangeException("startIndex", "Index must be less than the total number of items in the list");
			}

			if (length <= 0)
			{
				throw new ArgumentOutOfRangeException("length", length, "Length must be greater than or equal to zero");
			}

			if ((index + length) > source.Count)
			{
				throw new ArgumentException("Invalid Range");
			}

			var items = source as T[];
			if (items != null)
			{
				return Array.BinarySearch(items, index, length, item);
			}

			var list = source as List<T>;
			if (list != null)
			{
				return list.BinarySearch(index, length, item, Comparer<T>.Default);
			}

			return InternalBinarySearch(source, index, length, item, Comparer<T>.Default);
		}

		/// <summary>
		/// Uses the same dispatch as the default-comparer overload, but with the caller's comparer,
		/// so the list must be sorted by that comparer.
		/// </summary>
		public static int BinarySearch<T>(this IList<T> source, T item, IComparer<T> comparer)
		{
			if (source == null)
			{
				throw new ArgumentNullException("source");
			}

			if (comparer == null)
			{
				throw new ArgumentNullException("comparer");
			}

			var items = source as T[];
			if (items != null)
			{
				return Array.BinarySearch(items, item, comparer);
			}

			var list = source as List<T>;
			if (list != null)
			{
				return list.BinarySearch(item, comparer);
			}

			return InternalBinarySearch(source, 0, source.Count, item, comparer);
		}

		/// <summary>
		/// Range version that takes a comparer. A length of zero passes the checks, and the search
		/// then returns the complement of index.
		/// </summary>
		public static int BinarySearch<T>(this IList<T> source, int index, int length, T item, IComparer<T> comparer)
		{
			if (source == null)
			{
				throw new ArgumentNullException("source");
			}

			if (comparer == null)
			{
				throw new ArgumentNullException("comparer");
			}

			if (index < 0)
			{
				throw new ArgumentOutOfRangeException("startIndex", index,
					"Index must be greater than or equal to zero");
			}

			if (index > source.Count)
			{
				throw new ArgumentOutOfRangeException("startIndex", "Index must be less than the total number of items in the list");
			}

			if (length < 0)
			{
				throw new ArgumentOutOfRangeException("length", length, "Length must be greater than or equal to zero");
			}

			if ((index + length) > source.Count)
			{
				throw new ArgumentException("Invalid Range");
			}

			var items = source as T[];
			if (items != null)
			{
				return Array.BinarySearch(items, index, length, item, comparer);
			}

			var list = source as List<T>;
			if (list != null)
			{
				return list.BinarySearch(index, length, item, comparer);
			}

			return InternalBinarySearch(source, index, length, item, comparer);
		}

		/// <summary>
		/// Finds items by a key: getProperty extracts each item's key and comparer orders the keys,
		/// so the range must be sorted by that key, such as records sorted by age searched for age
		/// 30. There is no array or List&lt;T&gt; shortcut; the internal search always runs.
		/// </summary>
		public static int BinarySearch<TItem, TProperty>(this IList<TItem> source, Func<TItem, TProperty> getProperty, int index, int length,
			TProperty value, IComparer<TProperty> comparer)
		{
			if (source == null)
			{
				throw new ArgumentNullException("source");
			}

			if (comparer == null)
			{
				throw new ArgumentNullException("comparer");
			}

			if (index < 0)
			{
				throw new ArgumentOutOfRangeException("startIndex", index,
					"Index must be greater than or equal to zero");
			}

			if (index > source.Count)
			{
				throw new ArgumentOutOfRangeException("startIndex", "Index must be less than the total number of items in the list");
			}

			if (length < 0)
			{
				throw new ArgumentOutOfRangeException("length", length, "Length must be greater than or equal to zero");
			}

			if ((index + length) > source.Count)
			{
				throw new ArgumentException("Invalid Range");
			}

			if (getProperty == null)
			{
				throw new ArgumentNullException("getProperty");
			}

			return InternalBinarySearch(source, index, length, value, comparer, getProperty);
		}

		/// <summary>
		/// comparator(a, b) &gt; 0 means a ranks above b. Ties keep the earlier item, so for
		/// reference items the first of several equal maxima is returned.
		/// </summary>
		public static TSource Max<TSource>(this IEnumerable<TSource> source, Func<TSource, TSource, int> comparator)
		{
			if (source == null)
			{
				throw new ArgumentNullException("source");
			}

			if (comparator == null)
			{
				throw new ArgumentNullException("comparator");
			}

			var max = default(TSource);

			// default(TSource) is null only for reference and nullable types. For those types this
			// branch skips null items and returns null for an empty or all-null sequence instead
			// of throwing.
			if (max == null)
			{
				foreach (TSource item in source)
				{
					// The first non-null item becomes max. Each later non-null item replaces it
					// only when comparator ranks it higher.
					if ((max == null) || ((item != null) && (comparator(item, max) > 0)))
					{
						max = item;
					}
				}

				return max;
			}

			// Value types have no null to mark that nothing has been seen yet, so hasItems tracks
			// whether max holds a real element. The first item sets it.
			var hasItems = false;
			foreach (TSource item in source)
			{
				if (hasItems)
				{
					if (comparator(item, max) > 0)
					{
						max = item;
					}
				}
				else
				{
					max = item;
					hasItems = true;
				}
			}

			// For value types an empty sequence has no maximum, so the method throws rather than
			// returning default.
			if (!hasItems)
			{
				throw new ArgumentException("Empty Sequence", "source");
			}

			return max;
		}

		/// <summary>
		/// Builds a typed array from a non-generic sequence. An ICollection is copied with one
		/// CopyTo call into an array sized by its Count. Any other sequence is cast element by
		/// element into a List&lt;TSource&gt;.
		/// </summary>
		public static TSource[] ToArray<TSource>(this IEnumerable source)
		{
			if (source == null)
			{
				throw new ArgumentNullException("source");
			}

			TSource[] result;

			var collection = source as ICollection;
			if (collection != null)
			{
				result = new TSource[collection.Count];
				collection.CopyTo(result, 0);
			}
			else
			{
				var list = new List<TSource>();

				foreach (TSource item in source)
				{
					list.Add(item);
				}

				result = list.ToArray();
			}

			return result;
		}

		/// <summary>
		/// Copies the strings into a new array of exactly Count elements, so changing the array
		/// does not change the collection.
		/// </summary>
		public static string[] ToArray(this StringCollection source)
		{
			if (source == null)
			{
				throw new ArgumentNullException("source");
			}

			var result = new string[source.Count];
			source.CopyTo(result, 0);

			return result;
		}

		/// <summary>
		/// The checks run at call time. InternalWhere returns a deferred query, so the predicate
		/// and each element's cast to TSource run only during enumeration.
		/// </summary>
		public static IEnumerable<TSource> Where<TSource>(this IEnumerable source, Func<TSource, bool> predicate)
		{
			if (source == null)
			{
				throw new ArgumentNullException("source");
			}

			if (predicate == null)
			{
				throw new ArgumentNullException("predicate");
			}

			return InternalWhere(source, predicate);
		}

		/// <summary>
		/// Goes through this class's ToArray&lt;string&gt;(IEnumerable), so a null source throws
		/// ArgumentNullException there.
		/// </summary>
		public static StringCollection ToStringCollection(this IEnumerable<string> source)
		{
			var result = new StringCollection();
			result.AddRange(ToArray<string>(source));

			return result;
		}

		public static HashSet<T> ToHashSet<T>(this IEnumerable<T> source)
		{
			return ToHashSet(source, null);
		}

		/// <summary>
		/// Duplicates are collapsed to one entry. They are judged by comparer, or by the default
		/// equality comparer when comparer is null.
		/// </summary>
		public static HashSet<T> ToHashSet<T>(this IEnumerable<T> source, IEqualityComparer<T> comparer)
		{
			if (source == null)
			{
				throw new ArgumentNullException("source");
			}

			return (comparer != null) ? new HashSet<T>(source, comparer) : new HashSet<T>(source);
		}

		/// <summary>
		/// The arguments are checked outside the iterator so bad values throw at the call. A
		/// partitionSize of zero would otherwise divide by zero in the iterator's modulo step.
		/// </summary>
		public static IEnumerable<IEnumerable<T>> Partition<T>(this IEnumerable<T> source, int partitionSize)
		{
			if (source == null)
			{
				throw new ArgumentNullException("source");
			}

			if (partitionSize <= 0)
			{
				throw new ArgumentOutOfRangeException("partitionSize");
			}

			return InternalPartition(source, partitionSize);
		}
	}
}
