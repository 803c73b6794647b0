/*
 * A growable list that accepts only ExtensionAssociation items, wrapping the base List* operations
 * with typed signatures. The indexer is read-only, so replacing an entry takes RemoveAt followed
 * by Insert. Each operation goes through NotifyListBase, which raises the list's Changed event and
 * relays edits made to the items themselves.
 */
namespace Melmeto.Compression.Zip.Sfx
{
    using Melmeto.Compression.Zip.Sfx;
    using Melmeto.Compression.Utils.Collections;
    using System.Security.Cryptography;
    using System;

    public class ExtensionAssociationList : NotifyListBase
    {
        internal ExtensionAssociationList()
        {
        }

        internal ExtensionAssociationList(ExtensionAssociationList template)
            : base(template)
        {
        }

        public bool Contains(ExtensionAssociation value)
        {
            return base.ListContains(value);
        }

        public int IndexOf(ExtensionAssociation value)
        {
            return base.ListIndexOf(value);
        }

        public ExtensionAssociation this[int index]
        {
            get
            {
                return (ExtensionAssociation)base.ListGetItem(index);
            }
        }

        public void RemoveAt(int index)
        {
            base.ListRemoveAt(index);
        }

        public void Insert(int index, ExtensionAssociation value)
        {
            base.ListInsert(index, value);
        }

        public void Remove(ExtensionAssociation value)
        {
            base.ListRemove(value);
        }

        public void Clear()
        {
            base.ListClear();
        }

        public int Add(ExtensionAssociation value)
        {
            return base.ListAdd(value);
        }

        /// <summary>
        /// Builds a new ExtensionAssociation from the three strings and adds it, returning the
        /// index the base add reports.
        /// </summary>
        public int Add(string extension, string application, string description)
        {
            return base.ListAdd(new ExtensionAssociation(extension, application, description));
        }

        /// <summary>
        /// Calls Add for each element in array order, so every element passes validation on its own
        /// and raises its own change.
        /// </summary>
        public void AddRange(ExtensionAssociation[] values)
        {
            foreach (ExtensionAssociation association in values)
            {
                this.Add(association);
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
        /// Runs the base checks, then rejects any value that is not an ExtensionAssociation.
        /// </summary>
        protected override void OnValidate(object value)
        {
            base.OnValidate(value);
            if (!(value is ExtensionAssociation))
            {
                throw new ArgumentException("Only ExtensionAssociation types can be added to a ExtensionAssociationList.", "value");
            }
        }
    }
}
