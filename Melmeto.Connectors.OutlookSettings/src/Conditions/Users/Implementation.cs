/*
 * Matches an Outlook user against the configured list by checking whether the list contains the
 * user's directory entry, and builds the affected set from that same list. The summary names the
 * full list whether or not the user was found.
 */
using System;
using Melmeto.DirectoryServices;

using System.Collections.Specialized;
using Melmeto.DirectoryServices.UI;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Compression;


namespace Melmeto.Connectors.OutlookSettings.Conditions.Users
{
  [Serializable]
  public class Implementation:OutlookSettingsConditionImplementation
  {
    protected override bool DoEvaluation(OutlookUser outlookUser,ref string summary)
    {
      if(Configuration.Users.Contains(outlookUser.DirectoryEntry))
      {
        summary=string.Format("The Outlook User '{0}' is in the following list: {1}.",outlookUser.DisplayName, LocalDirectoryEntryPresentation.SetToString(Configuration.Users));
        return true;
      }
      else{
        summary=string.Format("The Outlook User '{0}' is not in the following list: {1}.",outlookUser.DisplayName, LocalDirectoryEntryPresentation.SetToString(Configuration.Users));
        return false;
      }
    }

    protected Configuration Configuration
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
      // Unlike the organizational unit condition, no container is searched; the set is built from
      // the listed entries, filtered by the SignatureManagerUser query and loaded with the
      // requested properties.
      return LocalDirectoryEntrySet.Create(Configuration.Users,StandardQueries.SignatureManagerUser,requiredProperties,null);
    }
  }
}
