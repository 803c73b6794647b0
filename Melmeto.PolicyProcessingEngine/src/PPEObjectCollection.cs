/*
 * Keeps an ordered list of PPEObject items together with an Id-keyed dictionary, which gives
 * lookup by Guid and silently rejects a second item with the same Id. The collection attaches to
 * each item's modified and content-changed events so that a child's change bubbles up into the
 * collection's own Modified state. It also raises its own add, remove, range and rebuild events,
 * but never while Paused or when it is a revert object. Its own handlers for those events set a
 * list-level modified flag. Save, Cancel, Release and FlushRevertObject each pass to every child
 * before the base runs. CopyTo(PPEObject, bool) either records revert copies or restores a target
 * list's membership and order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Melmeto.PolicyProcessingEngine
{
	[System.Serializable]
	public class PPEObjectCollection<T> : PPEObject, IList<T>, IList where T : PPEObject
	{
		/// <summary>
		/// The ToBeRemoved and AboutToRebuild events fire before the change, and the Removed, Added
		/// and Rebuild events fire after it.
		/// </summary>
		public event ObjectToBeRemovedHandler ObjectToBeRemoved;
		public event ObjectRemovedHandler ObjectRemoved;
		public event RangeToBeRemovedHandler RangeToBeRemoved;
		public event RangeRemovedHandler RangeRemoved;
		public event ObjectAddedHandler ObjectAdded;
		public event RebuildHandler Rebuild;
		public event RebuildHandler AboutToRebuild;

		public T Find(Predicate<T> match)
		{
			return _items.Find(match);
		}

		/// <summary>
		/// Writes the items into elements starting at position count, so the array needs at least
		/// count plus Count slots.
		/// </summary>
		public void CopyTo(T[] elements, int count)
		{
			int index = count;

			foreach (T obj in this)
			{
				elements[index++] = obj;
			}
		}


		/// <summary>
		/// Children are validated here only when this collection is not a validity aggregator and
		/// validateChildren is true.
		/// </summary>
		public override void Validate(Dictionary<PPEProperty, ValidationResult> validationResults, bool validateChildren)
		{
			base.Validate(validationResults, validateChildren);

			if (!ValidityAggregator)
			{
				if (validateChildren)
				{
					foreach (T ppeObject in _items)
					{
						ppeObject.Validate(validationResults, validateChildren);
					}
				}
			}
		}

		/// <summary>
		/// Follows the same rule as Validate: children are visited only for a collection that is
		/// not an aggregator.
		/// </summary>
		public override void StrongValidate(Dictionary<PPEProperty, ValidationResult> validationResults, bool validateChildren)
		{
			base.StrongValidate(validationResults, validateChildren);

			if (!ValidityAggregator)
			{
				if (validateChildren)
				{
					foreach (T ppeObject in _items)
					{
						ppeObject.StrongValidate(validationResults, validateChildren);
					}
				}
			}
		}

		protected override void DefineProperties()
		{      
		}

		/// <summary>
		/// Always throws, whatever collection is passed.
		/// </summary>
		public override void InitializeFromCollection(ICollection collection)
		{
			throw new InvalidOperationException("Thic collection should be of Type PPEObjectCollectionEx");
		}

		/// <summary>
		/// _items and _itemDictionary hold the same items, and every add, insert and remove updates
		/// both so that they stay in step.
		/// </summary>
		private List<T> _items = new List<T>();
		private Dictionary<Guid, T> _itemDictionary = new Dictionary<Guid, T>();

		public delegate void ObjectAddedHandler(object sender, PPECollectionChangeEventArgs eventArgs);
		public delegate void ObjectRemovedHandler(object sender, PPECollectionChangeEventArgs eventArgs);
		public delegate void ObjectToBeRemovedHandler(object sender, PPECollectionChangeEventArgs eventArgs);
		public delegate void RangeRemovedHandler(object sender, PPECollectionRangeEventArgs<T> eventArgs);
		public delegate void RangeToBeRemovedHandler(object sender, PPECollectionRangeEventArgs<T> eventArgs);
		public delegate void RebuildHandler(object sender, EventArgs eventArgs);


		/// <summary>
		/// Set by this collection's own change handlers, and cleared only when Modified is set to
		/// false.
		/// </summary>
		private bool _listModified;

        /// <summary>
        /// Because the events are raised only when not Paused and not a revert object, these
        /// handlers mark the list modified only under those same conditions.
        /// </summary>
        public PPEObjectCollection()
        {
            ObjectAdded += PPEObjectCollection_ObjectAdded;
            ObjectRemoved += PPEObjectCollection_ObjectToBeRemoved;
            RangeRemoved += PPEObjectCollection_RangeRemoved;
            Rebuild += PPEObjectCollection_Rebuild;               
        }

        /// <summary>
        /// A collection holding the given items.
        /// </summary>
        public PPEObjectCollection(IEnumerable<T> items)
            : this()
        {
            // AddRange goes through InternalAdd rather than the virtual Add, so an override of Add
            // is not applied to these items.
            AddRange(items);
        }

		/// <summary>
		/// Modified reads true if either the base state or the list-level flag is set. Setting it
		/// to false also clears the flag and every child, while setting it to true affects only
		/// this collection.
		/// </summary>
		public override bool Modified
		{
			get
			{
				return base.Modified || _listModified;
			}
			set
			{
				if (!value)
				{
					_listModified = false;
				}

				base.Modified = value;

				if (!value)
				{
					// unless we are marking the object as unmodified we wont propogate the unmodified status down the tree
					// because modifie status is aggreagated up the tree
					// So when we save an object or make its status unmodified as such we must make all child objects unmodified
					foreach (PPEObject ppeObject in this)
					{
						ppeObject.Modified = false;
					}
				}
			}
		}

        void PPEObjectCollection_Rebuild(object sender, EventArgs eventArgs)
        {
            _listModified = true;
            Modified = true;
            FireObjectContentChanged();
        }

        void PPEObjectCollection_ObjectToBeRemoved(object sender, PPECollectionChangeEventArgs eventArgs)
        {
            _listModified = true;
            Modified = true;
            FireObjectContentChanged();
        }

        void PPEObjectCollection_RangeRemoved(object sender, PPECollectionRangeEventArgs<T> eventArgs)
        {
            _listModified = true;
            Modified = true;
            FireObjectContentChanged();
        }

        void PPEObjectCollection_ObjectAdded(object sender, PPECollectionChangeEventArgs eventArgs)
        {
            _listModified = true;
            Modified = true;
            FireObjectContentChanged();
        }

        public T this[int index]
		{
			// Removing and then inserting raises both a removal event and an add event. If value's
			// Id is already held elsewhere, Insert ignores it and only the removal takes effect.
			set
			{
				Remove(this[index]);
				Insert(index, value);
			}
			get
			{
				return _items[index];
			}
		}

		public int Count
		{
			get
			{
				return _items.Count;
			}
		}

		/// <summary>
		/// Returns null for an Id that is not held instead of throwing.
		/// </summary>
		public T this[Guid index]
		{
			get
			{
				T item = null;

				if (_itemDictionary.ContainsKey(index))
				{
					item = _itemDictionary[index];
				}

				return item;
			}
		}

		public virtual void Add(T item)
		{
			InternalAdd(item);
		}

		public void AddRange(IEnumerable<T> items)
		{
			// The null check runs before anything is added. Each item is added on its own, so
			// duplicates are skipped and one ObjectAdded is raised for each new item.
			if (items == null)
			{
				throw new ArgumentNullException("items");
			}

			foreach (T item in items)
			{
				InternalAdd(item);
			}
		}

		public void RemoveRange(IEnumerable<T> items)
		{
			List<int> indexes = new List<int>();
			int index = 0;
			int thisIndex;

			// find the index of each item, and ensure they are in index sequence.
			foreach (T item in items)
			{
				// Items not in the collection are skipped. An item whose index is lower than the
				// one before it throws before anything is removed; for example, indexes 2 then 5
				// pass, while 5 then 2 throw.
				if (_itemDictionary.ContainsKey(item.Id))
				{
					thisIndex = _items.IndexOf(item);

					if (index > thisIndex)
					{
						throw new InvalidOperationException("Items must be in index order");
					}
					indexes.Add(thisIndex);
					index = thisIndex;
				}
			}

			// items are in order - we can now remove as required
			if (!Paused && RangeToBeRemoved != null && !IsRevertObject)
			{
				RangeToBeRemoved(this, new PPECollectionRangeEventArgs<T>(items, indexes));
			}

			// remove all in reverse order since we are doing an index based removal.
			foreach (int removalIndex in new Stack<int>(indexes))
			{
				// A Stack built from the indexes enumerates them last first, so removing index 5
				// before index 2 keeps index 2 pointing at the same item.
				T item = _items[removalIndex];

				if(!IsRevertObject)
				{
					item.PPEObjectModified -= Item_PPEObjectModified;
					item.PPEObjectContentChanged -= item_PPEObjectContentChanged;
				}
				_itemDictionary.Remove(item.Id);
				_items.RemoveAt(removalIndex);
			}

			if (!Paused && RangeRemoved != null && !IsRevertObject)
			{
				RangeRemoved(this, new PPECollectionRangeEventArgs<T>(items, indexes));
			}
		}

		public void InsertRange(int index, IEnumerable<T> items)
		{
			if (items == null)
			{
				throw new ArgumentNullException("items");
			}

			// An index equal to Count is allowed and appends the items at the end.
			if (index < 0 || index > _items.Count)
			{
				throw new ArgumentOutOfRangeException("index", index, "Index out of range");
			}

			foreach (T item in items)
			{
				// Skipped items use up no position. For example, inserting A, B and C at 1 when B
				// is already held puts A at 1 and C at 2.
				if (!_itemDictionary.ContainsKey(item.Id))
				{
					Insert(index++, item);
				}
			}
		}

		/// <summary>
		/// An item whose Id is already held is ignored and raises no event. The index sent with the
		/// event is the new item's position at the end of the list.
		/// </summary>
		private void InternalAdd(T item)
		{
			if (!_itemDictionary.ContainsKey(item.Id))
			{
				if (!IsRevertObject)
				{
					item.PPEObjectModified += Item_PPEObjectModified;
					item.PPEObjectContentChanged += item_PPEObjectContentChanged;
				}
				_items.Add(item);
				_itemDictionary[item.Id] = item;

				if (!Paused && ObjectAdded != null && !IsRevertObject)
				{
					ObjectAdded(this, new PPECollectionChangeEventArgs(_items.Count - 1, item));
				}
			}
		}
		

		/// <summary>
		/// A child reporting true marks this collection modified directly. A child reporting false
		/// needs a full re-evaluation, because another child or the list itself may still be
		/// modified.
		/// </summary>
		void Item_PPEObjectModified(object sender, PPEObjectModifiedEventArgs args)
		{		
			PPEObject ppeObject = sender as PPEObject;

			if(!ppeObject.NoBubbleModify)
			{
				if (args.Modified)
				{
					Modified = true;
				}
				else
				{
					EvaluateModifiedState();
				}
			}
		}

		/// <summary>
		/// Returns false when the Id is not held. The index is taken before removal, so both events
		/// report the item's former position.
		/// </summary>
		public bool Remove(T item)
		{
			if (_itemDictionary.ContainsKey(item.Id))
			{
				int index = _items.IndexOf(item);

				if (!Paused && ObjectToBeRemoved != null && !IsRevertObject)
				{
					ObjectToBeRemoved(this, new PPECollectionChangeEventArgs(index, item));
				}

				if (!IsRevertObject)
				{
					item.PPEObjectModified -= Item_PPEObjectModified;
					item.PPEObjectContentChanged -= item_PPEObjectContentChanged;
				}
				_itemDictionary.Remove(item.Id);
				_items.Remove(item);

				if (!Paused && ObjectRemoved != null && !IsRevertObject)
				{
					ObjectRemoved(this, new PPECollectionChangeEventArgs(index, item));
				}

				return true;
			}

			return false;
		}

		public bool IsReadOnly
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// The base is deserialized first, then each child while this collection is Paused so that
		/// it raises no events. The previous Paused value is restored even if a child throws.
		/// </summary>
		public override void OnDeserialize()
		{
			base.OnDeserialize();
			bool oldPaused = Paused;

			try
			{
				Paused = true;
				foreach (T ppeObject in _items)
				{
					ppeObject.OnDeserialize();
				}
			}
			finally
			{
				Paused = oldPaused;
			}
		}

		public bool Contains(Guid itemId)
		{
			return _itemDictionary.ContainsKey(itemId);
		}

		public bool Contains(T item)
		{
			return Contains(item.Id);
		}

		public void RemoveAt(int index)
		{
			Remove(_items[index]);
		}

		public int IndexOf(T item)
		{
			return _items.IndexOf(item);
		}

		/// <summary>
		/// An empty collection raises nothing. Otherwise, handlers are detached, AboutToRebuild
		/// fires, and the items are dropped, with a single Rebuild afterwards in place of per-item
		/// removal events.
		/// </summary>
		public void Clear()
		{
			if (_items.Count > 0)
			{
                if (!IsRevertObject)
                {
                    foreach (T item in _items)
                    {
                        item.PPEObjectModified -= Item_PPEObjectModified;
                        item.PPEObjectContentChanged -= item_PPEObjectContentChanged;
                    }

                    if (!IsRevertObject && !Paused && AboutToRebuild != null)
                    {
                        AboutToRebuild(this, new EventArgs());
                    }
                    _items.Clear();
                    _itemDictionary.Clear();
                }

				if (!IsRevertObject && !Paused && Rebuild != null)
				{
					Rebuild(this, new EventArgs());
				}
			}
		}

		public void SetAll(T[] items)
		{
			// When the collection was not empty, Clear raises its own Rebuild as well, so two
			// Rebuild events can follow. If items repeats an Id, the first one is kept.
			Clear();
			foreach (T item in items)
			{
				// Items are added to both the list and the dictionary with handlers attached. The
				// ObjectAdded event is bypassed; a single Rebuild is raised afterwards.
				if (!_itemDictionary.ContainsKey(item.Id))
				{
					if (!IsRevertObject)
					{
						item.PPEObjectModified += Item_PPEObjectModified;
						item.PPEObjectContentChanged += item_PPEObjectContentChanged;
					}
					_items.Add(item);
					_itemDictionary[item.Id] = item;
				}
			}
			if (!IsRevertObject && !Paused && Rebuild != null)
			{
				Rebuild(this, new EventArgs());
			}
		}

		public override void MarkPropertiesUnmodified()
		{
			base.MarkPropertiesUnmodified();

			// Marks every child unmodified unless this collection has NoBubbleModify set; each
			// child's Paused value is restored afterwards.
			if(!NoBubbleModify)
			{
				foreach (T item in _items)
				{
					// dont want the list to be modified from afar
					bool isPaused = item.Paused;
					try
					{
						item.Modified = false;
					}
					finally
					{
						item.Paused = isPaused;
					}
				}
			}
		}

		/// <summary>
		/// The list-level flag decides the result at once. Otherwise each child re-evaluates while
		/// Paused, the loop stops at the first modified child, and failing that the collection's
		/// own properties decide.
		/// </summary>
		public override void EvaluateModifiedState()
		{
			if (_listModified)
			{
				Modified = true;
				return;
			}

			bool childIsModified = false;

			foreach (T item in _items)
			{
				// dont want the list to be modified from afar
				bool isPaused = item.Paused;
				try
				{
					item.Paused = true;
					item.EvaluateModifiedState();
				}
				finally
				{
					item.Paused = isPaused;
				}

				if (item.Modified)
				{
					childIsModified = true;
					break;
				}
			}

			Modified = childIsModified || GetModifiedStateFromProperties();
		}

		public void Insert(int index, T item)
		{
			// As with InternalAdd, inserting an item whose Id is already present does nothing
			// and raises no event.
			if (_itemDictionary.ContainsKey(item.Id))
			{
				return;
			}

			if(!IsRevertObject)
			{
				// set event handlers
				item.PPEObjectModified += Item_PPEObjectModified;
				item.PPEObjectContentChanged += item_PPEObjectContentChanged;
			}
			
			// insert it
			_items.Insert(index, item);

			// add to the dictionary
			_itemDictionary[item.Id] = item;

			// fire an event if required
			if (!IsRevertObject && !Paused && ObjectAdded != null)
			{
				ObjectAdded(this, new PPECollectionChangeEventArgs(index, item));
			}
		}

		/// <summary>
		/// Passes the child's content-changed notification on to the base handler.
		/// </summary>
		void item_PPEObjectContentChanged(object sender, EventArgs args)
		{
			ppeObject_PPEObjectContentChanged(sender, args);
		}

		public override object Clone()
		{
			return base.Clone() as PPEObjectCollection<T>;
		}

		/// <summary>
		/// The target is cleared and then filled with a clone of each item through its own Add, so
		/// any Add override on the target applies.
		/// </summary>
		public override void CopyPropsTo(PPEObject ppeObject)
		{
			base.CopyPropsTo(ppeObject);

			PPEObjectCollection<T> collection = ppeObject as PPEObjectCollection<T>;
			collection.Clear();

      foreach (T item in _items)
      {
        var clon = item.Clone() as T;
        collection.Add(clon);
      }
		}

		public override void FlushRevertObject()
		{
			foreach (T element in _items)
			{
				element.FlushRevertObject();
			}

			base.FlushRevertObject();
		}

		public override void Cancel()
		{
			foreach (T element in _items)
			{
				element.Cancel();
			}

			base.Cancel();
		}

		public override void Save()
		{
			foreach (T element in _items)
			{
				element.Save();
			}

			base.Save();
		}

		public override void Release()
		{
			foreach (T element in _items)
			{
				element.Release();
			}

			base.Release();
		}

		public override string[] ToStringArray()
		{
			string[] strings = new string[Count];

			for (int i = 0; i < Count; i++)
			{
				strings[i] = this[i].ToString();
			}

			return strings;
		}

		internal override void CopyTo(PPEObject ppeObject, bool reverting)
		{
			PPEObjectCollection<T> ppeObjects = ppeObject as PPEObjectCollection<T>;

			// Restoring brings the target into line with this list. For example, with this as [A,
			// B] and the target as [B, C]: C is removed, A is inserted at 0 giving [A, B], and B
			// already matches.
			if (reverting)
			{
				// first - dispose of any elements not in this list
				List<T> disposeList = new List<T>();
				foreach (T element in ppeObjects)
				{
					if (!_items.Contains(element))
					{
						disposeList.Add(element);
					}
				}

				foreach (T element in disposeList)
				{
					ppeObjects.Remove(element);
				}

				// now - add/swap/revert as required
				int index = 0;
				foreach (T element in _items)
				{
					element.Revert();

					// A child is only moved when the target has no element at this index or holds
					// a different one there; each child has already been reverted.
					if (ppeObjects.Count <= index || element != ppeObjects[index])
					{
						if (ppeObjects.Contains(element))
						{
							ppeObjects.Remove(element);
						}
						ppeObjects.Insert(index, element);
					}

					index++;
				}
			}
			else
			{
				// When recording, each child first stores its own revert copy and is then added to
				// the target.
				foreach (T element in _items)
				{
					element.RecordRevertObject();
					ppeObjects.Add(element);
				}
			}

			// we can have null PPEProperties which we need to copy the reference to
			// (these are expressions)
			base.CopyTo(ppeObject, reverting);
		}


		public IEnumerator<T> GetEnumerator()
		{
			return new PPEObjectCollectionEnumerator<T>(this);
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return new PPEObjectCollectionEnumerator<T>(this);
		}

		#region List implementation

		void ICollection.CopyTo(Array array, int index)
		{
			((ICollection)_items).CopyTo(array, index);
		}

		bool ICollection.IsSynchronized
		{
			get { return false; }
		}

		object ICollection.SyncRoot
		{
			get { return this; }
		}

		/// <summary>
		/// Returns Count as it was before the call, which is the new item's index, even when the
		/// item is ignored as a duplicate.
		/// </summary>
		int IList.Add(object value)
		{
			int ret = Count;
			Add((T)value);
			return ret;
		}

		/// <summary>
		/// A value that is not a T throws InvalidCastException.
		/// </summary>
		bool IList.Contains(object value)
		{
			return Contains((T)value);
		}

		int IList.IndexOf(object value)
		{
			return IndexOf((T)value);
		}

		void IList.Insert(int index, object value)
		{
			Insert(index, (T)value);
		}

		bool IList.IsFixedSize
		{
			get { return false; }
		}

		bool IList.IsReadOnly
		{
			get { return false; }
		}

		void IList.Remove(object value)
		{
			Remove((T)value);
		}

		object IList.this[int index]
		{
			get
			{
				return this[index];
			}
			set
			{
				// Assigning the same reference leaves the list and its events untouched.
				if (value != this[index])
				{
					RemoveAt(index);
					Insert(index, (T)value);
				}
			}
		}
		#endregion

	}
}
