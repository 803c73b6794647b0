using System;
using Melmeto.Common;

namespace Melmeto.Diagnostics.Persistance
{
    /// <summary>
    /// New persistant operation event arguments.
    /// </summary>
    [Serializable]
    public class NewPersistantOperationEventArgs : NewOperationEventArgs
    {
        /// <summary>
        /// Constructor for use in deserialisation.
        /// </summary>
        public NewPersistantOperationEventArgs() {}
        /// <summary>
        /// Constructor for use in operational construction.
        /// </summary>
        /// <param name="operation">The operation being constructed.</param>
        /// <param name="row">The row number of the Operation within the persistance context.</param>
        public NewPersistantOperationEventArgs(Operation operation, int row) : base(operation)
        {
            // Row is the zero-based position at which the operation was added to the persistence
            // list.
            m_row = row;
        }

        private int m_row = 0;
        /// <summary>
        /// The row number of the Operation within the persistance context.
        /// </summary>
        public int Row
        {
            get { return m_row; }
            set { m_row = value; }
        }
    }
}
