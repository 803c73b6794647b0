using Melmeto.Connectors.MailRules.Transport;

namespace Melmeto.Capabilities.MailRules.MailDisclaimers
{
    /// <summary>
    ///  Mail Disclaimers Factory.
    /// </summary>
    public class MDFactory : Factory
    {
    }
}
