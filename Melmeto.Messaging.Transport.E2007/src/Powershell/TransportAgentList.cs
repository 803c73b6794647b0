/*
 * Collects the transport agents listed by a parameterless Get-TransportAgent, which needs the same
 * Exchange snap-in as TransportAgent; each element is created as a default TransportAgent.
 */
using System.Collections.Generic;
using Melmeto.IO;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Messaging.Transport.E2007.Powershell
{
    public class TransportAgentList : PPEPSObjectCollection<TransportAgent>
    {
        public override PPEPSCmd GetCmdlet
        {
            get
            {
                return new PPEPSCmd("Get-TransportAgent");
            }
        }

        protected override TransportAgent CreateNewElement(Dictionary<string, object> properties)
        {
            return new TransportAgent();
        }

        public override IEnumerable<string> RequiredSnapIns
        {
            get
            {
                return new[] { MessageHelper.GetExchangePowerShellName() };
            }
        }
    }
}
