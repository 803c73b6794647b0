/*
 * Base class for a WCF-hosted service: it works out the endpoint address, builds and tunes a
 * binding for it, and creates a ServiceHost with one endpoint for the service contract. The
 * address is a registry override normalised by Normalise, or else the GetBaseAddress default of a
 * named-pipe address on localhost ending in the service's full type name. Binding tuning goes
 * through a static table keyed by binding type to the virtual Configure* hooks, so subclasses
 * override only the binding kinds they need. Initialize must run before hosting so that
 * Configuration and ServiceDeclaration are set.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.ServiceModel;
using System.ServiceModel.Channels;
using Melmeto.Common;
using Melmeto.Common.Collections;
using Melmeto.Common.UI;
using Melmeto.Diagnostics;

namespace Melmeto.PolicyProcessingEngine.Services
{
    /// <summary>
    /// Subclasses supply ServiceContractType and may override the address, binding, host and
    /// lifecycle hooks; the instance itself is given to the ServiceHost as the service object.
    /// </summary>
    [Serializable]
    public abstract class HostedServiceBase : IDisposable
    {
        /// <summary>
        /// Built once and shared by all instances; each handler casts the binding and calls the
        /// matching virtual hook on the service it is given.
        /// </summary>
        private static readonly TypeDictionary<Action<HostedServiceBase, Binding>> s_BindingConfigDispatch = CreateBindingConfigDispatch();

        /// <summary>
        /// Guards m_Configuration, which Notify can replace while other threads read Configuration.
        /// </summary>
        private readonly object m_Padlock = new object();

        private MelmetoConfiguration m_Configuration;

        public abstract Type ServiceContractType { get; }

        public MelmetoConfiguration Configuration
        {
            get { lock (m_Padlock) { return m_Configuration; } }
            private set { lock (m_Padlock) { m_Configuration = value; } }
        }

        public HostedServiceDeclaration ServiceDeclaration { get; private set; }

        /// <summary>
        /// Runtime type's full name; it becomes the path when an override address has none, which
        /// matches the path GetBaseAddress gives by default.
        /// </summary>
        private string UniqueServicePart
        {
            get { return GetType().FullName; }
        }

        /// <summary>
        /// Only a net.tcp scheme, compared case-insensitively, yields NetTcpBinding; every other
        /// scheme, such as net.pipe or http, gets NetNamedPipeBinding. The binding comes back
        /// unconfigured, and ConfigureBinding applies the hooks.
        /// </summary>
        public static Binding CreateBinding(Uri address)
        {
            if (null == address) throw new ArgumentNullException("address");

            switch (address.Scheme.ToLower())
            {
                case "net.tcp":
                    return new NetTcpBinding();
                default:
                    return new NetNamedPipeBinding();
            }
        }

        // design pattern: create a convenience method that doesn't require a param, and calls the canonical method
        public static string GetBaseAddress(Type objectType)
        {
            return GetBaseAddress(objectType, Uri.UriSchemeNetPipe);
        }

        // design pattern: create a convenience method that doesn't require another param, and calls the canonical method
        public static string GetBaseAddress(Type objectType, string scheme)
        {
            return GetBaseAddress(scheme, "localhost", objectType.FullName, default(uint?));
        }

        public static string GetBaseAddress(Type objectType, string scheme, string host, uint? port)
        {
            return GetBaseAddress(scheme, host, objectType.FullName, port);
        }

        public static string GetBaseAddress(string scheme, string host, string address, uint? port)
        {
            if (port != null)
                host += string.Concat(":", port);

            return string.Format("{0}://{1}/{2}", scheme, host, address);
        }

        /// <summary>
        /// Separate from the address-driven CreateBinding path: a named-pipe binding with its
        /// connection limit raised to 65535.
        /// </summary>
        public static Binding GetDefaultBinding()
        {
            return new NetNamedPipeBinding
                                    {
                                        MaxConnections = 65535
                                    };
        }

        // add support so that services and endpoints can be hosted
        // on non-standard ports by device of an "override" key in the registry
        public static string Normalise(string rawAddress, string usp)
        {
            var formAndScheme =
                from match in new[] { new { addy = rawAddress, matches = Regex.Match(rawAddress, @"(?<scheme>.*://)?(?<host>[^/:]*):?(?<port>(?<=:)[0-9]*)?/?(?<path>(?<=/).*)?") } }
                let schemeOrDefault = match.matches.Success && match.matches.Result("${scheme}") != string.Empty ? match.matches.Result("${scheme}") : "net.tcp://"
                let isPipe = schemeOrDefault.ToLower() == "net.pipe://"
                let host = match.matches.Result("${host}")
                let port = match.matches.Success && match.matches.Result("${port}") != string.Empty ? int.Parse(match.matches.Result("${port}")) : 53449
                let path = match.matches.Success && match.matches.Result("${path}") != string.Empty ? match.matches.Result("${path}") : usp
                select new { match.addy, scheme = schemeOrDefault, host, port = isPipe ? (int?)null : port, path, NormalisedUri = new UriBuilder { Scheme = schemeOrDefault, Host = host, Port = isPipe ? -1 : port, Path = path }.Uri.ToString() };

            // Only NormalisedUri of the single projected item is read.
            string normalForm = formAndScheme.First().NormalisedUri;

            ExDebug.Print("hsb", () => "Normalise " + rawAddress + "," + usp + " = " + normalForm);

            return normalForm;
        }

        /// <summary>
        /// Resolves the address and configures a binding for it. GetServiceHost builds its binding
        /// directly, so overriding this does not change the hosted endpoint.
        /// </summary>
        public virtual Binding CreateBinding()
        {
            Binding serviceBinding = CreateBinding(GetBindingAddress());
            ConfigureBinding(serviceBinding);

            return serviceBinding;
        }

        /// <summary>
        /// Prefers the registry override and falls back to the default address when that is empty.
        /// The string must be absolute, or the Uri constructor throws UriFormatException.
        /// </summary>
        public virtual Uri GetBindingAddress()
        {
            string address = GetConfiguredAddress();
            if (string.IsNullOrEmpty(address))
                address = GetDefaultBindingAddress();

            return new Uri(address, UriKind.Absolute);
        }

        public virtual string GetDefaultBindingAddress()
        {
            return GetBaseAddress(GetType());
        }

        /// <summary>
        /// The address is resolved once and used for the binding, the host base address and the
        /// endpoint, so all three agree. The host is returned unopened.
        /// </summary>
        public virtual ServiceHost GetServiceHost()
        {
            Uri serviceAddress = GetBindingAddress();

            Binding binding = CreateBinding(serviceAddress);
            ConfigureBinding(binding);

            ServiceHost host = CreateServiceHost(serviceAddress);
            ConfigureHost(host, binding, serviceAddress);

            return host;
        }

        /// <summary>
        /// HostedServiceDeclaration calls this right after creating the instance and before
        /// GetServiceHost; overrides should call base so Configuration is set.
        /// </summary>
        public virtual void Initialize(MelmetoConfiguration configuration, HostedServiceDeclaration serviceDeclaration)
        {
            ServiceDeclaration = serviceDeclaration;
            Configuration = configuration;
        }

        /// <summary>
        /// Only ConfigurationChanged replaces the stored configuration; every notification,
        /// including that one, then goes to the protected Notify hook.
        /// </summary>
        public void Notify(MelmetoConfiguration configuration, NotificationType notificationType)
        {
            if (notificationType == NotificationType.ConfigurationChanged)
                Configuration = configuration;

            Notify(notificationType);
        }

        public virtual void StartService()
        {
        }

        public virtual void StopService()
        {
        }

        protected void ConfigureBinding(Binding binding)
        {
            s_BindingConfigDispatch[binding](this, binding);
        }

        protected virtual void ConfigureHost(ServiceHost serviceHost, Binding serviceBinding, Uri bindingAddress)
        {
            serviceHost.AddServiceEndpoint(ServiceContractType, serviceBinding, GetServiceListenerUri(bindingAddress));
        }

        protected virtual void ConfigureNetPipeBinding(NetNamedPipeBinding binding)
        {
        }

        protected virtual void ConfigureNetTcpBinding(NetTcpBinding binding)
        {
        }

        protected virtual void ConfigureUnknownBinding(Binding binding)
        {
        }

        /// <summary>
        /// Passing this makes the host serve every call with this one instance, which WCF accepts
        /// only for a service whose instance context mode is Single.
        /// </summary>
        protected virtual ServiceHost CreateServiceHost(Uri address)
        {
            return new ServiceHost(this, address);
        }

        /// <summary>
        /// Reads the addressOverride setting by short type name. An absent or empty override
        /// returns empty, so GetBindingAddress uses the default. A present override is normalised,
        /// with the full type name as the path when it gives none.
        /// </summary>
        protected virtual string GetConfiguredAddress()
        {
            string serviceName = GetType().Name;

            // fallback to machine setting if a user setting isn't found
            string address = (ServiceRegistrySettings.GetConfiguredAddress(serviceName, "addressOverride", false) ??
                              ServiceRegistrySettings.GetConfiguredAddress(serviceName, "addressOverride", true)) ?? string.Empty;

            if (address == string.Empty)
                return string.Empty;

            string normalFormAddress = Normalise(address, UniqueServicePart);

            if (!string.IsNullOrEmpty(normalFormAddress))
                Melmeto.Diagnostics.Extensions.Log(string.Format("Service '{0}' using overridden endpoint '{1}'", serviceName, normalFormAddress));

            return normalFormAddress;
        }

        protected virtual void Notify(NotificationType notificationType)
        {
        }

        /// <summary>
        /// Registers the two concrete binding types plus the Binding base type, whose entry routes
        /// to ConfigureUnknownBinding.
        /// </summary>
        private static TypeDictionary<Action<HostedServiceBase, Binding>> CreateBindingConfigDispatch()
        {
            var factory = new TypeDictionary<Action<HostedServiceBase, Binding>>();

            factory.Add(typeof(NetNamedPipeBinding), (service, binding) => service.ConfigureNetPipeBinding((NetNamedPipeBinding)binding));
            factory.Add(typeof(NetTcpBinding), (service, binding) => service.ConfigureNetTcpBinding((NetTcpBinding)binding));
            factory.Add(typeof(Binding), (service, binding) => service.ConfigureUnknownBinding(binding));

            return factory;
        }

        /// <summary>
        /// Appends the full type name to the path, with a backslash separator unless one is already
        /// there, but only when the path does not already end with that name. Addresses from
        /// GetBaseAddress, and overrides without a path, already end with it and pass through
        /// unchanged.
        /// </summary>
        private Uri GetServiceListenerUri(Uri serviceAddress)
        {
            UriBuilder builder = new UriBuilder(serviceAddress);
            string serviceClass = GetType().FullName;

            // When the path ends with a backslash, the name must come just before it to count as
            // present.
            if (!(builder.Path.EndsWith(@"\") ? builder.Path.EndsWith(serviceClass + @"\") : builder.Path.EndsWith(serviceClass)))
            {
                if (!builder.Path.EndsWith(@"\"))
                    builder.Path += @"\";

                builder.Path += serviceClass;
            }

            Melmeto.Diagnostics.Extensions.Log(string.Format("Service '{0}' listening on endpoint '{1}'", serviceClass, builder.Uri));

            return builder.Uri;
        }

        public virtual void Dispose()
        {

        }
    }
}
