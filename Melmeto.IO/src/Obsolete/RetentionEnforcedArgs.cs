using System;
using Melmeto.Common;

namespace Melmeto.IO.Obsolete
{
    /// <summary>
    /// Arguments for the retention enforced event
    /// </summary>
    [Serializable]
    [Obsolete]
    public class RetentionEnforcedArgs<TRec> : MelmetoEventArgs where TRec : class, new()
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public RetentionEnforcedArgs()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="isamStream">IndexedIsamStream affected</param>
        public RetentionEnforcedArgs(IIndexedSequentialStream<TRec> isamStream)
        {
            // The stream may be null when the parameterless constructor is used; handlers should
            // check Stream.
            m_isamStream = isamStream;
        }

        /// <summary>
        /// IndexedIsamStream where enforcement occurred
        /// </summary>
        public IIndexedSequentialStream<TRec> Stream
        {
            get
            {
                return m_isamStream;
            }
            set
            {
                m_isamStream = value;
            }
        }

        /// <summary>
        /// Holds a reference to the stream, not a copy, so handlers see its live state.
        /// </summary>
        private IIndexedSequentialStream<TRec> m_isamStream;
    }
}
