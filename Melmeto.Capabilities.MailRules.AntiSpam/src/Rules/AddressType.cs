/*
 * Ways an address in a rule can be matched: as a full e-mail address, as one domain, or as a
 * domain with its sub-domains.
 */
using Melmeto.Common;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules
{
    public enum AddressType
    {
        [EnumDescription("Email Address")]
        EmailAddress = 0,
        [EnumDescription("Domain")]
        Domain = 1,
        [EnumDescription("Domain including sub-domains")]
        DomainWithSubdomains = 2,
        [EnumDescription("VERP Address")]
        VERP = 3,

    }
}
