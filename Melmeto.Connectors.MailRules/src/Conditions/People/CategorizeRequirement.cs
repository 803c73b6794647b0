/*
 * Flags enum whose four single bits combine freely; All equals 15, every bit set.
 */
using System;

namespace Melmeto.Connectors.MailRules.Conditions.People
{
    [Flags]
    public enum CategorizeRequirement
    {
        None = 0,
        Sender = 1,
        Recipient = 2,
        To = 4,
        Cc = 8,
        All = 15
    }
}
