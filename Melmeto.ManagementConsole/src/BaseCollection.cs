using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

using Melmeto.Common;
using Melmeto.ManagementConsole.Internal;

namespace Melmeto.ManagementConsole
{

	/// <summary>
	/// Represents a base collection to be inherited from.
	/// </summary>
	///
	public abstract class BaseCollection<T> : Collection<T>, IBindingList, IRaiseItemChangedEvents
	{

		#region Fields

		/// <summary>
		/// Statics are per constructed generic type, so each T gets its own descriptor cache,
		/// filled lazily by PropertyList.
		/// </summary>
		static PropertyDescriptorCollection s_PropertyList;

		/// <summary>
		/// When false, ListChanged is suppressed and item PropertyChanged subscriptions are
		/// dropped; see the RaisesListChangedEvents setter.
		/// </summary>
		bool m_RaisesListChangedEvents;

		/// <summary>
		/// Starts at -1, outside the valid index range.
		/// </summary>
		int m_LastIndexChanged;

		/// <summary>
		/// One raiser holds the handlers of both the typed ListChanged event and the
		/// IBindingList.ListChanged event.
		/// </summary>
		EventRaiser<ListChangedExEventArgs<T>> m_ListChanged = EventRaiser<ListChangedExEventArgs<T>>.Create();

		#endregion

		#region Constructors

		/// <summary>
		/// Creates a new collection that raises <see cref="ListChanged"/> events.
		/// </summary>
		///
		protected BaseCollection()
		{
			// Notifications are on from construction, so every item inserted later is hooked for
			// PropertyChanged by InsertItem.
			m_RaisesListChangedEvents = true;
			m_LastIndexChanged = -1;
		}

		#endregion

		#region ListChanged

		/// <summary>
		/// Occurs when the list changes or an item in the list changes.
		/// </summary>
		///
		public event EventHandler<ListChangedExEventArgs<T>> ListChanged
		{
			add
			{
				m_ListChanged.AddHandler(value);
			}

			remove
			{
				m_ListChanged.RemoveHandler(value);
			}
		}

		/// <summary>
		/// Turns an item's own property change into an ItemChanged list event. The cast assumes the
		/// sender is a T.
		/// </summary>
		private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			NotifyPropertyChanged((T)sender, e.PropertyName);
		}

		/// <summary>
		/// Subscribes or unsubscribes every item currently held. Used when notifications are
		/// switched and before clearing, so the collection stops receiving events from items it no
		/// longer holds.
		/// </summary>
		void HookListChangedEvents(bool listen)
		{
			Action<T> hook = delegate(T hookItem)
			{
				HookItemChangedEvents(hookItem, listen);
			};
			CollectionExtensions.ForEach(this, hook);
		}

		/// <summary>
		/// Null items and items that do not implement INotifyPropertyChanged are skipped.
		/// Unsubscribing with a new delegate instance works because delegates compare equal on
		/// target and method.
		/// </summary>
		void HookItemChangedEvents(T item, bool listen)
		{
			INotifyPropertyChanged npc = item as INotifyPropertyChanged;
			if (npc != null)
			{
				if (listen)
				{
					npc.PropertyChanged += new PropertyChangedEventHandler(Item_PropertyChanged);
				}
				else
				{
					npc.PropertyChanged -= new PropertyChangedEventHandler(Item_PropertyChanged);
				}
			}
		}

		private void NotifyPropertyChanged(T value, string propertyName)
		{
			// A null item or an empty property name, which INotifyPropertyChanged uses for "all
			// properties changed", is reported as a Reset of the whole list.
			if (value == null || String.IsNullOrEmpty(propertyName))
			{
				// Most likely means "item(s) changed"??
				OnListChanged(
					new ListChangedExEventArgs<T>(ListChangedType.Reset, 0));
				return;
			}

			int? index = null;
			if (m_LastIndexChanged >= 0 && m_LastIndexChanged < Count - 1)
			{
				// lets see if we've updated the same item twice
				if (this[m_LastIndexChanged] != null &&
					this[m_LastIndexChanged].Equals(value))
				{
					index = m_LastIndexChanged;
				}
			}
			// IndexOf returns the first equal item, so with duplicates the event reports the first
			// position. An item no longer in the list gives -1, and this[-1] below throws
			// ArgumentOutOfRangeException.
			index = index ?? IndexOf(value);

			// Find ignores case and looks only at T's own descriptors, so a property that exists
			// only on a derived item type yields a null descriptor.
			OnListChanged(
				new ListChangedExEventArgs<T>(ListChangedType.ItemChanged, index.Value, 
					PropertyList.Find(propertyName, true), this[index.Value]));
		}

