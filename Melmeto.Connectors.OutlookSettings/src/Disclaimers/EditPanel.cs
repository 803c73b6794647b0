/*
 * Settings tab for the disclaimer capability, labelled 'Settings'. Settings casts PanelOwner to
 * the Settings type, so it is null whenever the owner is of another type.
 */
using System.Windows.Forms;
using Melmeto.Console.Host.Interfaces;
using Melmeto.Common.UI;
using Melmeto.Common.UI.DotNetBar.Controls;
using Melmeto.Common.UI.Editors;
using Melmeto.Console;
using Melmeto.Licensing;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.OutlookSettings.Disclaimers
{
  public class EditPanel : EditPanelBase
  {
    public EditPanel()
    {
    }

    public override string TabCaption
    {
      get
      {
        return "Settings";
      }
    }

    protected override CapabilitySettings Settings
    {
      get
      {
        return PanelOwner as Settings;
      }

    }
  }
}
