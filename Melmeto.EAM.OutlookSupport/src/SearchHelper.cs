/*
 * Finds the addresses that the message a reply answers was sent to. The public method first checks
 * the reply's conversation index. It then offers that index to two caches of MailItemInfo, and
 * after those to lists of live meeting and mail items. Each candidate goes through
 * GetToAndCcAddressesIfParent, which compares the two indexes and pulls addresses out of the
 * candidate's To and Cc headers with a regular expression. The search stops at the first candidate
 * that yields at least one address, and nothing is kept between calls.
 */
using Microsoft.Office.Interop.Outlook;
using System;
using System.Collections.Generic;
using System.Linq;
using Melmeto.EAM.OutlookSupport;
using System.Text.RegularExpressions;


namespace Melmeto.EAM.OutlookSupport
{
    /// <summary>
    /// Finds the To and Cc addresses of the message a reply answers, by matching the reply's
    /// conversation index against known items.
    /// </summary>
    public static class SearchHelper
    {
        /// <summary>
        /// A reply's index is the parent's index plus 10 characters, so anything shorter than this
        /// cannot have a parent.
        /// </summary>
        private const int MinimumConversationIndexLengthOfReply = 54;
         

        /// <summary>
        /// Returns null when the reply's index is missing or too short, or when no candidate gives
        /// any address; otherwise it returns the parent's To addresses followed by its Cc
        /// addresses. Each collection the search reaches is counted or enumerated, so none of them
        /// may be null.
        /// </summary>
        public static List<string> GetToAndCcAddressesOfParentMail(MailItem currentMailItem, Dictionary<string, MailItemInfo> inspectorMailItemInfos, Dictionary<string, MailItemInfo> activeExplorerMailItemInfos, List<MailItem> mailItems, List<MeetingItem> meetingItems)
        {
            Melmeto.IdentityManager.Core.Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "Getting the sent-to addresses from the parent mail");

