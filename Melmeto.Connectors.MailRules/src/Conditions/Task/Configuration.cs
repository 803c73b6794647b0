/*
 * Supplies the fixed description of the task-message condition.
 */
namespace Melmeto.Connectors.MailRules.Conditions.Task
{
	public class Configuration : MailRulesConditionConfiguration
	{
		public override string ToString()
		{
		    return "The message is a task request or update.";
		}
	}
}
