using System;
using System.Collections.Generic;

namespace Melmeto.PolicyProcessingEngine.Feature
{
    /// <summary>
    /// Declares an interface that conforms to being able to host a feature provider.
    /// </summary>
    public interface IPPEFeatureHost : IDisposable
    {
        /// <summary>
        /// Gets the feature visibility this host supports.
        /// </summary>
        FeatureVisibility SupportedFeatureVisibility { get; }

        /// <summary>
        /// Features this instance supports.
        /// </summary>
        /// <returns></returns>
        PPEObjectCollection<Feature> Features { get; }

        /// <summary>
        /// Gets the instance of <see cref="PPEObject"/> that this host stands for.
        /// </summary>
        /// <value>The instance.</value>
        PPEObject Instance { get; }

        /// <summary>
        /// Must be implemented if the host should be allowed to host <see cref="IPPEFeatureProvider"/>
        /// services outside of the scope of the PPE; used for nested hosts.
        /// </summary>
        /// <value>The parent.</value>
        IPPEFeatureHost Parent { get; }

        /// <summary>
        /// Must be implemented if the host should be allowed to host <see cref="IPPEFeatureProvider"/>
        /// services outside of the scope of the PPE; used for nested hosts.
        /// </summary>
        /// <value>The children.</value>
        ICollection<IPPEFeatureHost> Children { get; }
    }
}
