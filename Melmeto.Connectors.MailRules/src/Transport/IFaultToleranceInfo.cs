using Melmeto.Diagnostics;
using Melmeto.Messaging;

namespace Melmeto.Connectors.MailRules.Transport
{
    /// <summary>
    /// Implemented by a product adaptor: the bodies of the mails FaultTolerance sends to the
    /// administrator and to the sender when processing a message failed.
    /// </summary>
    public interface IFaultToleranceInfo
    {
        string GetAdminBody(IEnvelope envelope, Operation operation, FaultTolerance.FaultToleranceAction action);

        string GetSenderBody(IEnvelope envelope, Operation operation, FaultTolerance.FaultToleranceAction action);
    }
}
