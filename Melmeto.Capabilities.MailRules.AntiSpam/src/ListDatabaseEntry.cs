/*
 * Base for the entries of the anti-spam lists, each identified by a 64-bit hash and carrying a UTC
 * time stamp of when it was recorded. Equality and the hash code rest on Hash alone, so two
 * entries with equal hashes count as the same key in a dictionary or set, whatever else they hold.
 * Each subclass writes itself as one line through Persist and reads such a line back through
 * TryParse, and IsPastPeriod compares the time stamp with a lifespan to tell whether an entry has
 * aged out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Melmeto.Diagnostics;
using System.IO;

using Microsoft.Exchange.Data.Transport;
using Microsoft.Exchange.Data.Transport.Smtp;
using Microsoft.Exchange.Data.Transport.Routing;
using Melmeto.IO;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features
{
    /// <summary>
    /// Base class that must be implemented by all entries of the Lists used by the AntiSpam capability.
    /// </summary>
    public abstract class ListDatabaseEntry
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public ListDatabaseEntry() : this(0) { }

        /// <summary>
        /// Constructor that takes a pre-calculated hash
        /// </summary>
        /// <param name="hash">the pre-calculated hash</param>
        public ListDatabaseEntry(ulong hash)
        {
            this.Hash = hash;
            // New entries are stamped with UTC time, and IsPastPeriod also compares against UTC.
            this.TimeStamp = DateTime.UtcNow;
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="other">the ListDatabaseEntry to copy.</param>
        public ListDatabaseEntry(ListDatabaseEntry other)
        {
            this.Hash = other.Hash;
            this.TimeStamp = other.TimeStamp;
        }
        /// <summary>The key computed for this instance.</summary>
        public ulong Hash
        {
            get;
            protected set;
        }

        /// <summary>
        /// Gets or sets the time this entry was recorded or updated
        /// </summary>
        public DateTime TimeStamp
        {
            get;
            set;
        }

        /// <summary>
        /// Returns a hash code so this entry can be used as a Dictionary Key.
        /// </summary>
        /// <returns>the hash code</returns>
        public override int GetHashCode()
        {
            // The unchecked cast keeps only the low 32 bits, so hashes that differ only in their
            // upper half share a bucket; Equals still tells them apart by the full value.
            return (int)this.Hash;
        }

        /// <summary>
        /// Compares this entry with another object.
        /// </summary>
        /// <param name="obj">the object to test this object for equality with</param>
        /// <returns>true if equal, false if not.</returns>
        public override bool Equals(object obj)
        {
            ListDatabaseEntry otherEntry = obj as ListDatabaseEntry;
            if (otherEntry == null) return false;
            return this.Equals(otherEntry);
        }

        /// <summary>
        /// Compares this entry with another ListDatabaseEntry.
        /// </summary>
        /// <param name="entry">the ListDatabaseEntry to test this object for equality with</param>
        /// <returns>true if equal, false if not.</returns>
        public bool Equals(ListDatabaseEntry entry)
        {
            return this.Hash == entry.Hash;
        }

        /// <summary>
        /// Check if this instance is past the specified date
        /// </summary>
        /// <param name="lifespan">the maximum life of this instance</param>
        /// <returns></returns>
        public bool IsPastPeriod(TimeSpan lifespan)
        {
            // True once the stamp is older than now minus lifespan. For an entry stamped 10:00
            // with a one-hour lifespan, at 11:30 the cutoff is 10:30, which is later, so the
            // result is true; at exactly 11:00 the cutoff equals the stamp and the result is
            // false.
            return ((DateTime.UtcNow.Subtract(lifespan)) > this.TimeStamp);
        }

        /// <summary>
        /// Try to parse the specific instance of this entry from a line previously written by Persist();
        /// </summary>
        /// <param name="currentLine"></param>
        public abstract bool TryParse(string currentLine);

        public abstract void Persist(StreamWriter outputStream);
    }
}
