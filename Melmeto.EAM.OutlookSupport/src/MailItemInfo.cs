/*
 * Captures an Outlook mail or meeting item's conversation index and its To and Cc header values at
 * construction, so the item is read only once. The header values are pulled out of the item's
 * transport header text by the core utilities. When the item has no transport header, ToHeader and
 * CcHeader stay null while ConversationIndex is still read. A default instance has all three
 * values null.
 */
using Microsoft.Office.Interop.Outlook;
using Melmeto.EAM.OutlookSupport;


namespace Melmeto.EAM.OutlookSupport
{
    public struct MailItemInfo
    {
        private readonly string _ccHeader;
        private readonly string _conversationIndex;
        private readonly string _toHeader;

        /// <summary>
        /// An empty header text leaves both header values null, and only a debug message records
        /// the gap.
        /// </summary>
        public MailItemInfo(MailItem mailItem)
        {
            string toAddresseslist = null;
            string ccAddresseslist = null;

            var headerText = GetTransportHeaderText(mailItem);

            if (headerText.Length == 0)
            {
                Melmeto.IdentityManager.Core.Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "No transport header, so cannot get to and cc smtp addresses");
            }
            else
            {
                toAddresseslist = Melmeto.IdentityManager.Core.Utilities.ExtractTransportToHeaderValue(headerText);
                ccAddresseslist = Melmeto.IdentityManager.Core.Utilities.ExtractTransportCcHeaderValue(headerText);
            }

            this._conversationIndex = mailItem.ConversationIndex;
            this._toHeader = toAddresseslist;
            this._ccHeader = ccAddresseslist;
        }

        /// <summary>
        /// Repeats the mail constructor because MailItem and MeetingItem are distinct interop
        /// types.
        /// </summary>
        public MailItemInfo(MeetingItem meetingItem)
        {
            string toAddresseslist = null;
            string ccAddresseslist = null;

            var headerText = GetTransportHeaderText(meetingItem);

            if (headerText.Length == 0)
            {
                Melmeto.IdentityManager.Core.Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "No transport header, so cannot get to and cc smtp addresses");
            }
            else
            {
                toAddresseslist = Melmeto.IdentityManager.Core.Utilities.ExtractTransportToHeaderValue(headerText);
                ccAddresseslist = Melmeto.IdentityManager.Core.Utilities.ExtractTransportCcHeaderValue(headerText);
            }

            this._conversationIndex = meetingItem.ConversationIndex;
            this._toHeader = toAddresseslist;
            this._ccHeader = ccAddresseslist;
        }

        /// <summary>
        /// Null when the item had no transport header text.
        /// </summary>
        public string CcHeader
        {
            get
            {
                return _ccHeader;
            }
        }

        public string ConversationIndex
        {
            get
            {
                return _conversationIndex;
            }
        }

        public string ToHeader
        {
            get
            {
                return _toHeader;
            }
        }

        private static string GetTransportHeaderText(MeetingItem meetingItem)
        {
            // GetProperty returns an object, and ToString turns it into the header text that is
            // checked for being empty.
            return meetingItem.PropertyAccessor.GetProperty("http://schemas.microsoft.com/mapi/proptag/0x007D001E").ToString();
        }

        private static string GetTransportHeaderText(MailItem mailItem)
        {
            return mailItem.PropertyAccessor.GetProperty("http://schemas.microsoft.com/mapi/proptag/0x007D001E").ToString();
        }
    }
}
