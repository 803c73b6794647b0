using System.Security.AccessControl;

namespace Melmeto.Data.Templates.PropertyStores
{
    /// <summary>Security descriptors read from the directory, as SDDL text.</summary>
    internal static class SecurityDescriptorHelpers
    {
        /// <summary>
        /// The SDDL of a binary security descriptor, limited to the parts the security
        /// information flags name (1 owner, 2 group, 4 DACL, 8 SACL).
        /// </summary>
        public static string ConvertSdToStringSd(byte[] data, int securityInformation)
        {
            AccessControlSections sections = AccessControlSections.None;
            if ((securityInformation & 1) != 0)
                sections |= AccessControlSections.Owner;
            if ((securityInformation & 2) != 0)
                sections |= AccessControlSections.Group;
            if ((securityInformation & 4) != 0)
                sections |= AccessControlSections.Access;
            if ((securityInformation & 8) != 0)
                sections |= AccessControlSections.Audit;
            return new RawSecurityDescriptor(data, 0).GetSddlForm(sections);
        }
    }
}
