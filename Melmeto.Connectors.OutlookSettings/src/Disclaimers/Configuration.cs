/*
 * Defines the gallery-based disclaimer configuration: one GalleryOptions property holding
 * DisclaimersGalleryOptions, a fixed gallery provider identifier, and the panels the console
 * shows. ConfigurationPanels returns a GalleryPreviewPanel and WizardPanels a browser in Wizard
 * mode. Both getters build new controls on every call.
 */
using System;
using Melmeto.PolicyProcessingEngine;
using System.Windows.Forms;
using Melmeto.Compression;
using Melmeto.Common.UI.Editors;
using Melmeto.Console;
using Melmeto.Console.Host.Interfaces;

namespace Melmeto.Connectors.OutlookSettings.Disclaimers
{
  [Serializable]
  public class Configuration:ConfigurationBase
  {
    public struct PropertyNames{
      public static readonly string GalleryOptions="Connectors.OutlookOptions.Disclaimers.GalleryOptions";
    }
    protected override Guid GalleryProviderId
    {
      get
      {
        // A new Guid is built on each read, but always from the same string, so every caller sees
        // an equal value.
        return new Guid("3DAAD137-37E9-42e7-BFE9-084B5C891AC0");
      }
    }
    protected override void DefineProperties()
    {
      // The default is a fresh DisclaimersGalleryOptions, and no validator is attached.
      DefineProperty(PropertyNames.GalleryOptions,typeof(DisclaimersGalleryOptions),new DisclaimersGalleryOptions(),null);
    }

    public override Control[] ConfigurationPanels
    {
      get
      {
        return new Control[] { new GalleryPreviewPanel() };
      }
    }

    public override Control[] WizardPanels
    {
      get
      {
        return new Control[] { new GalleryBrowserPanel(GalleryBrowserMode.Wizard) };
      }
    }
    public override GalleryOptionsBase GalleryOptions
    {
      get
      {
        return Properties[PropertyNames.GalleryOptions].Value as DisclaimersGalleryOptions;
      }
      set
      {
        Properties[PropertyNames.GalleryOptions].Value=value;
      }
    }
  }
}