		/// <summary>
		/// Not locked: concurrent first calls may each build and assign a descriptor collection.
		/// </summary>
		private static PropertyDescriptorCollection PropertyList
		{
			get
			{
				if (s_PropertyList == null)
				{
					s_PropertyList = TypeDescriptor.GetProperties(typeof(T));
				}
				return s_PropertyList;
			}
		}

		/// <summary>
		/// Adds a <see cref="PropertyDescriptor"/> to the indexes used for searching.
		/// </summary>
		///
		/// <param name="property">
		/// The <see cref="PropertyDescriptor"/> to add to the indexes used for searching. 
		/// </param>
		///
		protected virtual void AddIndexCore(PropertyDescriptor property)
		{

		}

		/// <summary>
		/// Removes a <see cref="PropertyDescriptor"/> from the indexes used for searching.
		/// </summary>
		/// 
		/// <param name="property">
		/// The <see cref="PropertyDescriptor"/> to remove from the indexes used for searching. 
		/// </param>
		///
		protected virtual void RemoveIndexCore(PropertyDescriptor property)
		{

		}

		/// <summary>
		/// Adds a new item to the list. 
		/// </summary>
		/// 
		/// <returns>
		/// The item that was added to the list. 
		/// </returns>
		///
		/// <exception cref="NotSupportedException">
		/// This member is not supported by this implementation.
		/// </exception>.
		/// 
		protected virtual object AddNewCore()
		{
			// Consistent with AllowNewCore returning false; a derived class that enables AddNew
			// must override both.
			throw new NotSupportedException();
		}

		/// <summary>
		/// Sorts the list based on a <see cref="PropertyDescriptor"/> and a 
		/// <see cref="System.ComponentModel.ListSortDirection"/>. 
		/// </summary>
		/// 
		/// <param name="property">
		/// The <see cref="PropertyDescriptor"/> to sort by. 
		/// </param>
		/// <param name="direction">
		/// One of the <see cref="System.ComponentModel.ListSortDirection"/> values.
		/// </param>
		///
		/// <exception cref="NotSupportedException">
		/// This member is not supported by this implementation.
		/// </exception>.
		/// 
		protected virtual void ApplySortCore(PropertyDescriptor property, ListSortDirection direction)
		{
			// Sorting and searching throw unless overridden, matching SupportsSortingCore and
			// SupportsSearchingCore returning false.
			throw new NotSupportedException();
		}

		/// <summary>
		/// Returns the index of the row that has the 
		/// given <see cref="PropertyDescriptor"/>. 
		/// </summary> 
		/// 
		/// <param name="property">
		/// The <see cref="PropertyDescriptor"/> to search on.
		/// </param>
		/// <param name="key">
		/// The value of the <paramref name="property"/> parameter to search for.
		/// </param>
		///
		/// <returns>The index of the row that has the given <paramref name="property"/>.</returns>
		///
		/// <exception cref="NotSupportedException">
		/// This member is not supported by this implementation.
		/// </exception>.
		/// 
		protected virtual int FindCore(PropertyDescriptor property, object key)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Removes any sort applied using <see cref="IBindingList.ApplySort"/>. 
		/// </summary>
		///
		/// <exception cref="NotSupportedException">
		/// This member is not supported by this implementation.
		/// </exception>.
		/// 
		protected virtual void RemoveSortCore()
		{
			throw new NotSupportedException();
		}
		
		/// <summary>
		/// Raises the <see cref="ListChanged"/> event.
		/// </summary>
		///
		/// <param name="e">Event arguments relating to the event.</param>
		///
		protected virtual void OnListChanged(ListChangedExEventArgs<T> e)
		{
			// Checked when raising, so typed and IBindingList listeners are silenced together.
			if (RaisesListChangedEvents == false)
			{
				return;
			}
			m_ListChanged.Raise(this, e);
		}
		
		#endregion ListChanged

		/// <summary>
		/// Clears the collection.
		/// </summary>
		///
		protected override void ClearItems()
		{
			// Unhook before base.ClearItems empties the list; afterwards the items can no longer
			// be enumerated to detach from them. If notifications are already off, removing
			// handlers that were never added does nothing.
			HookListChangedEvents(false);
			base.ClearItems();
			// Reset carries index 0 and a default(T) item, since no single item applies.
			OnListChanged(new ListChangedExEventArgs<T>(ListChangedType.Reset, 0));
		}

