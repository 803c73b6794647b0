using System;
using Melmeto.Common;

namespace Melmeto.Diagnostics
{
    /// <summary>
    /// Operation Completion event arguments.
    /// </summary>
    [Serializable]
    public class OperationCompleteArgs : MelmetoEventArgs
    {
        /// <summary>
        /// Constructor for former use in deserialisation.
        /// </summary>
        public OperationCompleteArgs() { }
        internal OperationCompleteArgs(Operation operation)
        {
            // Internal, so completion arguments carrying an operation are created only within this
            // assembly.
            m_operation = operation;
        }

        private Operation m_operation = null;
        /// <summary>
        /// The Operation about which argument is constructed.
        /// </summary>
        public Operation Operation
        {
            get { return m_operation; }
            set { m_operation = value; }
        }
    }
}
