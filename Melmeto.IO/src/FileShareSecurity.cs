using System;
using System.Security.AccessControl;
using System.Security.Principal;

namespace Melmeto.IO
{
    /// <summary>
    /// Controls access to a file share object.
    /// </summary>
    public sealed class FileShareSecurity : CommonObjectSecurity
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FileShareSecurity"/> class.
        /// </summary>
        public FileShareSecurity()
            : base(isContainer: true)
        {
        }

        /// <summary>
        /// Copies the descriptor through its binary form so this object keeps no reference to the
        /// caller's descriptor.
        /// </summary>
        internal FileShareSecurity(RawSecurityDescriptor descriptor) : base(isContainer: true)
        {
            var binaryForm = new byte[descriptor.BinaryLength];
            descriptor.GetBinaryForm(binaryForm, 0);
            this.SetSecurityDescriptorBinaryForm(binaryForm);
        }

        /// <summary>
        /// Gets a <see cref="T:System.Type"/> object that represents the rights enumeration. 
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.Type"/> object that represents the rights enumeration.
        /// </returns>
        public override Type AccessRightType
        {
            get
            {
                return typeof(FileSystemRights);
            }
        }

        /// <summary>
        /// Gets a <see cref="T:System.Type"/> object that represents the access rule enumeration.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.Type"/> object that represents the access rule enumeration.
        /// </returns>
        public override Type AccessRuleType
        {
            get
            {
                return typeof(FileSystemAccessRule);
            }
        }

        /// <summary>
        /// Gets a <see cref="T:System.Type"/> object that represents an object that inherits from the <see cref="T:System.Security.AccessControl.AuditRule"/> object.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.Type"/> object that represents an object that inherits from the <see cref="T:System.Security.AccessControl.AuditRule"/> object.
        /// </returns>
        public override Type AuditRuleType
        {
            get
            {
                return typeof(FileSystemAuditRule);
            }
        }

        /// <summary>
        /// Creates a new access control rule for the specified user, with the specified access rights, access control, and flags.
        /// </summary>
        /// <param name="identityReference">An <see cref="T:System.Security.Principal.IdentityReference"/> that identifies the user the rule applies to.</param>
        /// <param name="accessMask">The access rights to be controlled.</param>
        /// <param name="isInherited">If true, indicates that the access rule will be inherited (created by a group policy).</param>
        /// <param name="inheritanceFlags">Specifies the inheritance properties of the access rule.</param>
        /// <param name="propagationFlags">Specifies whether inherited access rules are automatically propagated.</param>
        /// <param name="type">Specifies whether the rights are allowed or denied.</param>
        /// <returns>
        /// The access rule that was created by this method.
        /// </returns>
        public override AccessRule AccessRuleFactory(IdentityReference identityReference, int accessMask, bool isInherited, InheritanceFlags inheritanceFlags, PropagationFlags propagationFlags, AccessControlType type)
        {
            // The mask is checked and adjusted before the rule is created, so values above
            // FullControl throw.
            return new FileSystemAccessRule(identityReference, AccessMaskFromRights((FileSystemRights)accessMask, type), inheritanceFlags, propagationFlags, type);
        }

        /// <summary>
        /// Adds the specified access rule.
        /// </summary>
        /// <param name="rule">The access rule.</param>
        public void AddAccessRule(FileSystemAccessRule rule)
        {
            base.AddAccessRule(rule);
        }

        /// <summary>
        /// Creates a new audit rule for the specified user, with the specified access rights, inheritance flags, propagation flags, and success and failure flags.
        /// </summary>
        /// <param name="identityReference">An <see cref="T:System.Security.Principal.IdentityReference"/> that identifies the user the rule applies to.</param>
        /// <param name="accessMask">The access rights to be controlled.</param>
        /// <param name="isInherited">If true, indicates that the audit rule will be inherited (created by a group policy).</param>
        /// <param name="inheritanceFlags">Specifies the inheritance properties of the audit rule.</param>
        /// <param name="propagationFlags">Specifies whether inherited audit rules are automatically propagated.</param>
        /// <param name="flags">Specifies the conditions for which the rule is audited.</param>
        /// <returns>
        /// The audit rule that was created by this method.
        /// </returns>
        public override AuditRule AuditRuleFactory(IdentityReference identityReference, int accessMask, bool isInherited, InheritanceFlags inheritanceFlags, PropagationFlags propagationFlags, AuditFlags flags)
        {
            return new FileSystemAuditRule(identityReference, (FileSystemRights)accessMask, inheritanceFlags, propagationFlags, flags);
        }

        /// <summary>
        /// Searches for a matching access rule and updates it or adds it.
        /// </summary>
        /// <param name="rule">The access rule.</param>
        public void SetAccessRule(FileSystemAccessRule rule)
        {
            base.SetAccessRule(rule);
        }

        private static FileSystemRights AccessMaskFromRights(FileSystemRights fileSystemRights, AccessControlType controlType)
        {
            // Rejects bits outside FullControl, such as generic rights, before any adjustment.
            if (fileSystemRights < 0 || (int)fileSystemRights > (int)FileSystemRights.FullControl)
            {
                throw new ArgumentOutOfRangeException("fileSystemRights");
            }

            if (controlType == AccessControlType.Allow)
            {
                // Allow rules always include Synchronize.
                fileSystemRights |= FileSystemRights.Synchronize;
            }
            else if (controlType == AccessControlType.Deny)
            {
                // Deny rules drop Synchronize unless they deny full control or exactly this full
                // set of specific rights, where it is kept.
                if (fileSystemRights != FileSystemRights.FullControl
                    && fileSystemRights != (FileSystemRights.ReadData
                                            | FileSystemRights.WriteData
                                            | FileSystemRights.AppendData
                                            | FileSystemRights.ReadExtendedAttributes
                                            | FileSystemRights.WriteExtendedAttributes
                                            | FileSystemRights.ExecuteFile
                                            | FileSystemRights.ReadAttributes
                                            | FileSystemRights.WriteAttributes
                                            | FileSystemRights.Delete
                                            | FileSystemRights.ReadPermissions
                                            | FileSystemRights.ChangePermissions
                                            | FileSystemRights.TakeOwnership
                                            | FileSystemRights.Synchronize))
                {
                    fileSystemRights = fileSystemRights & ~FileSystemRights.Synchronize;
                }
            }

            return fileSystemRights;
        }
    }
}
