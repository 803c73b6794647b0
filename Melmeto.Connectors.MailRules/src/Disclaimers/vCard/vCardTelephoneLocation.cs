/*
 * Telephone location parameter; None, the zero default, makes vCardTelephoneProperty write no
 * location.
 */
namespace Melmeto.Connectors.MailRules.Disclaimers.vCard
{
	public enum vCardTelephoneLocation
	{
		None,
		Home,
		Work
	}
}
