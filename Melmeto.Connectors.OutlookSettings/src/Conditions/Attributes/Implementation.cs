/*
 * Evaluates the attribute condition for Outlook users. Both methods AND the configured Filter with
 * the SignatureManagerUser query and search under Configuration.Container. DoEvaluation limits the
 * search to a single user's directory entry, while GetAffectedSet returns every matching entry.
 */
using System;
using System.Collections.Specialized;
using Melmeto.Connectors.OutlookSettings;
using Melmeto.DirectoryServices;

namespace Melmeto.Connectors.OutlookSettings.Conditions.Attributes
{
    [Serializable]
    public class Implementation : OutlookSettingsConditionImplementation
    {
        protected override bool DoEvaluation(OutlookUser outlookUser, ref string summary)
        {
            // The user must satisfy both the configured filter and the SignatureManagerUser query.
            var filter = StandardQueries.AND(StandardQueries.SignatureManagerUser, Configuration.Filter);
            var localDirectoryEntrySet = new LocalDirectoryEntrySet();
            localDirectoryEntrySet.Add(outlookUser.DirectoryEntry);
            // The candidate set holds only this user, so the result is non-empty exactly when the
            // user matches the combined filter.
            LocalDirectoryEntrySet resultingLocalDirectoryEntrySet = LocalDirectoryEntrySet.Create(Configuration.Container, localDirectoryEntrySet, filter, null, null);

            if (resultingLocalDirectoryEntrySet.IsEmptySet)
            {
                summary = string.Format("The Outlook user '{0}' does not meet the Active Directory attribute condition '{1}'", outlookUser.DisplayName, Configuration.Name);
            }
            else
            {
                summary = string.Format("The Outlook user '{0}' meets the Active Directory attribute condition '{1}'", outlookUser.DisplayName, Configuration.Name);
            }

            // Returns true when the user matched, and summary names the user and the condition
            // either way.
            return !resultingLocalDirectoryEntrySet.IsEmptySet;
        }

        protected Configuration Configuration
        {
            // The `as` cast yields null when the base configuration is of another type.
            get { return base.Configuration as Configuration; }
        }

        public override LocalDirectoryEntrySet GetAffectedSet(StringCollection requiredProperties)
        {
            return LocalDirectoryEntrySet.Create(Configuration.Container,
                StandardQueries.AND(StandardQueries.SignatureManagerUser, Configuration.Filter),
                requiredProperties, true, null);
        }

        protected override void DefineProperties()
        {
        }
    }
}
