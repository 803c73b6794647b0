/*
 * Four growable buffers share one surface: Length, an indexer, Remove from the front, Append,
 * Prepend and a protected OpenSpaceFor that inserts room at the front. Their storage differs: a
 * string rebuilt on each change, a StringBuilder, a flat array that shifts items on front edits,
 * and a circular array that moves a start index instead. CircularCharBuffer calls OpenSpaceFor and
 * then fills the new front slots through the indexer.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Melmeto.Data.Converters
{
	public class BufferOnString
	{
		public int Length { get { return s.Length; } }

		public char this[int i]
		{
			get { return s[i]; }
			set
			{
				if (i == 0)
					s = value.ToString() + s;
				else
					throw new NotImplementedException("Can't set anywhere other than the front of the string");
			}
		}

		string s = string.Empty;

		public BufferOnString()
		{
		}

		public void Remove(int count)
		{
			// Drops the first count characters; a count above Length throws
			// ArgumentOutOfRangeException.
			s = s.Substring(count);
		}

		public void Append(char item)
		{
			s += item.ToString();
		}

		public void Prepend(char item)
		{
			s = item.ToString() + s;
		}

		protected void OpenSpaceFor(int itemCount)
		{
			while (itemCount-- > 0)
				s = " " + s;
		}
	}

	public class BufferOnStringBuilder
	{
		public int Length { get { return sb.Length; } }

		public char this[int i]
		{
			get { return sb[i]; }
			set { sb[i] = value; }
		}

		StringBuilder sb = new StringBuilder();

		public BufferOnStringBuilder()
		{
		}

		public void Remove(int count)
		{
			sb.Remove(0, count);
		}

		public void Append(char item)
		{
			sb.Append(item);
		}

		public void Prepend(char item)
		{
			sb.Insert(0, item);
		}

		protected void OpenSpaceFor(int itemCount)
		{
			sb.Insert(0, new string(' ', itemCount));
		}
	}

	public class BufferOnArrayOf<T>
	{
		T[] array;
		int len;

		public int Length { get { return len; } }

		public T this[int i]
		{
			get { if (i < 0 || i >= Length) throw new IndexOutOfRangeException(); return array[i]; }
			set { if (i < 0 || i >= Length) throw new IndexOutOfRangeException(); array[i] = value; }
		}

		/// <summary>
		/// Starts from the current array size, or 8 before any array exists, and doubles until it
		/// covers required; for example, size 8 with required 9 gives 16, and required 20 gives 32.
		/// </summary>
		int array_len_from_requirement(int required)
		{
			int new_len = array != null ? array.Length : 8;

			while (new_len < required)
				new_len *= 2;
			return new_len;
		}

		public BufferOnArrayOf(int capacity)
		{
			array = new T[array_len_from_requirement(capacity)];
			len = 0;
		}

		public BufferOnArrayOf()
			: this(8)
		{ }

		void expand_if_required(int extra)
		{
			// Grows only when the items plus extra would not fit, and copies just the first len
			// items.
			if (array.Length < len + extra)
			{
				T[] new_array = new T[array_len_from_requirement(len + extra)];
				Array.Copy(array, new_array, len);
				array = new_array;
			}

		}

		public void Remove(int count)
		{
			Array.Copy(array, count, array, 0, len - count);
			len -= count;
		}

		public void Append(T item)
		{
			expand_if_required(1);
			array[len] = item;
			len++;
		}

		public void Prepend(T item)
		{
			expand_if_required(1);
			Array.Copy(array, 0, array, 1, len);
			array[0] = item;
			len++;
		}

		protected void OpenSpaceFor(int itemCount)
		{
			expand_if_required(itemCount);
			// Shifts items up by itemCount; the opened front slots keep old array contents until
			// the caller writes them.
			Array.Copy(array, 0, array, itemCount, len);
			len += itemCount;
		}
	}

	public class CircularBufferOnArrayOf<T>
	{
		public int Length { get; private set; }
		/// <summary>
		/// start is the array index of item 0 and end the index one past the last item, both
		/// wrapping modulo the array size.
		/// </summary>
		int start;
		int end;
		T[] array;

		public T this[int i]
		{
			get { if (i < 0 || i >= Length) throw new IndexOutOfRangeException(); return array[(i + start) % array.Length]; }
			set { if (i < 0 || i >= Length) throw new IndexOutOfRangeException(); array[(i + start) % array.Length] = value; }
		}

		int array_len_from_requirement(int required)
		{
			int new_len = array != null ? array.Length : 8;

			while (new_len < required)
				new_len *= 2;
			return new_len;
		}

		public CircularBufferOnArrayOf(int capacity)
		{
			array = new T[array_len_from_requirement(capacity)];
			start = end = 0;
		}

		public CircularBufferOnArrayOf()
			: this(8)
		{ }

		void expand_if_required(int extra)
		{
			// Using <= and sizing for one spare slot keeps Length below the array size, so end
			// equals start only when the buffer is empty, which the copy below relies on. Example:
			// with size 8, start 6, Length 7 and end 5, an append grows the array to 16 and copies
			// indices 6..7 and then 0..4 into new 0..6, giving start 0 and end 7.
			if (array.Length <= Length + extra)
			{
				T[] new_array = new T[array_len_from_requirement(Length + extra + 1)];
				if (end >= start)
					Array.Copy(array, start, new_array, 0, end - start);
				else
				{
					int start_len = array.Length - start;
					Array.Copy(array, start, new_array, 0, start_len);
					Array.Copy(array, 0, new_array, start_len, end);
				}
				start = 0;
				end = Length;
				array = new_array;
			}

		}

		public void Remove(int count)
		{
			if (count > Length)
				throw new ArgumentException("Can't remove more items from the front of the buffer than there are items in the buffer");

			start = (start + count) % array.Length;
			Length -= count;
		}

		public void Append(T item)
		{
			expand_if_required(1);
			array[end] = item;
			end = (end + 1) % array.Length;
			Length++;
		}

		public void Prepend(T item)
		{
			expand_if_required(1);
			start--;
			if (start < 0)
				start = array.Length + start;
			array[start] = item;
			Length++;
		}

		protected void OpenSpaceFor(int itemCount)
		{
			expand_if_required(itemCount);
			// After expansion itemCount is below the array size, so a single wraparound adjustment
			// is enough.
			start -= itemCount;
			if (start < 0)
				start = this.array.Length + start;
			Length += itemCount;
		}
	}

	public sealed class CircularCharBuffer : CircularBufferOnArrayOf<char>
	{
		public void Prepend(string s)
		{
			// Fills the opened slots from logical index 0, so "cd" followed by Prepend("ab") gives
			// "abcd".
			OpenSpaceFor(s.Length);
			for (int i = 0; i < s.Length; i++)
				this[i] = s[i];
		}

		public void Prepend(StringBuilder sb)
		{
			OpenSpaceFor(sb.Length);
			for (int i = 0; i < sb.Length; i++)
				this[i] = sb[i];
		}
	}
}
