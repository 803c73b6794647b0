/*
 * Marks a class with whether it needs Active Directory. Available is true when it does not, or
 * when DirectoryServicesSettings.ActiveDirectoryEnabled is set. ADSPropertyStore passes false, so
 * it counts as available either way.
 */
using System;
using Melmeto.DirectoryServices;

namespace Melmeto.Data.Templates.Renderer
{
    internal class RequiresActiveDirectoryAttribute : Attribute
    {
        public RequiresActiveDirectoryAttribute(bool requiresAD)
        {
            ActiveDirectoryRequired = requiresAD;
        }

        public bool ActiveDirectoryRequired { get; set; }

        public bool Available
        {
            get { return !ActiveDirectoryRequired || DirectoryServicesSettings.ActiveDirectoryEnabled; }
        }
    }
}
