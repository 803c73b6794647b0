/*
 * How the proxy server authenticates this client. The members have no explicit values, so they
 * number 0, 1 and 2 in declaration order.
 */
using Melmeto.Common;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Commtouch
{
    public enum ProxyServerAuthentication
    {
        [EnumDescription("No authentication required")]
        NoAuth,
        [EnumDescription("Send user name and password in clear text (Basic)")]
        Basic,
        [EnumDescription("Use Windows integrated authentication (NTLM)")]
        NTLM
    }
}
