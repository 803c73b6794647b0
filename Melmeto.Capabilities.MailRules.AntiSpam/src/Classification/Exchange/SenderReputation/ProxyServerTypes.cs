/*
 * String constants naming proxy server types, from None to Wingate. Each constant's value is
 * spelled the same as its name, so stored settings can be compared with these names by ordinary
 * string equality.
 */
using Melmeto.Common;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.SenderReputation
{
    public static class ProxyServerTypes
    {
        public const string None = "None";
        public const string Socks4 = "Socks4";
        public const string Socks5 = "Socks5";
        public const string HttpConnect = "HttpConnect";
        public const string HttpPost = "HttpPost";
        public const string Telnet = "Telnet";
        public const string Cisco = "Cisco";
        public const string Wingate = "Wingate";
    }
}
