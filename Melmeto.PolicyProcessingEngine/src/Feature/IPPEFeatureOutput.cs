using System;
using System.Collections.Generic;

namespace Melmeto.PolicyProcessingEngine.Feature
{
    /// <summary>
    /// Defines an interface for the output values of a feature.
    /// </summary>
    public interface IPPEFeatureOutput
    {
        /// <summary>
        /// OutputAvailable and OutputReset pair with SetOutput and Reset. IsOutputAvailable reports
        /// the current state.
        /// </summary>
        event EventHandler<EventArgs> OutputAvailable;
        event EventHandler<EventArgs> OutputReset;
        object this[string propertyName] { get; set; }
        bool IsOutputAvailable { get; }
        PPEObject Instance { get; }
        void Reset();
        /// <summary>
        /// This sets several output values at once, keyed by property name.
        /// </summary>
        void SetOutput(IDictionary<string, object> propertyValues);
    }
}
