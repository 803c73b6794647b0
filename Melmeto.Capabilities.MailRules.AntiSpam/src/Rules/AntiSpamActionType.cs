/*
 * Flags enum of the actions a rule can take on a message. The values are separate bits, starting
 * at 2, so actions can be combined: Deliver | ModifyMessage is 34. NoAction (0) is the empty set.
 */
using System;
using Melmeto.Common;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules
{
    [Flags]
    public enum AntiSpamActionType
    {
        [EnumDescription("No Action")]
        NoAction = 0,
        [EnumDescription("Deliver Message")]
        Deliver = 2,
        [EnumDescription("Deliver Message To Junk E-Mail Folder")]
        DeliverToJunkFolder = 4,
        [EnumDescription("Quarantine Message")]
        Quarantine = 8,
        [EnumDescription("Reject Message")]
        Reject = 16,
        [EnumDescription("Modify Message")]
        ModifyMessage = 32
    }
}
