/*
 * Carries the outcome of a directory entry search to event handlers as an exception plus cancelled
 * and stopped flags, all fixed at construction.
 */
using System;

namespace Melmeto.DirectoryServices
{
    public class DirectoryEntrySearchCompleteEventArgs : EventArgs
    {
        /// <summary>
        /// Being internal, only code in this assembly can create instances.
        /// </summary>
        internal DirectoryEntrySearchCompleteEventArgs(Exception theException,
                                                       bool cancelled,
                                                       bool stopped)
        {
            Exception = theException;
            Cancelled = cancelled;
            Stopped = stopped;
        }

        public bool Cancelled { get; private set; }

        public Exception Exception { get; private set; }

        public bool Stopped { get; private set; }
    }
}
