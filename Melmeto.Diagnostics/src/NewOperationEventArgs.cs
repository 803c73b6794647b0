using System;
using Melmeto.Common;

namespace Melmeto.Diagnostics
{
    /// <summary>
    /// Construction event arguments - includes the operation being constructed.
    /// </summary>
    [Serializable]
    public class NewOperationEventArgs : MelmetoEventArgs
    {
        /// <summary>
        /// The constructor to use when deserialising the operation.
        /// </summary>
        public NewOperationEventArgs() {}
        /// <summary>
        /// Constructor to use when constructing the event args.
        /// </summary>
        /// <param name="Operation">The Operation being constructed.</param>
        public NewOperationEventArgs(Operation Operation)
        {
            // The parameter name hides the type name, so this assignment stores the argument.
            m_operation = Operation;
        }

        private Operation m_operation = null;
        /// <summary>
        /// The Operation instance being constructed.
        /// </summary>
        public Operation Operation
        {
            get { return m_operation; }
            set
            { m_operation = value;
            }
        }
    }
}
