using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using System.Xml;
using System.IO;

namespace Melmeto.Common
{
    /// <summary>
    /// Serializable key/value pair, for use in a serializable dictionary.
    /// </summary>
    /// <typeparam name="TKey"></typeparam>
    /// <typeparam name="TValue"></typeparam>
    [Serializable]
    public struct SerializableKeyValuePair<TKey, TValue>
    {
        /// <summary>
        /// These are public fields so that XmlSerializer writes them as elements.
        /// </summary>
        public TKey Key;
        public TValue Value;

        public SerializableKeyValuePair(KeyValuePair<TKey, TValue> kvp)
        {
            this.Key = kvp.Key;
            this.Value = kvp.Value;
        }

        public SerializableKeyValuePair(TKey key, TValue value)
        {
            this.Key = key;
            this.Value = value;
        }
    }

    /// <summary>
    /// Use to serialize and deserialize a dictionary.
    /// Example:
    /// <code>
    /// 
    /// // Items for example
    /// private string string1 = "version";
    /// private string value1 = "1.0.1.2";
    /// private string string2 = "path";
    /// private string value2 = @"c:\program files";
    /// 
    /// // Store items
    /// Dictionary&lt;string, string> originalItems = new Dictionary&lt;string, string>();
    /// originalItems.Add(string1, value1);
    /// originalItems.Add(string2, value2);
    /// 
    /// DictionarySerializer&lt;string, string> serializer = new DictionarySerializer&lt;string, string>();
    /// 
    /// // You can serialize, deserialize, as well as convert to list or array
    /// Collection&lt;SerializableKeyValuePair&lt;string, string>> list = serializer.ToList(originalItems);
    /// 
    /// // Reset items
    /// originalItems.Clear();
    /// 
    /// // Get items from list
    /// Dictionary&lt;string, string> newItems = serializer.FromList(list);
    /// if(newItems.Count == 2 &amp;&amp; newItems[string1] == value1 &amp;&amp; newItems[string2] == value2)
    ///     Console.WriteLine("Wahoo!");
    /// </code>
    /// </summary>
    /// <typeparam name="TKey"></typeparam>
    /// <typeparam name="TValue"></typeparam>
    public class DictionarySerializer<TKey, TValue>
    {
        /// <summary>
        /// Serializes a dictionary into the given <see cref="XmlWriter">XML serialization stream</see>.
        /// </summary>
        /// <param name="dictionary">The dictionary of data to serialize.</param>
        /// <param name="serializationStream">The <see cref="XmlWriter">XML serialization stream</see>.</param>
        public void Serialize(Dictionary<TKey, TValue> dictionary, XmlWriter serializationStream)
        {
            // Dictionary itself cannot be XML-serialized, so the entries are first copied into a
            // collection of pairs.
            Serializer.Serialize(serializationStream, BuildItemList(dictionary));
        }

        /// <summary>
        /// Serializes a dictionary into the given <see cref="TextWriter">serialization stream</see>.
        /// </summary>
        /// <param name="dictionary">The dictionary of data to serialize.</param>
        /// <param name="serializationStream">The <see cref="TextWriter">serialization stream</see>.</param>
        public void Serialize(Dictionary<TKey, TValue> dictionary, TextWriter serializationStream)
        {
            Serializer.Serialize(serializationStream, BuildItemList(dictionary));
        }

        /// <summary>
        /// Serializes a dictionary into the given <see cref="Stream">stream</see>.
        /// </summary>
        /// <param name="dictionary">The dictionary of data to serialize.</param>
        /// <param name="serializationStream">The <see cref="Stream">serialization stream</see>.</param>
        public void Serialize(Dictionary<TKey, TValue> dictionary, Stream serializationStream)
        {
            Serializer.Serialize(serializationStream, BuildItemList(dictionary));
        }

        /// <summary>
        /// Converts the given dictionary to a collection of
        /// <see cref="SerializableKeyValuePair&lt;TKey,TValue>">key value pairs</see>.
        /// </summary>
        /// <param name="dictionary">The dictionary to convert.</param>
        /// <returns>A generic collection of key value pairs.</returns>
        public Collection<SerializableKeyValuePair<TKey, TValue>> ToList(Dictionary<TKey, TValue> dictionary)
        {
            return BuildItemList(dictionary);
        }

        /// <summary>
        /// Converts the given dictionary to an array of 
        /// <see cref="SerializableKeyValuePair&lt;TKey,TValue>">key value pairs</see>.
        /// </summary>
        /// <param name="dictionary">The dictionary to convert.</param>
        /// <returns>An array of key value pairs.</returns>
        public SerializableKeyValuePair<TKey, TValue>[] ToArray(Dictionary<TKey, TValue> dictionary)
        {
            return (new List<SerializableKeyValuePair<TKey, TValue>>(BuildItemList(dictionary))).ToArray();
        }

