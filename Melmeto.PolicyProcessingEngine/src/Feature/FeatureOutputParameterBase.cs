using System;
using System.Collections.Generic;

namespace Melmeto.PolicyProcessingEngine.Feature
{
    /// <summary>
    /// A base implementation of a feature output. May be overridden on a feature dll.
    /// Late-bound properties for Output properties should be created The settings must be simple types which can be serialized e.g.:
    /// <code>
    /// public string StringAnswer { get; set; }
    /// public int IntAnswer { get; set; }
    /// </code>
    /// 
    /// </summary>
    public abstract class FeatureOutputParameterBase : FeatureLateBoundBase, IPPEFeatureOutput, IDisposable
    {
        #region Fields
        private Common.EventRaiser<EventArgs> m_OutputAvailable = Common.EventRaiser<EventArgs>.Create();
        private Common.EventRaiser<EventArgs> m_OutputReset = Common.EventRaiser<EventArgs>.Create();
        #endregion

        #region Events

        public event EventHandler<EventArgs> OutputAvailable
        {
            add { m_OutputAvailable.AddHandler(value); }
            remove { m_OutputAvailable.RemoveHandler(value); }
        }

        public event EventHandler<EventArgs> OutputReset
        {
            add { m_OutputReset.AddHandler(value); }
            remove { m_OutputReset.RemoveHandler(value); }
        }
        #endregion

        #region Methods
        private void InternalSetOutput(IDictionary<string, object> propertyValues)
        {
            // Existing output is reset before any new value is applied, so properties left out of
            // the dictionary do not keep stale answers from the last run.
            ResetImpl();

            foreach (string propertyName in propertyValues.Keys)
            {
                // Each name must be a writable property or the indexer throws; values assigned
                // before that point stay set.
                this[propertyName] = propertyValues[propertyName];
            }
        }

        /// <summary>
        /// This does not call the base, so Cancel from FeatureLateBoundBase is not run for outputs.
        /// </summary>
        protected override void ResetImpl()
        {
            OnOutputReset(EventArgs.Empty);
        }
        /// <summary>
        /// Checks if the answer is available and raises the OutputAvailable event if so.
        /// </summary>
        protected void CheckOutputAvailable()
        {
            // The event is raised only when the derived class reports an answer, so calling this
            // repeatedly can raise it more than once.
            if (IsOutputAvailable)
            {
                OnOutputAvailable(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raises a new <see cref="OutputAvailable"/> event.
        /// </summary>
        /// <param name="e">An System.EventArgs that contains the event data.</param>
        protected virtual void OnOutputAvailable(EventArgs e)
        {
            m_OutputAvailable.Raise(this, e);
        }

        /// <summary>
        /// Raises a new <see cref="OutputReset"/> event.
        /// </summary>
        /// <param name="e">An System.EventArgs that contains the event data.</param>
        protected virtual void OnOutputReset(EventArgs e)
        {
                m_OutputReset.Raise(this, e);
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets a value indicating whether the Output is currently available.
        /// </summary>
        public bool IsOutputAvailable
        {
            get { return OutputAvailableImpl; }
        }

        /// <summary>
        /// Implement in derived class to supply the value of IsOutputAvailable e.g. Output is answered when answer is not null.
        /// </summary>
        protected abstract bool OutputAvailableImpl { get; }

        #endregion

        #region IPPEFeatureOutput

        public PPEObject Instance
        {
            get
            {
                return this;
            }
        }
        /// <summary>
        /// Sets the Output result of a Feature.
        /// </summary>
        /// <exception cref="ArgumentNullException"></exception>
        /// <param name="propertyValues">A dictionary of property name and value</param>
        public void SetOutput(IDictionary<string, object> propertyValues)
        {
            if (propertyValues == null)
            {
                throw new ArgumentNullException("propertyValues");
            }
            // Writes happen while paused, and the previous paused state is restored even when a
            // property name is rejected.
            var initial = Paused;
            Paused = true;
            try
            {
                InternalSetOutput(propertyValues);
            }
            finally
            {
                Paused = initial;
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
            m_Disposed = true;
        }

        /// <summary>
        /// Gets a value indicating whether the object has been disposed
        /// </summary>
        protected bool Disposed { get { return m_Disposed; } }
        #endregion


    }
}
