/*
 * Holds a title and an item list, and raises its own Changed when the title is set or when the
 * item list raises Changed. The constructor subscribes to the list, so changes made through Items
 * reach the group's subscribers without any further wiring.
 */
namespace Melmeto.Compression.Zip.Sfx
{
    using System;
    
    public class ProgramGroup : INotifyChanges
    {
        private ChangedEventHandler ChangedStorage;
        private string m_title = string.Empty;
        /// <summary>
        /// The list is created with the group and exposed only through the read-only Items
        /// property, so the subscription made in the constructor stays attached to it.
        /// </summary>
        private ProgramGroupItemList m_itemList = new ProgramGroupItemList();

        public ProgramGroup(string title)
        {
            m_title = title;
            ((INotifyChanges)m_itemList).Changed +=new ChangedEventHandler(ListChanged);
        }

        public string Title
        {
            get { return m_title; }
            set { m_title = value; OnChanged(); }
        }

        public ProgramGroupItemList Items
        {
            get { return m_itemList; }
        }

        private void ListChanged(object sender, EventArgs e)
        {
            OnChanged();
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
