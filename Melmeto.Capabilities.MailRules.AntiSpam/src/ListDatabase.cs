/*
 * In-memory store of list entries keyed by their hash, shared by the greylisting and auto allow
 * list filters. It holds at most maxEntries entries (the oldest saved goes first when full),
 * retires expired entries a few at a time, and persists to and reloads from a text file with one
 * entry per line in the entry's own format.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features
{
    /// <summary>
    /// Keeps entries in a dictionary keyed by Hash, plus a linked list of hashes in save order with
    /// the oldest at the front. Every method that changes them holds sync and updates both
    /// together. RetireOldEntries and PersistToDisk index the dictionary with each listed hash, so
    /// every hash in the list must also be a key in the dictionary.
    /// </summary>
    public class ListDatabase<T> where T : ListDatabaseEntry, new()
    {
        private const int DefaultMaxEntries = 100000;
        private const int DefaultBucketSize = 1024;

        private readonly object sync = new object();
        private readonly Dictionary<ulong, T> entries;
        private readonly LinkedList<ulong> order = new LinkedList<ulong>();
        private readonly int maxEntries;

        public ListDatabase(int maxEntries, int bucketSize)
        {
            // A maxEntries of zero or less falls back to 100000, and a negative bucketSize becomes
            // an initial capacity of 0.
            this.maxEntries = maxEntries > 0 ? maxEntries : DefaultMaxEntries;
            entries = new Dictionary<ulong, T>(Math.Max(bucketSize, 0));
        }

        public ListDatabase(int maxEntries)
            : this(maxEntries, DefaultBucketSize)
        {
        }

        public ListDatabase()
            : this(DefaultMaxEntries, DefaultBucketSize)
        {
        }

        public T GetEntry(ulong hash)
        {
            lock (sync)
            {
                T entry;
                // An unknown hash gives null rather than throwing.
                return entries.TryGetValue(hash, out entry) ? entry : null;
            }
        }

        public void SaveEntry(T entry)
        {
            lock (sync)
            {
                // Saving a hash that is already stored moves it to the back and never evicts
                // anything. For example, with maxEntries 2, saving A, B and then A again leaves
                // the order B, A, so saving C next evicts B.
                if (entries.ContainsKey(entry.Hash))
                {
                    order.Remove(entry.Hash);
                }
                else if (entries.Count >= maxEntries && order.First != null)
                {
                    // The evicted entry is the least recently saved one.
                    entries.Remove(order.First.Value);
                    order.RemoveFirst();
                }

                entries[entry.Hash] = entry;
                order.AddLast(entry.Hash);
            }
        }

        public void DeleteEntry(T entry)
        {
            lock (sync)
            {
                if (entries.Remove(entry.Hash))
                {
                    order.Remove(entry.Hash);
                }
            }
        }

        /// <summary>
        /// Removes up to maxToRetire entries older than lifespan, oldest saved first.
        /// </summary>
        public void RetireOldEntries(int maxToRetire, TimeSpan lifespan)
        {
            lock (sync)
            {
                int retired = 0;
                LinkedListNode<ulong> node = order.First;
                // Entries that have not expired are skipped but do not stop the scan, so the walk
                // can cover the whole list. A maxToRetire of zero or less removes nothing.
                while (node != null && retired < maxToRetire)
                {
                    // The next node is taken before removal, because removing a node unlinks it
                    // from the list.
                    LinkedListNode<ulong> next = node.Next;
                    if (entries[node.Value].IsPastPeriod(lifespan))
                    {
                        entries.Remove(node.Value);
                        order.Remove(node);
                        retired++;
                    }
                    node = next;
                }
            }
        }

        public void ReadPersistedData(string fileName)
        {
            // A missing file leaves the store unchanged, and entries already present are kept.
            if (!File.Exists(fileName))
                return;

            using (StreamReader reader = new StreamReader(fileName))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (line.Trim().Length == 0)
                        continue;

                    T entry = new T();
                    // Blank lines and lines that fail to parse are skipped. Each parsed entry goes
                    // through SaveEntry, so a later line with the same hash replaces an earlier
                    // one, and the capacity limit still applies.
                    if (entry.TryParse(line))
                    {
                        SaveEntry(entry);
                    }
                }
            }
        }

        public void PersistToDisk(string fileName)
        {
            // The directory is created outside the lock.
            string directory = Path.GetDirectoryName(fileName);
            if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
                Directory.CreateDirectory(directory);

            lock (sync)
            {
                // The file is overwritten, and entries are written oldest first, so reading the
                // file back restores the same order.
                using (StreamWriter writer = new StreamWriter(fileName, false))
                {
                    foreach (ulong hash in order)
                    {
                        entries[hash].Persist(writer);
                    }
                }
            }
        }
    }
}
