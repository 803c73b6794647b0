namespace Melmeto.Connectors.MailRules.Disclaimers.vCard
{
	/// <summary>
	/// The vCard format versions the writer can produce; zero is no version.
	/// </summary>
	public enum vCardVersion
	{
		V21 = 1
	}
}
