/*
 * Computes the access mask that one security principal is granted by an object's security
 * descriptor, using the Windows Authz API. The constructor only stores the descriptor and
 * principal and defers the work. The first read of PermissionMask runs a native sequence: create a
 * resource manager, create a client context from the principal's SID, run an access check, and
 * read the granted mask. Every handle is closed whether or not a step fails.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Security.AccessControl;
using System.Security.Principal;

namespace Melmeto.Common.Win32
{
    public sealed class EffectivePermissions
    {
        private readonly ObjectSecurity m_Security;
        private readonly SecurityIdentifier m_Principal;
        /// <summary>
        /// Lazy built from a method in its default thread-safe mode runs the evaluation at most
        /// once, so a Win32Exception thrown there is cached and rethrown on every later read.
        /// </summary>
        private readonly Lazy<int> m_PermissionMask;

        public EffectivePermissions(ObjectSecurity security, SecurityIdentifier principal)
        {
            if (security == null)
            {
                throw new ArgumentNullException("security");
            }

            if (principal == null)
            {
                throw new ArgumentNullException("principal");
            }

            m_Security = security;
            m_Principal = principal;
            m_PermissionMask = new Lazy<int>(EvaluateSecurityPermissions);
        }

        private int EvaluateSecurityPermissions()
        {
            // The descriptor is serialized at evaluation time, so changes made to the
            // ObjectSecurity before the first mask read still affect the result.
            byte[] securityDescriptor = Security.GetSecurityDescriptorBinaryForm();
            byte[] principal = new byte[Principal.BinaryLength];
            Principal.GetBinaryForm(principal, 0);

            NativeMethods.SafeAuthorizationResourceManagerHandle safeResourceManagerHandle;

            // The no-audit flag keeps this check from producing security audit events.
            if (!NativeMethods.AuthzInitializeResourceManager(NativeMethods.AuthzResourceManagerFlags.AuthzRmFlagNoAudit,
                                                              IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, null, out safeResourceManagerHandle))
            {
                throw new Win32Exception();
            }

            try
            {
                NativeMethods.SafeAuthorizationContextHandle safeContextHandle;

                // The client context is built from the SID bytes alone and tied to the resource
                // manager just created.
                if (!NativeMethods.AuthzInitializeContextFromSid(NativeMethods.AuthzInitializeContextFlags.None, principal,
                                                                 safeResourceManagerHandle, IntPtr.Zero, 0L,
                                                                 IntPtr.Zero, out safeContextHandle))
                {
                    throw new Win32Exception();
                }

                try
                {
                    NativeMethods.AccessRequest accessRequest = new NativeMethods.AccessRequest();

                    using (NativeMethods.AccessReply accessReply = new NativeMethods.AccessReply())
                    {
                        if (!NativeMethods.AuthzAccessCheck(NativeMethods.AuthzAccessCheckFlags.None, safeContextHandle, accessRequest,
                                                            IntPtr.Zero, securityDescriptor, null, 0, accessReply, IntPtr.Zero))
                        {
                            throw new Win32Exception();
                        }

                        return accessReply.SafeGrantedAccessMask;
                    }
                }
                finally
                {
                    // Nested finally blocks close the context before the resource manager it came
                    // from, including when the access check throws.
                    safeContextHandle.Close();
                }
            }
            finally
            {
                safeResourceManagerHandle.Close();
            }
        }

        public ObjectSecurity Security
        {
            get { return m_Security; }
        }

        public SecurityIdentifier Principal
        {
            get { return m_Principal; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int PermissionMask
        {
            // Only the first read runs the native calls; later reads return the cached mask.
            get { return m_PermissionMask.Value; }
        }
    }
}