		/// <summary>
		/// Inserts an item at the specified index.
		/// </summary>
		///
		/// <param name="index">The index that the item should be inserted at.</param>
		/// <param name="item">The item to be inserted.</param>
		///
		protected override void InsertItem(int index, T item)
		{
			// Hooks only while notifications are on; when they are switched back on,
			// HookListChangedEvents hooks every item present at that time.
			if (RaisesListChangedEvents == true)
			{
				HookItemChangedEvents(item, true);
			}
			base.InsertItem(index, item);
			// Raised after the base insert, so handlers find the item at index.
			OnListChanged(new ListChangedExEventArgs<T>(ListChangedType.ItemAdded, index, item));
		}

		/// <summary>
		/// Removes an item from the collection at a given index
		/// </summary>
		///
		/// <param name="index">The index of the item to remove.</param>
		///
		protected override void RemoveItem(int index)
		{
			// Captured before base.RemoveItem, so the deleted item can still be unhooked and
			// carried in the event.
			T removedItem = this[index];
			if (RaisesListChangedEvents == true)
			{
				HookItemChangedEvents(removedItem, false);
			}
			base.RemoveItem(index);
			OnListChanged(new ListChangedExEventArgs<T>(ListChangedType.ItemDeleted, index, removedItem));
		}

		/// <summary>
		/// Sets an item at a given index.
		/// </summary>
		///
		/// <param name="index">The index at which to set the item.</param>
		/// <param name="item">The item to set.</param>
		///
		protected override void SetItem(int index, T item)
		{
			// The old item is reachable only through this[index] until base.SetItem runs, so it is
			// unhooked first.
			if (RaisesListChangedEvents == true)
			{
				HookItemChangedEvents(this[index], false);
				HookItemChangedEvents(item, true);
			}
			base.SetItem(index, item);
			// A replaced item is reported as ItemChanged carrying the new item and no property
			// descriptor.
			OnListChanged(new ListChangedExEventArgs<T>(ListChangedType.ItemChanged, index, item));
		}

		#region Protected Properties

		/// <summary>
		/// 	Gets a value indicating whether items in the list can be 
		/// 	edited.
		/// </summary>
		/// 
		/// <value>
		/// 	<c>true</c> if editing of a list is supported; otherwise, <c>false</c>.
		/// </value>
		///
		protected virtual bool AllowEditCore
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Gets a value indicating whether a new item can be added to the list 
		/// using <see cref="IBindingList.AddNew"/>.
		/// </summary>
		/// 
		/// <value>
		/// 	<c>true</c> if a new item can be added to the list; otherwise, <c>false</c>.
		/// </value>
		///
		protected virtual bool AllowNewCore
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Gets a value indicating whether you can remove items from 
		/// the list, using <see cref="IList.Remove"/> or <see cref="IList.RemoveAt"/>.
		/// </summary>
		/// 
		/// <value>
		/// 	<c>true</c> if you can remove items from the list; otherwise, <c>false</c>.
		/// </value>
		///
		protected virtual bool AllowRemoveCore
		{
			get
			{
				return true;
			}
		}
		
		/// <summary>
		/// Gets a value indicating whether the list is sorted. 
		/// </summary>
		/// 
		/// <value>
		/// 	<c>true</c> if the list is sorted; otherwise, <c>false</c>.
		/// </value>
		///
		protected virtual bool IsSortedCore
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Gets the direction of the sort. 
		/// </summary>
		///
		/// <value>
		/// One of the <see cref="System.ComponentModel.ListSortDirection"/> values.
		/// </value>
		///
		/// <exception cref="NotSupportedException">
		/// This member is not supported by this implementation.
		/// </exception>.
		///
		protected virtual ListSortDirection SortDirectionCore
		{
			get
			{
				throw new NotSupportedException();
			}
		}
		
		/// <summary>
		/// Gets the <see cref="PropertyDescriptor"/> that is being used for sorting. 
		/// </summary>
		///
		/// <value>
		/// 	<c>The <see cref="PropertyDescriptor"/> that is being used for sorting.</c>
		/// </value>
		///
		/// <exception cref="NotSupportedException">
		/// This member is not supported by this implementation.
		/// </exception>.
		/// 
		protected virtual PropertyDescriptor SortPropertyCore
		{
			get
			{
				throw new NotSupportedException();
			}
		}

