using Melmeto.Connectors.MailRules.Conditions.People.UI;

namespace Melmeto.Connectors.MailRules.Conditions.Correspondent.UI
{
    /// <summary>
    /// Editor of one correspondent's conditions: the people condition form, carrying the name of
    /// the correspondent it edits.
    /// </summary>
    public class CorrespondentConditionForm : SenderConditionForm
    {
        public string EntityName { get; set; }
    }
}
