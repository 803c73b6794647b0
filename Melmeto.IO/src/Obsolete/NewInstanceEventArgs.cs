using System;
using Melmeto.Common;

namespace Melmeto.IO.Obsolete
{
    /// <summary>
    /// Arguments for NewInstance event
    /// </summary>
    [Serializable]
    [Obsolete]
    public class NewInstanceEventArgs : MelmetoEventArgs
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public NewInstanceEventArgs()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="r">Reason for transition</param>
        public NewInstanceEventArgs(RolloverMetrics.enumRolloverResult r)
        {
            // The reason passed here is what handlers read through Reason.
            m_reason = r;
        }

        /// <summary>
        /// Reason for transition
        /// </summary>
        public RolloverMetrics.enumRolloverResult Reason
        {
            get
            {
                return m_reason;
            }
            set
            {
                m_reason = value;
            }
        }

        /// <summary>
        /// Defaults to the enum's zero value when the parameterless constructor is used.
        /// </summary>
        private RolloverMetrics.enumRolloverResult m_reason;
    }
}
