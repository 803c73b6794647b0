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
	}
}
