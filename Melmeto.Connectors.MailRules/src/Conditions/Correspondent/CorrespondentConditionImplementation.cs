using Melmeto.Connectors.MailRules.Conditions.People;
using Melmeto.Connectors.MailRules.Transport;
using Melmeto.DirectoryServices;
using Melmeto.Messaging;

namespace Melmeto.Connectors.MailRules.Conditions.Correspondent
{
    /// <summary>
    /// Serves only as a container for the correspondent condition.
    /// </summary>
    public class CorrespondentConditionImplementation : Melmeto.Connectors.MailRules.Conditions.Sender.Implementation
    {
    }
}
