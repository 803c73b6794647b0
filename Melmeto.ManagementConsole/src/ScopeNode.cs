namespace Melmeto.ManagementConsole
{
    using System;
    using Melmeto.Common;

    /// <summary>
    /// Represents a scope node in the <see cref="SnapIn"/>'s namespace
    /// </summary>
    /// <remarks>This is a node that will show up in the Scope pane</remarks>
    public class ScopeNode : Node
    {
        bool m_HideExpandIcon;

        ScopeNodeCollection m_Children;
        ActionsPaneItemCollection m_ActionsPanelItems;
        ViewDescriptionCollection m_ViewDescriptions;
        ScopeNode m_Parent;

        bool m_IsExpanded;

        /// <summary>
        /// Triggered by the framework when this node gets selected
        /// </summary>
        public event EventHandler<EventArgs> Selected
        {
            add
            {
                m_Selected.AddHandler(value);
            }
            remove
            {
                m_Selected.RemoveHandler(value);
            }
        }

        /// <summary>
        /// Synchronous mode means Select returns only after every Selected handler has run.
        /// </summary>
        EventRaiser<EventArgs> m_Selected = EventRaiser<EventArgs>.Create(EventRaiserMode.Synchronous);

        /// <summary>
        /// Initializes a new instance of the ScopeNode class.
        /// </summary>
        public ScopeNode()
            : this(false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the ScopeNode class with a option to set this node and all its children to not show an
        /// expand icon, regardless of whether or not it has children.
        /// </summary>
        /// <param name="hideExpandIcon">true to make this node and all its children (with no Children of their own) not show an expand icon; false otherwise.</param>
        public ScopeNode(bool hideExpandIcon)
        {
            m_HideExpandIcon = hideExpandIcon;

            m_Children = new ScopeNodeCollection();
            // Setting ContainerNode makes every child added later take this node as its Parent.
            m_Children.ContainerNode = this;
            m_ActionsPanelItems = new ActionsPaneItemCollection();
            // The view collection is created lazily on first read of ViewDescriptions.
            m_ViewDescriptions = null;
            m_Parent = null;
            // A new node starts expanded.
            m_IsExpanded = true;
        }

        /// <summary>
        /// Used to control whether or not to display the expand button on the node.
        /// </summary>
        internal bool HideExpandIcon
        {
            get { return m_HideExpandIcon; }
        }

        /// <summary>
        /// Triggered by the framework when this node gets selected
        /// </summary>
        protected virtual void OnSelected(EventArgs e)
        {
            m_Selected.Raise(this, e);
        }

        /// <summary>
        /// Returns the collection of children available to the node
        /// </summary>
        public ScopeNodeCollection Children
        {
            get
            {
                return m_Children;
            }
        }

        /// <summary>
        /// Returns the collection of ActionPaneItems that will be available in the task's panel
        /// </summary>
        public ActionsPaneItemCollection ActionsPaneItems
        {
            get
            {
                return m_ActionsPanelItems;
            }
        }

        /// <summary>
        /// Returns or sets the collection of view descriptions available for the node
        /// </summary>
        public ViewDescriptionCollection ViewDescriptions
        {
            get
            {
                // Reading never returns null; the first read creates an empty collection.
                return (m_ViewDescriptions ?? (m_ViewDescriptions = new ViewDescriptionCollection()));
            }
            set
            {
                if (m_ViewDescriptions != value)
                {
                    ViewDescriptionCollection oldValue = m_ViewDescriptions;

                    bool needsRaisesListChangedEventReset = false;

                    // With no current collection, the given one is adopted as is. Otherwise its
                    // items are copied into the existing instance, so anything holding the old
                    // reference sees the new contents.
                    if (oldValue == null)
                        m_ViewDescriptions = value;
                    else
                    {
                        needsRaisesListChangedEventReset = oldValue.RaisesListChangedEvents;
                        // List change events are switched off during Clear and AddRange so
                        // listeners do not get one event per item, and the finally block puts the
                        // earlier setting back even if the copy throws.
                        oldValue.RaisesListChangedEvents = false;
                        try
                        {
                            oldValue.Clear();

                            // Assigning null while a collection exists reaches AddRange with null.
                            oldValue.AddRange(value);
                        }
                        finally
                        {
                            oldValue.RaisesListChangedEvents = needsRaisesListChangedEventReset;
                        }
                    }

                    PropertyChanged();
                }
            }
        }

        /// <summary>
        /// Returns the parent of the scope node
        /// </summary>
        public ScopeNode Parent
        {
            get { return m_Parent; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal set
            {
                if (m_Parent != value)
                {
                    m_Parent = value;

                    // Parent is set only by ScopeNodeCollection, and a notification is raised only
                    // when it actually changes.
                    PropertyChanged();
                }
            }
        }

        /// <summary>
        /// Returns the 16x16 icon that should be used in the console when representing this node
        /// </summary>
        public override System.Drawing.Icon Icon
        {
            get { return null; }
        }

        /// <summary>
        /// Due to us not using TIP tooltips, a tooltip cannot return null.
        /// </summary>
        public override string Tooltip
        {
            // An empty string instead of null, because callers expect a tooltip value to be
            // present.
            get { return String.Empty; }
        }

        /// <summary>
        /// Returns the node name, which is the same as the display name.
        /// </summary>
        public override string NodeName
        {
            // NodeName follows DisplayName, so renaming a node changes its identity in the Path.
            get { return this.DisplayName; }
        }

        /// <summary>
        /// Returns or sets a value that indicates whether this node should be shown 
        /// with all the children nodes expanded
        /// </summary>
        public bool IsExpanded
        {
            get { return m_IsExpanded; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                if (m_IsExpanded != value)
                {
                    m_IsExpanded = value;
                    PropertyChanged();
                }
            }
        }

        /// <summary>
        /// Selects the node in the scope pane
        /// </summary>
        public void Select()
        {
            // Select raises Selected synchronously; any change to the pane comes only from the
            // handlers.
            this.OnSelected(EventArgs.Empty);
        }
    }
}
