/*
 * Gallery options for disclaimers that differ from the base only in the fixed moniker name
 * returned by PropertyNames_Moniker.
 */
using System;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Compression;

namespace Melmeto.Connectors.OutlookSettings.Disclaimers
{
  [Serializable]
  public class DisclaimersGalleryOptions:GalleryOptionsBase
  {
    public override string PropertyNames_Moniker
    {
      get
      {
        return "Connectors.OutlookOptions.Disclaimers.Moniker";
      }
    }
  }
}
