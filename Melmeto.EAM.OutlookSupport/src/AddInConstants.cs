/*
 * Gathers constants shared across the Outlook add-in: log area names, MAPI schema URIs for message
 * properties and headers, and the Outlook send-from field name, plus an enum naming the ways an
 * address can be queried.
 */
using Microsoft.Office.Interop.Outlook;

namespace Melmeto.EAM.OutlookSupport
{
    public static class AddInConstants
    {
        public const string AreaAddIn = "IdentityManager.OutlookAddIn";

        public const int ConversationIndexEntryLength = 10;

        public const string InReplyToIDHeadersSchemaName = "http://schemas.microsoft.com/mapi/proptag/0x1042001E";

        public const string LogAreaPaneRegion = "IdentityManager.OutlookAddIn.PaneSendAsRegion";

        public const string LogAreaRegion = "IdentityManager.OutlookAddIn.SendAsRegion";

        public const string LogAreaSettings = "IdentityManager.OutlookAddIn.Settings";

        public const string OutlookSendFromField = "SendUsingAccount";

        public const string PR_EMS_AB_PROXY_ADDRESSES = "http://schemas.microsoft.com/mapi/proptag/0x800F101E";

        /// <summary>
        /// Unlike the proptag URIs beside it, this one names a string-named property, so the custom
        /// header is identified by its name.
        /// </summary>
        public const string SendAsHeaderSchemaName = "http://schemas.microsoft.com/mapi/string/{00020386-0000-0000-C000-000000000046}/X-MELMETO-EMAILALIASMANAGER-SENDAS";

        public const string TransportHeadersSchemaName = "http://schemas.microsoft.com/mapi/proptag/0x007D001E";
    }

    /// <summary>
    /// Explicit uint values keep each member's number fixed even if the members are reordered.
    /// </summary>
    public enum AddressQueryType : uint
    {
        Default = 0x00000000,
        AD = 0x00000001,
        EWS = 0x00000002,
        NoQuery = 0x00000003
    }

}
