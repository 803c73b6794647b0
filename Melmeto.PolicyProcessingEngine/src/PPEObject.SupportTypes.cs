/*
 * Holds the supporting types for PPE objects: state and clone-kind enums, and event argument
 * classes that store an operation name, a modified flag, a success flag, a revert object, or the
 * index and items of collection changes. The event arguments only keep what their constructors
 * receive, in readonly fields, and the collection-change arguments can only be built inside this
 * assembly. An index-based enumerator walks a PPEObjectCollection, and a collection variant
 * rebuilds itself from a collection of strings. The monitor's Engage and Disengage bodies are
 * empty.
 */
using System;
using System.Xml.Serialization;
using System.Collections;
using Melmeto.Diagnostics;
using System.Collections.Generic;
using Melmeto.DirectoryServices;

namespace Melmeto.PolicyProcessingEngine
{
    public enum PPEObjectState
    {
        Default,
        Invalid,
        Metamorphosing,
    }

    public enum CloneType
    {
        DeepCopy,
        ShallowCopy,
        MinimalCopy,
        MinimalNonGuidCopy,
    }

    public class PPEObjectChangingEventArgs : EventArgs
    {
        #region Constructors

        public PPEObjectChangingEventArgs(String operationName)
        {
            _operationName = operationName;
            
        }

        #endregion Constructors

        #region Fields

        readonly String _operationName;

        #endregion Fields

        #region Properties

        public String OperationName
        {
            get { return _operationName; }
        }

        #endregion Properties

    }

    public class PPEObjectModifiedEventArgs : EventArgs
    {
        #region Constructors

        public PPEObjectModifiedEventArgs(bool modified)
        {
            _modified = modified;
        }

        #endregion Constructors

        #region Fields

        readonly bool _modified;

        #endregion Fields

        #region Properties

        public bool Modified
        {
            get { return _modified; }
        }

        #endregion Properties
    }

    public class PPEObjectChangedEventArgs : EventArgs
    {
        #region Constructors

        public PPEObjectChangedEventArgs(bool success)
        {
            _success = success;
        }

        #endregion Constructors

        #region Fields

        readonly bool _success;

        #endregion Fields

        #region Properties

        public bool Success
        {
            get { return _success; }
        }

        #endregion Properties
    }
    public class PPEObjectRevertingEventArgs : EventArgs
    {
        #region Fields

        /// <summary>
        /// Holds the reference it was given, so later changes to that object show through this
        /// property.
        /// </summary>
        readonly PPEObject _revertValue;

        #endregion Fields

        #region Properties

        public PPEObject RevertValue
        {
            get { return _revertValue; }
        }

        #endregion Properties

        #region Constructors

        public PPEObjectRevertingEventArgs(PPEObject revertValue)
        {
            _revertValue = revertValue;
        }

        #endregion Constructors
    }

    public class PPECollectionChangeEventArgs : EventArgs
    {
        #region Fields

        readonly int _index;
        readonly PPEObject _object;

        #endregion Fields

        #region Properties
        public PPEObject Object
        {
            get { return _object; }
        }

        public int Index
        {
            get { return _index; }
        }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Internal, so only code in this assembly can create these arguments.
        /// </summary>
        internal PPECollectionChangeEventArgs(int index, PPEObject ppeObject)
        {
            _index = index;
            _object = ppeObject;
        }

        #endregion Constructors
    }

    public class PPECollectionRangeEventArgs<T> : EventArgs
    {
        #region Fields

        readonly IEnumerable<T> _items;
        readonly IEnumerable<int > _indices;

        #endregion Fields

        #region Properties
        public IEnumerable<T> Items
        {
            get { return _items; }
        }

        public IEnumerable<int> indices
        {
            get { return _indices; }
        }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Items and indices are stored as given, and nothing checks that the two sequences have
        /// the same length.
        /// </summary>
        internal PPECollectionRangeEventArgs(IEnumerable<T> items , IEnumerable<int > indices)
        {
            _items = items;
            _indices = indices;
        }

        #endregion Constructors
    }

    [Serializable()]
    public class PPEObjectCollectionEnumerator<T> : IEnumerator<T> where T:PPEObject 
    {
        #region IEnumerator implementation
        PPEObjectCollection<T> _items;
        /// <summary>
        /// A value of -1 puts the cursor before the first item, and Current cannot be read until
        /// MoveNext has been called.
        /// </summary>
        int _currentPosition = -1;
        #endregion IEnumerator

        #region Constructors

        internal PPEObjectCollectionEnumerator(PPEObjectCollection<T> objectCollection)
        {
            _items = objectCollection;
        }

        #endregion Constructors

        #region Properties

        public T Current 
        {
            // Indexes the live collection on each read, so an item replaced after MoveNext is seen
            // here.
            get { return _items[_currentPosition]; }
        }

        #endregion Properties

        #region IDisposable Members

        /// <summary>
        /// Holds no resources, so Dispose has nothing to release.
        /// </summary>
        public void Dispose()
        {
            
        }

        #endregion

        #region IEnumerator Members

        object System.Collections.IEnumerator.Current
        {
            get { return _items[_currentPosition]; }
        }

        /// <summary>
        /// Advances first and then compares against the collection's Count as it is now. Example:
        /// with 3 items, successive calls return true, true, true and then false, leaving the
        /// position at 3.
        /// </summary>
        public bool MoveNext()
        {
            _currentPosition++;
            if (_currentPosition < _items.Count)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Puts the cursor back before the first item, as it was at construction.
        /// </summary>
        public void Reset()
        {
            _currentPosition= -1;
        }

        #endregion

    }

    /// <summary>
    /// The new() constraint lets InitializeFromCollection create each T without knowing its
    /// concrete type.
    /// </summary>
    public class PPEObjectCollectionEx<T> : PPEObjectCollection<T>
        where T : PPEObject, new()           
    {
        public override void InitializeFromCollection(ICollection collection)
        {
            // Clears the collection first, so the incoming strings replace the existing items
            // instead of being appended.
            this.Clear();
            foreach (Object stringObj in collection)
            {
                // Each element becomes text through ToString and is parsed by a fresh T, in the
                // source's order; a null element throws NullReferenceException.
                T t = new T();
                t.InitializeFromString(stringObj.ToString());
                this.Add(t);
            }
        }
    }

    public class PPEObjectMonitor
    {
        internal void Engage(PPEObject ppeObject)
        {
        }
        
        internal void Disengage(PPEObject ppeObject)
        {
        }
    }
}
