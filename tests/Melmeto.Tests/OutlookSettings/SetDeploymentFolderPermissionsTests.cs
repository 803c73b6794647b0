using System.Diagnostics;
using System.IO;
using Xunit;

namespace Melmeto.Tests.OutlookSettings
{
	/// <summary>
	/// P5: the tool is run as its users run it (mono, with arguments) and is judged by its output and exit code.
	/// </summary>
	public class SetDeploymentFolderPermissionsTests
	{

		internal static readonly string Tool = Path.Combine(Path.GetDirectoryName(typeof(SetDeploymentFolderPermissionsTests).Assembly.Location),
			"Melmeto.Connectors.OutlookSettings.SetDeploymentFolderPermissions.exe");

		internal static int Run(string arguments, out string output, out string error, string tool = null)
		{
			var start = new ProcessStartInfo("mono", "\"" + (tool ?? Tool) + "\" " + arguments)
			{
				UseShellExecute = false,
				RedirectStandardOutput = true,
				RedirectStandardError = true,
			};
			using (var process = Process.Start(start))
			{
				output = process.StandardOutput.ReadToEnd();
				error = process.StandardError.ReadToEnd();
				process.WaitForExit();
				// A process exit code is one byte here, so -2 arrives as 254.
				return (sbyte)(byte)process.ExitCode;
			}
		}

		[Fact]
		public void UsageExitsZero_BadArgumentExitsFive_NoConfigurationServiceExitsMinusTwo()
		{
			Assert.Equal(0, Run("/?", out var output, out var error));
			Assert.Contains("Usage: SetDeploymentFolderPermissions [/L]", output);

			Assert.Equal(5, Run("/X", out output, out error));
			Assert.Contains("Invalid argument(s)", error);
			Assert.Contains("Usage: SetDeploymentFolderPermissions [/L]", error);

			// No configuration service listens on 127.0.0.1 in this process's absence of P1.
			Assert.Equal(-2, Run("", out output, out error));
		}
	}
}
