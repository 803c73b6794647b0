using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Melmeto.Console;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Tests.UI;
using Xunit;
using Melmeto.Tests.Shared;

namespace Melmeto.Tests.ImageAnalyzer
{
	/// <summary>
	/// The image analyzer product's first-use wizard (027, made by 024's product adaptor) as the console opens it on a
	/// fresh configuration of the product: every page shows (a screenshot of the options page) and Finish keeps the
	/// wizard's policy and marks the wizard done.
	/// </summary>
	public class ImageAnalyzerFirstUseWizardTests : Shared.ConsoleTest
	{
		[Fact]
		public void FirstUseWizardOpensAndFinishKeepsItsPolicy()
		{
			// The image analyzer product's declaration (bin/Products/ImageAnalyzer), its data under a test folder.
			var document = new XmlDocument();
			document.Load(PolicyEngine.ProductDeclaration.Path("ImageAnalyzer"));
			document.DocumentElement["BaseFolder"].InnerText = Path.Combine(Path.GetTempPath(), "melmeto-iaw-" + Guid.NewGuid().ToString("N"));
			MelmetoDeclaration declaration;
			using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(document.OuterXml)))
				declaration = MelmetoDeclaration.Create(stream);
			ProductAdaptor adaptor = declaration.ProductAdaptorDeclaration.ProductAdaptor;
			MelmetoConfiguration configuration = MelmetoConfiguration.Create(declaration);
			string picture = null;
			DialogResult result = DialogResult.None;
			try
			{
				MMCSnapIn.ProductAdaptor = adaptor;
				RunConsole(configuration, snapIn =>
				{
					Assert.True(adaptor.HasConfigurationWizard);
					IPPEConfigurationWizard wizard = adaptor.CreateConfigurationWizard();
					wizard.ConfigurationManager = MMCSnapIn.ConfigurationManager;
					RunWizard(() => result = wizard.Show(), form =>
					{
						// Welcome, administrator mailbox, policy overview, conditions, options (the screenshot), notifications.
						for (int page = 0; page < 6; page++)
						{
							ShowsItsTextsApart(form);
							if (page == 4)
								picture = Screenshots.Save(form, Screenshots.Folder, "ImageAnalyzerFirstUseWizard");
							UiScript.Click(form, "&Next >");
						}
						ShowsItsTextsApart(form);
						UiScript.Click(form, "&Finish");
					});
				});
			}
			finally
			{
				MMCSnapIn.ProductAdaptor = null;
			}

			Assert.Equal(DialogResult.OK, result);
			Assert.True(File.Exists(picture));
			Capability capability = configuration.FindCapability(Melmeto.Capabilities.MailRules.ImageAnalyzer.Implementation.CapabilityId);
			Assert.Equal("Wizard Generated Image Analyzer Policy", capability.Policies.Cast<Policy>().Single().GeneralInfo.Name);
			Assert.True((bool)configuration.Preferences["Melmeto.ConfigurationWizard.Completed"].Value);
		}

		/// <summary>
		/// The page's texts and controls lie apart (a long description ran over them), none ends in the Designer comment's
		/// truncation marker, and the names of the steps stay left of the page's line.
		/// </summary>
		private static void ShowsItsTextsApart(Form form)
		{
			Control page = form.Controls.Find("containerPage", false).Single().Controls.Cast<Control>().Single();
			Control[] shown = page.Controls.Cast<Control>().Where(c => c.Visible && c.Dock == DockStyle.None).ToArray();
			Assert.DoesNotContain(shown, c => c.Text.Contains("[rest of string was truncated]"));
			Assert.DoesNotContain(shown, c => shown.Any(other => other != c && other.Bounds.IntersectsWith(c.Bounds)));
			Control line = form.Controls.Find("verticalLine", false).Single();
			Assert.All(form.Controls.OfType<Label>().Where(l => l.Tag is Melmeto.Common.UI.Wizard.WizardPage), step => Assert.True(step.Right <= line.Left, step.Text + " runs under the page"));
		}
	}
}
