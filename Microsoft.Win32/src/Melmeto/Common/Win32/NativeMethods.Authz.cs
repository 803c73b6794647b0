/*
 * Declares the authz.dll calls and structures used to check a user SID's access against a security
 * descriptor. The caller first creates a resource manager with AuthzInitializeResourceManager. It
 * then creates a client context for the SID with AuthzInitializeContextFromSid. Finally it passes
 * that context, an AccessRequest and the descriptor bytes to AuthzAccessCheck, which writes the
 * granted rights into an AccessReply. The two safe handle classes free the context and the
 * resource manager when they are disposed. An AccessReply owns three unmanaged buffers that stay
 * valid until it is disposed.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace Melmeto.Common.Win32
{
	public static partial class NativeMethods
	{
		#region Authorization access checks (authz)

		[Flags]
		public enum AuthzResourceManagerFlags
		{
			None = 0,
			AuthzRmFlagNoAudit = 0x1,
			AuthzRmFlagInitializeUnderImpersonation = 0x2,
		}

		[Flags]
		public enum AuthzInitializeContextFlags
		{
			None = 0,
			AuthzSkipTokenGroups = 0x2,
			AuthzRequireS4ULogon = 0x4,
			AuthzComputePrivileges = 0x8,
		}

		[Flags]
		public enum AuthzAccessCheckFlags
		{
			None = 0,
			AuthzAccessCheckNoDeepCopySd = 0x1,
		}

		/// <summary>
		/// Used as the default desired access, so the check reports every right the descriptor
		/// grants rather than testing a fixed set of rights.
		/// </summary>
		private const uint MAXIMUM_ALLOWED = 0x02000000;

		/// <summary>
		/// Only the marshaller creates this handle, for the out parameter of
		/// AuthzInitializeResourceManager, which is why the constructor is private. The handle is
		/// owned and freed with AuthzFreeResourceManager.
		/// </summary>
		public sealed class SafeAuthorizationResourceManagerHandle : SafeHandleZeroOrMinusOneIsInvalid
		{
			private SafeAuthorizationResourceManagerHandle()
				: base(true)
			{
			}

			protected override bool ReleaseHandle()
			{
				return AuthzFreeResourceManager(handle);
			}
		}

		/// <summary>
		/// Filled in by AuthzInitializeContextFromSid through its out parameter and freed with
		/// AuthzFreeContext when disposed or finalized.
		/// </summary>
		public sealed class SafeAuthorizationContextHandle : SafeHandleZeroOrMinusOneIsInvalid
		{
			private SafeAuthorizationContextHandle()
				: base(true)
			{
			}

			protected override bool ReleaseHandle()
			{
				return AuthzFreeContext(handle);
			}
		}

		/// <summary>
		/// AUTHZ_ACCESS_REQUEST. A new request asks for the maximum access allowed, so the reply
		/// carries every right the descriptor grants.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public sealed class AccessRequest
		{
			public uint DesiredAccess = MAXIMUM_ALLOWED;
			public IntPtr PrincipalSelfSid;
			public IntPtr ObjectTypeList;
			public uint ObjectTypeListLength;
			public IntPtr OptionalArguments;
		}

		/// <summary>
		/// AUTHZ_ACCESS_REPLY for one result, with its result buffers in unmanaged memory until disposed.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public sealed class AccessReply : IDisposable
		{
			/// <summary>
			/// Must stay 1, because each of the three buffers below holds room for a single uint,
			/// that is, one result.
			/// </summary>
			public uint ResultListLength = 1;
			/// <summary>
			/// The buffers are allocated when the reply is constructed. They are freed by Dispose
			/// or, if that is never called, by the finalizer.
			/// </summary>
			public IntPtr GrantedAccessMask = Marshal.AllocHGlobal(sizeof(uint));
			public IntPtr SaclEvaluationResults = Marshal.AllocHGlobal(sizeof(uint));
			public IntPtr Error = Marshal.AllocHGlobal(sizeof(uint));

			/// <summary>
			/// The access mask granted by the check.
			/// </summary>
			public int SafeGrantedAccessMask
			{
				// Reads the uint that AuthzAccessCheck wrote. It is meaningful only after a
				// successful check and before Dispose, because Dispose sets the pointer to zero.
				get { return Marshal.ReadInt32(GrantedAccessMask); }
			}

			public void Dispose()
			{
				// Free sets each field to IntPtr.Zero after freeing it, so a repeated Dispose
				// frees nothing twice.
				Free(ref GrantedAccessMask);
				Free(ref SaclEvaluationResults);
				Free(ref Error);
				GC.SuppressFinalize(this);
			}

			~AccessReply()
			{
				Dispose();
			}

			private static void Free(ref IntPtr buffer)
			{
				if (buffer != IntPtr.Zero)
				{
					Marshal.FreeHGlobal(buffer);
					buffer = IntPtr.Zero;
				}
			}
		}

		[DllImport("authz.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool AuthzInitializeResourceManager(AuthzResourceManagerFlags flags, IntPtr pfnAccessCheck,
		                                                         IntPtr pfnComputeDynamicGroups, IntPtr pfnFreeDynamicGroups,
		                                                         string szResourceManagerName,
		                                                         out SafeAuthorizationResourceManagerHandle phAuthzResourceManager);

		[DllImport("authz.dll", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool AuthzInitializeContextFromSid(AuthzInitializeContextFlags flags, byte[] userSid,
		                                                        SafeAuthorizationResourceManagerHandle hAuthzResourceManager,
		                                                        IntPtr pExpirationTime, long identifier, IntPtr dynamicGroupArgs,
		                                                        out SafeAuthorizationContextHandle phAuthzClientContext);

		/// <summary>
		/// Returns false on failure, with the last error set because SetLastError is true. The
		/// reply is marshalled in and out, so the pointers above reach the native call and the
		/// granted mask is written through them.
		/// </summary>
		[DllImport("authz.dll", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool AuthzAccessCheck(AuthzAccessCheckFlags flags, SafeAuthorizationContextHandle hAuthzClientContext,
		                                           [In] AccessRequest pRequest, IntPtr hAuditEvent, byte[] pSecurityDescriptor,
		                                           IntPtr[] optionalSecurityDescriptorArray, int optionalSecurityDescriptorCount,
		                                           [In, Out] AccessReply pReply, IntPtr phAccessCheckResults);

		[DllImport("authz.dll", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		private static extern bool AuthzFreeContext(IntPtr hAuthzClientContext);

		[DllImport("authz.dll", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		private static extern bool AuthzFreeResourceManager(IntPtr hAuthzResourceManager);

		#endregion
	}
}