            // This check must come before the Length read below.
            if (currentMailItem.ConversationIndex == null )
            {
                Melmeto.IdentityManager.Core.Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "ConversationIndex is null; stop looking for parent");
                return null;
            }
            Melmeto.IdentityManager.Core.Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "currentMailItem.ConversationIndex is not null");
            // Only logged; a null topic does not stop the search.
            if ( currentMailItem.ConversationTopic == null)
            {
                Melmeto.IdentityManager.Core.Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "ConversationTopic is null; continuing to look for parent");

                
            } 
            // Every path past this point can call GetToAndCcAddressesIfParent, whose Substring
            // throws unless the index is at least ConversationIndexEntryLength characters long.
            if ( currentMailItem.ConversationIndex.Length < MinimumConversationIndexLengthOfReply )
            {
                Melmeto.IdentityManager.Core.Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "ConversationIndex is too short to be the second item in a conversation; stop looking for parent");
                return null;
            }

            List<string> toAndCcAddressesOfParentMail;

            // Search order: inspector cache, then explorer cache, then live meeting items, then
            // live mail items. The first parent found that has addresses wins.
            if (QuickFindParentMail(currentMailItem, out toAndCcAddressesOfParentMail, inspectorMailItemInfos))
            {
                return toAndCcAddressesOfParentMail;
            }

            // The explorer cache is tried only after the inspector cache has given nothing.
            if (QuickFindParentMail(currentMailItem, out toAndCcAddressesOfParentMail, activeExplorerMailItemInfos))
            {
                return toAndCcAddressesOfParentMail;
            }

            Melmeto.IdentityManager.Core.Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "Done QuickFind; now commencing ExtendedQuickFind");

            // This pass is reached only when neither cache gave any address.
            if (ExtendedQuickFindParentMail(currentMailItem, out toAndCcAddressesOfParentMail, mailItems, meetingItems))
            {
                return toAndCcAddressesOfParentMail;
            }

            // Null, not an empty list, means no parent was found.
            Melmeto.IdentityManager.Core.Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "QuickFind and ExtendedQuickFind failed");
            
            Melmeto.IdentityManager.Core.Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "Could not find parent message for message To: '{0}' Subject: '{1}'", currentMailItem.To, currentMailItem.Subject);

            return null;
        }

        /// <summary>
        /// Meeting items are tried before mail items, so when both hold a matching parent, the
        /// meeting's addresses are returned. When it returns false, the out list is null.
        /// </summary>
        private static bool ExtendedQuickFindParentMail(MailItem currentMailItem, out List<string> toAndCcAddressesOfParentMail,
                                                      List<MailItem> activeMailItems,
                                                      List<MeetingItem> activeMeetingItems)
        {
            Melmeto.IdentityManager.Core.Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "ExtendedQuickFindParentMail()");

          
            Melmeto.IdentityManager.Core.Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "Attempting extended QuickFind: currently {0} possible extended-quick-findable parent mail items", activeMailItems.Count);
            Melmeto.IdentityManager.Core.Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "Attempting extended QuickFind: currently {0} possible extended-quick-findable parent meeting items", activeMeetingItems.Count);


            // Builds a MailItemInfo per item, which reads the transport header of each item on
            // every search.
            foreach (var parentMailItem in activeMeetingItems)
            {
                // The reply's ConversationIndex is read again for each candidate, not once before
                // the loop.
                var newSmtpAddressList = GetToAndCcAddressesIfParent(currentMailItem.ConversationIndex, new MailItemInfo(parentMailItem));

                // A matching parent with no parseable address does not end the search, so a later
                // item with the same index can still supply addresses.
                if ((newSmtpAddressList != null) && (newSmtpAddressList.Count > 0))
                {
                    Melmeto.IdentityManager.Core.Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "Found parent meeting through extended QuickFind");

                    toAndCcAddressesOfParentMail = newSmtpAddressList;
                    return true;
                }
            }
            foreach (var parentMailItem in activeMailItems)
            {
                var newSmtpAddressList = GetToAndCcAddressesIfParent(currentMailItem.ConversationIndex, new MailItemInfo(parentMailItem));

                if ((newSmtpAddressList != null) && (newSmtpAddressList.Count > 0))
                {
                    Melmeto.IdentityManager.Core.Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "Found parent mail through extended QuickFind");

                    toAndCcAddressesOfParentMail = newSmtpAddressList;
                    return true;
                }
            }
            toAndCcAddressesOfParentMail = null;
            return false;
        }

        /// <summary>
        /// Returns an empty list when the item is not the parent, and likewise for a parent whose
        /// headers give no addresses; the callers treat both as no match.
        /// </summary>
        private static List<string> GetToAndCcAddressesIfParent(string currentItemConversationIndex, MailItemInfo mailItemInfo)
                                                       
        {
            const string characterClassSet = @"[a-zA-Z0-9._!#$%&'*+/=?^`{|}~\-]";

            Melmeto.IdentityManager.Core.Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "Commencing GetToAndCcAddressesIfParent(...)");

            
            // This may be null; String.Equals then returns false, and the item counts as not the
            // parent.
            var mailConversationIndex = mailItemInfo.ConversationIndex;
            
            // The parent's index must equal the current index minus its last 10 characters,
            // compared ignoring case. Example: a 54-character reply index matches a 44-character
            // parent index.
            if (!String.Equals(currentItemConversationIndex.Substring(0, currentItemConversationIndex.Length - AddInConstants.ConversationIndexEntryLength), mailConversationIndex, StringComparison.OrdinalIgnoreCase))
            {
                Melmeto.IdentityManager.Core.Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "Mail is NOT the parent: conversation indexes - '{0}', '{1}'", currentItemConversationIndex, mailConversationIndex);
                return new List<string>();
            }

            Melmeto.IdentityManager.Core.Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "Mail IS the parent: conversation indexes - '{0}', '{1}'", currentItemConversationIndex, mailConversationIndex);


            Melmeto.IdentityManager.Core.Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "Extracting To: and CC: headers");

            // A missing header is read as empty because Regex.Matches throws on a null input.
            var toAddresseslist = mailItemInfo.ToHeader;

            if (toAddresseslist == null)
            {
                toAddresseslist = string.Empty;
            }

            var ccAddresseslist = mailItemInfo.CcHeader ?? string.Empty;

            // To addresses come first, then Cc; duplicates are kept.
            var smtpAddressList = Regex.Matches(toAddresseslist, "(?<Username>" + characterClassSet + @"+)@(?<Domainname>[a-zA-Z0-9.-]+\.[a-zA-Z]{2,10})").Cast<Match>().Select(smtpMatch => smtpMatch.Value).ToList();

            // This uses the same pattern as the To header. Each Match.Value is the whole address,
            // including the '@' and the domain, and the named groups are not used. The domain
            // needs a dot followed by 2 to 10 letters, so an address such as x@host gives no
            // match.
            var ccSmtpMatchCollection = Regex.Matches(ccAddresseslist, "(?<Username>" + characterClassSet + @"+)@(?<Domainname>[a-zA-Z0-9.-]+\.[a-zA-Z]{2,10})");

            smtpAddressList.AddRange(ccSmtpMatchCollection.Cast<Match>().Select(smtpMatch => smtpMatch.Value));

            foreach (var s in smtpAddressList)
            {
                Melmeto.IdentityManager.Core.Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", " - '{0}'", s);
            }

            Melmeto.IdentityManager.Core.Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "Finished GetToAndCcAddressesIfParent(...)");

            return smtpAddressList;
        }

        /// <summary>
        /// Only the dictionary values are used, and the keys play no part. When several entries
        /// match, whichever the dictionary enumerates first wins.
        /// </summary>
        private static bool QuickFindParentMail(MailItem currentMailItem, out List<string> toAndCcAddressesOfParentMail, Dictionary<string, MailItemInfo> cachedMailItemInfos)
        {
            Melmeto.IdentityManager.Core.Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "Attempting QuickFind: currently {0} cached possible quick-findable parent mail items", cachedMailItemInfos.Count);

            foreach (var kvp in cachedMailItemInfos)
            {
                var newSmtpAddressList = GetToAndCcAddressesIfParent(currentMailItem.ConversationIndex, kvp.Value);

                if ((newSmtpAddressList != null) && (newSmtpAddressList.Count > 0))
                {
                    Melmeto.IdentityManager.Core.Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "Found parent mail through QuickFind");

                    toAndCcAddressesOfParentMail = newSmtpAddressList;
                    return true;
                }
            }
            toAndCcAddressesOfParentMail = null;
            return false;
        }
    }
}
