namespace Melmeto.ManagementConsole
{
    using System;
    using System.ComponentModel;
    using Melmeto.ManagementConsole.Advanced;
    using DevExpress.XtraNavBar;
    using Console = Melmeto.ManagementConsole.Advanced.Console;

    /// <summary>
    /// The base class of all Namespace base snap-ins
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public abstract class NamespaceSnapInBase : SnapInBase
    {
        /// <summary>
        /// The <see cref="SnapInImageList"/> that contains all the small images available in the snap-in
        /// </summary>
        SnapInImageList m_SmallImages;

        /// <summary>
        /// Stores whether the snap-in is modified
        /// </summary>
        bool m_IsModified;

        /// <summary>
        /// Stores the instance of the <see cref="Melmeto.ManagementConsole.Advanced.Console"/> object
        /// </summary>
        Console m_Console;

        /// <summary>
        /// Initializes a new instance of the NamespaceSnapInBase class.
        /// </summary>
        protected NamespaceSnapInBase()
        {
            m_SmallImages = new SnapInImageList();
            // Node icons are 16x16, so the list is fixed at that size; images added later are
            // scaled to it by the ImageList.
            m_SmallImages.ImageList.ImageSize = new System.Drawing.Size(16, 16);
            // A new snap-in starts unmodified, so the first Save writes nothing until something
            // sets IsModified.
            m_IsModified = false;
        }

        /// <summary>
        /// Saves the snap-in as part of the console is being saved.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if the snap-in data was successfully saved; otherwise <c>false</c>
        /// </returns>
        internal bool Save()
        {
            bool success = true;

            // An unmodified snap-in is never asked to save and reports success.
            if (IsModified == true)
            {
                // The flag is cleared only when OnSave returns true, so a failed save leaves the
                // snap-in marked as modified and it is tried again on the next console save.
                success = this.OnSave(new SyncStatus());
                if (success == true)
                    this.IsModified = false;
            }

            return success;
        }

        /// <summary>
        /// Used to load custom data into the snap-in when a snap-in is loaded
        /// </summary>
        protected virtual void OnLoadCustomData(AsyncStatus status, byte[] persistanceData)
        {
        }


        /// <summary>
        /// Used to retrieve custom data from the snap-in to be persisted when a snap-in's
        /// host console is being saved
        /// </summary>
        [Obsolete("Use OnSave for custom saving behaviour")]
        protected virtual byte[] OnSaveCustomData(SyncStatus status)
        {
            System.Diagnostics.Trace.WriteLine("OnSaveCustomData");
            // The result of OnSave is discarded here, so this path cannot report a failed save.
            this.OnSave(status);
            // Returning null means there is no separate custom data blob to persist.
            return null;
        }

        /// <summary>
        /// Triggered when a snap-in is asked to save itself
        /// </summary>
        /// <param name="status">The <see cref="SyncStatus"/> that contains the notification to the host that the operation is being performed</param>
        /// <returns>
        /// 	<c>true</c> if the snap-in saved the data successfully; otherwise <c>false</c>
        /// </returns>
        protected virtual bool OnSave(SyncStatus status)
        {
            // The default has nothing to write and reports success, so Save clears IsModified for
            // snap-ins that do not override it.
            return true;
        }

        /// <summary>
        /// Returns or sets a value that indicates if the snap-in has any modifications that need saving
        /// </summary>
        public bool IsModified
        {
            get { return m_IsModified; }
            set
            {
                // Notifications fire only on a real change, so setting the same value twice raises
                // nothing.
                if (m_IsModified != value)
                {
                    string propertyName = GetPropertyName();

                    // The changing notification comes before the field is written and the changed
                    // notification after it, so listeners see the old value and then the new one.
                    PropertyChanging(propertyName);
                    m_IsModified = value;
                    PropertyChanged(propertyName);
                }
            }
        }

        /// <summary>
        /// Returns the <see cref="Melmeto.ManagementConsole.Advanced.Console"/> instance
        /// </summary>
        public Console Console
        {
            get
            {
                // The wrapper is created on first use and then reused, so Host must be available
                // by the time Console is first read.
                if (m_Console == null)
                    m_Console = new Console(Host.Console);
                return m_Console;
            }
        }

        /// <summary>
        /// Returns the collection of images that will be available in the snap-in's nodes
        /// </summary>
        public SnapInImageList SmallImages
        {
            get { return this.m_SmallImages; }
        }

        /// <summary>
        /// Triggered when the user requests that the snap-in should fill the Actions pane
        /// </summary>
        /// <param name="itpActions">The <see cref="NavBarControl"/>  instance that represents the Actions pane</param>
        public abstract void FillActionList(NavBarControl itpActions);

        /// <summary>
        /// Returns the 32x32 icon that should be used in the console when representing this snap-in
        /// </summary>
        public abstract System.Drawing.Icon Icon { get; }
    }
}
