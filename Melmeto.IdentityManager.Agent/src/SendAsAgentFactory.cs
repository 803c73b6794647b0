using Microsoft.Exchange.Data.Transport;
using Microsoft.Exchange.Data.Transport.Routing;

namespace Melmeto.IdentityManager.Agent
{
    /// <summary>
    /// The routing agent factory the transport service is given (Melmeto.IdentityManager.Agent.SendAsAgentFactory):
    /// a send-as agent for each agent instance it asks for.
    /// </summary>
    public sealed class SendAsAgentFactory : RoutingAgentFactory
    {
        public override RoutingAgent CreateAgent(SmtpServer server)
        {
            return new SendAsAgent();
        }
    }
}
