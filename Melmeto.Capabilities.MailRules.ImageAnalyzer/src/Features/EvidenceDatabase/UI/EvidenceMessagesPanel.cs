/*
 * Tailors the shared messages panel for the evidence database tab by supplying its caption, its
 * icon, the delete-confirmation prompt and the panel settings name "EvidenceDataView".
 */
using System.Drawing;
using Melmeto.Capabilities.MailRules.ImageAnalyzer.Data.UI;
using Melmeto.Capabilities.MailRules.ImageAnalyzer.Resources;

namespace Melmeto.Capabilities.MailRules.ImageAnalyzer.Features.EvidenceDatabase.UI
{
  public class EvidenceMessagesPanel : MessagesPanel
  {
    protected override string PanelSettingsName
    {
      get
      {
        return "EvidenceDataView";
      }
    }

    public override string TabCaption
    {
      get
      {
        return Strings.captionEvidenceDatabaseTab;
      }
    }

    public override Icon Icon
    {
      get
      {
        return Icons.EvidenceDatabase;
      }
    }

    protected override string DeletePrompt
    {
      get
      {
        return Strings.messageDeleteMonitoringConfirmation;
      }
    }
  }
}
