using System;

namespace Melmeto.PolicyProcessingEngine.Feature
{
    /// <summary>
    /// Declares the behavior of a generic object that hosts a <see cref="FeatureDeclaration"/> object.
    /// </summary>
    public interface IPPEFeatureProvider : IPPEInitialize<FeatureProviderDeclaration>
    {
        /// <summary>
        /// Gets the custom visibility.
        /// </summary>
        /// <value>The visibility.</value>
        [Obsolete("This property has been deprecated.  Please use the FeatureLocation property")]
        FeatureVisibility Visibility { get; }

        /// <summary>
        /// Returns the container element type of this feature provider - when a feature provider with
        /// a node as a location is initialized and added to the Policy Processing Engine, this
        /// functionality will be automatically made available to the policy node or connector
        /// implementation.  This property will default to <see cref="FeatureVisibility.Policy"/>
        /// for pre-PPE version = 2.0.  The object in question must implement <see cref="IPPEFeatureProvider"/>
        /// and <see cref="IPPEInitialize{T}"/> with respect for <see cref="FeatureDeclaration"/>.
        /// </summary>
        /// <value>The location.</value>
        FeatureVisibility Location { get; }

        /// <summary>
        /// Creates an implementation given an instance of PPEObject - run-time instance of
        /// an expected declaration in addition to this implementation.
        /// </summary>
        /// <returns></returns>
        IPPEFeatureImplementation CreateFeatureImplementation(IPPEFeatureHost parent);

        /// <summary>
        /// Returns the matching <see cref="FeatureDeclaration"/> type for this
        /// <see cref="IPPEFeatureProvider"/> and the <paramref name="parent"/>.
        /// </summary>
        /// <returns></returns>
        FeatureDeclaration FindFeature(IPPEFeatureHost parent);
    }
}
