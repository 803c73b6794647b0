/*
 * Base for jobs that run maintenance on one feature provider's features across the configuration
 * tree. Initialize stores the declaration, and Definition must be set before Execute. Execute
 * walks from Definition.MelmetoConfiguration through every child host, collects the feature whose
 * provider id matches the subclass's FeatureProviderId, and passes each one to the provider's
 * implementation when that implementation supports IFeatureMaintenance.
 */
using System;
using System.Collections.Generic;
using Melmeto.Diagnostics;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.Feature;

namespace Melmeto.Capabilities.MailRules.ImageAnalyzer
{
    public abstract class DatabaseMaintenanceJob : IJobDefinitionImplementation, IPPEInitialize<JobDefinitionDeclaration>
    {
        private JobDefinitionDeclaration m_Declaration;

        public JobDefinition Definition { get; set; }
        public void Execute(Operation operation)
        {
            // Checked first because FindFeatures reads Definition.MelmetoConfiguration.
            if (Definition == null)
            {
                throw new InvalidOperationException("Job Definition not provided");
            }

            IDictionary<Feature, IPPEFeatureHost> features = FindFeatures();

            IFeatureMaintenance maint;
            foreach (Feature feature in features.Keys)
            {
                // Features whose implementation lacks IFeatureMaintenance are skipped without
                // error.
                maint = feature.Provider.CreateFeatureImplementation(features[feature]) as IFeatureMaintenance;

                if (maint != null)
                {
                    maint.Feature = feature;
                    maint.Execute(Definition, operation);
                }
            }
        }

        private IDictionary<Feature, IPPEFeatureHost> FindFeatures()
        {
            Dictionary<Feature, IPPEFeatureHost> result = new Dictionary<Feature, IPPEFeatureHost>();

            BuildFeatureList(result, Definition.MelmetoConfiguration);

            return result;
        }

        private void BuildFeatureList(Dictionary<Feature, IPPEFeatureHost> featureList, IPPEFeatureHost host)
        {
            // Only the one feature returned by Find is taken from each host.
            Feature feature = host.Features.Find(delegate(Feature item)
                                         {
                                             return
                                                 item.FeatureProviderID ==
                                                 FeatureProviderId;
                                         });

            if (feature != null)
            {
                // Dictionary.Add throws ArgumentException if the same feature is reached again
                // through another host.
                featureList.Add(feature, host);
            }

            foreach (IPPEFeatureHost subHost in host.Children)
            {
                // Depth-first recursion, one call per level of the host hierarchy.
                BuildFeatureList(featureList, subHost);
            }

        }

        /// <summary>
        /// Subclasses choose which provider's features are maintained.
        /// </summary>
        protected abstract Guid FeatureProviderId { get; }

        #region IPPEInitialize<JobDefinitionDeclaration> Members

        public void Initialize(JobDefinitionDeclaration declaration)
        {
            m_Declaration = declaration;

        }

        public JobDefinitionDeclaration Declaration
        {
            get { return m_Declaration; }
        }

        #endregion
    }

}
