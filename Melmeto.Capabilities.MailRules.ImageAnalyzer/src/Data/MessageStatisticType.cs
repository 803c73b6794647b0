/*
 * Eight counters covering every combination of three choices: clean or suspect, sent or received,
 * and internal or external.
 */
namespace Melmeto.Capabilities.MailRules.ImageAnalyzer.Data
{
  public enum MessageStatisticType
  {
    CleanImagesSentInternal,
    CleanImagesSentExternal,
    CleanImagesReceivedInternal,
    CleanImagesReceivedExternal,
    SuspectImagesSentInternal,
    SuspectImagesSentExternal,
    SuspectImagesReceivedInternal,
    SuspectImagesReceivedExternal,
  }
}
