using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Melmeto.Tests.SentItems
{
	public class SentItemsWizardTests
	{
		[Fact]
		public void LauncherShowsTheSentItemsConfigWizard_AndCancelReturnsZero()
		{
			string assembly = Path.Combine(Path.GetDirectoryName(typeof(SentItemsWizardTests).Assembly.Location),
				"Melmeto.Connectors.MailRules.ExchangeUpdateService.exe");
			string title = null;
			Timer timer = new Timer { Interval = 500 };
			timer.Tick += delegate
			{
				Form wizardForm = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible);
				if (wizardForm == null)
					return;
				timer.Stop();
				title = wizardForm.Text;
				wizardForm.Controls.OfType<Button>().Single(b => b.Text == "&Cancel").PerformClick();
			};
			timer.Start();

			int exitCode = Melmeto.Launcher.Program.Main(new[]
			{
				"/assembly:\"" + assembly + "\"",
				"/type:Melmeto.Connectors.MailRules.ExchangeUpdateService.ConfigWizard",
				"/location:100,100", "/mode:wizard", "/handle:0"
			});
			timer.Dispose();

			Assert.Equal(0, exitCode);
			Assert.Equal("Melmeto Mail Disclaimers Sent Items Update Configuration Wizard", title);
		}

		/// <summary>
		/// The account page's Next stores the account name and its DES-encrypted password under the Sent Items Update
		/// key, where the Sent Items Update feature's start-up scan reads them to set the service's log-on account (an
		/// existing account: "create" would look it up through LSA first).
		/// </summary>
		[Fact]
		public void AccountPageNext_StoresTheAccountAndItsEncryptedPassword_ThenStopsAtTheLsaLookup()
		{
			string assembly = Path.Combine(Path.GetDirectoryName(typeof(SentItemsWizardTests).Assembly.Location),
				"Melmeto.Connectors.MailRules.ExchangeUpdateService.exe");
			int step = 0;
			Timer timer = new Timer { Interval = 500 };
			timer.Tick += delegate
			{
				Form wizardForm = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible);
				if (wizardForm == null)
					return;
				if (step == 1)
				{
					var page = All(wizardForm).OfType<Melmeto.Connectors.MailRules.ExchangeUpdateService.ConfigurationWizard.UserNameSelectionWizardPage>().Single();
					page.UserName = "MELMETO\\svc-sentitems";
					page.UserPassword = "Secret-1";
					page.CreateNewUser = false;
				}
				Button button = All(wizardForm).OfType<Button>().Single(b => b.Text == "&Next >");
				if (++step == 2)
					timer.Stop();
				button.PerformClick();
			};
			timer.Start();
			int rc = Melmeto.Launcher.Program.Main(new[] { "/assembly:\"" + assembly + "\"",
				"/type:Melmeto.Connectors.MailRules.ExchangeUpdateService.ConfigWizard", "/location:100,100", "/mode:wizard", "/handle:0" });
			timer.Dispose();
			// The page's own check then looks the account up through LSA (advapi32), which Mono lacks: the run ends there.
			Assert.Equal(2, rc);

			using (Microsoft.Win32.RegistryKey root = Melmeto.Common.Information.ReadOnlyLocalMachineRegistryRoot)
			using (Microsoft.Win32.RegistryKey key = root.OpenSubKey("Sent Items Update"))
			{
				Assert.Equal("MELMETO\\svc-sentitems", key.GetValue("UserName"));
				string password = (string)key.GetValue("Password");
				Assert.False(string.IsNullOrEmpty(password));
				Assert.NotEqual("Secret-1", password);
			}
		}

		/// <summary>
		/// "I have manually created the service account…" ticked ends the wizard on its first page: Next gives way to
		/// Close, which ends the wizard with the choice kept for the feature's deployment.
		/// </summary>
		[Fact]
		public void ManualConfigurationTicked_OffersClose_WhichEndsTheWizard()
		{
			string assembly = Path.Combine(Path.GetDirectoryName(typeof(SentItemsWizardTests).Assembly.Location),
				"Melmeto.Connectors.MailRules.ExchangeUpdateService.exe");
			bool nextShown = true, closeShown = false;
			Timer timer = new Timer { Interval = 500 };
			timer.Tick += delegate
			{
				Form wizardForm = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible);
				if (wizardForm == null)
					return;
				timer.Stop();
				All(wizardForm).OfType<Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX>().Single().Checked = true;
				nextShown = All(wizardForm).OfType<Button>().Single(b => b.Text == "&Next >").Visible;
				Button close = All(wizardForm).OfType<Button>().FirstOrDefault(b => b.Text == "C&lose" && b.Visible);
				closeShown = close != null;
				if (closeShown)
					close.PerformClick();
				else
					wizardForm.Close();
			};
			timer.Start();
			int rc = Melmeto.Launcher.Program.Main(new[] { "/assembly:\"" + assembly + "\"",
				"/type:Melmeto.Connectors.MailRules.ExchangeUpdateService.ConfigWizard", "/location:100,100", "/mode:wizard", "/handle:0" });
			timer.Dispose();

			Assert.Equal(0, rc);
			Assert.False(nextShown);
			Assert.True(closeShown);
			using (Microsoft.Win32.RegistryKey root = Melmeto.Common.Information.ReadOnlyLocalMachineRegistryRoot)
			using (Microsoft.Win32.RegistryKey key = root.OpenSubKey("Sent Items Update"))
				Assert.Equal(1, key.GetValue("ManualConfig"));
		}

		private static System.Collections.Generic.IEnumerable<Control> All(Control parent)
		{
			return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
		}
	}
}
