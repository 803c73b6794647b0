/*
 * Flags enum of message changes a rule can make. The values are separate bits, so SetSCL |
 * AddHeader is 6.
 */
using System;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules
{
    [Flags]
    public enum ModificationType
    {
        None = 0,
        SetSCL = 2,
        AddHeader = 4,
        AlterSubject = 8,
        ModifySubject = 16,
        PrependTextToSubject = 32,
        AppendTextToSubject = 64,
        ReplaceSubject = 128,
    }
}
