using System;
using System.Text;
using Melmeto.Common.Annotations;
using Microsoft.Win32;

namespace Melmeto.Common.VersionCheckers
{
	/// <summary>
	/// Allows you to query whether the minimum PowerShell version installed is greater than
	/// or equal to the version you require.
	/// </summary>
	[PublicAPI]
	public static class PowershellVersionChecker
	{
		/// <summary>
		/// Checks to see if the currently installed version of PowerShell is at least the provided version
		/// </summary>
		/// <param name="required">The required version</param>
		/// <returns>A value indicating whether the installed version is higher than the required version</returns>
		[PublicAPI]
		public static bool InstalledVersionIsAtLeast(string required)
		{
			using (RegistryKey localMachineRoot = GetLocalMachineRoot())
			{
				if (localMachineRoot == null)
				{
					System.Diagnostics.Trace.WriteLine("failed to open " + RegistryPaths.LocalMachineSubKeyPath + " [64bit=" + RegistryPaths.IsRunningUnder64Bit + "]");
					return false;
				}

				using (RegistryKey subKey = localMachineRoot.OpenSubKey(RegistryPaths.VersionRegistryPath))
				{
					if (subKey == null)
					{
						System.Diagnostics.Trace.WriteLine("failed to open " + RegistryPaths.VersionRegistryPath);
						return false;
					}

					object release = subKey.GetValue(RegistryPaths.ReleaseValueName);
					if (release == null)
					{
						System.Diagnostics.Trace.WriteLine("failed to get " + RegistryPaths.ReleaseValueFullPath);
						return false;
					}

					try
					{
						// The value is compared as a double, so "2.0" >= "1.0" holds, while a
						// version such as "2.0.1" throws FormatException.
						double installedValue = Convert.ToDouble(release);
						// Both values are parsed with the current culture, so under a culture with
						// a decimal comma, "2.0" may not read as 2 and the comparison can go
						// wrong.
						double requiredValue = Convert.ToDouble(required);

						bool result = installedValue >= requiredValue;

						System.Diagnostics.Trace.WriteLine(new
						{
							Required = required,
							Is64BitProcess = RegistryPaths.IsRunningUnder64Bit,
							ValuePath = RegistryPaths.ReleaseValueFullPath,
							InstalledValue = installedValue,
							RequiredValue = requiredValue,
							Result = result
						}.ToString());

						return result;
					}
					catch (FormatException)
					{
						// value of zero is returned if absent
						// string [REG_SZ] if present
						// if the key is there and the string is not...
						//		well, that's fairly invalid, so... we can probably treat it as not installed.

						System.Diagnostics.Trace.WriteLine("hoped to find a string representation of a double at " + RegistryPaths.ReleaseValueFullPath);
						// An unparsable version counts as not installed, so the check fails.
						return false;
					}
				}
			}
		}

		private static RegistryKey GetLocalMachineRoot()
		{
			return Registry.LocalMachine.OpenSubKey(RegistryPaths.LocalMachineSubKeyPath);
		}

		[PublicAPI]
		public static class Versions
		{
			[PublicAPI]
			public const string V1 = "1.0";
			[PublicAPI]
			public const string V2 = "2.0";
		}

		private static class RegistryPaths
		{
			private const string LocalMachineRoot32 = "Software";
			private const string LocalMachineRoot64 = LocalMachineRoot32 + @"\Wow6432Node";
			/// <summary>
			/// The path is under the "1" engine key; with no other key read, the only value
			/// compared is the one stored there.
			/// </summary>
			internal const string VersionRegistryPath = @"Microsoft\PowerShell\1\PowerShellEngine\";
			internal const string ReleaseValueName = "PowerShellVersion";

			internal static bool IsRunningUnder64Bit
			{
				[Pure]
				get
				{
					return (8 == IntPtr.Size);
				}
			}

			internal static string LocalMachineSubKeyPath
			{
				[Pure]
				get
				{
					return IsRunningUnder64Bit ? LocalMachineRoot64 : LocalMachineRoot32;
				}
			}

			internal static string ReleaseValueFullPath
			{
				[Pure]
				get
				{
					StringBuilder sb = new StringBuilder();

					sb.Append(LocalMachineSubKeyPath);
					sb.Append(@"\");
					sb.Append(VersionRegistryPath);
					sb.Append(":");
					sb.Append(ReleaseValueName);

					return sb.ToString();
				}
			}
		}
	}
}
