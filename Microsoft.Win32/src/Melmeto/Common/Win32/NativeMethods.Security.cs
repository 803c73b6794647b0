/*
 * Declares the advapi32 calls for looking up accounts, reading token information, working with LSA
 * policy account rights and reading registry values, along with the enums and structures they
 * take. None of these calls is emulated away from Windows. Most of the calls report failure
 * through their return value: a Win32 error code, an NTSTATUS or false together with the last
 * error.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Melmeto.Common.Win32
{
	/// <summary>
	/// Windows API declarations of the product (advapi32, user32, gdi32, shell32, kernel32, userenv).
	/// They work on Windows only; elsewhere a call fails with DllNotFoundException or
	/// EntryPointNotFoundException.
	/// </summary>
	public static partial class NativeMethods
	{
		#region Accounts, tokens and LSA policy (advapi32)

		/// <summary>
		/// The values count up from 1 in declaration order to match the native information classes,
		/// so members must not be reordered or removed.
		/// </summary>
		public enum TOKEN_INFORMATION_CLASS
		{
			TokenUser = 1,
			TokenGroups,
			TokenPrivileges,
			TokenOwner,
			TokenPrimaryGroup,
			TokenDefaultDacl,
			TokenSource,
			TokenType,
			TokenImpersonationLevel,
			TokenStatistics,
			TokenRestrictedSids,
			TokenSessionId,
			TokenGroupsAndPrivileges,
			TokenSessionReference,
			TokenSandBoxInert,
			TokenAuditPolicy,
			TokenOrigin,
			TokenElevationType,
			TokenLinkedToken,
			TokenElevation,
			TokenHasRestrictions,
			TokenAccessInformation,
			TokenVirtualizationAllowed,
			TokenVirtualizationEnabled,
			TokenIntegrityLevel,
			TokenUIAccess,
			TokenMandatoryPolicy,
			TokenLogonSid,
		}

		/// <summary>
		/// Describes the data GetTokenInformation returns for TokenElevationType; the values start
		/// at 1.
		/// </summary>
		public enum TOKEN_ELEVATION_TYPE
		{
			TokenElevationTypeDefault = 1,
			TokenElevationTypeFull,
			TokenElevationTypeLimited,
		}

		[Flags]
		public enum LSA_AccessPolicy : long
		{
			POLICY_VIEW_LOCAL_INFORMATION = 0x00000001L,
			POLICY_VIEW_AUDIT_INFORMATION = 0x00000002L,
			POLICY_GET_PRIVATE_INFORMATION = 0x00000004L,
			POLICY_TRUST_ADMIN = 0x00000008L,
			POLICY_CREATE_ACCOUNT = 0x00000010L,
			POLICY_CREATE_SECRET = 0x00000020L,
			POLICY_CREATE_PRIVILEGE = 0x00000040L,
			POLICY_SET_DEFAULT_QUOTA_LIMITS = 0x00000080L,
			POLICY_SET_AUDIT_REQUIREMENTS = 0x00000100L,
			POLICY_AUDIT_LOG_ADMIN = 0x00000200L,
			POLICY_SERVER_ADMIN = 0x00000400L,
			POLICY_LOOKUP_NAMES = 0x00000800L,
			POLICY_NOTIFICATION = 0x00001000L,
			POLICY_ALL_ACCESS = 0x000F0FFFL,
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct LSA_UNICODE_STRING
		{
			/// <summary>
			/// Length and MaximumLength count bytes, not characters, and Buffer points to UTF-16
			/// text that need not end in a null.
			/// </summary>
			public ushort Length;
			public ushort MaximumLength;
			public IntPtr Buffer;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct LSA_OBJECT_ATTRIBUTES
		{
			/// <summary>
			/// Length holds the marshalled size of this struct; the other members are passed as
			/// zero values when the policy is opened.
			/// </summary>
			public int Length;
			public IntPtr RootDirectory;
			public LSA_UNICODE_STRING ObjectName;
			public uint Attributes;
			public IntPtr SecurityDescriptor;
			public IntPtr SecurityQualityOfService;
		}

		/// <summary>
		/// Usually called twice. The first call passes zero sizes, fails, and sets cbsid and
		/// cbdomainLength to the sizes needed; the second call fills the buffers that were
		/// allocated with those sizes.
		/// </summary>
		[DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
		public static extern bool LookupAccountName(string lpSystemName, string lpAccountName, IntPtr psid, ref int cbsid,
		                                            StringBuilder domainName, ref int cbdomainLength, ref int use);

		/// <summary>
		/// Uses the same two-step pattern: with a length of 0 the call fails and returnLength gives
		/// the buffer size to allocate.
		/// </summary>
		[DllImport("advapi32.dll", SetLastError = true)]
		public static extern bool GetTokenInformation(IntPtr tokenHandle, TOKEN_INFORMATION_CLASS tokenInformationClass,
		                                              IntPtr tokenInformation, uint tokenInformationLength, out uint returnLength);

		[DllImport("advapi32.dll", SetLastError = true)]
		public static extern IntPtr FreeSid(IntPtr pSid);

		/// <summary>
		/// Returns an NTSTATUS rather than a Win32 error. It is 0 on success, and
		/// LsaNtStatusToWinError turns a failure into a Win32 error code. The handle is closed with
		/// LsaClose.
		/// </summary>
		[DllImport("advapi32.dll", PreserveSig = true)]
		public static extern uint LsaOpenPolicy(ref LSA_UNICODE_STRING systemName, ref LSA_OBJECT_ATTRIBUTES objectAttributes,
		                                        int desiredAccess, out IntPtr policyHandle);

		[DllImport("advapi32.dll")]
		public static extern uint LsaNtStatusToWinError(uint status);

		/// <summary>
		/// userRights receives an LSA-allocated array of LSA_UNICODE_STRING, which must be released
		/// with LsaFreeMemory after it has been read.
		/// </summary>
		[DllImport("advapi32.dll", SetLastError = true, PreserveSig = true)]
		public static extern uint LsaEnumerateAccountRights(IntPtr policyHandle, IntPtr accountSid, out IntPtr userRights,
		                                                    out long countOfRights);

		/// <summary>
		/// Each right is passed as an LSA_UNICODE_STRING whose Buffer points to the right's UTF-16
		/// name.
		/// </summary>
		[DllImport("advapi32.dll", SetLastError = true, PreserveSig = true)]
		public static extern uint LsaAddAccountRights(IntPtr policyHandle, IntPtr accountSid, LSA_UNICODE_STRING[] userRights,
		                                              long countOfRights);

		[DllImport("advapi32.dll")]
		public static extern uint LsaFreeMemory(IntPtr buffer);

		[DllImport("advapi32.dll")]
		public static extern uint LsaClose(IntPtr objectHandle);

		#endregion

		#region Registry with an explicit view (advapi32)

		/// <summary>
		/// Returns a Win32 error code, which is 0 on success. samDesired can carry the WOW64
		/// registry view flags, and the opened key must be released with RegCloseKey.
		/// </summary>
		[DllImport("advapi32.dll", CharSet = CharSet.Unicode, EntryPoint = "RegOpenKeyExW", SetLastError = true)]
		public static extern int RegOpenKeyEx(UIntPtr hKey, string subKey, int ulOptions, int samDesired, out UIntPtr hkResult);

		/// <summary>
		/// lpcbData counts bytes, not characters, so it must be twice the builder's capacity. On
		/// return it holds the size of the data.
		/// </summary>
		[DllImport("advapi32.dll", CharSet = CharSet.Unicode, EntryPoint = "RegQueryValueExW", SetLastError = true)]
		public static extern int RegQueryValueEx(UIntPtr hKey, string lpValueName, int lpReserved, out uint lpType,
		                                         StringBuilder lpData, ref uint lpcbData);

		[DllImport("advapi32.dll", SetLastError = true)]
		public static extern int RegCloseKey(UIntPtr hKey);

		#endregion
	}
}
