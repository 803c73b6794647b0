using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Melmeto.Console;
using Melmeto.Console.Host.Engine;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Tests.DirectoryServices;
using Xunit;
using Melmeto.Tests.Shared;

namespace Melmeto.Tests.OutlookSettings
{
	/// <summary>
	/// The console over the Outlook settings product's declaration, its product adaptor loaded as the program loads it:
	/// a policy of each capability (Signatures, Disclaimers, Campaigns, Options) opens in its view, the first-use wizard
	/// opens, and the policy's Users action shows the users it reaches (screenshots of each).
	/// </summary>
	public class OutlookConsoleTests : Shared.ConsoleTest, IClassFixture<DirectoryFixture>
	{
		[Fact]
		public void PolicyViews_FirstUseWizard_AndPolicyUsersOpen()
		{
			MelmetoConfiguration configuration = OutlookProduct.Configuration("melmeto-osconsole");
			ProductAdaptor adaptor = configuration.Declaration.ProductAdaptorDeclaration.ProductAdaptor;
			Connector connector = OutlookProduct.Connector(configuration);
			// Each policy with a template of the connector's gallery, as the new-policy wizard leaves it.
			var gallery = (Melmeto.Common.Gallery.Feature.Configuration)connector.Features.Cast<Melmeto.PolicyProcessingEngine.Feature.Feature>()
				.First(f => f.Declaration.Id == Melmeto.Common.Gallery.Feature.Configuration.FeatureId).Configuration;
			var category = new Melmeto.Common.Gallery.Feature.Category("Templates");
			gallery.Categories.Add(category);
			var policies = new List<Policy>();
			foreach (Capability capability in connector.Capabilities)
			{
				Policy policy = capability.Settings.CreatePolicy(capability.Declaration.Name + " policy");
				// The signature policy is for the Sales Team (Show Policy Users lists its members).
				if (capability.Declaration.Id == Melmeto.Connectors.OutlookSettings.Signatures.Implementation.SignatureCapabilityId)
					OutlookProduct.AddSalesTeamCondition(connector, policy);
				capability.Policies.Add(policy);
				var consumer = policy.Configuration as Melmeto.Connectors.OutlookSettings.ConfigurationBase1;
				if (consumer != null)
				{
					var holder = new Melmeto.Common.Gallery.Feature.TemplateHolder(capability.Declaration.Name + " template");
					category.Templates.Add(holder);
					consumer.Template = holder;
				}
				policies.Add(policy);
			}
			var shown = new List<string>();
			try
			{
				MMCSnapIn.ProductAdaptor = adaptor;
				RunConsole(configuration, snapIn =>
				{
					Form window = Application.OpenForms.OfType<MelmetoConsoleMDI>().Single();
					foreach (Policy policy in policies)
					{
						Melmeto.Console.Elements.ConsoleScopeNode node = snapIn.FindNode(policy);
						Assert.NotNull(node);
						((MelmetoConsoleMDI)window).ActiveConsole.Select(node);
						shown.Add(Screenshots.Save(window, Screenshots.Folder, "OutlookSettings" + policy.Capability.Declaration.Name + "Policy"));
					}

					// Show Policy Users, as the policy's action list offers it.
					Policy signatures = policies[0];
					Melmeto.Console.Elements.Action users = snapIn.GetActions(snapIn.FindNode(signatures)).Cast<Melmeto.Console.Elements.Action>().Single(a => a.Name == "Users");
					RunDialog(() => users.Fire(), form =>
					{
						shown.Add(Screenshots.Save(form, Screenshots.Folder, "OutlookSettingsPolicyUsers"));
						Assert.Equal(new[] { "Alice Green" }, Descendants(form).OfType<ListView>().SelectMany(l => l.Items.Cast<ListViewItem>()).Select(i => i.Text).ToArray());
						form.Close();
					});

					Assert.True(adaptor.HasConfigurationWizard);
					IPPEConfigurationWizard wizard = adaptor.CreateConfigurationWizard();
					wizard.ConfigurationManager = MMCSnapIn.ConfigurationManager;
					RunWizard(() => wizard.Show(), form =>
					{
						Tests.UI.UiScript.Click(form, "&Next >");
						shown.Add(Screenshots.Save(form, Screenshots.Folder, "OutlookSettingsFirstUseWizard"));
						form.Close();
					});
				});
			}
			finally
			{
				MMCSnapIn.ProductAdaptor = null;
			}
			Assert.Equal(6, shown.Count(File.Exists));
		}

		/// <summary>
		/// S2: Test Policy for Alice against a Sales Team signature policy runs the policies in a testing pipeline, and
		/// its flow diagram panel lays out the run with the signature applied (a screenshot).
		/// </summary>
		[Fact]
		public void TestPolicy_ShowsTheFlowDiagramWithTheSignatureApplied()
		{
			MelmetoConfiguration configuration;
			var feature = TestPolicyForAlice("melmeto-ostest", out configuration);
			var implementation = feature.Provider.CreateFeatureImplementation(feature.Parent);
			implementation.Feature = feature;
			implementation.Execute();

			using (var form = new Form { Width = 1000, Height = 700 })
			{
				var panel = new Melmeto.Connectors.OutlookSettings.Features.TestPolicy.UI.TestFlowDiagramPanel { Dock = DockStyle.Fill };
				form.Controls.Add(panel);
				form.Show();
				panel.Owner = feature;
				panel.EnsureLoaded(UpdateHint.Load);
				string picture = Screenshots.Save(form, Screenshots.Folder, "OutlookSettingsTestPolicyFlowDiagram");
				var diagram = Descendants(panel).OfType<Melmeto.Common.UI.Diagram.Diagram>().Single();
				var shapes = diagram.Rows.SelectMany(row => row).Where(cell => cell != null && cell.Shape != null).Select(cell => cell.Shape.GetType().Name).ToList();
				Assert.Contains("ApplySignatureShape", shapes);
				Assert.True(File.Exists(picture));
			}
		}

