/*
 * Extends NameValueCollection so that clearing, adding, removing and setting a name raise
 * CollectionChanged after the base collection has changed. Each change is reported with
 * KeyValuePair items of name and value, and subscribers are kept in an EventRaiser rather than a
 * plain delegate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Runtime.Serialization;
using Melmeto.Common;

namespace Melmeto.Messaging.Transport.E2007
{
    [Serializable]
    public class ObservableNameValueCollection : 
        NameValueCollection, 
        INotifyCollectionChanged
    {
        /// <summary>
        /// Marked non-serialized so handlers are not saved; the initializer also runs in the
        /// deserialization constructor, so a deserialized copy starts with no subscribers.
        /// </summary>
        [field: NonSerialized]
        private EventRaiser<NotifyCollectionChangedEventArgs> m_CollectionChanged =
            EventRaiser<NotifyCollectionChangedEventArgs>.Create(
            EventRaiserMode.RaiseSynchronously);

        public ObservableNameValueCollection() : base() { }
        public ObservableNameValueCollection(IEqualityComparer equalityComparer) : base(equalityComparer) { }
        public ObservableNameValueCollection(NameValueCollection col) : base(col) { }
        public ObservableNameValueCollection(int capacity) : base(capacity) { }
        public ObservableNameValueCollection(int capacity, IEqualityComparer equalityComparer) : base(capacity, equalityComparer) { }
        public ObservableNameValueCollection(int capacity, NameValueCollection col) : base(capacity, col) { }
        protected ObservableNameValueCollection(SerializationInfo info, StreamingContext context) : base(info, context) { }

        protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            m_CollectionChanged.Raise(this, e);
        }

        public override void Clear()
        {
            base.Clear();
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public override void Add(string name, string value)
        {
            base.Add(name, value);
            // Adding a name that already exists appends another value to it in the base
            // collection, yet the event reports only the value just added.
            var item = new KeyValuePair<string, string>(name, value);
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add,item));
        }

        public override void Remove(string name)
        {
            // The old value is read before the base call because Remove deletes it; a name holding
            // several values yields them joined by commas, and a missing name gives null.
            var item = new KeyValuePair<string, string>(name, base.Get(name));
            base.Remove(name);
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item));
        }

        public override void Set(string name, string value)
        {
            // Captured before base.Set overwrites it, so the Replace event carries both the new
            // and the old value; Set replaces every value stored under the name.
            var oldItem = new KeyValuePair<string, string>(name, base.Get(name));
            var newItem = new KeyValuePair<string, string>(name, value);
            base.Set(name, value);
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, newItem, oldItem));
        }

        /// <summary>
        /// Occurs when the collection is changed.
        /// </summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged
        {
            add { m_CollectionChanged.AddHandler(EventRaiser<NotifyCollectionChangedEventArgs>.CreateCompatibleHandler(value)); }
            remove { m_CollectionChanged.RemoveHandler(EventRaiser<NotifyCollectionChangedEventArgs>.CreateCompatibleHandler(value)); }
        }
    }
}
