/*
 * Gives a gallery browser panel disclaimer-specific text by overriding its tab caption, wizard
 * title and wizard description with fixed strings, and passes the requested browser mode straight
 * to the base class.
 */
using System.Windows.Forms;
using Melmeto.Common.UI;
using Melmeto.Console;
using Melmeto.Common.UI.DotNetBar.Controls;
using Melmeto.Common.UI.Editors;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.OutlookSettings.Disclaimers
{
  public class GalleryBrowserPanel : GalleryBrowserPanelBase
  {
    /// <summary>
    /// The mode is forwarded unchanged; the preview panel creates this browser in Form mode.
    /// </summary>
    public GalleryBrowserPanel(GalleryBrowserMode mode)
      : base(mode)
    {
    }

    #region Properties

    public override string TabCaption
    {
      get
      {
        // The tab caption and the wizard title return the same text.
        return "Disclaimer Design";
      }
    }

    public override string WizardTitle
    {
      get
      {
        return "Disclaimer Design";
      }
    }

    public override string WizardDescription
    {
      get
      {
        return "Please choose your disclaimer to attach to this policy";
      }
    }

    #endregion
  }
}
