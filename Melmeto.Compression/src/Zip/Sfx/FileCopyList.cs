/*
 * Pairs a list type with its item type: FileCopyList is a growable list that accepts only FileCopy
 * items, and FileCopy holds a source and a destination file name. Each FileCopy raises Changed
 * through INotifyChanges when either name is set. Once a FileCopy is in the list, NotifyListBase
 * relays that event as a change of the list itself.
 */
namespace Melmeto.Compression.Zip.Sfx
{
    using Melmeto.Compression.Zip.Sfx;
    using Melmeto.Compression.Utils.Collections;
    using System.Security.Cryptography;
    using System;

    public class FileCopyList : NotifyListBase
    {
        internal FileCopyList()
        {
        }

        internal FileCopyList(FileCopyList template)
            : base(template)
        {
        }

        public bool Contains(FileCopy value)
        {
            return base.ListContains(value);
        }

        public int IndexOf(FileCopy value)
        {
            return base.ListIndexOf(value);
        }

        /// <summary>
        /// Read-only indexer; to replace an entry, remove it and insert the new one at the same
        /// index.
        /// </summary>
        public FileCopy this[int index]
        {
            get
            {
                return (FileCopy)base.ListGetItem(index);
            }
        }

        public void RemoveAt(int index)
        {
            base.ListRemoveAt(index);
        }

        public void Insert(int index, FileCopy value)
        {
            base.ListInsert(index, value);
        }

        public void Remove(FileCopy value)
        {
            base.ListRemove(value);
        }

        public void Clear()
        {
            base.ListClear();
        }

        public int Add(FileCopy value)
        {
            return base.ListAdd(value);
        }

        /// <summary>
        /// Builds a FileCopy from the two names and adds it, returning the index the base add
        /// reports.
        /// </summary>
        public int Add(string sourceFileName, string destinationFileName)
        {
            return base.ListAdd(new FileCopy(sourceFileName, destinationFileName));
        }

        /// <summary>
        /// Adds each element in array order through Add, so each one is validated and raises a
        /// change separately.
        /// </summary>
        public void AddRange(FileCopy[] values)
        {
            foreach (FileCopy copy in values)
            {
                this.Add(copy);
            }
        }

        public override bool IsFixedSize
        {
            get
            {
                return false;
            }
        }

        public override bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Runs the base checks, then throws ArgumentException for anything that is not a FileCopy.
        /// </summary>
        protected override void OnValidate(object value)
        {
            base.OnValidate(value);
            if (!(value is FileCopy))
            {
                throw new ArgumentException("Only FileCopy types can be added to a FileCopyList.", "value");
            }
        }
    }


    /// <summary>
    /// Holds a source and destination file name; each setter raises Changed, even when the value is
    /// unchanged. The constructor stores both names without raising the event. The event is
    /// implemented explicitly, so it is reachable only through an INotifyChanges reference.
    /// </summary>
    public class FileCopy : INotifyChanges
    {
        private ChangedEventHandler ChangedStorage;
        private string m_sourceFileName = string.Empty;
        private string m_destFileName = string.Empty;

        public FileCopy(string sourceFileName, string destinationFileName)
        {
            m_sourceFileName = sourceFileName;
            m_destFileName = destinationFileName;
        }

        public string SourceFileName
        {
            get { return m_sourceFileName; }
            set { m_sourceFileName = value; OnChanged(); }
        }

        public string DestinationFileName
        {
            get { return m_destFileName; }
            set { m_destFileName = value; OnChanged(); }
        }

        event ChangedEventHandler INotifyChanges.Changed
        {
            add { ChangedStorage += value; }
            remove { ChangedStorage -= value; }
        }

        private void OnChanged()
        {
            if (ChangedStorage != null)
                ChangedStorage(this, EventArgs.Empty);
        }
    }
}
