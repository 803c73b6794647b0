/*
 * Keeps a list box of scenarios in step with the Scenarios collection: adding a scenario to the
 * collection appends it to the list, and removing one takes it out. The first scenario added while
 * nothing is selected becomes the selection. Each selection change loads that scenario's
 * description as RTF into the read-only summary box, or clears it when nothing is selected.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Melmeto.Common.UI.Wizard;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.MailRules.UI.Wizard
{
	public partial class ChooseScenarioPage : WizardPage, ICustomWizardPageSize
	{
		private PPEObjectCollection<ScenarioDeclaration> m_Scenarios;

		public ChooseScenarioPage()
		{
			InitializeComponent();

			m_Scenarios = new PPEObjectCollection<ScenarioDeclaration>();
			m_Scenarios.ObjectAdded += m_Scenarios_ObjectAdded;
			m_Scenarios.ObjectRemoved += m_Scenarios_ObjectRemoved;
		}

		private void m_Scenarios_ObjectRemoved(object sender, PPECollectionChangeEventArgs eventArgs)
		{
			RemoveScenario((ScenarioDeclaration)eventArgs.Object);
		}

		private void m_Scenarios_ObjectAdded(object sender, PPECollectionChangeEventArgs eventArgs)
		{
			AddScenario((ScenarioDeclaration)eventArgs.Object);
		}

		private void lstFeatures_SelectedIndexChanged(object sender, EventArgs e)
		{
			RefreshSelectedScenario();
		}

		private void AddScenario(ScenarioDeclaration scenario)
		{
			int index = lstFeatures.Items.Add(scenario);
			// Only an item added while nothing is selected is picked automatically, so later adds
			// keep the user's choice. Setting SelectedIndex raises SelectedIndexChanged, which
			// fills the summary at once.
			if (lstFeatures.SelectedItem == null)
				lstFeatures.SelectedIndex = index;
		}

		private void RemoveScenario(ScenarioDeclaration scenario)
		{
			lstFeatures.Items.Remove(scenario);
		}

		private void RefreshSelectedScenario()
		{
			ScenarioDeclaration scenario = SelectedScenario;

			if (scenario == null)
			{
				rtfSummary.Rtf = string.Empty;
				rtfSummary.ScrollBars = RichTextBoxScrollBars.None;
			}
			else
			{
				rtfSummary.Rtf = scenario.Description;
				// The vertical scrollbar appears only when the scenario asks for it through
				// DescriptionScroll.
				rtfSummary.ScrollBars = scenario.DescriptionScroll ? RichTextBoxScrollBars.Vertical : RichTextBoxScrollBars.None;
			}
		}

		public ScenarioDeclaration SelectedScenario
		{
			get { return (ScenarioDeclaration)lstFeatures.SelectedItem; }
			set { lstFeatures.SelectedItem = value; }
		}

		public PPEObjectCollection<ScenarioDeclaration> Scenarios
		{
			get { return m_Scenarios; }
		}

		public Size CustomPageSize
		{
			get { return new Size(640, 480); }
		}
	}
}
