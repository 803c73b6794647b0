using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using Melmeto.Common.Extensions;

namespace Melmeto.Common
{
	/// <summary>
	/// A snapshot of the machine the product runs on, taken when the instance is made, for diagnostics.
	/// It travels to remoting clients by value; ExchangeInformation stays a reference to the server's.
	/// Values Windows Management Instrumentation cannot give are left empty.
	/// </summary>
	[Serializable]
	public class MelmetoSystemInformation
	{
		private readonly ExchangeInformation m_ExchangeInformation;
		private readonly List<IDriveSpaceInfo> m_DriveSpace;
		private readonly List<string> m_ServerRoles;

		public MelmetoSystemInformation()
		{
			m_ExchangeInformation = ExchangeInformation.Default;
			OSVersionText = Environment.OSVersion.VersionString;
			OSFullName = RuntimeInformation.OSDescription;
			ProcessorArchitecture = Environment.GetEnvironmentVariable("PROCESSOR_ARCHITECTURE") ?? RuntimeInformation.OSArchitecture.ToString();
			ProcessorCount = Environment.ProcessorCount;
			ComputerName = Environment.MachineName;
			DomainName = IPGlobalProperties.GetIPGlobalProperties().DomainName;
			Locale = CultureInfo.CurrentCulture.Name;

			var computerSystem = QueryFirst("SELECT Model, TotalPhysicalMemory FROM Win32_ComputerSystem");
			SystemModel = computerSystem == null ? string.Empty : Convert.ToString(computerSystem["Model"]);
			TotalPhysicalMemory = computerSystem == null ? 0UL : Convert.ToUInt64(computerSystem["TotalPhysicalMemory"]);

			m_DriveSpace = DriveInfo.GetDrives()
				.Where(drive => drive.DriveType == DriveType.Fixed && drive.IsReady)
				.Select(drive => (IDriveSpaceInfo)new DriveSpaceInfo(drive.Name, drive.TotalFreeSpace, drive.TotalSize))
				.ToList();
			m_ServerRoles = Query("SELECT Name FROM Win32_ServerFeature WHERE ParentID = 0")
				.Select(feature => Convert.ToString(feature["Name"]))
				.ToList();
		}

		/// <summary>
		/// A new snapshot of this machine.
		/// </summary>
		public static MelmetoSystemInformation Default
		{
			get { return new MelmetoSystemInformation(); }
		}

		/// <summary>
		/// The folder the product's assemblies and data files are installed in.
		/// </summary>
		public static string MelmetoInstallationFolder
		{
			get { return Path.GetDirectoryName(typeof(MelmetoSystemInformation).Assembly.Location); }
		}

		/// <summary>
		/// Loads the Exchange management assemblies the product's types need.
		/// </summary>
		public static void LoadAssemblies()
		{
			ExchangeInformation.LoadAssemblies();
		}

		public ExchangeInformation ExchangeInformation
		{
			get { return m_ExchangeInformation; }
		}

		public string OSVersionText { get; private set; }
		public string OSFullName { get; private set; }
		public string SystemModel { get; private set; }
		public string ProcessorArchitecture { get; private set; }
		public int ProcessorCount { get; private set; }
		public string ComputerName { get; private set; }
		public string DomainName { get; private set; }
		public string Locale { get; private set; }
		public ulong TotalPhysicalMemory { get; private set; }

		public IList<IDriveSpaceInfo> DriveSpace
		{
			get { return m_DriveSpace; }
		}

		public IList<string> ServerRoles
		{
			get { return m_ServerRoles; }
		}

		private static ManagementBaseObject QueryFirst(string query)
		{
			return Query(query).FirstOrDefault();
		}

		private static IEnumerable<ManagementBaseObject> Query(string query)
		{
			try
			{
				using (var searcher = new ManagementObjectSearcher(query))
				{
					return searcher.Get().Cast<ManagementBaseObject>().ToList();
				}
			}
			catch (Exception ex)
			{
				if (ex.IsCriticalException())
					throw;
				// No management instrumentation here (or no such class): nothing to report.
				return Enumerable.Empty<ManagementBaseObject>();
			}
		}

		[Serializable]
		private sealed class DriveSpaceInfo : IDriveSpaceInfo
		{
			public DriveSpaceInfo(string name, long totalFreeSpace, long totalSize)
			{
				Name = name;
				TotalFreeSpace = totalFreeSpace;
				TotalSize = totalSize;
			}

			public string Name { get; private set; }
			public long TotalFreeSpace { get; private set; }
			public long TotalSize { get; private set; }
		}
	}
}
