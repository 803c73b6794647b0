/*
 * Gives the disclaimer design tab its captions and wizard text, and hands the base class a gallery
 * browser in Form mode; the wizard panel from Configuration uses Wizard mode instead.
 */
using System.Windows.Forms;
using Melmeto.Common.UI;
using Melmeto.Console;
using Melmeto.Common.UI.DotNetBar.Controls;
using Melmeto.Common.UI.Editors;
using Melmeto.Licensing;

namespace Melmeto.Connectors.OutlookSettings.Disclaimers
{
  public class GalleryPreviewPanel : GalleryPreviewPanelBase
  {
    #region Properties

    public override string TabCaption
    {
      get
      {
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
        return "Please choose a disclaimer to attach to this policy";
      }
    }

    protected override GalleryBrowserPanelBase CreateBrowserPanel()
    {
      return new GalleryBrowserPanel(GalleryBrowserMode.Form);
    }

    #endregion
  }
}
