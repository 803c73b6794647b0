/*
 * Evidence report categories, each giving its report title and the names of the clean and suspect
 * MessageStatisticType members it draws on. Internal uses only the SentInternal pair, not
 * ReceivedInternal.
 */
using Melmeto.Common;

namespace Melmeto.Capabilities.MailRules.ImageAnalyzer.Features.EvidenceDatabase.UI
{
    internal enum CategoryType
    {
        [EnumDescription("Suspect Image Report - Outbound")]
        [CleanFieldName("CleanImagesSentExternal")]
        [SuspectFieldName("SuspectImagesSentExternal")]
        Outbound,
        [CleanFieldName("CleanImagesReceivedExternal")]
        [EnumDescription("Suspect Image Report - Inbound")]
        [SuspectFieldName("SuspectImagesReceivedExternal")]
        Inbound,
        [EnumDescription("Suspect Image Report - Internal")]
        [CleanFieldName("CleanImagesSentInternal")]
        [SuspectFieldName("SuspectImagesSentInternal")]
        Internal
    }
}
