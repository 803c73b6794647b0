/*
 * Holds one configured hosted service, given by assembly file and class name, and drives its
 * lifetime. Start creates the instance by reflection, initialises it with the configuration and
 * this declaration, gets a ServiceHost from it, opens the host, attaches logging handlers and then
 * calls StartService. Stop calls StopService and then closes or aborts the host depending on its
 * state, and Restart is Stop followed by Start. Notify and GetMetaData act only once an instance
 * exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Description;
using Melmeto.Common;
using Melmeto.Diagnostics;

namespace Melmeto.PolicyProcessingEngine.Services
{
    [Serializable]
    public class HostedServiceDeclaration : PPEObject
    {
        private ServicesDeclaration declaration;
        private HostedServiceBase hostedService;
        private ServiceHost serviceHost;

        public string AssemblyFile { get; set; }

        public bool AutoRestart { get; set; }

        public string ServiceClass { get; set; }

        /// <summary>
        /// Rebuilt on each enumeration from the host's endpoint descriptions, so serviceHost must
        /// be set.
        /// </summary>
        private IEnumerable<HostedServiceEndpoint> Endpoints
        {
            get
            {
                return from endpoint in serviceHost.Description.Endpoints
                       select new HostedServiceEndpoint(endpoint.Address.Uri);
            }
        }

        private Type ServiceContractType
        {
            get { return hostedService.ServiceContractType; }
        }

        public HostedServiceDescription GetMetaData()
        {
            // Returns null until Start has created the service instance.
            return hostedService == null ? null : new HostedServiceDescription(ServiceContractType, Endpoints);
        }

        public void Initialize(ServicesDeclaration servicesDeclaration)
        {
            declaration = servicesDeclaration;
        }

        public void Notify(MelmetoConfiguration updatedConfiguration, NotificationType notificationType)
        {
            if (hostedService == null)
                return;

            hostedService.Notify(updatedConfiguration, notificationType);
        }

        public void Restart(MelmetoConfiguration configuration)
        {
            ExDebug.Print("ppe.service", () => MethodBase.GetCurrentMethod().DeclaringType.Name + "::" + MethodBase.GetCurrentMethod().Name);
            Stop();
            Start(configuration);
        }

        public void Start(MelmetoConfiguration configuration)
        {
            ExDebug.Print("ppe.service", () => MethodBase.GetCurrentMethod().DeclaringType.Name + "::" + MethodBase.GetCurrentMethod().Name);
            CreateServiceClass(configuration);

            serviceHost = hostedService.GetServiceHost();

            serviceHost.Open();
            // The handlers are attached after Open, so they log later closing or faulting but
            // nothing that happens during opening.
            serviceHost.Closing += new EventHandler(serviceHost_Closing);
            serviceHost.Faulted += new EventHandler(serviceHost_Faulted);

            hostedService.StartService();
        }

        public void Stop()
        {
            if (hostedService == null)
                return;

            // The service's own shutdown runs while the host is still open.
            hostedService.StopService();

            // A not yet opened host is left as is, because Close would throw there; a faulted host is aborted.
            if (CanAndShouldClose())
                serviceHost.Close();
            else if (serviceHost != null && serviceHost.State == CommunicationState.Faulted)
                serviceHost.Abort();
        }

        protected override void DefineProperties()
        {
        }

        private static void serviceHost_Closing(object sender, EventArgs e)
        {
            ExDebug.Print("ppe.service", () => MethodBase.GetCurrentMethod().DeclaringType.Name + "::" + MethodBase.GetCurrentMethod().Name + " - " + sender.GetType());
        }

        private static void serviceHost_Faulted(object sender, EventArgs e)
        {
            ExDebug.Print("ppe.service", () => MethodBase.GetCurrentMethod().DeclaringType.Name + "::" + MethodBase.GetCurrentMethod().Name + " - " + sender.GetType());
        }

        /// <summary>
        /// True only for an existing host in the Opened state; a host that is Created, Opening,
        /// Closing or Closed is not closed.
        /// </summary>
        private bool CanAndShouldClose()
        {
            return serviceHost != null &&
                   serviceHost.State != CommunicationState.Faulted &&
                   serviceHost.State == CommunicationState.Opened;
        }

        private void CreateServiceClass(MelmetoConfiguration configuration)
        {
            // Loads ServiceClass from AssemblyFile as a HostedServiceBase. Each Start creates a
            // new instance and replaces the previous reference.
            hostedService = ReflectionHelper.CreateInstance<HostedServiceBase>(AssemblyFile, ServiceClass);
            hostedService.Initialize(configuration, this);
        }
    }
}
