/*
 * Keeps process-wide state for hosted transport agents, all of it guarded by one lock. On Acquire
 * it builds a shared operation master with file logging, one categorizer, and one PipelineContext
 * per hosted organisation, stored under the connector GUID. Each context pairs a demand pipeline
 * with a directory condition whose container set is that organisation's root object. Release
 * disposes a connector's pipelines and detaches the assembly resolver once no connector remains,
 * and PipelineContext looks up the organisation's tenant ID from the directory on demand.
 */
using System;
using System.Collections.Generic;
using Melmeto.Diagnostics;
using Melmeto.Diagnostics.Persistance;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.Pipeline;
using Melmeto.PolicyProcessingEngine.ConfigurationClient;
using Melmeto.DirectoryServices;
using Melmeto.IO;
using Melmeto.Common;
using System.IO;
using Melmeto.Connectors.MailRules.Conditions.People;
using Melmeto.Connectors.MailRules.Transport;
using Melmeto.Data.Converters;
using Melmeto.PolicyProcessingEngine.ConfigurationService;
using Melmeto.DirectoryServices.UI;
using MelmetoInstallation = Melmeto.PolicyProcessingEngine.ConfigurationClient.MelmetoInstallation;

namespace Melmeto.Connectors.MailRules.Exchange
{
    //Holds the context of the hosted agent
    internal class HostedAgentContext : ExchangeContext
    {
        /// <summary>
        /// Acquire builds only while this is zero, and Release tears down when its decrement brings
        /// it to zero.
        /// </summary>
        private static int refCount = 0;
        /// <summary>
        /// Acquire and Release hold this lock for their whole body, including the directory lookups
        /// and log setup.
        /// </summary>
        private static object pipelineLock = new object();
        /// <summary>
        /// BuildPipelineContext uses these three GUIDs as keys into the declaration tree, in the
        /// order connector, then condition, then nested container condition.
        /// </summary>
        private static readonly Guid containerConditionId = new Guid("80AE964B-A329-4538-8A8A-D8B4A56F8E73");
        private static readonly Guid conditionId = new Guid("D206F7A7-133C-40ec-80AD-9466F2073576");
        private static readonly Guid connectorId = new Guid("67f3e891-bc84-4b7b-819f-4ef468b8f1a7");
        private static Dictionary<Guid, List<PipelineContext>> hostedPipelines = new Dictionary<Guid, List<PipelineContext>>();

        private static RemotableOperationMaster master = null;
        private static MelmetoDeclaration declaration = null;

        /// <summary>
        /// Builds one organisation's context: a demand pipeline that reports to the shared master,
        /// plus a container condition limited to the object at config.Root and given the shared
        /// categorizer; master and declaration must already be set.
        /// </summary>
        private static PipelineContext BuildPipelineContext(HostedConfiguration config, Guid connectorGuid, Melmeto.Connectors.MailRules.Transport.Categorizer hostedCat)
        {
            ProcessingPipeline pipeline = new DemandPipeline(config.Id, connectorGuid, master);

            ConditionDeclaration cd = declaration.ConnectorDeclarations[connectorId].ConditionDeclarations[conditionId].ConditionDeclarations[containerConditionId];

            Condition dirCondition = new Condition(cd, (Policy)null);
            Melmeto.Connectors.MailRules.Conditions.Sender.Container.Configuration containerConfig = dirCondition.Configuration as Melmeto.Connectors.MailRules.Conditions.Sender.Container.Configuration;
            // The container set holds exactly one entry, the object whose DN is config.Root, so
            // OU=Tenant1,DC=host gives a set with that OU alone.
            containerConfig.Containers = LocalDirectoryEntrySet.Create(StandardQueries.ObjectWithDistinguishedName(config.Root), null, null);

            DirectoryCondition condition = (DirectoryCondition)cd.CreateImplementation(containerConfig, false);
            condition.Categorizer = hostedCat;
            
            
            return new PipelineContext(pipeline, condition, config.Root);
        }


