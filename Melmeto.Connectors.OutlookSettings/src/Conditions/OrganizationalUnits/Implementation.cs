/*
 * Decides whether an Outlook user lies inside the configured domain or organizational unit, and
 * lists the directory users that could match. DoEvaluation and GetAffectedSet both read the
 * container through the typed Configuration view. Each branches on the container's runtime type,
 * domain first, then organizational unit. DoEvaluation writes its explanation into the ref summary
 * on every path before returning.
 */
using System;
using Melmeto.DirectoryServices;
using System.Collections.Specialized;
using Melmeto.DirectoryServices.UI;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Compression;

namespace Melmeto.Connectors.OutlookSettings.Conditions.OrganizationalUnits
{
  [Serializable]
  public class Implementation : OutlookSettingsConditionImplementation
  {
    protected override bool DoEvaluation(OutlookUser user, ref string summary)
    {
      LocalDirectoryDomain domain=Configuration.Container as LocalDirectoryDomain;
      if(domain!=null)
      {
        LocalDirectoryEntry parent=user.DirectoryEntry;
        // The walk starts from the user's own entry but compares only its ancestors. For example,
        // for a user in an OU inside the domain, the first GetContainer yields the OU (no match)
        // and the second yields the domain (match). The loop ends when GetContainer returns null.
        while(parent!=null)
        {
          parent=parent.GetContainer(null);
          if(parent!=null&&parent.Equals(domain))
          {
            summary=string.Format("The Outlook User '{0}' is a member of the domain '{1}'.",user.DisplayName,new LocalDirectoryEntryPresentation(domain).Name);
            return true;
          }
        }
        summary=string.Format("The Outlook User '{0}' is not a member of the domain '{1}'.",user.DisplayName,new LocalDirectoryEntryPresentation(domain).Name);
        return false;
      }
      OrganizationalUnit ou=Configuration.Container as OrganizationalUnit;
      if(ou!=null)
      {
        // Membership in an organizational unit is left to IsMember rather than the parent walk
        // used for domains; the flag is true here, as in the GetMembers call below.
        if(ou.IsMember(user.DirectoryEntry,true))
        {
          summary=string.Format("The Outlook User '{0}' is a member of the Organizational Unit '{1}'.",user.DisplayName,new LocalDirectoryEntryPresentation(ou).Name);
          return true;
        }
        summary=string.Format("The Outlook User '{0}' is not a member of the Organizational Unit '{1}'.",user.DisplayName,new LocalDirectoryEntryPresentation(ou).Name);
        return false;
      }
      summary=string.Format("The Outlook User '{0}' is not a member of the Organizational Unit '{1}'.",user.DisplayName,new LocalDirectoryEntryPresentation(ou).Name);
      return false;
    }

    /// <summary>
    /// The cast gives null unless the base configuration is an OrganizationalUnits Configuration,
    /// which every method here relies on.
    /// </summary>
    private Configuration Configuration
    {
      get{
        return base.Configuration as Configuration;
      }
    }

    protected override void DefineProperties()
    {
    }

    public override LocalDirectoryEntrySet GetAffectedSet(StringCollection requiredProperties)
    {
      LocalDirectoryDomain domain=Configuration.Container as LocalDirectoryDomain;
      if(domain!=null)
      {
        // Members are filtered by StandardQueries.SignatureManagerUser and loaded with the
        // requested directory properties.
        return domain.GetMembers(StandardQueries.SignatureManagerUser,requiredProperties);
      }
      OrganizationalUnit ou=Configuration.Container as OrganizationalUnit;
      if(ou!=null)
      {
        return ou.GetMembers(StandardQueries.SignatureManagerUser,requiredProperties,true,null);
      }
      // A container of any other type, or none, yields an empty set, in line with the false result
      // of DoEvaluation.
      return new LocalDirectoryEntrySet();
    }
  }
}
