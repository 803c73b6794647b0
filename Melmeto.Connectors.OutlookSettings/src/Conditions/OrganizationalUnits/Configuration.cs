/*
 * Stores which directory container, a domain or an organizational unit, a user must sit in for
 * this condition to match, and supplies its caption and editor. The container lives in the
 * property table under PropertyNames.Container and is read and written through Container.
 * DefineProperties registers ValidateContainer as its validator. ToString and EditPanel read the
 * same value, so the caption follows whatever type is stored.
 */
using System;
using System.Windows.Forms;
using Melmeto.DirectoryServices;
using Melmeto.DirectoryServices.UI;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.OutlookSettings.Conditions.OrganizationalUnits
{
  [Serializable]
  public class Configuration: ConditionConfiguration
  {
    public struct PropertyNames{
      public static readonly string Container="Outlook.Conditions.OrganizationalUnits.Container";
    }
    protected override void DefineProperties()
    {
      base.DefineProperties();
      // The default is null, so a new configuration fails ValidateContainer until a container is
      // chosen.
      DefineProperty(PropertyNames.Container,typeof(LocalDirectoryEntry),null,new Validator(ValidateContainer));
    }

    public ValidationResult ValidateContainer(PPEProperty property)
    {
      if(Container==null)
        return property.CreateValidationResult(Validity.Invalid);
      return property.CreateValidationResult(Validity.Valid);
    }

    public LocalDirectoryEntry Container{
      get{
        return Properties[PropertyNames.Container].Value as LocalDirectoryEntry;
      }
      set{
        Properties[PropertyNames.Container].Value=value;
      }
    }
    public override string ToString()
    {
      // A domain is tested first, then an organizational unit; a stored entry of any other type
      // falls through to the generic sentence.
      LocalDirectoryDomain domain=Container as LocalDirectoryDomain;
      if(domain!=null)
        return string.Format("The User is a member of the domain '{0}'.",new LocalDirectoryEntryPresentation(domain).Name);
      OrganizationalUnit ou=Container as OrganizationalUnit;
      if(ou!=null)
        return string.Format("The User is a member of the Organizational Unit '{0}'.",new LocalDirectoryEntryPresentation(ou).Name);
      return "The User is a member of a domain or organizational unit";
    }

    public override Control EditPanel
    {
      get
      {
        return new OUConditionEditPanel(this);
      }
    }
  }
}
