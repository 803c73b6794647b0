namespace Melmeto.ManagementConsole
{
    using System;

    /// <summary>
    /// Provides data for an event raised by a <see cref="ScopeNode"/> instance
    /// </summary>
    public class ScopeNodeEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the ScopeNodeEventArgs class.
        /// </summary>
        /// <param name="node"></param>
        public ScopeNodeEventArgs(ScopeNode node)
        {
            // Node is set only here, so it is fixed for the life of the arguments object.
            this.Node = node;
        }

        /// <summary>
        /// Returns or sets the <see cref="ScopeNode"/> instance that caused the relevant event
        /// </summary>
        public ScopeNode Node { get; private set; }
    }
}
