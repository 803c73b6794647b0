using System;
using System.IO;
using Microsoft.Win32;

namespace Melmeto.Common
{
	/// <summary>
	/// Where the product keeps its settings: the registry key SOFTWARE\Melmeto Ltd\&lt;release family&gt;
	/// under HKLM and HKCU, with its "Common" subkey. The release family comes from the release
	/// information the product registers at start (SetReleaseInfo); before that the company key is used.
	/// The ReadOnly* keys are null where the key does not exist; the others are created when missing.
	/// Each property opens a new key, which the caller disposes.
	/// </summary>
	public static class Information
	{
		private const string CompanyRegistryPath = @"SOFTWARE\Melmeto Ltd";
		private const string CommonSubKey = "Common";

		private static IProductReleaseInfo s_ReleaseInfo;

		public static void SetReleaseInfo(IProductReleaseInfo releaseInfo)
		{
			s_ReleaseInfo = releaseInfo;
		}

		/// <summary>
		/// The product's key below HKLM or HKCU.
		/// </summary>
		public static string GetRegistryBasePath()
		{
			// Only ReleaseFamily is read: some products register release information that supplies
			// nothing else.
			var family = s_ReleaseInfo == null ? null : s_ReleaseInfo.ReleaseFamily;
			return string.IsNullOrEmpty(family) ? CompanyRegistryPath : Path.Combine(CompanyRegistryPath, family);
		}

		public static RegistryKey LocalMachineRegistryRoot
		{
			get { return Registry.LocalMachine.CreateSubKey(GetRegistryBasePath()); }
		}

		public static RegistryKey ReadOnlyLocalMachineRegistryRoot
		{
			get { return Registry.LocalMachine.OpenSubKey(GetRegistryBasePath()); }
		}

		public static RegistryKey LocalMachineRegistryRootCommon
		{
			get { return Registry.LocalMachine.CreateSubKey(Path.Combine(GetRegistryBasePath(), CommonSubKey)); }
		}

		public static RegistryKey ReadOnlyLocalMachineRegistryCommon
		{
			get { return Registry.LocalMachine.OpenSubKey(Path.Combine(GetRegistryBasePath(), CommonSubKey)); }
		}

		public static RegistryKey CurrentUserRegistryRoot
		{
			get { return Registry.CurrentUser.CreateSubKey(GetRegistryBasePath()); }
		}

		public static RegistryKey CurrentUserRegistryRootCommon
		{
			get { return Registry.CurrentUser.CreateSubKey(Path.Combine(GetRegistryBasePath(), CommonSubKey)); }
		}

		public static RegistryKey ReadOnlyCurrentUserRegistryCommon
		{
			get { return Registry.CurrentUser.OpenSubKey(Path.Combine(GetRegistryBasePath(), CommonSubKey)); }
		}

		/// <summary>
		/// The product's compiled help file in the installation folder, named after the release family.
		/// </summary>
		public static string HelpFileName
		{
			get
			{
				var family = s_ReleaseInfo == null ? null : s_ReleaseInfo.ReleaseFamily;
				return Path.Combine(MelmetoSystemInformation.MelmetoInstallationFolder, (string.IsNullOrEmpty(family) ? "Melmeto" : family) + ".chm");
			}
		}
	}
}
