/*
 * Chooses which FeatureDeclaration a feature host gets: either the provider's own default
 * declaration, or an override belonging to the nearest connector above the host.
 * Initialize(FeatureProviderDeclaration) copies the id, declaration and location, then scans the
 * root declaration's connectors to build the per-connector map, so it must run before any lookup.
 * CreateFeatureImplementation and FindFeature both go through InternalFindFeature. The first
 * throws when no declaration applies; the second returns null.
 */
namespace Melmeto.PolicyProcessingEngine.Feature
{
    using System;
    using System.Collections.Generic;
    using Melmeto.PolicyProcessingEngine.Resources;

    [Serializable]
    public class FeatureProvider : PPEObject, IPPEFeatureProvider, IPPEInitialize<FeatureProviderDeclaration>
    {
        private FeatureDeclaration m_DefaultFeature;
        /// <summary>
        /// Maps a connector's Id to the first FeatureDeclaration in that connector whose
        /// FeatureProviderId equals this provider's Id; it is filled once by Initialize.
        /// </summary>
        private Dictionary<Guid, FeatureDeclaration> m_ConnectorFeatures = new Dictionary<Guid, FeatureDeclaration>();

        public FeatureProvider()
        {
        }

        private FeatureDeclaration InternalFindFeature(IPPEFeatureHost host)
        {
            // An unsupported host gets null, which CreateFeatureImplementation turns into a
            // DeclarationException.
            if (!FeatureHelper.IsSupported(this, host))
            {
                return null;
            }

            FeatureDeclaration result = this.m_DefaultFeature;

            // A host with Console visibility always gets the default. For any other host, a
            // connector override wins, and the default is kept when there is no connector ancestor
            // or that connector has no entry.
            if (host.SupportedFeatureVisibility != FeatureVisibility.Console)
            {
                Guid? id = FeatureProvider.FindConnectorId(host);

                if (id != null && this.m_ConnectorFeatures.ContainsKey(id.Value))
                {
                    result = this.m_ConnectorFeatures[id.Value];
                }
            }

            return result;
        }

        /// <summary>
        /// Walks up the Parent chain, starting with the host itself, to the first host with
        /// Connector visibility and returns that host's instance Id. It returns null when the chain
        /// ends without one; a connector host passed in directly yields its own Id.
        /// </summary>
        private static Guid? FindConnectorId(IPPEFeatureHost host)
        {
            IPPEFeatureHost connectorHost = host;
            Guid? connectorId = null;

            while (connectorHost != null && connectorHost.SupportedFeatureVisibility != FeatureVisibility.Connector)
            {
                connectorHost = connectorHost.Parent;
            }

            if (connectorHost != null)
            {
                connectorId = connectorHost.Instance.Id;
            }

            return connectorId;
        }

        /// <summary>
        /// Reads Declaration, so the public Initialize must assign it first; the default
        /// declaration may be null.
        /// </summary>
        protected virtual void Initialize()
        {
            this.m_DefaultFeature = this.Declaration.FeatureDeclaration;

            Guid providerId = this.Declaration.Id;

            foreach (ConnectorDeclaration connector in this.Declaration.RootDeclaration.ConnectorDeclarations)
            {
                foreach (FeatureDeclaration declaration in connector.FeatureDeclarations)
                {
                    if (declaration.FeatureProviderId == providerId)
                    {
                        // Dictionary.Add throws ArgumentException if two connector declarations
                        // share an Id and both have a match.
                        this.m_ConnectorFeatures.Add(connector.Id, declaration);
                        // Only the first matching declaration per connector is kept.
                        break;
                    }
                }
            }
        }

        protected override void DefineProperties()
        {
        }

        public void Initialize(FeatureProviderDeclaration provider)
        {
            this.Id = provider.Id;
            this.Declaration = provider;
            this.Location = provider.Location;
            this.Initialize();
        }

        #region IPPEFeatureProvider Members

        /// <summary>
        /// The base provider reports None; derived providers may override this.
        /// </summary>
        public virtual FeatureVisibility Visibility
        {
            get
            {
                return FeatureVisibility.None;

            }
        }

        public FeatureVisibility Location
        {
            get;
            private set;
        }

        public FeatureProviderDeclaration Declaration
        {
            get;
            private set;
        }

        public IPPEFeatureImplementation CreateFeatureImplementation(IPPEFeatureHost parent)
        {
            FeatureDeclaration declaration = this.InternalFindFeature(parent);

            if (declaration == null)
            {
                throw new DeclarationException(Strings.errorFeatureDeclaration);
            }

            return declaration.CreateFeatureImplementation();
        }

        /// <summary>
        /// Unlike CreateFeatureImplementation, this rejects a null host up front and returns null
        /// instead of throwing when nothing applies.
        /// </summary>
        public FeatureDeclaration FindFeature(IPPEFeatureHost parent)
        {
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }

            return this.InternalFindFeature(parent);
        }

        #endregion
    }
}
