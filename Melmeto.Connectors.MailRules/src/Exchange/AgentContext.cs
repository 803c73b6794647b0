using System;
using System.Collections.Generic;
using System.Linq;
using Melmeto.PolicyProcessingEngine.Pipeline;
using Melmeto.PolicyProcessingEngine;
using System.Reflection;
using System.IO;

namespace Melmeto.Connectors.MailRules.Exchange
{
    /// <summary>
    /// Global pipeline references
    /// </summary>
    public static class AgentContext
    {
        #region "Fields"

        private static Object pipelineLock = new Object();

        private static Dictionary<Guid, RemotablePipeline> pipelines = new Dictionary<Guid, RemotablePipeline>();

        private static Dictionary<Guid, int> pipelineReferences = new Dictionary<Guid, int>();

        #endregion

        #region "Public Methods"

        /// <summary>
        /// Gets the pipeline instance.
        /// </summary>
        /// <param name="connectorGuid">The connector unique identifier.</param>
        /// <returns></returns>
        public static RemotablePipeline GetPipeline(Guid connectorGuid)
        {
            // Read under the lock; throws KeyNotFoundException unless the guid has been acquired
            // and not fully released.
            lock (pipelineLock)
            {
                return pipelines[connectorGuid];
            }
        }

        /// <summary>
        /// Called when an event subscriber acquires the pipeline.
        /// </summary>
        /// <param name="connectorGuid">The connector unique identifier.</param>
        public static void Acquire(Guid connectorGuid)
        {
            lock (pipelineLock)
            {
                // If this is the first time configuring the context.

                if (pipelineReferences.Count == 0)
                {
                    // The handler is subscribed only when no connector holds a reference, so it is
                    // attached once however many pipelines exist. It comes before the pipeline is
                    // constructed so product assemblies that construction needs can be found.
                    AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
                }

                // Create new pipeline instance if required

                if (!pipelineReferences.ContainsKey(connectorGuid))
                {
                    pipelines[connectorGuid] = new RemotablePipeline(connectorGuid);
                    pipelineReferences[connectorGuid] = 0;
                }

                // Add a reference count to this context
                pipelineReferences[connectorGuid]++;
            }
        }

        /// <summary>
        /// Called when an event subscriber has finished with the pipeline.
        /// Releases resources.
        /// </summary>
        /// <param name="connectorGuid">The connector unique identifier.</param>
        public static void Release(Guid connectorGuid)
        {
            lock (pipelineLock)
            {
                pipelineReferences[connectorGuid]--;

                // If we don't reference this context anymore then release it

                if (pipelineReferences[connectorGuid] == 0)
                {
                    // Disposal happens inside the lock, so a concurrent Acquire for the same guid
                    // waits and then builds a fresh pipeline instead of receiving this one.
                    pipelines[connectorGuid].Dispose();

                    pipelines.Remove(connectorGuid);
                    pipelineReferences.Remove(connectorGuid);

                    if (pipelineReferences.Count == 0)
                    {
                        // Unsubscribed only after the last connector's pipeline is gone, matching
                        // the single subscription in Acquire.
                        AppDomain.CurrentDomain.AssemblyResolve -= CurrentDomain_AssemblyResolve;
                    }
                }
            }
        }

        #endregion

        #region "Private Methods"

        /// <summary>
        /// Resolves an assembly location based on the assembly name.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The <see cref="System.ResolveEventArgs"/> instance containing the event data.</param>
        /// <returns>Assembly if found, otherwise null.</returns>
        private static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            // Assemblies from this product are loaded flat, unless in the GAC as signed modular assemblies.
            if (args.Name.Contains("Melmeto."))
            {
                // Only the text before the first comma is used, so "A.B, Culture=neutral" looks
                // for A.B.dll beside this assembly.
                string loadPath = Path.Combine(System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), args.Name.Split(',')[0] + ".dll");
                if (File.Exists(loadPath))
                {
                    Assembly assembly = Assembly.LoadFrom(loadPath);
                    // LoadFrom goes by file path alone, so a file whose full name differs from the
                    // request is not returned.
                    if (assembly.FullName == args.Name)
                    {
                        return assembly;
                    }
                }
                else
                {
                    // The .exe is tried only when no .dll of that name exists.
                    loadPath = Path.Combine(System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), args.Name.Split(',')[0] + ".exe");
                    if (File.Exists(loadPath))
                    {
                        Assembly assembly = Assembly.LoadFrom(loadPath);
                        if (assembly.FullName == args.Name)
                        {
                            return assembly;
                        }
                    }
                }
            }

            return null;
        }

        #endregion
    }
}
