/*
 * Acts as the wizard's general page. Once a scenario is assigned, it titles the wizard "<Title>
 * scenario" and takes the wizard name from the scenario's Name. While Scenario is null, it falls
 * back to the base panel's values.
 */
using System.Windows.Forms;
using Melmeto.Console;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.MailRules.UI.Wizard
{
	using Melmeto.Common.UI.Wizard;

	public partial class ScenarioGeneralPage : PolicyGeneralPanel, IScenarioConsumer
	{
		public ScenarioGeneralPage()
		{
			
		}

		public override void Initialize()
		{
			InitializeComponent();

			base.Initialize();
		}

		public override string WizardTitle
		{
			get { return Scenario != null ? string.Format("{0} scenario", Scenario.Title) : base.WizardTitle; }
		}

		public override string WizardName
		{
			get { return Scenario != null ? Scenario.Name : base.WizardName; }
		}

		public ScenarioDeclaration Scenario { get; set; }
	}
}
