using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using Microsoft.Win32;

namespace Melmeto.Common.Win32
{
	/// <summary>
	/// A service controller that also reads and changes the service's logon account and start
	/// type.
	/// </summary>
	public class ServiceControllerEx : ServiceController
	{
		private const uint SERVICE_NO_CHANGE = 0xFFFFFFFF;
		private const uint SERVICE_CHANGE_CONFIG = 0x0002;
		private const uint SC_MANAGER_CONNECT = 0x0001;
		private const int StartDisabled = 4;

		public ServiceControllerEx(string name)
			: base(name)
		{
		}

		/// <summary>
		/// The account the service runs as (e.g. "LocalSystem" or DOMAIN\user).
		/// </summary>
		public string LogonUser
		{
			get { return ReadServiceKey("ObjectName") as string ?? string.Empty; }
		}

		/// <summary>
		/// Whether the service's start type is Disabled.
		/// </summary>
		public bool Disabled
		{
			get
			{
				object start = ReadServiceKey("Start");
				return start is int && (int)start == StartDisabled;
			}
		}

		/// <summary>
		/// Stops the service and waits until it has stopped.
		/// </summary>
		public void StopAndWait()
		{
			Stop();
			WaitForStatus(ServiceControllerStatus.Stopped);
		}

		/// <summary>
		/// Sets the account and password the service runs as.
		/// </summary>
		public void SetLogonUser(string userName, System.Security.SecureString password)
		{
			IntPtr plain = Marshal.SecureStringToGlobalAllocUnicode(password);
			try
			{
				SetLogonUser(userName, Marshal.PtrToStringUni(plain));
			}
			finally
			{
				Marshal.ZeroFreeGlobalAllocUnicode(plain);
			}
		}

		/// <summary>
		/// Sets the account and password the service runs as.
		/// </summary>
		public void SetLogonUser(string userName, string password)
		{
			IntPtr manager = OpenSCManager(MachineName == "." ? null : MachineName, null, SC_MANAGER_CONNECT);
			if (manager == IntPtr.Zero)
				throw new Win32Exception(Marshal.GetLastWin32Error());

			try
			{
				IntPtr service = OpenService(manager, ServiceName, SERVICE_CHANGE_CONFIG);
				if (service == IntPtr.Zero)
					throw new Win32Exception(Marshal.GetLastWin32Error());

				try
				{
					if (!ChangeServiceConfig(service, SERVICE_NO_CHANGE, SERVICE_NO_CHANGE, SERVICE_NO_CHANGE,
						null, null, IntPtr.Zero, null, userName, password, null))
						throw new Win32Exception(Marshal.GetLastWin32Error());
				}
				finally
				{
					CloseServiceHandle(service);
				}
			}
			finally
			{
				CloseServiceHandle(manager);
			}
		}

		private object ReadServiceKey(string valueName)
		{
			using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\" + ServiceName))
			{
				return key == null ? null : key.GetValue(valueName);
			}
		}

		[DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
		private static extern IntPtr OpenSCManager(string machineName, string databaseName, uint desiredAccess);

		[DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
		private static extern IntPtr OpenService(IntPtr manager, string serviceName, uint desiredAccess);

		[DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
		private static extern bool ChangeServiceConfig(IntPtr service, uint serviceType, uint startType, uint errorControl,
			string binaryPathName, string loadOrderGroup, IntPtr tagId, string dependencies,
			string serviceStartName, string password, string displayName);

		[DllImport("advapi32.dll", SetLastError = true)]
		private static extern bool CloseServiceHandle(IntPtr handle);
	}
}