        /// <summary>
        /// Builds the shared state only while refCount is zero; at any other count the call only
        /// counts the reference.
        /// </summary>
        public static void Acquire(Guid connectorGuid)
        {
            lock (pipelineLock)
            {
                if (refCount == 0)
                {
                    using (MelmetoInstallation installation = new MelmetoInstallation())
                    {
                        declaration = installation.Declaration;

                        // This one instance goes to every condition built in this call, so all
                        // tenants' conditions share it.
                        Melmeto.Connectors.MailRules.Transport.Categorizer hostedCat = new Melmeto.Connectors.MailRules.Transport.Categorizer(
                                ushort.MaxValue,
                                7200000,
                                null);

                        AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);

                        master = new RemotableOperationMaster(declaration, "Master Status");
                        master.AddCustomIcon(PipelineOperand.CustomIcons.PolicyMatched, new ResourceIdentifier(typeof(Melmeto.PolicyProcessingEngine.Pipeline.Resources.Icons), "PolicyMatched"));
                        master.AddCustomIcon(PipelineOperand.CustomIcons.PolicyNotMatched, new ResourceIdentifier(typeof(Melmeto.PolicyProcessingEngine.Pipeline.Resources.Icons), "PolicyNotMatched"));

                        // Logs go to the ConnectorServiceLogs function folder, are kept for seven
                        // days, and roll over every 24 hours on quantized time boundaries.
                        FilePersistance persistance = new FilePersistance(declaration.GetFunctionFolder("ConnectorServiceLogs"), master);
                        persistance.Retention.Enabled = true;
                        persistance.Retention.TimeSpan = TimeSpan.FromDays(7);
                        persistance.Rollover.QuantizeTime = true;
                        persistance.Rollover.TimeSpan = new TimeSpan(24, 0, 0);
                        master.Items = persistance;

                        Operation buildHosted = master.CreateNew("Building hosted pipeline");
                        try
                        {
                            // The list is stored before the loop, so if one configuration throws,
                            // the contexts already built stay registered and the remaining ones
                            // are skipped.
                            hostedPipelines[connectorGuid] = new List<PipelineContext>();
                            foreach (HostedConfiguration config in installation.GetHostedConfigurations())
                            {
                                hostedPipelines[connectorGuid].Add(BuildPipelineContext(config, connectorGuid, hostedCat));
                            }                            

                        }
                        catch (Exception ex)
                        {
                            // The failure is recorded on the operation and not rethrown, so the
                            // caller sees a normal return; finally still marks the operation
                            // complete.
                            buildHosted.Error(ex.Message, ex.ToString());
                        }
                        finally
                        {
                            buildHosted.SetComplete();
                        }

                        
                    }                    
                }

                // Counted on every call, so each Release takes back one Acquire.
                refCount++;
            }
        }

        public static void Release(Guid connectorGuid)
        {
            lock (pipelineLock)
            {
                refCount--;
                if (refCount == 0)
                {
                    // GetPipelines throws KeyNotFoundException if nothing was ever registered for
                    // this connector.
                    foreach (PipelineContext pipeline in HostedAgentContext.GetPipelines(connectorGuid))
                    {
                        pipeline.Pipeline.Dispose();
                    }
                    hostedPipelines.Remove(connectorGuid);

                    if (hostedPipelines.Count == 0)
                    {
                        AppDomain.CurrentDomain.AssemblyResolve -= new ResolveEventHandler(CurrentDomain_AssemblyResolve);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the stored list itself, not a copy; an unknown GUID throws KeyNotFoundException
        /// from the dictionary indexer.
        /// </summary>
        public static List<PipelineContext> GetPipelines(Guid connectorGuid)
        {
            return hostedPipelines[connectorGuid];
        }
    }

    /// <summary>
    /// Ties one hosted organisation's pipeline to its directory condition, to that condition's
    /// categorizer, and to the organisation's root DN, which is used to find the tenant ID.
    /// </summary>
    public class PipelineContext
    {
        public ProcessingPipeline Pipeline { get; private set; }

        public DirectoryCondition Condition { get; private set; }

        public Melmeto.Connectors.MailRules.Transport.Categorizer Categorizer { get; private set; }

        /// <summary>
        /// The ID is resolved on first read, but an empty result is not cached, so each later read
        /// queries the directory again and logs again until a lookup succeeds.
        /// </summary>
        public Guid TenantId
        {
            get
            {
                if (tenantId == Guid.Empty)
                {
                    tenantId = ResolveTenantId();
                }

                return tenantId;
            }
        }
        public Guid tenantId = Guid.Empty;
        private string organizationDN;

        public PipelineContext(ProcessingPipeline pipeline, ConditionImplementation condition, string rootDN)
        {
            this.Pipeline = pipeline;
            this.Condition = condition as DirectoryCondition;
            // Categorizer is read through the cast result, so the argument must be a
            // DirectoryCondition or this line throws.
            this.Categorizer = Condition.Categorizer;
            this.organizationDN = rootDN;
        }

        /// <summary>
        /// Opens the organisation object, reads its msExchCU value as a DN, opens that object and
        /// returns its ObjectGuid; each failed step logs a warning and leads to Guid.Empty.
        /// </summary>
        private Guid ResolveTenantId()
        {
            string propertyName = "msExchCU";
            LocalDirectoryEntry le = LocalDirectoryEntry.Create(organizationDN, new string[] { propertyName });
            if (le != null)
            {
                if (le.PropertyValues.ContainsKey(propertyName))
                {
                    string exchangeOU = le[propertyName];

                    if (!string.IsNullOrEmpty(exchangeOU))
                    {
                        LocalDirectoryEntry exchangeLe = LocalDirectoryEntry.Create(exchangeOU);
                        if (exchangeLe != null)
                        {
                            return exchangeLe.ObjectGuid;
                        }
                        Log.LogWarning(string.Format("Unable to resolve organization unit {0}.", exchangeOU));
                    }
                    else
                    {
                        Log.LogWarning(string.Format("Property {1} for organization unit {0} contains no information.", organizationDN, propertyName));
                    }
                }
                else
                {
                    Log.LogWarning(string.Format("Unable to locate property {1} for organization unit {0}.", organizationDN, propertyName));
                }
            }
            else
            {
                Log.LogWarning(string.Format("Unable to resolve organization unit {0}.", organizationDN));
            }
            return Guid.Empty;
        }
    }
}
