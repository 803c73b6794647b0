/*
 * Lists the kinds of directory object, and each member carries a display label through
 * EnumDescription. Values are implicit, running from zero upward, so inserting a member shifts the
 * number of every member after it.
 */
namespace Melmeto.DirectoryServices
{
    public enum ObjectType
    {
        [Melmeto.Common.EnumDescription("Group")]
        Group,
        [Melmeto.Common.EnumDescription("Query Based Group")]
        QueryBasedGroup,
        [Melmeto.Common.EnumDescription("Contact")]
        Contact,
        [Melmeto.Common.EnumDescription("Organizational Unit")]
        OrganizationalUnit,
        [Melmeto.Common.EnumDescription("Computer")]
        Computer,
        /// <summary>
        /// Person is labeled "User", so its label differs from its member name.
        /// </summary>
        [Melmeto.Common.EnumDescription("User")]
        Person,
        [Melmeto.Common.EnumDescription("Domain")]
        Domain,
        [Melmeto.Common.EnumDescription("Public Folder")]
        PublicFolder,
        [Melmeto.Common.EnumDescription("Unknown")]
        Unknown,
        [Melmeto.Common.EnumDescription("SMTP")]
        Smtp,
        [Melmeto.Common.EnumDescription("Builtin")]
        Builtin
    }
}
