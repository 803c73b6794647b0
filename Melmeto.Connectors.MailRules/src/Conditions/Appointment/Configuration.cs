/*
 * Supplies the display text for the meeting request, response or update condition.
 */
namespace Melmeto.Connectors.MailRules.Conditions.Appointment
{
	public class Configuration : MailRulesConditionConfiguration
	{
		public override string ToString()
		{
			return "The message is a meeting request, response or update";
		}
	}
}
