// The sender lists, bypass lists and quarantine settings validate addresses and domains with Exchange's
// SmtpAddress, SmtpDomain and SmtpDomainWithSubdomains (Microsoft.Exchange.Data) without naming the namespace.
global using Microsoft.Exchange.Data;
