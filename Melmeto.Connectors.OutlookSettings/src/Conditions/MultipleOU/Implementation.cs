/*
 * Decides whether an Outlook user lies inside any configured domain or organizational unit, and
 * lists every such user. DoEvaluation calls IsUserInContainers, which tries IsUserInContainer for
 * each configured entry and stops at the first match. Domains are matched by walking up the user's
 * parent chain, and OUs through IsMember. GetAffectedSet unions the SignatureManagerUser members
 * of each container. In both paths, entries that are neither a domain nor an OU are ignored.
 */
using System;
using System.Collections.Specialized;
using Melmeto.Connectors.OutlookSettings;
using Melmeto.DirectoryServices;
using Melmeto.DirectoryServices.UI;

namespace Melmeto.Connectors.OutlookSettings.Conditions.MultipleOU
{
    internal class Implementation : OutlookSettingsConditionImplementation
    {
        private bool IsUserInContainer(OutlookUser outlookUser, LocalDirectoryEntry lde)
        {
            // A user with no directory entry never matches any container.
            if (outlookUser.DirectoryEntry == null)
            {
                return false;
            }

            LocalDirectoryDomain domain = lde as LocalDirectoryDomain;
            if (domain != null)
            {
                // Walk up the tree.
                LocalDirectoryEntry parentContainer = outlookUser.DirectoryEntry;
                while (parentContainer != null)
                {
                    parentContainer = parentContainer.GetContainer(null);
                    if (parentContainer != null && parentContainer.Equals(domain))
                    {
                        return true;
                    }
                }
                return false;
            }

            OrganizationalUnit ou = lde as OrganizationalUnit;
            if (ou != null)
            {
                if (ou.IsMember(outlookUser.DirectoryEntry, true))
                {
                    return true;
                }
                return false;
            }

            // Any entry that is neither a domain nor an OU never matches.
            return false;
        }

        private bool IsUserInContainers(OutlookUser outlookUser)
        {
            // An empty Containers set makes the user fail the condition.
            foreach (LocalDirectoryEntry lde in Configuration.Containers)
            {
                if (IsUserInContainer(outlookUser, lde))
                {
                    return true;
                }
            }
            return false;
        }

        private Configuration Configuration
        {
            // The `as` cast yields null when the base configuration is of another type.
            get { return base.Configuration as Configuration; }
        }

        protected override void DefineProperties()
        {
        }

        public override LocalDirectoryEntrySet GetAffectedSet(StringCollection requiredProperties)
        {
            // Starts empty, and each Union result is assigned back, so members found in several
            // containers build up across iterations.
            LocalDirectoryEntrySet result = new LocalDirectoryEntrySet();

            foreach (LocalDirectoryEntry lde in Configuration.Containers)
            {
                LocalDirectoryDomain domain = lde as LocalDirectoryDomain;
                if (domain != null)
                {
                    result = result.Union(domain.GetMembers(StandardQueries.SignatureManagerUser, requiredProperties));
                    // A domain is handled here, and continue skips the OU check.
                    continue;
                }
                OrganizationalUnit ou = lde as OrganizationalUnit;
                if (ou != null)
                {
                    result = result.Union(ou.GetMembers(StandardQueries.SignatureManagerUser, requiredProperties, true, null));
                }
            }

            return result;
        }

        protected override bool DoEvaluation(OutlookUser outlookUser, ref string summary)
        {
            if (IsUserInContainers(outlookUser))
            {
                // Both outcomes list every configured container, not the one that matched.
                summary = string.Format("The Outlook User is a member of one of the following Domains or Organizational Units: {0}", LocalDirectoryEntryPresentation.SetToString(Configuration.Containers));
                return true;
            }
            summary = string.Format("The Outlook User is NOT a member of one of the following Domains or Organizational Units: {0}", LocalDirectoryEntryPresentation.SetToString(Configuration.Containers));
            return false;
        }
    }
}