		/// <summary>
		/// Test Policy run again after its Output tab was shown: the console stays up and the Output tab lists
		/// the signature of the latest run (the Output tab's list had kept the signatures the run disposed and painted them).
		/// </summary>
		[Fact]
		public void TestPolicy_RunAgainAfterItsOutputWasShown_OutputListsTheLatestRun()
		{
			MelmetoConfiguration configuration;
			var feature = TestPolicyForAlice("melmeto-osrerun", out configuration);
			RunConsole(new ConsoleHost(configuration), window =>
			{
				window.ActiveConsole.Select(window.SnapIn.FindNode(feature));
				var view = (Melmeto.Console.Elements.ViewControl)((Melmeto.ManagementConsole.FormView)window.ActiveConsole.CurrentView).Control;
				DevComponents.DotNetBar.TabItem test = view.Tabs.SelectedTab;
				DevComponents.DotNetBar.TabItem output = view.Tabs.Tabs.Cast<DevComponents.DotNetBar.TabItem>()
					.Single(t => t.AttachedControl is Melmeto.Connectors.OutlookSettings.Features.TestPolicy.UI.TestRulesResultsPanel);
				Melmeto.Console.Elements.Action run = window.SnapIn.GetActions(window.SnapIn.FindNode(feature)).Cast<Melmeto.Console.Elements.Action>()
					.Single(a => a is Melmeto.Connectors.OutlookSettings.Features.TestPolicy.UI.Actions.TestPolicyAction);
				window.SnapIn.RunAction(run);
				view.Tabs.SelectedTab = output;
				Application.DoEvents();
				view.Tabs.SelectedTab = test;
				window.SnapIn.RunAction(run);
				Application.DoEvents();
				view.Tabs.SelectedTab = output;
				Application.DoEvents();

				Assert.Contains(window, Application.OpenForms.Cast<Form>());
				var result = (Melmeto.Connectors.OutlookSettings.Features.TestPolicy.TestPolicyResult)feature.Configuration.Output;
				var list = Descendants(output.AttachedControl).OfType<Melmeto.Connectors.OutlookSettings.Features.TestPolicy.UI.Viewer.OutlookUserListBox>().Single();
				Assert.Equal(result.OutputOutlookUser.Signatures.Cast<object>(), list.Items.OfType<Melmeto.Connectors.OutlookSettings.Signature>());
				Assert.True(File.Exists(Screenshots.Save(window, Screenshots.Folder, "OutlookSettingsTestPolicyOutputRerun")));
			});
		}

		/// <summary>
		/// The mail format options' font picker: a style chosen after Underline is ticked keeps the underline (the style
		/// had replaced it while the box stayed ticked).
		/// </summary>
		[Fact]
		public void FontPicker_StyleChosenAfterUnderlineIsTicked_KeepsTheUnderline()
		{
			var font = (Melmeto.Common.FontData)Melmeto.Common.FontData.Default.Clone();
			using (var picker = new Melmeto.Connectors.OutlookSettings.Options.FontPickerForm { FontData = font })
			{
				Tests.UI.UiScript.Find<CheckBox>(picker, "cbUnderline").Checked = true;
				Tests.UI.UiScript.Find<TextBox>(picker, "fontStyleEditor").Text = "Bold";
				Assert.Equal(System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline, font.Font.Style);
			}
		}

		/// <summary>The Test Policy feature of a configuration with a Sales Team signature policy, its Outlook user Alice Green.</summary>
		private static Melmeto.PolicyProcessingEngine.Feature.Feature TestPolicyForAlice(string name, out MelmetoConfiguration configuration)
		{
			configuration = OutlookProduct.Configuration(name);
			Connector connector = OutlookProduct.Connector(configuration);
			OutlookProduct.AddSalesSignaturePolicy(connector, "{Display name}, {Job title}", false);
			var feature = connector.Features.Cast<Melmeto.PolicyProcessingEngine.Feature.Feature>().Single(f => f.Declaration.Name == "Test Policy");
			((Melmeto.Connectors.OutlookSettings.Features.TestPolicy.TestOutlookUser)feature.Configuration.Input).DirectoryEntry =
				Melmeto.DirectoryServices.LocalDirectoryEntry.Create("CN=Alice Green,OU=Sales,DC=melmeto,DC=test", Melmeto.DirectoryServices.UI.LocalDirectoryEntryPresentation.RequiredProperties);
			return feature;
		}

		private static IEnumerable<Control> Descendants(Control control)
		{
			return control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Descendants(c)));
		}

		/// <summary>Runs the steps on the first new form shown while <paramref name="open"/> runs.</summary>
		private static void RunDialog(System.Action open, System.Action<Form> steps)
		{
			var before = new HashSet<Form>(Application.OpenForms.Cast<Form>());
			Exception failure = null;
			var timer = new Timer { Interval = 100 };
			timer.Tick += delegate
			{
				Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && !before.Contains(f));
				if (dialog == null)
					return;
				timer.Stop();
				try
				{
					steps(dialog);
				}
				catch (Exception ex)
				{
					failure = ex;
					dialog.Close();
				}
			};
			timer.Start();
			open();
			timer.Dispose();
			if (failure != null)
				throw new Exception("UI step failed: " + failure.Message, failure);
		}
	}
}
