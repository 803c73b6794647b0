/*
 * Decides whether an Outlook user meets a condition by checking membership in the configured
 * directory groups, and writes a readable summary of the outcome into the caller's string.
 * DoEvaluation stops at the first group that reports any membership. GetAffectedSet collects the
 * members of every configured group into one set. GetRequiredProperties adds the directory
 * attributes this condition asks for to the caller's list.
 */
using System;
using System.Collections.Specialized;
using Melmeto.Connectors.OutlookSettings;
using Melmeto.DirectoryServices;
using Melmeto.DirectoryServices.UI;

namespace Melmeto.Connectors.OutlookSettings.Conditions.Groups
{
    [Serializable]
    public class Implementation : OutlookSettingsConditionImplementation
    {
        protected override bool DoEvaluation(OutlookUser user, ref string summary)
        {
            bool result = false;

            foreach (LocalDirectoryGroup group in Configuration.Groups)
            {
                // Any result other than NonMember counts as a match, and the break makes the
                // summary name the first matching group.
                if (group.IsMember(user.DirectoryEntry, true) != LocalDirectoryGroup.Membership.NonMember)
                {
                    summary = string.Format("The Outlook user '{0}' is a member of the Active Directory group '{1}'.", user.DisplayName, new LocalDirectoryEntryPresentation(group).Name);
                    result = true;
                    break;
                }
            }

            // With no configured groups the loop never runs, so the user is reported as a
            // non-member and false is returned.
            if (!result)
            {
                summary = string.Format("The Outlook user '{0}' is not a member of any of the following Active Directory groups: {1}.", user.DisplayName, LocalDirectoryEntryPresentation.SetToString(Configuration.Groups));
            }

            return result;
        }

        protected Configuration Configuration
        {
            // Null when the base configuration is some other type.
            get { return base.Configuration as Configuration; }
        }

        public override LocalDirectoryEntrySet GetAffectedSet(StringCollection requiredProperties)
        {
            // Starting from an empty set means no groups yields an empty affected set.
            LocalDirectoryEntrySet result = new LocalDirectoryEntrySet();
            foreach (LocalDirectoryGroup group in Configuration.Groups)
            {
                result = result.Union
                    (
                        group.GetMembers
                        (
                            StandardQueries.SignatureManagerUser,
                            requiredProperties,
                            true,
                            null
                        )
                    )
                    ;
            }
            return result;
        }

        protected override void DefineProperties()
        {
        }

        public override void GetRequiredProperties(StringCollection requiredProperties)
        {
            // Adds to the caller's collection rather than replacing its contents.
            requiredProperties.Add(DirectoryAttributes.MemberOf);
            requiredProperties.Add(DirectoryAttributes.PrimaryGroupID);
        }
    }
}
