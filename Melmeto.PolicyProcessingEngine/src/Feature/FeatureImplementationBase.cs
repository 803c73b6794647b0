/*
 * Base for the executable part of a feature: Initialize stores the declaration, the host assigns
 * Feature, and Execute runs the derived ExecuteImpl only once Feature is set.
 * FindAssociatedFeature resolves the Feature that goes with an owner object. An owner that is not
 * a host is simply cast to Feature. A host owner is walked up its Parent chain to the nearest
 * Connector-visibility host, and that host's Features are searched for one whose provider ID
 * matches the declaration.
 */
using System.Linq;

using Melmeto.Diagnostics;
using Melmeto.Common;

namespace Melmeto.PolicyProcessingEngine.Feature
{
    /// <summary>
    /// Basic implementation of IPPEFeatureImplementation
    /// </summary>
    public abstract class FeatureImplementationBase : IPPEFeatureImplementation, IPPEInitialize<FeatureDeclaration>
    {
        #region Fields
        private FeatureDeclaration m_Declaration;
        private Feature m_Feature;
        #endregion

        #region Methods

        /// <summary>
        /// Executes the operation implemented by the feature.
        /// </summary>
        protected abstract void ExecuteImpl();

        /// <summary>
        /// Follows Parent links upward, starting with host itself, until a host whose
        /// SupportedFeatureVisibility is Connector is found; returns null if the chain ends first
        /// or if host is null.
        /// </summary>
        private IPPEFeatureHost GetConnector(IPPEFeatureHost host)
        {
            IPPEFeatureHost connector = host;

            while (connector != null && connector.SupportedFeatureVisibility != FeatureVisibility.Connector)
            {
                connector = connector.Parent;
            }

            return connector;
        }

        /// <summary>
        /// Returns null when owner is neither an IPPEFeatureHost nor a Feature. The host branch
        /// needs Initialize to have set Declaration and needs a Connector host somewhere up the
        /// chain.
        /// </summary>
        protected Feature FindAssociatedFeature(PPEObject owner)
        {
            Feature ownerFeature = null;

            IPPEFeatureHost ownerFeatureHost = owner as IPPEFeatureHost;

            if (ownerFeatureHost == null)
            {
                ownerFeature = owner as Feature;
            }
            else
            {

                FeatureDeclaration declaration = Declaration;
                IPPEFeatureHost connector = GetConnector(ownerFeatureHost);

                // Picks the first feature whose FeatureProviderID equals the declaration's
                // FeatureProviderId, or null if none matches.
                ownerFeature = connector.Features.FirstOrDefault(feature => feature.FeatureProviderID == declaration.FeatureProviderId);
            }


            return ownerFeature;
        }

        public void Initialize(FeatureDeclaration declaration)
        {
            m_Declaration = declaration;
        }

        public FeatureDeclaration Declaration
        {
            get { return m_Declaration; }
        }

        public Feature Feature
        {
            get { return m_Feature; }
            set { m_Feature = value; }
        }

        /// <summary>
        /// Throws FeatureImplementationException with the default resource message while Feature is
        /// unassigned, so ExecuteImpl can assume Feature is not null.
        /// </summary>
        public void Execute()
        {
            if (Feature == null)
            {
                throw new FeatureImplementationException();
            }

            ExecuteImpl();
        }
        #endregion
    }
}
