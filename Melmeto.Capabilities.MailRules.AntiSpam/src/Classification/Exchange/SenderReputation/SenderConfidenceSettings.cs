/*
 * Holds the proxy settings of sender reputation as a PPEPSObject. DefineProperties registers four
 * typed values, each under a fully qualified key and a short name, with a default; the name and
 * the port also get a validator. The typed properties read and write those entries through the
 * Properties collection and cast the stored object back on each read. Both validators check the
 * current values through these properties rather than through the argument they receive. The name
 * check depends on the stored proxy type, so a name is only constrained once a type other than
 * "None" is stored.
 */
#region Using Directives

using System;

using Melmeto.Common.UI;
using Melmeto.PolicyProcessingEngine;

using Melmeto.ManagementConsole;

using Melmeto.Diagnostics;

using Melmeto.Common.Extensions;

#endregion

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.SenderReputation
{
    public class SenderConfidenceSettings : PPEPSObject
    {
        /// <summary>
        /// Inclusive bounds of the port check; the default port of 0 sits on the lower bound and
        /// passes.
        /// </summary>
        private const int MinProxyServerPort = 0;
        private const int MaxProxyServerPort = 65535;
        /// <summary>
        /// Longest proxy name the name check accepts, so a name of 241 characters fails.
        /// </summary>
        private const int MaxProxyServerLength = 240;

        /// <summary>
        /// Fully qualified keys under which the values are stored in Properties; DefineProperties
        /// and every accessor use these constants, so they must stay the same on both sides.
        /// </summary>
        public static class PropertyNames
        {
            public
                const
                    string
                        OpenProxyDetectionEnabled
                            =
                                "Melmeto.Capabilities.MailRules.AntiSpam." +
                                "Features.Classification.Exchange.SenderReputation." +
                                "SenderConfidenceSettings.OpenProxyDetectionEnabled";
            public
                const
                    string
                        ProxyServerName
                            =
                                "Melmeto.Capabilities.MailRules.AntiSpam." +
                                "Features.Classification.Exchange.SenderReputation." +
                                "SenderConfidenceSettings.ProxyServerName";
            public
                const
                    string
                        ProxyServerPort
                        =
                            "Melmeto.Capabilities.MailRules.AntiSpam." +
                            "Features.Classification.Exchange.SenderReputation." +
                            "SenderConfidenceSettings.ProxyServerPort";
            public
                const
                    string
                        ProxyServerType
                            =
                                "Melmeto.Capabilities.MailRules.AntiSpam." +
                                "Features.Classification.Exchange.SenderReputation." +
                                "SenderConfidenceSettings.ProxyServerType";
        }

        /// <summary>
        /// Short names passed alongside the keys in DefineProperties, matching the public property
        /// names of this class.
        /// </summary>
        public static class PSPropertyNames
        {
            public
                const string OpenProxyDetectionEnabled
                    =
                        "OpenProxyDetectionEnabled";
            public
                const string ProxyServerName
                    =
                        "ProxyServerName";
            public
                const string ProxyServerPort
                    =
                        "ProxyServerPort";
            public
                const string ProxyServerType
                    =
                        "ProxyServerType";
        }

        #region Construction

        #endregion Construction

        #region Overrides of PPEPSObject

        /// <summary>
        /// Defines a given setting's properties.
        /// </summary>
        protected override void DefineProperties()
            {
            // Define sender confidence properties
                DefinePSProperty(PropertyNames.OpenProxyDetectionEnabled, PSPropertyNames.OpenProxyDetectionEnabled,
                    typeof (bool), true);
                // The empty default name only passes while the type is "None", because
                // ValidateServerName fails an empty name for any other type.
                DefinePSProperty(PropertyNames.ProxyServerName, PSPropertyNames.ProxyServerName,
                     typeof(string), string.Empty, validator: ValidateServerName);
                // The default port of 0 lies inside the 0 to 65535 range of
                // ValidateProxyServerPort.
                DefinePSProperty(PropertyNames.ProxyServerPort, PSPropertyNames.ProxyServerPort,
                     typeof(int), 0, validator: ValidateProxyServerPort);
                // The type has no validator, so any string is stored as given; a string outside
                // AvailableProxyServerTypes still displays as "None".
                DefinePSProperty(PropertyNames.ProxyServerType, PSPropertyNames.ProxyServerType, typeof(string), "None");
            }

        #endregion Overrides of PPEPSObject

        #region Properties
        /// <summary>
        /// Gets the cmdlet that will be used to get the setting.
        /// </summary>
        public override PPEPSCmd GetCmdlet
            {
            get
                {
                return null;
                }
            }

        /// <summary>
        /// Gets the cmdlet that will be used to update the setting.
        /// </summary>
        public override PPEPSCmd SetCmdlet
            {
            get
                {
                return null;
                }
            }

        /// <summary>
        /// Flag whether to check the source IP address of the message is from an open proxy
        /// </summary>
        public bool OpenProxyDetectionEnabled
            {
            get
                {
                // Unboxes the stored object, so a value stored as anything but a bool makes this
                // cast throw.
                return
                    (bool) Properties[PropertyNames.OpenProxyDetectionEnabled].Value;
                }
            set
                {
                Properties[PropertyNames.OpenProxyDetectionEnabled].Value = value;
                }
            }

        /// <summary>
        /// Gets or sets the proxy server's name.
        /// </summary>
        public string ProxyServerName
            {
            get
                {
                    // Returns the stored object's string form; with the default this is the empty
                    // string.
                    return
                       (Properties[PropertyNames.ProxyServerName].Value).ToString();
                }
            set
                {
                    Properties[PropertyNames.ProxyServerName].Value = value;
                }
            }

        /// <summary>
        /// Gets or sets the proxy server's port.
        /// </summary>
        public int ProxyServerPort
            {
            get
                {
                // The stored object must be a boxed int for this cast to succeed; any other type
                // throws here.
                return
                    (int) Properties[PropertyNames.ProxyServerPort ].Value;
                }
            set
                {
                Properties[PropertyNames.ProxyServerPort ].Value = value;
                }
            }

        /// <summary>
        /// Builds a new array on each call, so a caller that changes it does not affect later
        /// calls; the entries are exactly the internal type names that GetDisplayProxyServerType
        /// recognises.
        /// </summary>
        public static string[] AvailableProxyServerTypes
            {
            get
                {
                return new string[]
                                         {
                                             "None",
                                             "Socks4",
                                             "Socks5",
                                             "HttpConnect",
                                             "HttpPost",
                                             "Telnet",
                                             "Cisco",
                                             "Wingate"
                                         };
                }
            }

        /// <summary>
        /// Maps an internal type name to its label, for example "Socks5" to "Socks 5" and
        /// "HttpConnect" to "Http Connect". The match is exact and case-sensitive, so "socks5", an
        /// unknown name or null all fall to the default and show "None".
        /// </summary>
        public static string GetDisplayProxyServerType(string proxyServerType)
            {
            switch (proxyServerType)
                {
                case "None":
                    return "None";
                case "Socks4":
                    return "Socks 4";
                case "Socks5":
                    return "Socks 5";
                case "HttpConnect":
                    return "Http Connect";
                case "HttpPost":
                    return "HttpPost";
                case "Telnet":
                    return "Telnet";
                case "Cisco":
                    return "Cisco";
                case "Wingate":
                    return "Wingate";
                default:
                    return "None";
                }
            }
        
        /// <summary>
        /// Label of the stored type, worked out again from ProxyServerType on every read.
        /// </summary>
        public string DisplayProxyServerType
            {
            get
                {
                
                return  GetDisplayProxyServerType(ProxyServerType);
                }
            }

        /// <summary>
        /// Gets or sets the proxy server type.
        /// </summary>
        public string ProxyServerType
            {
            get
                {
                return
                    (Properties[PropertyNames.ProxyServerType].Value).ToString();
                }
            set
                {
                Properties[PropertyNames.ProxyServerType].Value = value;
                }
            }
        #endregion

        #region Privates
        /// <summary>
        /// Validates the proxy server port.
        /// </summary>
        /// <param name="property"></param>
        /// <returns></returns>
        private ValidationResult ValidateProxyServerPort(PPEProperty property)
            {
            // Checks the stored port, not the property argument, against the inclusive range: 0
            // and 65535 pass, while -1 and 70000 fail.
            return ProxyServerPort>=MinProxyServerPort  && ProxyServerPort<=MaxProxyServerPort
                                ? property.CreateValidationResult(Validity.Valid)
                                : property.CreateValidationResult(Validity.Invalid);
            }

        /// <summary>
        /// Validates the proxy server name.
        /// </summary>
        /// <param name="property"></param>
        /// <returns></returns>
        private ValidationResult ValidateServerName(PPEProperty property)
            {
            // With no proxy type the name check is skipped, so any name passes, even an empty one.
            if (ProxyServerType == "None")
                {
                return property.CreateValidationResult(Validity.Valid);
                }

            // Otherwise the name must be non-empty, at most 240 characters long, unchanged by
            // ToASCII and free of the space character: "proxy1" passes while "proxy 1" fails on
            // the space.
            return !string.IsNullOrEmpty(ProxyServerName) && ProxyServerName.Length <=MaxProxyServerLength && ProxyServerName.ToASCII().Equals(ProxyServerName) && ProxyServerName.IndexOf(' ') < 0
                ? property.CreateValidationResult(Validity.Valid)
                : property.CreateValidationResult(Validity.Invalid);
            }
        #endregion
    }
}
