/*
 * Declares the native share and security descriptor calls and the structures they fill.
 * NetShareGetInfo returns its result in a NetAPIBufferHandle. The handle's explicit operators read
 * that buffer as a SHARE_INFO_2 or SHARE_INFO_502, matching the level that was asked for.
 * Releasing the handle frees the buffer through NetApiBufferFree. The advapi32 calls check and
 * size the security descriptor that a 502 structure points at.
 */
using System;
using System.Runtime.InteropServices;

namespace Melmeto.IO
{
    /// <summary>
    /// The network share calls of netapi32 and the security descriptor calls of advapi32 that
    /// FileShareInfo uses.
    /// </summary>
    internal static class IONativeMethods
    {
        /// <summary>
        /// The low values name a share's kind. TEMPORARY and SPECIAL are high bits that can sit on
        /// top of any kind, so a value such as STYPE_IPC | STYPE_SPECIAL can occur.
        /// </summary>
        [Flags]
        public enum STYPE : uint
        {
            STYPE_DISKTREE = 0,
            STYPE_PRINTQ = 1,
            STYPE_DEVICE = 2,
            STYPE_IPC = 3,
            STYPE_TEMPORARY = 0x40000000,
            STYPE_SPECIAL = 0x80000000
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct SHARE_INFO_2
        {
            public string shi2_netname;
            public STYPE shi2_type;
            public string shi2_remark;
            public uint shi2_permissions;
            public uint shi2_max_uses;
            public uint shi2_current_uses;
            public string shi2_path;
            public string shi2_passwd;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct SHARE_INFO_502
        {
            public string shi502_netname;
            public STYPE shi502_type;
            public string shi502_remark;
            public uint shi502_permissions;
            public uint shi502_max_uses;
            public uint shi502_current_uses;
            public string shi502_path;
            public string shi502_passwd;
            public uint shi502_reserved;
            /// <summary>
            /// This is a raw pointer into the buffer the structure was read from, so the descriptor
            /// can only be read while that buffer's handle is unreleased.
            /// </summary>
            public IntPtr shi502_security_descriptor;
        }

        /// <summary>
        /// A buffer the network API allocated, freed with NetApiBufferFree; read as the share
        /// information structure it holds.
        /// </summary>
        public sealed class NetAPIBufferHandle : SafeHandle
        {
            /// <summary>
            /// The constructor is private because the marshaler creates the handle when it fills
            /// the out parameter of NetShareGetInfo. The handle owns the buffer, so releasing it
            /// frees the buffer.
            /// </summary>
            private NetAPIBufferHandle()
                : base(IntPtr.Zero, true)
            {
            }

            public override bool IsInvalid
            {
                get { return handle == IntPtr.Zero; }
            }

            public static explicit operator SHARE_INFO_2(NetAPIBufferHandle buffer)
            {
                // PtrToStructure copies the string fields into managed strings, so they stay valid
                // after the buffer is freed.
                return (SHARE_INFO_2)Marshal.PtrToStructure(buffer.handle, typeof(SHARE_INFO_2));
            }

            public static explicit operator SHARE_INFO_502(NetAPIBufferHandle buffer)
            {
                return (SHARE_INFO_502)Marshal.PtrToStructure(buffer.handle, typeof(SHARE_INFO_502));
            }

            protected override bool ReleaseHandle()
            {
                // A status of zero means the free succeeded; any other status reports the release
                // as failed.
                return NetApiBufferFree(handle) == 0;
            }
        }

        /// <summary>
        /// Level 2 or 502 chooses which structure the buffer holds. The result is a status code,
        /// zero on success.
        /// </summary>
        [DllImport("netapi32.dll", CharSet = CharSet.Unicode)]
        public static extern uint NetShareGetInfo(string servername, string netname, uint level, out NetAPIBufferHandle bufptr);

        [DllImport("netapi32.dll", CharSet = CharSet.Unicode)]
        public static extern uint NetShareSetInfo(string servername, string netname, uint level, ref SHARE_INFO_502 buf, out uint parm_err);

        [DllImport("netapi32.dll")]
        public static extern uint NetApiBufferFree(IntPtr buffer);

        [DllImport("advapi32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool IsValidSecurityDescriptor(IntPtr pSecurityDescriptor);

        [DllImport("advapi32.dll")]
        public static extern uint GetSecurityDescriptorLength(IntPtr pSecurityDescriptor);
    }
}
