using System;
using System.ComponentModel;

namespace Melmeto.ManagementConsole
{
	///<summary>
	/// Adds value types to the <see cref="ListChangedEventArgs"/>.
	///</summary>
	///
	/// <typeparam name="T">Type of item stored in the list</typeparam>
	public class ListChangedExEventArgs<T> : ListChangedEventArgs
	{
		///<summary>
		///Constructor overload to support deleted items.
		///</summary>
		///<param name="listChangedType">The property the event was raised for.</param>
		///<param name="newIndex">The index of the item in the list.</param>
		public ListChangedExEventArgs(ListChangedType listChangedType, int newIndex)
			: this(listChangedType, newIndex, default(T))
		{
		}

		///<summary>
		///Constructor to handle general events which want to include the item.
		///</summary>
		///<param name="listChangedType">The property the event was raised for.</param>
		///<param name="newIndex">The new index of the item in the list.</param>
		///<param name="item">The actual data item.</param>
		public ListChangedExEventArgs(ListChangedType listChangedType, int newIndex, T item)
			: base(listChangedType, newIndex)
		{
			// A single item fills both OldItem and NewItem. The two-argument overload passes
			// default(T), so Reset events carry null or default items.
			OldItem = item;
			NewItem = item;
		}

		///<summary>
		///Constructor for an *individual* property change event.
		///</summary>
		///<param name="listChangedType">The property the event was raised for.</param>
		///<param name="propDesc">The <see cref="PropertyDescriptor"/> for the actual property encompassed by the data item.</param>
		///<param name="item">The actual data item.</param>
		public ListChangedExEventArgs(ListChangedType listChangedType, PropertyDescriptor propDesc, T item)
			: base(listChangedType, propDesc)
		{
			// The base class receives only the descriptor here, not an index.
			OldItem = item;
			NewItem = item;
		}

		///<summary>
		///Constructor for specifying new item.
		///</summary>
		///<param name="listChangedType">The property the event was raised for.</param>
		///<param name="oldItem">The old data item.</param>
		///<param name="newItem">The new data item.</param>
		///<param name="newIndex">The index of the item in the list.</param>
		///<param name="oldIndex">The old property index.</param>
		public ListChangedExEventArgs(ListChangedType listChangedType, int newIndex, int oldIndex, T oldItem, T newItem)
			: base(listChangedType, newIndex, oldIndex)
		{
			// The only overload in which OldItem and NewItem can differ.
			OldItem = oldItem;
			NewItem = newItem;
		}

		///<summary>
		///Constructor for specifying item and property descriptor manually.
		///</summary>
		///<param name="listChangedType">The property the event was raised for.</param>
		///<param name="newIndex">The new index of the item in the list.</param>
		///<param name="propDesc">The <see cref="PropertyDescriptor"/> for the actual property encompassed by the data item.</param>
		///<param name="item">The actual data item.</param>
		public ListChangedExEventArgs(ListChangedType listChangedType, int newIndex, PropertyDescriptor propDesc, T item)
			: base(listChangedType, newIndex, propDesc)
		{
			// BaseCollection uses this for item property changes, so both the index and the
			// changed property's descriptor reach listeners.
			OldItem = item;
			NewItem = item;
		}

		///<summary>
		/// The new data item.
		///</summary>
		public T NewItem { get; private set; }

		///<summary>
		/// The old data item.
		///</summary>
		public T OldItem { get; private set; }
	}
}
