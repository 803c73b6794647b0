/*
 * Holds a description and a file name to open, and raises Changed through INotifyChanges whenever
 * either is set. The constructor stores its arguments without raising the event. The event is
 * implemented explicitly, so it is reachable only through an INotifyChanges reference.
 */
namespace Melmeto.Compression.Zip.Sfx
{
    using System;
    
    public class ProgramGroupItem : INotifyChanges
    {
        private ChangedEventHandler ChangedStorage;
        private string m_description = string.Empty;
        private string m_fileName = string.Empty;

        public ProgramGroupItem(string description, string fileToOpen)
        {
            m_description = description;
            m_fileName = fileToOpen;
        }

        /// <summary>
        /// Each setter raises Changed even when the value is unchanged, so subscribers may see
        /// repeated notifications.
        /// </summary>
        public string Description
        {
            get { return m_description; }
            set { m_description = value; OnChanged(); }
        }

        public string FileToOpen
        {
            get { return m_fileName; }
            set { m_fileName = value; OnChanged(); }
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
