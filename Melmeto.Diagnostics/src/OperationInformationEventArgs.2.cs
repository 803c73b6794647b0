using System;
using System.Text;
using Melmeto.Common;

namespace Melmeto.Diagnostics
{
    /// <summary>
    /// Event arguments for the Information event on Operation
    /// </summary>
    [Serializable]
    public class OperationInformationEventArgs : MelmetoEventArgs
    {

        /// <summary>
        /// Constructor for use in deserialisation.
        /// </summary>
        public OperationInformationEventArgs() {}

        internal OperationInformationEventArgs(OperationDetail details)
        {
            // Holds only the new detail that was added, not the whole operation.
            m_details = details;
        }

        private OperationDetail m_details;
        /// <summary>
        /// The Operation Detail information which has changed.
        /// </summary>
        public OperationDetail Details
        {
            get { return m_details; }
            set { m_details = value;}
        }

        /// <summary>
        /// String representation of the detail.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Throws NullReferenceException if Details was never set, as with the parameterless
            // constructor.
            StringBuilder returnValue = new StringBuilder();

            //Messy call will automatically go to correct hierarchy of details
            Details.ToString(returnValue, string.Empty);

            return returnValue.ToString();
        }

    }
}
