namespace Melmeto.Capabilities.MailRules.AutoResponders.UI.Wizard
{
	using Melmeto.PolicyProcessingEngine;

	/// <summary>
	/// Control that allows for the adding of an advanced schedule.
	/// </summary>
	public class AdvancedWizard : AutoResponderScenarioWizard
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="AdvancedWizard"/> class.
		/// </summary>
		/// <param name="owner">The owner.</param>
		public AdvancedWizard(Policy owner) : base(owner)
		{
		}
	}
}
