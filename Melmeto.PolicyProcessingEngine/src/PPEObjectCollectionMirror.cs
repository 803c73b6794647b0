/*
 * Keeps a PPEObject-typed collection in step with a typed PPEObjectCollection<T> by subscribing to
 * that collection's change events in the constructor. Adds are inserted here at the source's
 * index, single and range removals are removed here, and a rebuild clears this collection. The
 * constructor copies nothing from the source, so only changes made after construction are
 * mirrored.
 */
using System;
using System.Collections.Generic;
using Melmeto.DirectoryServices;
using Melmeto.Diagnostics;

namespace Melmeto.PolicyProcessingEngine
{
    public class PPEObjectCollectionMirror<T> : PPEObjectCollection<PPEObject>
        where T : PPEObject
    {
        public PPEObjectCollectionMirror(PPEObjectCollection<T> mirroredCollection)
            : base()
        {
            mirroredCollection.ObjectAdded += new PPEObjectCollection<T>.ObjectAddedHandler(mirroredCollection_ObjectAdded);
            mirroredCollection.ObjectRemoved += new PPEObjectCollection<T>.ObjectRemovedHandler(mirroredCollection_ObjectRemoved);
            mirroredCollection.RangeRemoved += new PPEObjectCollection<T>.RangeRemovedHandler(mirroredCollection_RangeRemoved);
            mirroredCollection.Rebuild += new PPEObjectCollection<T>.RebuildHandler(mirroredCollection_Rebuild);
        }

        private void mirroredCollection_Rebuild(object sender, EventArgs eventArgs)
        {
            // A rebuild only empties the mirror; nothing here copies the source's new contents
            // back in.
            Clear();
        }
        void mirroredCollection_RangeRemoved(object sender, PPECollectionRangeEventArgs<T> eventArgs)
        {
            // The items are upcast into a new List<PPEObject> because RemoveRange works with the
            // base element type.
            List<PPEObject> rangeToRemove = new List<PPEObject>();
            foreach (T obj in eventArgs.Items)
            {
                PPEObject item = (PPEObject) obj;
                rangeToRemove.Add(item);
            }
            this.RemoveRange(rangeToRemove);
        }

        void mirroredCollection_ObjectRemoved(object sender, PPECollectionChangeEventArgs eventArgs)
        {
            this.Remove(eventArgs.Object);
        }

        void mirroredCollection_ObjectAdded(object sender, PPECollectionChangeEventArgs eventArgs)
        {
            // Inserting at the source's index keeps the positions aligned only while both
            // collections hold the same sequence.
            this.Insert(eventArgs.Index, eventArgs.Object);
        }
    }
}
