/*
 * Tests run the launcher's Main with switches naming an assembly, a type, a screen location, a
 * mode and a window handle, and check its exit code: 0 when it shows the type's wizard, 2 when the
 * assembly lacks the type.
 */
using System.Windows.Forms;
using Xunit;

namespace Melmeto.Tests.Launcher
{
	public class LauncherTests
	{
		// Shaped like Common.UI.Wizard.Wizard: ShowWizard comes in two overloads.
		public class FakeWizard
		{
			/// <summary>
			/// Static, so the count holds whichever instance the launcher creates.
			/// </summary>
			public static int Shown;
			public DialogResult ShowWizard() { Shown++; return DialogResult.OK; }
			/// <summary>
			/// This overload leaves Shown alone, so a count of 1 shows the launcher called the
			/// parameterless one.
			/// </summary>
			public DialogResult ShowWizard(IWin32Window owner) { return DialogResult.Cancel; }
		}

		[Fact]
		public void LauncherCreatesTheTypeAndShowsItsWizard()
		{
			string[] args =
			{
				"/assembly:\"" + typeof(FakeWizard).Assembly.Location + "\"",
				"/type:" + typeof(FakeWizard).FullName, "/location:960,540", "/mode:wizard", "/handle:0"
			};
			Assert.Equal(0, Melmeto.Launcher.Program.Main(args));
			Assert.Equal(1, FakeWizard.Shown);
		}

		[Fact]
		public void LauncherReturnsTwoForATypeTheAssemblyLacks()
		{
			string[] args =
			{
				"/assembly:\"" + typeof(FakeWizard).Assembly.Location + "\"",
				"/type:Melmeto.Tests.Launcher.NoSuchWizard", "/location:960,540", "/mode:wizard", "/handle:0"
			};
			Assert.Equal(2, Melmeto.Launcher.Program.Main(args));
		}
	}
}