		/// <summary>
		/// Gets whether a <see cref="ListChanged"/> event is raised when the list or any of
		/// its items change.
		/// </summary>
		///
		/// <value>
		/// <c>true</c> if the event is raised; otherwise, <c>false</c>.
		/// </value>
		///
		protected virtual bool SupportsChangeNotificationCore
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Gets whether <see cref="IBindingList.Find"/> is supported.
		/// </summary>
		///
		/// <value>
		/// <c>true</c> if the find operation is supported; otherwise, <c>false</c>.
		/// </value>
		///
		protected virtual bool SupportsSearchingCore
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Gets whether <see cref="IBindingList.ApplySort"/> is supported. 
		/// </summary>
		///
		/// <value>
		/// <c>true</c> if sorting operations are supported; otherwise, <c>false</c>.
		/// </value>
		///
		protected virtual bool SupportsSortingCore
		{
			get
			{
				return false;
			}
		}

		#endregion Protected Properties

		#region Public Properties

		/// <summary>
		/// Gets or sets whether <see cref="ListChanged"/> events are raised or not.
		/// </summary>
		///
		/// <value>
		/// <c>true</c> if ListChanged events are raised; otherwise, <c>false</c>.
		/// </value>
		///
		public bool RaisesListChangedEvents
		{
			get { return m_RaisesListChangedEvents; }
			// Only a real change rehooks, so assigning true twice never subscribes items twice and
			// produces no duplicate events.
			set
			{
				if (m_RaisesListChangedEvents != value)
				{
					m_RaisesListChangedEvents = value;
					HookListChangedEvents(value);
				}
			}
		}

		#endregion Public Properties

		#region Public Methods

		/// <summary>
		/// Adds the range.
		/// </summary>
		///
		/// <param name="collection">The collection.</param>
		/// 
		public void AddRange(IEnumerable<T> collection)
		{
			// Collection<T>.Add calls the overridden InsertItem, so each item is hooked and raises
			// its own ItemAdded. A null collection adds nothing.
			Action<T> add = delegate(T value)
			{
				base.Add(value);
			};
			CollectionExtensions.ForEach(collection, add);
		}

		#endregion

		#region IBindingList Members

		/// <summary>
		/// Adds the <see cref="PropertyDescriptor"/> to the indexes used for searching.
		/// </summary>
		///
		/// <param name="property">
		/// The <see cref="PropertyDescriptor"/> to add to the indexes used for searching. 
		/// </param>
		///
		void IBindingList.AddIndex(PropertyDescriptor property)
		{
			AddIndexCore(property);
		}

		/// <summary>
		/// Adds a new item to the list. 
		/// </summary>
		/// 
		/// <returns>
		/// The item that was added to the list. 
		/// </returns>
		///
		object IBindingList.AddNew()
		{
			return AddNewCore();
		}

		/// <summary>
		/// Gets a value indicating whether items in the list can be 
		/// edited.
		/// </summary>
		/// 
		/// <value>
		/// <c>true</c> if editing of a list is supported; otherwise, <c>false</c>.
		/// </value>
		///
		bool IBindingList.AllowEdit
		{
			get { return AllowEditCore; }
		}

		/// <summary>
		/// Gets a value indicating whether a new item can be added to the list 
		/// using <see cref="IBindingList.AddNew"/>.
		/// </summary>
		/// 
		/// <value>
		/// <c>true</c> if a new item can be added to the list; otherwise, <c>false</c>.
		/// </value>
		///
		bool IBindingList.AllowNew
		{
			get { return AllowNewCore; }
		}

		/// <summary>
		/// Gets a value indicating whether you can remove items from 
		/// the list, using <see cref="IList.Remove"/> or <see cref="IList.RemoveAt"/>.
		/// </summary>
		/// 
		/// <value>
		/// <c>true</c> if you can remove items from the list; otherwise, <c>false</c>.
		/// </value>
		///
		bool IBindingList.AllowRemove
		{
			get { return AllowRemoveCore; }
		}

		/// <summary>
		/// Sorts the list based on a <see cref="PropertyDescriptor"/> and a 
		/// <see cref="System.ComponentModel.ListSortDirection"/>. 
		/// </summary>
		/// 
		/// <param name="property">
		/// The <see cref="PropertyDescriptor"/> to sort by. 
		/// </param>
		/// <param name="direction">
		/// One of the <see cref="System.ComponentModel.ListSortDirection"/> values.
		/// </param>
		///
		void IBindingList.ApplySort(PropertyDescriptor property, ListSortDirection direction)
		{
			ApplySortCore(property, direction);
		}

