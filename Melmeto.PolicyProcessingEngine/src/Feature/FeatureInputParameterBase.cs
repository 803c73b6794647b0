using System;

namespace Melmeto.PolicyProcessingEngine.Feature
{
    /// <summary>
    /// Basic implementation of a the feature input settings. This class may be overidden in a feature dll.
    /// Additional input settings should be implemented as late-bound properties e.g.:
    /// <code>
    /// public string MySetting { get; set; }
    /// </code>
    /// </summary>
    public abstract class FeatureInputParameterBase : FeatureLateBoundBase, IPPEFeatureInput, IDisposable
    {
        #region Events
        /// <summary>
        /// Handlers are stored in EventRaiser objects and not in plain delegate fields.
        /// </summary>
        public event EventHandler<EventArgs> InputReset
        {
            add { m_InputReset.AddHandler(value); }
            remove { m_InputReset.RemoveHandler(value); }
        }

        public event EventHandler<EventArgs> InputUpdated
        {
            add { m_InputUpdated.AddHandler(value); }
            remove { m_InputUpdated.RemoveHandler(value); }
        }
        #endregion

        #region Fields
        private Common.EventRaiser<EventArgs> m_InputReset = Common.EventRaiser<EventArgs>.Create();
        private Common.EventRaiser<EventArgs> m_InputUpdated = Common.EventRaiser<EventArgs>.Create();
        #endregion

        #region Methods

        /// <summary>
        /// The base Cancel runs first; then listeners are told about the reset, and only after that
        /// are properties marked unmodified, so changes made by handlers are also cleared.
        /// </summary>
        protected override void ResetImpl()
        {
            base.ResetImpl();

            OnInputReset(EventArgs.Empty);
            MarkPropertiesUnmodified();
        }

        /// <summary>
        /// Raises a new instance of the <see cref="InputReset"/> event.
        /// </summary>
        /// <param name="e">An System.EventArgs that contains the event data.</param>
        protected virtual void OnInputReset(EventArgs e)
        {
            m_InputReset.Raise(this, e);
        }

        /// <summary>
        /// Raises a new instance of the <see cref="InputUpdated"/> event.
        /// </summary>
        /// <param name="e">An System.EventArgs that contains the event data.</param>
        protected virtual void OnInputUpdated(EventArgs e)
        {
            m_InputUpdated.Raise(this, e);
        }
        #endregion

        #region Properties

        #endregion

        #region IPPEFeatureInput

        PPEObject IPPEFeatureInput.Instance
        {
            get
            {
                return this;
            }
        }

        #endregion

        #region IDisposable

        private bool m_Disposed;

        /// <summary>
        /// Releases all managed and unmanaged resources of this instance.
        /// <remarks>This method calls the overloaded Dispose() method to handle the disposing of the current instance. A call to Dispose() method should be made if the current instance was declared in a using block.</remarks>
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases all resources used by the current instance.
        /// </summary>
        /// <param name="disposing">If disposing equals true, the method has been called directly or indirectly by a developer’s code. Managed and unmanaged resources can be disposed. </param>
        protected virtual void Dispose(bool disposing)
        {
            // Only sets the flag; derived classes that hold resources override this and call the
            // base.
            m_Disposed = true;
        }

        /// <summary>
        /// Gets a value indicating whether the object has been disposed
        /// </summary>
        protected bool Disposed { get { return m_Disposed; } }
        #endregion


    }


}
