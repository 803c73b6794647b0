/*
 * Whether rule evaluation continues with the next rule or stops.
 */
namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules
{
    public enum NextRuleAction
    {
        MoveToTheNextRule,
        ProcessNoMoreRules
    }
}
