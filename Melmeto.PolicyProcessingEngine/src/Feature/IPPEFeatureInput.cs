using System;
using Melmeto.DirectoryServices;

namespace Melmeto.PolicyProcessingEngine.Feature
{
    /// <summary>
    /// Defines an interface for a class that is to be provided as part of a 
    /// <see cref="FeatureProviderDeclaration"/>.
    /// </summary>
    public interface IPPEFeatureInput
    {
        /// <summary>
        /// Notification that the values in this input interface has been reset to normal.
        /// </summary>
        event EventHandler<EventArgs> InputReset;

        /// <summary>
        /// Resets this instance to source input.
        /// </summary>
        void Reset();

        /// <summary>
        /// This indexer gets and sets input values by property name. InputUpdated reports changes
        /// to them.
        /// </summary>
        object this[string property] { get; set;}
        PPEObject Instance { get; }
        event EventHandler<EventArgs> InputUpdated;
    }
}
