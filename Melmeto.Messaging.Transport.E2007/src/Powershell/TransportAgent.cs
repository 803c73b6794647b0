/*
 * Describes one Exchange transport agent as a PowerShell-backed object and names the cmdlets and
 * parameters used to read, install, change, uninstall, enable and disable it. Values live in the
 * inherited Properties store under the keys in PropertyNames, and DefineProperties ties each key
 * to its PowerShell parameter name in PSPropertyNames with a type and a default. Each cmdlet
 * property builds a PPEPSCmd from a cmdlet name and the parameter names it sends, while the typed
 * properties convert the stored values on read.
 */
using System;
using System.Collections.Generic;
using Melmeto.IO;
using Melmeto.PolicyProcessingEngine;
using System.Xml.Serialization;

namespace Melmeto.Messaging.Transport.E2007.Powershell
{
    public class TransportAgent : PPEPSObject
    {
        public TransportAgent() { }

        /// <summary>
        /// Keys into Properties; they carry a TransportAgent prefix, unlike the bare parameter
        /// names in PSPropertyNames.
        /// </summary>
        public static class PropertyNames
        {
            public static readonly string Identity = "TransportAgent.Identity"; 
            public static readonly string Enabled = "TransportAgent.Enabled";
            public static readonly string Priority = "TransportAgent.Priority";
            public static readonly string TransportAgentFactory = "TransportAgent.TransportAgentFactory";
            public static readonly string AssemblyPath = "TransportAgent.AssemblyPath";
            public static readonly string Name = "TransportAgent.Name";
            public static readonly string Confirm = "TransportAgent.Confirm"; 
        }

        public static class PSPropertyNames
        {
            public static readonly string Identity = "Identity";
            public static readonly string Enabled = "Enabled";
            public static readonly string Priority = "Priority";
            public static readonly string TransportAgentFactory = "TransportAgentFactory";
            public static readonly string AssemblyPath = "AssemblyPath";
            public static readonly string Name = "Name";
            public static readonly string Confirm = "Confirm";
        }

        public override PPEPSCmd GetCmdlet
        {
            get
            {
                return new PPEPSCmd("Get-TransportAgent",
                    new[] { PSPropertyNames.Identity }
                    );
            }
        }

        public override PPEPSCmd SetCmdlet
        {
            get  {

                // Enabled is not among these parameters; its cmdlet comes from
                // EnableTransportAgent.
                return new PPEPSCmd("Set-Transportagent",
                new[] { PSPropertyNames.Identity, PSPropertyNames.Priority , PSPropertyNames.Confirm});
            }
        }

        public override PPEPSCmd AddCmdlet
        {
            get
            {
                // Installing names the agent by Name rather than Identity, and the Identity setter
                // keeps the two equal.
                return new PPEPSCmd("Install-TransportAgent",
                    new[] { 
                        PSPropertyNames.Name, 
                        PSPropertyNames.TransportAgentFactory, 
                        PSPropertyNames.AssemblyPath ,
                        PSPropertyNames.Confirm
                    });
            }
        }

        public override PPEPSCmd RemoveCmdlet
        {
            get
            {
                return new PPEPSCmd("Uninstall-TransportAgent",
                    new[] { PSPropertyNames.Identity , PSPropertyNames.Confirm});
            }
        }

        public override IEnumerable<string> RequiredSnapIns
        {
            get
            {
                // Resolved through MessageHelper on each read, which throws
                // InvalidOperationException when neither supported Exchange release is found in
                // the registry.
                return new[] {MessageHelper.GetExchangePowerShellName()};
            }
        }

        public string Identity
        {
            get { return Convert.ToString(Properties[PropertyNames.Identity].Value); }
            set { 
                // Both keys are written so that Install-TransportAgent, which sends Name, and the
                // cmdlets that send Identity refer to the same agent.
                Properties[PropertyNames.Identity].Value = value;
                Properties[PropertyNames.Name].Value = value;
            }
        }

        public string TransportAgentFactory
        {
            get { return Convert.ToString(Properties[PropertyNames.TransportAgentFactory].Value); }
            set { Properties[PropertyNames.TransportAgentFactory].Value = value; }
        }

         public string AssemblyPath
        {
            get { return Convert.ToString(Properties[PropertyNames.AssemblyPath].Value); }
            set { Properties[PropertyNames.AssemblyPath].Value = value; }
        }

         public bool Enabled
         {
             // An agent without a factory type reads as disabled whatever is stored, and the short
             // circuit skips the cast in that case.
             get { return IsValid && (bool)Properties[PropertyNames.Enabled].Value; }
             set { Properties[PropertyNames.Enabled].Value = value; }
         }

         [XmlIgnore]
         public int Priority
         {
             set { Properties[PropertyNames.Priority].Value = value; }
             get
             {
                 int returnValue = 0;
                 // The stored value is parsed from its string form, so a null or non-integer value
                 // reads as 0; for example, a stored 5 reads as 5.
                 int.TryParse(Convert.ToString(Properties[PropertyNames.Priority].Value), out returnValue);
                 return returnValue;
             }
         }

       
         /// <summary>
         /// Chooses by the current Enabled value: true sends Enable-TransportAgent with Identity,
         /// false sends Disable-TransportAgent with Identity and Confirm, and an invalid agent
         /// always gets the disable cmdlet.
         /// </summary>
         public PPEPSCmd EnableTransportAgent()
         {
             if (Enabled) {
                 return new PPEPSCmd("Enable-TransportAgent", new[] { PSPropertyNames.Identity });
             }
             else {
                 return new PPEPSCmd("Disable-TransportAgent", new[] { PSPropertyNames.Identity, PSPropertyNames.Confirm });
             }
         }

        public override string ToString()
        {
            return Identity;
        }

        public override bool IsValid
        {
            get
            {
                // Validity rests only on a non-empty factory type; Identity and AssemblyPath are
                // not checked.
                return !string.IsNullOrEmpty(TransportAgentFactory);
            }
        }

        protected override void DefineProperties()
        {
           
            DefinePSProperty(PropertyNames.Confirm, PSPropertyNames.Confirm, typeof(bool), false);
            DefinePSProperty(PropertyNames.TransportAgentFactory, PSPropertyNames.TransportAgentFactory ,typeof(string), string.Empty);
            DefinePSProperty(PropertyNames.AssemblyPath, PSPropertyNames.AssemblyPath, typeof(string), string.Empty);
            DefinePSProperty(PropertyNames.Identity, PSPropertyNames.Identity, typeof(string), string.Empty);
            DefinePSProperty(PropertyNames.Name, PSPropertyNames.Name, typeof(string), string.Empty);
            DefinePSProperty(PropertyNames.Priority, PSPropertyNames.Priority, typeof(int), 0);
            // Enabled is the only definition given an extra argument, the EnableTransportAgent
            // method; Confirm defaults to false.
            DefinePSProperty(PropertyNames.Enabled, PSPropertyNames.Enabled, typeof(bool), false, EnableTransportAgent);
        }     
    }
}
