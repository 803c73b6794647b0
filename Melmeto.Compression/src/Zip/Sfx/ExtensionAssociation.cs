/*
 * Holds an extension, an application and a description string, and raises Changed through
 * INotifyChanges whenever one of them is set. The constructor stores its arguments without raising
 * the event or checking them for null.
 */
namespace Melmeto.Compression.Zip.Sfx
{
    using System;
    
    public class ExtensionAssociation : INotifyChanges
    {
        private ChangedEventHandler ChangedStorage;
        private string m_extension = string.Empty;
        private string m_application = string.Empty;
        private string m_description = string.Empty;

        public ExtensionAssociation(string extension, string application, string description)
        {
            this.m_extension = extension;
            this.m_application = application;
            this.m_description = description;
        }

        public string Extension
        {
            get
            {
                return this.m_extension;
            }
            // Raises Changed on every assignment, even when the new value equals the old one.
            set
            {
                this.m_extension = value;
                this.OnChanged();
            }
        }

        public string Application
        {
            get
            {
                return this.m_application;
            }
            set
            {
                this.m_application = value;
                this.OnChanged();
            }
        }

        public string Description
        {
            get
            {
                return this.m_description;
            }
            set
            {
                this.m_description = value;
                this.OnChanged();
            }
        }

        /// <summary>
        /// Implemented explicitly, so subscribers must reach the event through an INotifyChanges
        /// reference; owning lists subscribe this way to relay item edits.
        /// </summary>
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
    }
}