        // Turns a dictionary into a collection of serializable key value pairs
        private static Collection<SerializableKeyValuePair<TKey, TValue>> BuildItemList(Dictionary<TKey, TValue> dictionary)
        {
            Collection<SerializableKeyValuePair<TKey, TValue>> itemList = new Collection<SerializableKeyValuePair<TKey, TValue>>();
            // Entries are written in the order the dictionary enumerates them.
            foreach (KeyValuePair<TKey, TValue> kvp in dictionary)
            {
                itemList.Add(new SerializableKeyValuePair<TKey, TValue>(kvp));
            }

            return itemList;
        }

        /// <summary>
        /// Deserializes a dictionary from the given <see cref="XmlReader">XML serialization stream</see>.
        /// </summary>
        /// <param name="serializationStream">The <see cref="XmlReader">XML serialization stream</see>.</param>
        /// <returns>The dictionary of data deserialized from the stream.</returns>
        public Dictionary<TKey, TValue> Deserialize(XmlReader serializationStream)
        {
            // If the root type does not match, the cast gives null, and BuildDictionary then
            // throws when reading Count.
            Collection<SerializableKeyValuePair<TKey, TValue>> itemList
                = (Serializer.Deserialize(serializationStream) as Collection<SerializableKeyValuePair<TKey, TValue>>);
            return (BuildDictionary(itemList));
        }

        /// <summary>
        /// Deserializes a dictionary from the given <see cref="TextReader">serialization stream</see>.
        /// </summary>
        /// <param name="serializationStream">The <see cref="TextReader">serialization stream</see>.</param>
        /// <returns>The dictionary of data deserialized from the stream.</returns>
        public Dictionary<TKey, TValue> Deserialize(TextReader serializationStream)
        {
            Collection<SerializableKeyValuePair<TKey, TValue>> itemList
                = (Serializer.Deserialize(serializationStream) as Collection<SerializableKeyValuePair<TKey, TValue>>);
            return (BuildDictionary(itemList));
        }

        /// <summary>
        /// Deserializes a dictionary from the given <see cref="Stream">stream</see>.
        /// </summary>
        /// <param name="serializationStream">The <see cref="Stream">serialization stream</see>.</param>
        /// <returns>The dictionary of data deserialized from the stream.</returns>
        public Dictionary<TKey, TValue> Deserialize(Stream serializationStream)
        {
            Collection<SerializableKeyValuePair<TKey, TValue>> itemList
                = (Serializer.Deserialize(serializationStream) as Collection<SerializableKeyValuePair<TKey, TValue>>);
            return (BuildDictionary(itemList));
        }

        /// <summary>
        /// Converts the given collection of
        /// <see cref="SerializableKeyValuePair&lt;TKey,TValue>">key value pairs</see>
        /// to a dictionary.
        /// </summary>
        /// <param name="list">The collection to convert.</param>
        /// <returns>A dictionary of data.</returns>
        public Dictionary<TKey, TValue> FromList(Collection<SerializableKeyValuePair<TKey, TValue>> list)
        {
            return BuildDictionary(list);
        }

        /// <summary>
        /// Converts the given array of
        /// <see cref="SerializableKeyValuePair&lt;TKey,TValue>">key value pairs</see>
        /// to a dictionary.
        /// </summary>
        /// <param name="array">The array to convert.</param>
        /// <returns>A dictionary of data.</returns>
        public Dictionary<TKey, TValue> FromArray(SerializableKeyValuePair<TKey, TValue>[] array)
        {
            Collection<SerializableKeyValuePair<TKey, TValue>> itemList 
                = new Collection<SerializableKeyValuePair<TKey, TValue>>(array);
            return BuildDictionary(itemList);
        }

        // Turns a generic collection of SerializableKeyValuePairs to a dictionary
        private static Dictionary<TKey, TValue> BuildDictionary(Collection<SerializableKeyValuePair<TKey, TValue>> dictionaryItems)
        {
            // The capacity is set from the item count to avoid growing the dictionary while
            // loading.
            Dictionary<TKey, TValue> dictionary = new Dictionary<TKey, TValue>(dictionaryItems.Count);
            foreach (SerializableKeyValuePair<TKey, TValue> kvp in dictionaryItems)
            {
                // Add throws on a duplicate key or a null key, so a list that repeats a key cannot
                // be loaded.
                dictionary.Add(kvp.Key, kvp.Value);
            }

            return dictionary;
        }

        /// <summary>
        /// A serializer is created for each instance, for the collection type and not for the
        /// dictionary.
        /// </summary>
        private System.Xml.Serialization.XmlSerializer Serializer
            = XmlSerializationFactory.Create(typeof(Collection<SerializableKeyValuePair<TKey, TValue>>));
    }
}
