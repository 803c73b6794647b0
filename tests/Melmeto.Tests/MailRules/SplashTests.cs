using System.Linq;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using Melmeto.Products.MailDisclaimers;
using Xunit;
using Localize = Melmeto.Console.Host.Engine.Resources.Localize;

namespace Melmeto.Tests.MailRules
{
	/// <summary>
	/// The product's splash (038) opens with its licence state; once the trial has expired Continue stays off.
	/// </summary>
	public class SplashTests
	{
		[Fact]
		public void ProductSplashOpensAndShowsTheLicenceState()
		{
			using (var splash = new SplashForm())
			{
				splash.Show();
				Application.DoEvents();

				splash.TrialExpired = true;
				splash.LicenseText = "The trial licence has expired.";
				Application.DoEvents();

				ButtonX continueButton = splash.Controls.OfType<ButtonX>().Single(b => b.Text == Localize.MelmetoConsoleSplash_btnContinue_Text);
				Assert.True(splash.Visible);
				Assert.True(continueButton.Visible);
				Assert.False(continueButton.Enabled);
			}
		}
	}
}
