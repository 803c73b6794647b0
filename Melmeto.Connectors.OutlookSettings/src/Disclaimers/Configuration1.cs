/*
 * Extends the disclaimer configuration with a DeploymentMode flag value that chooses Outlook,
 * Outlook Web Access or both, and lists the template preview and options panels. The value is
 * Outlook|OWA both when the property is defined and when the object is built from a legacyConfig.
 * The disclaimer Implementation and OptionsPanel read and write it through the typed property.
 */
using Melmeto.PolicyProcessingEngine;
using System.Windows.Forms;
using Melmeto.Compression;
using Melmeto.Common.UI.Editors;
using Melmeto.Console;
using Melmeto.Console.Host.Interfaces;

namespace Melmeto.Connectors.OutlookSettings.Disclaimers
{
  public class Configuration1:ConfigurationBase1
  {
    public struct PropertyNames{
      public static readonly string DeploymentMode="Connectors.OutlookOptions.Disclaimers.DeploymentMode";
    }
    protected override void DefineProperties()
    {
      base.DefineProperties();
      DefineProperty(PropertyNames.DeploymentMode,typeof(Signatures.DeploymentMode),Signatures.DeploymentMode.Outlook|Signatures.DeploymentMode.OWA,null);
    }

    public Signatures.DeploymentMode DeploymentMode
    {
      get
      {
        // This cast unboxes, so the stored value must unbox to DeploymentMode.
        return (Signatures.DeploymentMode)Properties[PropertyNames.DeploymentMode].Value;
      }
      set
      {
        Properties[PropertyNames.DeploymentMode].Value=value;
      }
    }


    public Configuration1(Melmeto.PolicyProcessingEngine.CapabilityConfiguration legacyConfig)
      : base(legacyConfig)
    {
      DeploymentMode=Signatures.DeploymentMode.Outlook|Signatures.DeploymentMode.OWA;
    }

    public Configuration1()
    {
    }

    public override Control[] ConfigurationPanels
    {
      get
      {
        return new Control[] { new UI.TemplatePreviewPanel(), new OptionsPanel() };
      }
    }

  }
}
