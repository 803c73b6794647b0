/*
 * Holds the explicit set of directory entries a user must belong to for this condition, kept in
 * the property table and exposed through Users. DefineProperties registers it with an empty set as
 * default and ValidateUsers as validator. As a result, a new condition is invalid until at least
 * one entry is added. ToString and UserConditionEditPanel both render the same set.
 */
using System;
using System.Windows.Forms;
using Melmeto.DirectoryServices;

using Melmeto.Compression;
using Melmeto.PolicyProcessingEngine;
using Melmeto.DirectoryServices.UI;

namespace Melmeto.Connectors.OutlookSettings.Conditions.Users
{
  [Serializable]
  public class Configuration:ConditionConfiguration
  {
    public struct PropertyNames
    {
      public static string Users="Outlook.Conditions.Users.Users";
      public static readonly string Valid="Outlook.Conditions.Users.Valid";
    }

    protected override void DefineProperties()
    {
      base.DefineProperties();
      DefineProperty(PropertyNames.Users,typeof(LocalDirectoryEntrySet),new LocalDirectoryEntrySet(),new Validator(ValidateUsers));
    }

    public ValidationResult ValidateUsers(PPEProperty property)
    {
      if(Users.IsEmptySet)
        return property.CreateValidationResult(Validity.Invalid);
      return property.CreateValidationResult(Validity.Valid);
    }

    public LocalDirectoryEntrySet Users
    {
      get
      {
        return Properties[PropertyNames.Users].Value as LocalDirectoryEntrySet;
      }
      set
      {
        Properties[PropertyNames.Users].Value=value;
      }
    }

    private bool Empty
    {
      get{
        return Users.Count==0;
      }
    }

    public override string ToString()
    {
      // SetToString formats the whole set, so the caption lists every selected entry.
      return string.Format("The User is in the following list: {0}.",LocalDirectoryEntryPresentation.SetToString(Users));
    }

    public override Control EditPanel
    {
      get
      {
        return new UserConditionEditPanel(this);
      }
    }
  }
}
