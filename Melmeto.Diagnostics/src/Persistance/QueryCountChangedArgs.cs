using System;
using Melmeto.Common;

namespace Melmeto.Diagnostics.Persistance
{
    /// <summary>
    /// Query count changed event args -- updates the number of results read
    /// </summary>
    [Serializable]
    public class QueryCountChangedArgs : MelmetoEventArgs
    {
        /// <summary>
        /// Constructor for deserialisation only
        /// </summary>
        public QueryCountChangedArgs() {}

        /// <summary>
        /// Constructor to use to specify a count size when constructing event args.
        /// </summary>
        /// <param name="count">The count value.</param>
        public QueryCountChangedArgs(int count)
        {
            // Set through the property so that any later validation in the setter also applies
            // here.
            Count = count;
        }

        private int m_count;
        /// <summary>
        /// Gets or sets the number of results.
        /// </summary>
        public int Count
        {
            get { return m_count; }
            set { m_count = value; }
        }
    }
}
