/*
 * Declares the advapi32, userenv and kernel32 calls used to log a user on, duplicate tokens, load
 * the user's profile and start a process under another account. LogonUser and DuplicateTokenEx
 * hand out tokens as SafeTokenHandle, which either owns its handle and closes it with CloseHandle
 * or only borrows a handle owned elsewhere. SafeUserProfileHandle keeps the token it was loaded
 * with, because UnloadUserProfile needs that token again at release. StartProcessAsUser builds the
 * startup data, creates the process from an identity's token and returns a managed Process for it.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security.Principal;
using Microsoft.Win32.SafeHandles;

namespace Melmeto.Common.Win32
{
	public static partial class NativeMethods
	{
		#region Logon sessions, user profiles and processes (advapi32, userenv, kernel32)

		/// <summary>
		/// The values are the numeric logon types passed as dwLogonType to LogonUser; they are not
		/// consecutive, so each value is stated explicitly.
		/// </summary>
		public enum LogonTypes
		{
			INTERACTIVE = 2,
			NETWORK = 3,
			BATCH = 4,
			SERVICE = 5,
			UNLOCK = 7,
			NETWORK_CLEARTEXT = 8,
			NEW_CREDENTIALS = 9,
		}

		/// <summary>
		/// The values count up from 0 in declaration order, so reordering the members changes the
		/// level passed to DuplicateTokenEx.
		/// </summary>
		public enum SECURITY_IMPERSONATION_LEVEL
		{
			SecurityAnonymous,
			SecurityIdentification,
			SecurityImpersonation,
			SecurityDelegation,
		}

		/// <summary>
		/// DuplicateTokenEx takes TokenPrimary to produce a token that CreateProcessAsUser can
		/// start a process with.
		/// </summary>
		public enum TOKEN_TYPE
		{
			TokenPrimary = 1,
			TokenImpersonation,
		}

		[Flags]
		public enum LoadUserProfileFlags
		{
			None = 0,
			NoUI = 1,
		}

		[Flags]
		public enum CreateProcessFlags : uint
		{
			None = 0,
			NewConsole = 0x00000010,
			UnicodeEnvironment = 0x00000400,
			NoWindow = 0x08000000,
		}

		/// <summary>
		/// dwSize must be set to Marshal.SizeOf of this struct before calling LoadUserProfile. On
		/// success hProfile receives the loaded profile, which can then be wrapped in a
		/// SafeUserProfileHandle together with its token.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		public struct PROFILEINFO
		{
			public int dwSize;
			public LoadUserProfileFlags dwFlags;
			public string lpUserName;
			public string lpProfilePath;
			public string lpDefaultPath;
			public string lpServerName;
			public string lpPolicyPath;
			public IntPtr hProfile;
		}

		/// <summary>
		/// Used only by StartProcessAsUser, which sets cb to the marshalled size and leaves the
		/// other fields zero, apart from lpDesktop.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		private struct STARTUPINFO
		{
			public int cb;
			public string lpReserved;
			public string lpDesktop;
			public string lpTitle;
			public int dwX;
			public int dwY;
			public int dwXSize;
			public int dwYSize;
			public int dwXCountChars;
			public int dwYCountChars;
			public int dwFillAttribute;
			public int dwFlags;
			public short wShowWindow;
			public short cbReserved2;
			public IntPtr lpReserved2;
			public IntPtr hStdInput;
			public IntPtr hStdOutput;
			public IntPtr hStdError;
		}

		/// <summary>
		/// Receives two native handles that the caller must close; StartProcessAsUser closes both
		/// in its finally block.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		private struct PROCESS_INFORMATION
		{
			public IntPtr hProcess;
			public IntPtr hThread;
			public int dwProcessId;
			public int dwThreadId;
		}

		/// <summary>
		/// An access token, closed with CloseHandle. Made from (and turned into) the token handles of
		/// WindowsIdentity.
		/// </summary>
		public sealed class SafeTokenHandle : SafeHandleZeroOrMinusOneIsInvalid
		{
			/// <summary>
			/// Used by the marshaller for out parameters such as those of LogonUser and
			/// DuplicateTokenEx. The wrapper owns the handle and closes it on release.
			/// </summary>
			private SafeTokenHandle()
				: base(true)
			{
			}

			/// <summary>
			/// Wraps a token owned elsewhere (such as WindowsIdentity.Token): it is not closed here.
			/// </summary>
			public SafeTokenHandle(IntPtr handle)
				: base(false)
			{
				// Because ownsHandle is false, ReleaseHandle never runs. The owner of the handle
				// must therefore keep it open for as long as this wrapper is in use.
				SetHandle(handle);
			}

			protected override bool ReleaseHandle()
			{
				return CloseHandle(handle);
			}

			/// <summary>
			/// The result is a borrowed wrapper made through the public constructor, so disposing
			/// it leaves the token open.
			/// </summary>
			public static explicit operator SafeTokenHandle(IntPtr token)
			{
				return new SafeTokenHandle(token);
			}

			/// <summary>
			/// A new identity with its own copy of the token.
			/// </summary>
			public static explicit operator WindowsIdentity(SafeTokenHandle token)
			{
				return new WindowsIdentity(token.DangerousGetHandle());
			}
		}

		/// <summary>
		/// A loaded user profile, unloaded with UnloadUserProfile for its token.
		/// </summary>
		public sealed class SafeUserProfileHandle : SafeHandleZeroOrMinusOneIsInvalid
		{
			/// <summary>
			/// Borrowed rather than owned: the handle is never disposed here, so the token must
			/// stay open until this profile handle has been released.
			/// </summary>
			private readonly SafeTokenHandle m_Token;

			public SafeUserProfileHandle(SafeTokenHandle token, IntPtr profile)
				: base(true)
			{
				m_Token = token;
				SetHandle(profile);
			}

			protected override bool ReleaseHandle()
			{
				return UnloadUserProfile(m_Token, handle);
			}
		}

		[DllImport("kernel32.dll", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		private static extern bool CloseHandle(IntPtr handle);

		/// <summary>
		/// The password is a pointer to a null-terminated Unicode string in unmanaged memory, which
		/// the caller allocates and frees. The new token arrives as an owning SafeTokenHandle.
		/// </summary>
		[DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool LogonUser(string lpszUsername, string lpszDomain, IntPtr lpszPassword, LogonTypes dwLogonType,
		                                    int dwLogonProvider, out SafeTokenHandle phToken);

		/// <summary>
		/// A null lpTokenAttributes gives the new token a default security descriptor. The result
		/// is owned, so it is closed when disposed.
		/// </summary>
		[DllImport("advapi32.dll", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool DuplicateTokenEx(IntPtr hExistingToken, int dwDesiredAccess, IntPtr lpTokenAttributes,
		                                           SECURITY_IMPERSONATION_LEVEL impersonationLevel, TOKEN_TYPE tokenType,
		                                           out SafeTokenHandle phNewToken);

		[DllImport("userenv.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool LoadUserProfile(SafeTokenHandle hToken, ref PROFILEINFO lpProfileInfo);

		[DllImport("userenv.dll", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		private static extern bool UnloadUserProfile(SafeTokenHandle hToken, IntPtr hProfile);

		[DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		private static extern bool CreateProcessAsUser(IntPtr hToken, string lpApplicationName, string lpCommandLine,
		                                               IntPtr lpProcessAttributes, IntPtr lpThreadAttributes, bool bInheritHandles,
		                                               CreateProcessFlags dwCreationFlags, IntPtr lpEnvironment, string lpCurrentDirectory,
		                                               ref STARTUPINFO lpStartupInfo, out PROCESS_INFORMATION lpProcessInformation);

		/// <summary>
		/// Starts the program with the arguments as the identity's user (a primary token); the caller
		/// waits on and disposes the returned process.
		/// </summary>
		public static Process StartProcessAsUser(WindowsIdentity identity, string path, string arguments, CreateProcessFlags creationFlags)
		{
			// cb must hold the marshalled size of the struct.
			var startupInfo = new STARTUPINFO { cb = Marshal.SizeOf(typeof(STARTUPINFO)), lpDesktop = string.Empty };
			PROCESS_INFORMATION processInformation;
			// The path is quoted so that spaces in it survive. For example, path C:\My Tools\x.exe
			// with arguments -v gives "C:\My Tools\x.exe" -v.
			var commandLine = "\"" + path + "\" " + arguments;
			// The identity's token is passed as the primary token. UnicodeEnvironment is always
			// added to the caller's flags. The new process inherits no handles, and it starts in
			// the folder that contains the program.
			if (!CreateProcessAsUser(identity.Token, path, commandLine, IntPtr.Zero, IntPtr.Zero, false,
			                         creationFlags | CreateProcessFlags.UnicodeEnvironment, IntPtr.Zero,
			                         System.IO.Path.GetDirectoryName(path), ref startupInfo, out processInformation))
			{
				// The parameterless Win32Exception takes the last error that CreateProcessAsUser
				// set.
				throw new Win32Exception();
			}
			try
			{
				// The returned Process is looked up by its ID and opens its own handle, so the
				// native handles below can be closed in every case, even when this lookup throws.
				return Process.GetProcessById(processInformation.dwProcessId);
			}
			finally
			{
				CloseHandle(processInformation.hThread);
				CloseHandle(processInformation.hProcess);
			}
		}

		#endregion
	}
}
