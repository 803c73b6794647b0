/*
 * A list base that raises a single Changed event for any change to its contents, including edits
 * made inside its items. Each insert, remove, set and clear raises Changed once the base operation
 * completes. Items that implement INotifyChanges are hooked to OnItemChanged when they enter the
 * list and unhooked when they leave, so an edit to a stored item is reported as a change of the
 * list.
 */
namespace Melmeto.Compression.Zip.Sfx
{
    using Melmeto.Compression.Zip.Sfx;
    using Melmeto.Compression.Utils.Collections;
    using System.Security.Cryptography;
    using System;
    
    public class NotifyListBase : ListBase, INotifyChanges
    {
        private ChangedEventHandler ChangedStorage;

        internal NotifyListBase()
        {
        }

        internal NotifyListBase(NotifyListBase template)
            : base(template)
        {
        }

        event ChangedEventHandler INotifyChanges.Changed
        {
            add
            {
                this.ChangedStorage += value;
            }
            remove
            {
                this.ChangedStorage -= value;
            }
        }

        private void OnChanged()
        {
            if (this.ChangedStorage != null)
            {
                this.ChangedStorage(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Handler attached to every stored item that implements INotifyChanges; it re-raises the
        /// change as the list's own Changed event.
        /// </summary>
        internal void OnItemChanged(object sender, EventArgs e)
        {
            this.OnChanged();
        }

        /// <summary>
        /// Subscribes to the new item before raising Changed, so later edits to that item are also
        /// reported.
        /// </summary>
        protected override void OnInsertComplete(int index, object value)
        {
            INotifyChanges changes = value as INotifyChanges;
            if (changes != null)
            {
                changes.Changed += new ChangedEventHandler(this.OnItemChanged);
            }
            this.OnChanged();
        }

        /// <summary>
        /// Unsubscribing with a new delegate works because delegates compare equal by target and
        /// method, so the item stops notifying this list.
        /// </summary>
        protected override void OnRemoveComplete(int index, object value)
        {
            INotifyChanges changes = value as INotifyChanges;
            if (changes != null)
            {
                changes.Changed -= new ChangedEventHandler(this.OnItemChanged);
            }
            this.OnChanged();
        }

        /// <summary>
        /// Detaches every current item before the base clears them, so items removed by Clear no
        /// longer notify this list.
        /// </summary>
        protected override void OnClear(ref bool cancel)
        {
            foreach (object obj2 in this.Array)
            {
                INotifyChanges changes = obj2 as INotifyChanges;
                if (changes != null)
                {
                    changes.Changed -= new ChangedEventHandler(this.OnItemChanged);
                }
            }
            this.OnChanged();
        }

        /// <summary>
        /// Moves the subscription from the replaced value to the new one before raising Changed,
        /// keeping exactly the stored items hooked.
        /// </summary>
        protected override void OnSetComplete(int index, object oldValue, object newValue)
        {
            INotifyChanges changes = oldValue as INotifyChanges;
            if (changes != null)
            {
                changes.Changed -= new ChangedEventHandler(this.OnItemChanged);
            }
            changes = newValue as INotifyChanges;
            if (changes != null)
            {
                changes.Changed += new ChangedEventHandler(this.OnItemChanged);
            }
            this.OnChanged();
        }
    }
}