		/// <summary>
		/// Returns the index of the row that has the 
		/// given <see cref="PropertyDescriptor"/>. 
		/// </summary> 
		/// 
		/// <param name="property">
		/// The <see cref="PropertyDescriptor"/> to search on.
		/// </param>
		/// <param name="key">
		/// The value of the <paramref name="property"/> parameter to search for.
		/// </param>
		///
		/// <returns>The index of the row that has the given <paramref name="property"/>.</returns>
		///
		int IBindingList.Find(PropertyDescriptor property, object key)
		{
			return FindCore(property, key);
		}

		/// <summary>
		/// Gets a value indicating whether the list is sorted. 
		/// </summary>
		/// 
		/// <value>
		/// <c>true</c> if the list is sorted; otherwise, <c>false</c>.
		/// </value>
		///
		bool IBindingList.IsSorted
		{
			get { return IsSortedCore; }
		}

		/// <summary>
		/// Occurs when the list changes or an item in the list changes.
		/// </summary>
		///
		event ListChangedEventHandler IBindingList.ListChanged
		{
			// The wrapper targets the given handler with Invoke as its method, so the wrapper
			// built on remove equals the one built on add for the same handler.
			add { m_ListChanged.AddHandler(new EventHandler<ListChangedExEventArgs<T>>(value.Invoke)); }
			remove { m_ListChanged.RemoveHandler(new EventHandler<ListChangedExEventArgs<T>>(value.Invoke)); }
		}

		/// <summary>
		/// Removes the <see cref="PropertyDescriptor"/> from the indexes used for searching.
		/// </summary>
		/// 
		/// <param name="property">
		/// The <see cref="PropertyDescriptor"/> to remove from the indexes used for searching. 
		/// </param>
		///
		void IBindingList.RemoveIndex(PropertyDescriptor property)
		{
			RemoveIndexCore(property);
		}

		/// <summary>
		/// Removes any sort applied using <see cref="IBindingList.ApplySort"/>. 
		/// </summary>
		///
		void IBindingList.RemoveSort()
		{
			RemoveSortCore();
		}

		/// <summary>
		/// Gets the direction of the sort. 
		/// </summary>
		///
		/// <value>
		/// One of the <see cref="System.ComponentModel.ListSortDirection"/> values.
		/// </value>
		///
		ListSortDirection IBindingList.SortDirection
		{
			get { return SortDirectionCore; }
		}

		/// <summary>
		/// Gets the <see cref="PropertyDescriptor"/> that is being used for sorting. 
		/// </summary>
		///
		/// <value>
		/// 	<c>The <see cref="PropertyDescriptor"/> that is being used for sorting.</c>
		/// </value>
		///
		PropertyDescriptor IBindingList.SortProperty
		{
			get { return SortPropertyCore; }
		}

		/// <summary>
		/// Gets whether a <see cref="ListChanged"/> event is raised when the list or any of
		/// its items change.
		/// </summary>
		///
		/// <value>
		/// <c>true</c> if the event is raised; otherwise, <c>false</c>.
		/// </value>
		///
		bool IBindingList.SupportsChangeNotification
		{
			get { return SupportsChangeNotificationCore; }
		}

		/// <summary>
		/// Gets whether <see cref="IBindingList.Find"/> is supported.
		/// </summary>
		///
		/// <value>
		/// <c>true</c> if the find operation is supported; otherwise, <c>false</c>.
		/// </value>
		///
		bool IBindingList.SupportsSearching
		{
			get { return SupportsSearchingCore; }
		}

		/// <summary>
		/// Gets whether <see cref="IBindingList.ApplySort"/> is supported. 
		/// </summary>
		///
		/// <value>
		/// <c>true</c> if sorting operations are supported; otherwise, <c>false</c>.
		/// </value>
		///
		bool IBindingList.SupportsSorting
		{
			get { return SupportsSortingCore; }
		}
		#endregion

		#region IRaiseItemChangedEvents Members

		/// <summary>
		/// Mirrors RaisesListChangedEvents, since item PropertyChanged events are forwarded only
		/// while it is true.
		/// </summary>
		bool IRaiseItemChangedEvents.RaisesItemChangedEvents
		{
			get { return RaisesListChangedEvents; }
		}

		#endregion

	}

}
