/*
 * Internal contract that exposes a readable and writable entity name string.
 */
namespace Melmeto.Connectors.MailRules.Conditions.Correspondent
{
    internal interface ICorrespondentConditionConfiguration
    {
        string EntityName { get; set; }
    }
}
