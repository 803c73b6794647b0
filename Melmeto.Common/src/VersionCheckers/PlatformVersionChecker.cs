using System;
using System.Text;
using Melmeto.Common.Annotations;
using Microsoft.Win32;

namespace Melmeto.Common.VersionCheckers
{
	/// <summary>
	/// Allows you to query whether the minimum .NET version installed is greater than
	/// or equal to the version you require.
	/// </summary>
	[PublicAPI]
	public static class PlatformVersionChecker
	{
		/// <summary>
		/// Checks to see if the currently installed version of .NET is at least the provided version
		/// </summary>
		/// <param name="required">The required version</param>
		/// <returns>A value indicating whether the installed version is higher than the required version</returns>
		[PublicAPI]
		public static bool InstalledVersionIsAtLeast( Versions required )
		{
			using ( RegistryKey localMachineRoot = GetLocalMachineRoot() )
			{
				// In a 64-bit process the Wow6432Node view is opened, so the 32-bit registry
				// entries are what gets read.
				if ( localMachineRoot == null )
				{
					System.Diagnostics.Trace.WriteLine( "failed to open " + RegistryPaths.LocalMachineSubKeyPath + " [64bit=" + RegistryPaths.IsRunningUnder64Bit + "]" );
					return false;
				}

				using ( RegistryKey subKey = localMachineRoot.OpenSubKey( RegistryPaths.DotNet4VersionRegistryPath ) )
				{
					if ( subKey == null )
					{
						System.Diagnostics.Trace.WriteLine( "failed to open " + RegistryPaths.DotNet4VersionRegistryPath );
						return false;
					}

					object release = subKey.GetValue( RegistryPaths.ReleaseValueName );
					if ( release == null )
					{
						System.Diagnostics.Trace.WriteLine( "failed to get " + RegistryPaths.ReleaseValueFullPath );
						return false;
					}

					try
					{
						// Convert.ToInt32 accepts a DWORD or a numeric string; text throws
						// FormatException and values above Int32.MaxValue throw OverflowException.
						Int32 installedValue = Convert.ToInt32( release );
						uint requiredValue = ( uint )required;

						// The required value is compared as a plain Release number, so V452
						// (379893) passes on any machine whose Release is 379893 or higher.
						bool result = installedValue >= requiredValue;

						System.Diagnostics.Trace.WriteLine( new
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
					catch ( FormatException )
					{
						// Bear in mind that .NET targets are clearly not guaranteed
						// https://msdn.microsoft.com/en-us/library/win32/ms725987%28v=vs.85%29.aspx
						//
						// value of zero is returned if absent
						// string [REG_SZ] if present
						// if the key is there and the string is not...
						//		well, that's fairly invalid, so... we can probably treat it as not installed.

						System.Diagnostics.Trace.WriteLine( "hoped to find a string representation of an integer at " + RegistryPaths.ReleaseValueFullPath );
						return false;
					}
					catch ( OverflowException )
					{
						// ... if the REG_SZ represents an integer
						// but its value is too big to fit into an Int32:
						//
						// The issue here is - we haven't *got* enough information for this
						// to be reliable.
						//
						// If Microsoft add an update for .NET 4.5.3, are they going to
						// verify it or update the value at HKLM\Software\Microsoft\.NETFramework [or DotNETFramework ?]
						//
						// The actual value can *only* be read from the Microsoft\NET\Client\<version> folder, even then we may
						// well have to call a native function to get the version number out of the DLL since I wouldn't bet on
						// them putting the value that gets updated when there's an update into it.


						// we'd better assume that this LEGITIMATELY resulted from a patch (since
						// they may not have updated the version number anyway).

						System.Diagnostics.Trace.WriteLine( "hoped to find a string representation of an Int32 at " + RegistryPaths.ReleaseValueFullPath );
						// A value too large for Int32 is taken as a newer, patched install, and
						// the check passes.
						return true;
					}
				}
			}
		}

		private static RegistryKey GetLocalMachineRoot()
		{
			return Registry.LocalMachine.OpenSubKey( RegistryPaths.LocalMachineSubKeyPath );
		}

		[PublicAPI]
		public enum Versions : int
		{
			/// <summary>
			/// These are the Release DWORD values for each .NET 4.x version; the order of the
			/// numbers is what makes the &gt;= comparison valid.
			/// </summary>
			[PublicAPI]
			V45 = 378389,
			[PublicAPI]
			V451 = 378675,
			[PublicAPI]
			V452 = 379893,
			[PublicAPI]
			V46Preview = 381029
		}

		private static class RegistryPaths
		{
			private const string LocalMachineRoot32 = "Software";
			private const string LocalMachineRoot64 = LocalMachineRoot32 + @"\Wow6432Node";
			internal const string DotNet4VersionRegistryPath = @"Microsoft\NET Framework Setup\NDP\v4\Full\";
			internal const string ReleaseValueName = "Release";

			internal static bool IsRunningUnder64Bit
			{
				[Pure]
				get
				{
					// The pointer size is 8 only in a 64-bit process, whatever the operating
					// system.
					return ( 8 == IntPtr.Size );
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

			/// <summary>
			/// Used only in trace messages, in the form Software\...\Full\:Release.
			/// </summary>
			internal static string ReleaseValueFullPath
			{
				[Pure]
				get
				{
					StringBuilder sb = new StringBuilder();

					sb.Append( LocalMachineSubKeyPath );
					sb.Append( @"\" );
					sb.Append( DotNet4VersionRegistryPath );
					sb.Append( ":" );
					sb.Append( ReleaseValueName );

					return sb.ToString();
				}
			}
		}
	}
}
