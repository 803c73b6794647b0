using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Melmeto.Common.Gallery.Feature;
using Melmeto.Console;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Tests.DirectoryServices;
using Melmeto.Tests.Shared;
using Melmeto.Tests.UI;
using Xunit;

namespace Melmeto.Tests.OutlookSettings
{
	/// <summary>
	/// A fresh install of the Outlook settings product (its shipped template packages in the library): the pipeline
	/// built over a signature policy of a shipped template gives Alice her signature, and the console's first-use wizard
	/// runs to Finish with a template chosen from its gallery and previewed, and "Create an Outlook signature..." makes a
	/// second signature policy with a template of its own.
	/// </summary>
	public class OutlookFirstUseTests : Shared.ConsoleTest, IClassFixture<DirectoryFixture>
	{
		private static MelmetoConfiguration FreshInstall(string name)
		{
			MelmetoConfiguration configuration = OutlookProduct.Configuration(name);
			configuration.DoInstall();
			return configuration;
		}

		private static IEnumerable<Control> Descendants(Control control)
		{
			return control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Descendants(c)));
		}

		/// <summary>Picks the template in the gallery tree of the wizard's template page.</summary>
		private static void SelectTemplate(Form form, string name)
		{
			var templates = Descendants(form).OfType<Melmeto.Common.UI.DotNetBar.AdvTree.AdvTree>().First(t => t.Visible);
			Melmeto.Common.UI.DotNetBar.AdvTree.Node template = templates.Nodes.Cast<Melmeto.Common.UI.DotNetBar.AdvTree.Node>()
				.SelectMany(category => category.Nodes.Cast<Melmeto.Common.UI.DotNetBar.AdvTree.Node>()).Single(node => node.Text == name);
			templates.SelectNode(template, Melmeto.Common.UI.DotNetBar.AdvTree.eTreeAction.Mouse);
		}

		[Fact]
		public void PipelineBuiltOverAShippedSignatureTemplate_GivesAliceHerSignature()
		{
			Melmeto.Connectors.OutlookSettings.Signature signature = AliceSignature(null);
			Assert.StartsWith("Best regards,\r\nAlice Green\r\n\r\nAccount Manager\r\nMelmeto Test\r\n", signature.TextPart);
		}

		/// <summary>
		/// Sample002 saved from the template editor (a paragraph added on its HTML tab; compiled from its library package
		/// from then on) still writes Alice's directory fields into its RTF part, as its compiled class does.
		/// </summary>
		[Fact]
		public void EditedShippedSignatureTemplate_GivesAliceHerFieldsInTheRtfPart()
		{
			string rtf = AliceSignature(holder =>
			{
				Melmeto.Data.Templates.TemplateDesigner designer = ((Melmeto.Data.Templates.Template)holder.GalleryEntry).Designer;
				designer.HtmlPart.Markup = designer.HtmlPart.Markup.Replace("</BODY>", "<P>Zephyrix</P></BODY>");
				holder.Serialize(true);
				holder.GalleryEntry = null;
			}).RTFPart;
			Assert.Contains("Alice Green", rtf);
			Assert.Contains("Account Manager", rtf);
			Assert.Contains("Melmeto Test", rtf);
			Assert.Contains("Tel. +44 20 7946 0002", rtf);
		}

		/// <summary>Alice's signature as Test Policy gives it under a Sales Team policy of Sample002 (edited first when given).</summary>
		private static Melmeto.Connectors.OutlookSettings.Signature AliceSignature(Action<TemplateHolder> edit)
		{
			MelmetoConfiguration configuration = FreshInstall("melmeto-ospipeline");
			Connector connector = OutlookProduct.Connector(configuration);
			TemplateHolder sample = Sample002(configuration);
			if (edit != null)
				edit(sample);
			Capability capability = connector[Melmeto.Connectors.OutlookSettings.Signatures.Implementation.SignatureCapabilityId];
			Policy policy = capability.Settings.CreatePolicy("Sales");
			OutlookProduct.AddSalesTeamCondition(connector, policy);
			capability.Policies.Add(policy);
			((Melmeto.Connectors.OutlookSettings.Signatures.Configuration1)policy.Configuration).Template = sample;
			policy.CompleteCreation();

			// Test Policy for Alice builds the connector's pipeline (its capabilities ask the template for the directory
			// fields it reads) and runs her through it.
			var feature = connector.Features.Cast<Melmeto.PolicyProcessingEngine.Feature.Feature>().Single(f => f.Declaration.Name == "Test Policy");
			((Melmeto.Connectors.OutlookSettings.Features.TestPolicy.TestOutlookUser)feature.Configuration.Input).DirectoryEntry =
				Melmeto.DirectoryServices.LocalDirectoryEntry.Create(DirectoryFixture.Alice, Melmeto.DirectoryServices.UI.LocalDirectoryEntryPresentation.RequiredProperties);
			var implementation = feature.Provider.CreateFeatureImplementation(feature.Parent);
			implementation.Feature = feature;
			implementation.Execute();

			var result = (Melmeto.Connectors.OutlookSettings.Features.TestPolicy.TestPolicyResult)feature.Configuration.Output;
			return result.OutputOutlookUser.Signatures.Cast<Melmeto.Connectors.OutlookSettings.Signature>().Single();
		}

		/// <summary>Sample002 in the configuration's template library.</summary>
		private static TemplateHolder Sample002(MelmetoConfiguration configuration)
		{
			var gallery = (Configuration)OutlookProduct.Connector(configuration).Features.Cast<Melmeto.PolicyProcessingEngine.Feature.Feature>()
				.First(f => f.Declaration.Id == Configuration.FeatureId).Configuration;
			return gallery.FindCategory("Signatures").Templates.Single(t => t.Name == "Sample002");
		}

		/// <summary>
		/// Sample002 in 041's template editor, as the library's Edit opens it: the Rich Text and Plain Text tabs show their
		/// part's markup on their first visit, with the editor's View (Edit, Preview) and Proofing bars on the tab.
		/// </summary>
		[Fact]
		public void TemplateEditor_ShowsEachTabsMarkupAndBars_OnItsFirstVisit()
		{
			TemplateHolder sample = Sample002(FreshInstall("melmeto-oseditor"));
			UiScript.OnModal("Template Editor", () => Melmeto.Common.Gallery.Feature.TemplateLibraryHelper.Edit(sample, null), editor =>
			{
				var ribbon = Descendants(editor).OfType<Melmeto.Common.UI.DotNetBar.RibbonControl>().Single();
				foreach (string name in new[] { "rtfTab", "plainTextTab" })
				{
					var tab = ribbon.Items.Cast<Melmeto.Common.UI.DotNetBar.BaseItem>().OfType<Melmeto.Common.UI.DotNetBar.RibbonTabItem>().Single(t => t.Name == name);
					ribbon.SelectedRibbonTabItem = tab;
					Application.DoEvents();
					var shown = Descendants(editor).OfType<Melmeto.Common.UI.Editors.MarkupEditorControl>().Single(c => c.Visible);
					Assert.Contains("DisplayName", Descendants(shown).OfType<TextBox>().Single(b => !b.ReadOnly).Text);
					var bars = Descendants(tab.Panel).OfType<Melmeto.Common.UI.DotNetBar.RibbonBar>().Select(b => b.Text).ToList();
					Assert.Contains("View", bars);
					Assert.Contains("Proofing", bars);
				}
				editor.Close();
			});
		}

		/// <summary>
		/// Sample002 in 041's template editor, on Preview: the Preview Message bar shows its From box, as wide as the editor
		/// lays it out, and its Apply, and the user typed there and applied is the one the preview renders, with her
		/// directory fields.
		/// </summary>
		[Fact]
		public void TemplateEditor_PreviewsTheTemplateForTheUserTypedInFrom()
		{
			TemplateHolder sample = Sample002(FreshInstall("melmeto-ospreview"));
			string preview = null;
			UiScript.OnModal("Template Editor", () => Melmeto.Common.Gallery.Feature.TemplateLibraryHelper.Edit(sample, null), editor =>
			{
				var panel = Descendants(editor).OfType<Melmeto.Common.UI.DotNetBar.RibbonControl>().Single().SelectedRibbonTabItem.Panel;
				Descendants(panel).OfType<Melmeto.Common.UI.DotNetBar.RibbonBar>().Single(b => b.Text == "View").Items.Single(i => i.Text == "Preview").RaiseClick();
				Application.DoEvents();
				var from = Descendants(panel).OfType<Melmeto.DirectoryServices.UI.DirectoryEntryResolver>().Single();
				// Nothing lies over the middle of the box, which keeps the width the editor's designer gives it.
				System.Drawing.Point middle = from.PointToScreen(new System.Drawing.Point(from.Width / 2, from.Height / 2));
				Control shown = editor;
				for (Control child; (child = shown.GetChildAtPoint(shown.PointToClient(middle), GetChildAtPointSkip.Invisible)) != null; )
					shown = child;
				Assert.Same(from, shown);
				Assert.Equal(244, from.Width);
				from.Text = "Alice";
				Assert.True(DirectoryUITests.PumpUntil(() => from.DirectoryEntryResolution.ResolutionStatus == Melmeto.DirectoryServices.UI.ResolutionStatus.Resolved));
				ToolStripItem apply = ((ToolStrip)from.Parent).Items.Cast<ToolStripItem>().Single(i => i.Text == "Apply");
				Assert.False(apply.IsOnOverflow, "Apply lies on its bar's overflow");
				apply.PerformClick();
				preview = Descendants(editor).OfType<TextBox>().Single(b => b.Visible && b.ReadOnly).Text;
				editor.Close();
			});
			Assert.Contains(">Alice Green<", preview);
			Assert.Contains(">Account Manager<", preview);
		}

		[Fact]
		public void FirstUseWizard_FinishesWithATemplateChosenFromItsGalleryAndPreviewed_ThenASecondPolicyIsCreated()
		{
			MelmetoConfiguration configuration = FreshInstall("melmeto-osfirstuse");
			ProductAdaptor adaptor = configuration.Declaration.ProductAdaptorDeclaration.ProductAdaptor;
			DialogResult result = DialogResult.None;
			string previewed = null, picture = null, previewHtml = null;
			bool inked = false;
			try
			{
				MMCSnapIn.ProductAdaptor = adaptor;
				RunConsole(configuration, snapIn =>
				{
					IPPEConfigurationWizard wizard = adaptor.CreateConfigurationWizard();
					wizard.ConfigurationManager = MMCSnapIn.ConfigurationManager;
					RunWizard(() => result = wizard.Show(), form =>
					{
						// Welcome, administrator mailbox, deployment share, new policy, conditions, then the gallery.
						for (int page = 0; page < 5; page++)
							UiScript.Click(form, "&Next >");
						SelectTemplate(form, "Sample002");
						UiScript.Click(form, "&Next >");
						var preview = Descendants(form).OfType<Melmeto.Common.Gallery.Feature.UI.PreviewControl>().First(p => p.Visible);
						previewed = preview.Template.Name;
						using (var drawn = new System.Drawing.Bitmap(preview.Width, preview.Height))
						{
							preview.DrawToBitmap(drawn, new System.Drawing.Rectangle(0, 0, drawn.Width, drawn.Height));
							inked = Enumerable.Range(0, drawn.Width * drawn.Height).Any(i => drawn.GetPixel(i % drawn.Width, i / drawn.Width).GetBrightness() < 0.5f);
						}
						var designer = new Melmeto.Connectors.OutlookSettings.Templates.SignatureTemplateDesigner((Melmeto.Data.Templates.Template)preview.Template.GalleryEntry) { PreviewUserDN = DirectoryFixture.Alice };
						using (var html = designer.HtmlPreview)
							previewHtml = html.ToString();
						picture = Screenshots.Save(form, Screenshots.Folder, "OutlookSettingsFirstUseWizardPreview");
						UiScript.Click(form, "&Next >");
						UiScript.Click(form, "&Finish");
					});
					// A second signature policy through "Create an Outlook signature...": name, conditions, then the
					// capability's own pages (its template, the preview) and completion.
					snapIn.BuildTree();
					Capability signatures = configuration.FindCapability(Melmeto.Connectors.OutlookSettings.Signatures.Implementation.SignatureCapabilityId);
					Melmeto.Console.Elements.Action create = snapIn.GetActions(snapIn.FindNode(signatures)).Cast<Melmeto.Console.Elements.Action>()
						.Single(a => a.Name == "Create an Outlook signature...");
					RunWizard(() => create.Fire(), form =>
					{
						UiScript.Click(form, "&Next >");
						UiScript.Click(form, "&Next >");
						SelectTemplate(form, "Melmeto Signature 2011");
						UiScript.Click(form, "&Next >");
						UiScript.Click(form, "&Next >");
						UiScript.Click(form, "&Finish");
					});
				});
			}
			finally
			{
				MMCSnapIn.ProductAdaptor = null;
			}

			Assert.Equal(DialogResult.OK, result);
			Assert.Equal("Sample002", previewed);
			// The preview page draws the template, and a signature's preview renders its user's directory fields.
			Assert.True(inked);
			Assert.Contains("Alice Green", previewHtml);
			Assert.True(File.Exists(picture));
			Capability capability = configuration.FindCapability(Melmeto.Connectors.OutlookSettings.Signatures.Implementation.SignatureCapabilityId);
			Assert.Equal(new[] { "New Outlook Signature Policy:Melmeto Signature 2011", "Wizard Generated Signature Policy:Sample002" },
				capability.Policies.Cast<Policy>().Select(p => p.GeneralInfo.Name + ":" + ((Melmeto.Connectors.OutlookSettings.Signatures.Configuration1)p.Configuration).Template.Name).OrderBy(n => n));
			Assert.True((bool)configuration.Preferences["Melmeto.ConfigurationWizard.Completed"].Value);
		}
	}
}
