namespace Melmeto.ManagementConsole
{
    /// <summary>
    /// Represents a Snap-in that is a Namespace snap-in
    /// </summary>
    public abstract class SnapIn : NamespaceSnapInBase
    {
        /// <summary>
        /// Stores the <see cref="ScopeNode"/> instance that is the RootNode of the snap-in
        /// </summary>
        ScopeNode m_RootNode;

        /// <summary>
        /// Initializes a new instance of the SnapIn class.
        /// </summary>
        protected SnapIn()
        {
            // A snap-in starts without a root node. The initialization wizard hook covers the case
            // where the root is still null after loading.
            m_RootNode = null;
        }

        /// <summary>
        /// Triggered if the snap-in's RootNode is null after the customizations are read from the persistence storage and the console
        /// is being opened/loaded. This overload allows the snap-in author to display the wizard to create the root node
        /// for the snap-in.
        /// </summary>
        protected virtual bool OnShowInitializationWizard()
        {
            // The default has no wizard to show and returns true.
            return true;
        }

        /// <summary>
        /// Returns or sets the root node of the snap-in
        /// </summary>
        public ScopeNode RootNode
        {
            get { return m_RootNode; }
            set
            {
                // PropertyChanging and PropertyChanged fire only on a real change, in that order
                // around the write, the same as IsModified.
                if (m_RootNode != value)
                {
                    string propertyName = GetPropertyName();

                    PropertyChanging(propertyName);
                    m_RootNode = value;
                    PropertyChanged(propertyName);
                }
            }
        }
    }
}
