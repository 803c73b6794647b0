/*
 * Hands out numbers for template fields: a process-wide server sequence, per-template and per-user
 * counters, random numbers and a constant. Per-key counters live in static dictionaries, each
 * guarded by a lock on itself, are never removed, and start again when the process restarts.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Melmeto.Data.Templates.Renderer
{
    public static class Sequencers
    {
        /// <summary>
        /// Shared by all callers and only used under its own lock.
        /// </summary>
        private static readonly Random RandomInst = new Random();
        private static readonly Dictionary<Guid, int> TemplateSequentialNumbers = new Dictionary<Guid, int>();
        /// <summary>
        /// Keyed by a user hash code, so two users with equal hash codes share one counter.
        /// </summary>
        private static readonly Dictionary<int, int> UserSequentialNumbers = new Dictionary<int, int>();
        private static int _sequentialNumber = 0;

        public static int GetServerSequenceNumber()
        {
            // The value Increment returns is used, so each caller gets its own number.
            return Interlocked.Increment(ref _sequentialNumber);
        }

        public static int GetTemplateSequentialNumber(Guid uniqueId)
        {
            lock (TemplateSequentialNumbers)
            {
                // The first request for a template returns 0, and later requests return 1, 2 and
                // so on.
                if (TemplateSequentialNumbers.ContainsKey(uniqueId) == false)
                {
                    TemplateSequentialNumbers.Add(uniqueId, 0);
                }
                else
                {
                    TemplateSequentialNumbers[uniqueId]++;
                }
                return TemplateSequentialNumbers[uniqueId];
            }
        }

        public static int GetUserSequentialNumber(int userHashCode)
        {
            lock (UserSequentialNumbers)
            {
                // The first request for a hash code returns 0, then 1, 2 and so on.
                if (UserSequentialNumbers.ContainsKey(userHashCode) == false)
                {
                    UserSequentialNumbers.Add(userHashCode, 0);
                }
                else
                {
                    UserSequentialNumbers[userHashCode]++;
                }
                return UserSequentialNumbers[userHashCode];
            }
        }

        public static int GetRandomNumber()
        {
            // Random is not thread safe, so this shared instance is used under a lock.
            lock (RandomInst)
            {
                // Next returns a non-negative value below int.MaxValue.
                return RandomInst.Next();
            }
        }

        public static int GetFixedNumber()
        {
            return 1;
        }

        public static int GetUserSequential(int userHashCode)
        {
            // Shares the counters of GetUserSequentialNumber, so calls to either advance the same
            // counter.
            return GetUserSequentialNumber(userHashCode);
        }
    }
}
