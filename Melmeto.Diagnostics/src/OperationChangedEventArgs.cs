using System;
using Melmeto.Common;

namespace Melmeto.Diagnostics
{
    /// <summary>
    /// Operation Changed events
    /// </summary>
    /// <remarks>
    /// Raised whenever the Caption or CurrentState of an Operation is set.
    /// </remarks>
    [Serializable]
    public class OperationChangedEventArgs : MelmetoEventArgs
    {
        /// <summary>
        /// Constructor for use in deserialisation.
        /// </summary>
        public OperationChangedEventArgs() {}
        internal OperationChangedEventArgs(Operation operation)
        {
            // Internal, so only this assembly raises these events with an operation attached.
            m_Operation = operation;
        }

        private Operation m_Operation = null;
        /// <summary>
        /// The Operation which has changed.
        /// </summary>
        public Operation Operation
        {
            get { return m_Operation; }
            set { m_Operation = value;}
        }
    }
}
