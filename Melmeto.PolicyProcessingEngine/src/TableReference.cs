/*
 * Struct pairing a table entry's WeakReference with its key, now strongly held, and its value.
 * Walk callbacks can then compare the key and use the reference to index the map.
 */
using System;
using System.Collections.Generic;

namespace Melmeto.PolicyProcessingEngine
{
    internal struct TableReference<TKey, TValue>
        where TKey: class
    {
        private readonly WeakReference _reference;

        private KeyValuePair<TKey, TValue> _keyValue;

        public TableReference(WeakReference reference, TKey key, TValue value)
        {
            _reference = reference;
            _keyValue = new KeyValuePair<TKey, TValue>(key, value);
        }

        public WeakReference Reference
        {
            get { return _reference; }
        }

        public KeyValuePair<TKey, TValue> KeyValue
        {
            get { return _keyValue; }
            set { _keyValue = value; }
        }
    }
}
