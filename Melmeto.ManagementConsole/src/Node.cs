namespace Melmeto.ManagementConsole
{
    using System;
    using System.Diagnostics;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using Melmeto.Common;

    /// <summary>
    /// Represents a node in the snap-in's namespace
    /// </summary>
    /// <remarks>This is the base class for all nodes in the snap-in</remarks>
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public abstract class Node : INotifyPropertyChanged
    {
        string m_DisplayName;
        NamespaceSnapInBase m_SnapIn;

        EventRaiser<PropertyChangedEventArgs> m_PropertyChanged;

        /// <summary>
        /// Initializes a new instance of the Node class.
        /// </summary>
        protected Node()
        {
            // The raiser is created before anything else so the event accessors work even if a
            // later step throws.
            m_PropertyChanged = EventRaiser<PropertyChangedEventArgs>.Create();

            m_DisplayName = String.Empty;

            // A node can only be built while a namespace snap-in is the current SnapInInstance;
            // otherwise construction fails.
            m_SnapIn = SnapInBase.SnapInInstance as NamespaceSnapInBase;
            if (m_SnapIn == null)
                throw new InvalidOperationException("Snap-in unavailable");
        }

        /// <summary>
        /// Raises the PropertyChanged event
        /// </summary>
        void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            m_PropertyChanged.Raise(this, e);
        }

        /// <summary>
        /// Called by the property setter that is calling this method to notify that a property has been set
        /// </summary>
        /// <remarks>
        /// The parameterless overload that is called by the property setter,
        /// calls this overload with the name of the property being set
        /// </remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void PropertyChanged()
        {
            // Frame 1 is the method that called this one, and the property name is read from its
            // method name.
            StackTrace trace = new StackTrace();
            // Substring(4) drops the "set_" prefix of a setter, so "set_DisplayName" becomes
            // "DisplayName". This works only when called directly from a property setter; from any
            // other method the name is wrong, and a caller name shorter than four characters
            // throws.
            PropertyChanged(trace.GetFrame(1).GetMethod().Name.Substring(4));
        }

        /// <summary>
        /// Called by the property setter that is calling this method to notify that a property has been set
        /// </summary>
        /// <param name="propertyName">The name of the property being set</param>
        /// <remarks>This is the overload that raises the PropertyChanged event</remarks>
        protected void PropertyChanged(string propertyName)
        {
            this.OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Returns or sets the displayname of the node
        /// </summary>
        public virtual string DisplayName
        {
            get
            {
                return m_DisplayName;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Unlike the other setters, this raises a notification even when the value is
                // unchanged.
                m_DisplayName = value;

                this.PropertyChanged();
            }
        }

        /// <summary>
        /// Triggered when the value of a property has been set successfully
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add
            {
                // Each handler is wrapped in a new delegate, so removing it depends on the raiser
                // matching wrappers by their target and method.
                m_PropertyChanged.AddHandler(new EventHandler<PropertyChangedEventArgs>(value.Invoke));
            }
            remove
            {
                m_PropertyChanged.RemoveHandler(new EventHandler<PropertyChangedEventArgs>(value.Invoke));
            }
        }

        /// <summary>
        /// Returns the instance of the snap-in to which the node belongs
        /// </summary>
        public NamespaceSnapInBase SnapIn
        {
            get
            {
                return m_SnapIn;
            }
        }
        
        /// <summary>
        /// Returns the 16x16 icon that should be used in the console when representing this node
        /// </summary>
        public abstract System.Drawing.Icon Icon { get; }

        /// <summary>
        /// Returns the tooltip that should be displayed to the user when the user hovers over this node in a views pane, if the active view
        /// has been set to show tooltips
        /// </summary>
        public abstract string Tooltip { get; }

        /// <summary>
        /// Returns the name of the node that should be used to identify it in the Path
        /// </summary>
        public abstract string NodeName { get; }
    }
}
