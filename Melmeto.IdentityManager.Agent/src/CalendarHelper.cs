using Melmeto.IdentityManager.Core;
using Microsoft.Exchange.Data.Mime;
using Microsoft.Exchange.Data.Transport;
using System;
using System.IO;
using System.Text.RegularExpressions;

namespace Melmeto.IdentityManager.Agent
{
    /// <summary>
    /// Helper functions for amending Microsoft Exchange Server 2007 calendar messages.
    /// </summary>
    /// <remarks>
    /// Based on example code here: 
    /// http://blogs.technet.com/b/labs/archive/2009/02/12/how-to-change-the-date-of-calendar-replies-with-an-exchange-2007-transport-agent.aspx
    /// </remarks>
    public static class CalendarHelper
    {
        #region Internal constants

        private const string LogAreaAgent = "IdentityManager.Agent";
        /// <summary>
        /// Both `.*` are greedy and stop at a line feed, but a line feed followed by a space or tab
        /// (a folded continuation line) is taken in, so the address runs from the last "mailto:"
        /// in the ORGANIZER property to the end of its last continuation line.
        /// </summary>
        private const string OrganizerRegex = @"ORGANIZER;(?:.*\n[ \t])*.*:(mailto|MAILTO):(?<address>.*(?:\n[ \t].*)*)";
        private const string RequestMethod = "METHOD:REQUEST";
        private const string VCalendarPrefix = "BEGIN:VCALENDAR";
        private const string OrganizerPrefix = "ORGANIZER;";

        #endregion Internal constants

        #region Public static methods

        /// <summary>
        /// Search the next MIME Note for VCALENDAR data
        /// </summary>
        /// <param name="newEnvelopeFrom">New envelope FROM address</param>
        /// <param name="mimeNode">Mime node to search/amend</param>
        /// <param name="recursionLevel">Current depth used to limit the number of MIME parts searched</param>
        /// <returns>True if a message has been amended and should then be accepted, false is not</returns>
        public static bool SearchMimeNodeForVCalendar(RoutingAddress newEnvelopeFrom,
                                                      MimeNode mimeNode, int recursionLevel)
        {
            // Parts nested deeper than two levels below the starting depth are never searched.
            if (recursionLevel > 2) return false;

            Logger.DebugMessage(LogAreaAgent, "Searching next mime node for vCalendar");

            // Only search Mime Nodes of type MimePart
            MimePart mimePart = mimeNode as MimePart;
            if (null == mimePart)
            {
                Logger.DebugMessage(LogAreaAgent, "Mime node is not a Mime part");
                return false;
            }
            Logger.DebugMessage(LogAreaAgent, "Mime node is a Mime part, of content type {0}", mimePart.ContentType);

            // Preserve the existing MIME part encoding
            ContentTransferEncoding encoding = mimePart.ContentTransferEncoding;

            // This is an ordinal, case-sensitive comparison, so only the exact lower-case
            // "text/calendar" is treated as a calendar part.
            if (mimePart.ContentType == "text/calendar")
            {
                return ReplaceOrganizerInTextCalendarMimePart(newEnvelopeFrom, mimePart, encoding);
            }

            // ContentType is not TEXT/CALENDAR, so search child parts if any
            if (!mimeNode.HasChildren) return false;
            Logger.DebugMessage(LogAreaAgent, "This Mime part has child nodes; searching those");
            // Children are searched in order, and the search stops at the first part that is
            // amended, so at most one calendar part changes per message.
            MimeNode childMimeNode = mimeNode.FirstChild;
            while (true)
            {
                // Recurse and search MIME node for VCALENDAR
                if (SearchMimeNodeForVCalendar(newEnvelopeFrom, childMimeNode, recursionLevel + 1))
                {
                    return true;
                }

                // This stops after the last child instead of reading NextSibling past it.
                if (mimeNode.LastChild == childMimeNode) break;

                // Get next MIME node (if any)
                childMimeNode = childMimeNode.NextSibling;
            }
            Logger.DebugMessage(LogAreaAgent, "Finished searching child Mime nodes");
            return false;
        }

        #endregion Public static methods

        #region Internal private methods

        private static bool ReplaceOrganizerInTextCalendarMimePart(RoutingAddress newEnvelopeFrom,
                                                                   MimePart mimePart,
                                                                   ContentTransferEncoding encoding)
        {
            // Part is a TEXT/CALENDAR MimePart; look for ORGANIZER entry
            string mimePartString;
            using (Stream stream = mimePart.GetContentReadStream())
            {
                using (StreamReader reader = new StreamReader(stream))
                {
                    mimePartString = reader.ReadToEnd();
                }
            }
            // All three markers must be present, matched case-sensitively, so only meeting
            // requests are amended and replies or cancellations are skipped.
            if (!mimePartString.Contains(VCalendarPrefix))
            {
                return false;
            }
            if (!mimePartString.Contains(RequestMethod))
            {
                return false;
            }
            if (!mimePartString.Contains(OrganizerPrefix))
            {
                return false;
            }

            Logger.DebugMessage(LogAreaAgent, "Message is a vCalendar, and has an ORGANIZER");
            MatchCollection matches = Regex.Matches(mimePartString, OrganizerRegex);
            Logger.DebugMessage(LogAreaAgent, "Found {0} matches for ORGANIZER", matches.Count);
            // Zero or several ORGANIZER lines leave the part untouched.
            if (1 != matches.Count) return false;
            Match organizerMatch = matches[0];
            // Groups always counts every group in the pattern (3 here), even if one did not
            // capture, so this check only trips if OrganizerRegex changes its groups.
            if (3 != organizerMatch.Groups.Count)
            {
                Logger.DebugMessage(LogAreaAgent, "Error: {0} (should be 3) groups in the ORGANIZER match. Aborting vCalendar amendment", organizerMatch.Groups.Count);
                return false;
            }

            // Found ORGANIZER in TEXT/CALENDAR MimePart; amend
            ReplaceOrganizerInVCalendar(newEnvelopeFrom, ref mimePartString, organizerMatch);
            // The part is written back with the transfer encoding it already had, so only its
            // content changes.
            using (Stream stream = mimePart.GetContentWriteStream(encoding))
            {
                using (StreamWriter writer = new StreamWriter(stream))
                {
                    writer.Write(mimePartString);
                }
            }
            return true;
        }

        /// <summary>
        /// Replace ORGANIZER in VCALENDAR part with new envelope FROM address
        /// </summary>
        /// <param name="newEnvelopeFrom">New envelope FROM address</param>
        /// <param name="partString">VCALENDAR to amend as a mime message part string</param>
        /// <param name="organizerMatch">Organizer entry located in a VCALENDAR part string using regex</param>
        private static void ReplaceOrganizerInVCalendar(RoutingAddress newEnvelopeFrom,
                                                        ref string partString,
                                                        Match organizerMatch)
        {
            // Group 0 is the whole match, group 1 is the mailto/MAILTO alternation, and the named
            // "address" group is numbered 2.
            string oldOrganizerAddress = organizerMatch.Groups[2].Value;
            Logger.DebugMessage(LogAreaAgent, "Replacing ORGANIZER {0} with {1}", oldOrganizerAddress, newEnvelopeFrom);

            // The regex's `.` matches a carriage return but not a line feed, so on a CRLF line the
            // match and the address group both end with '\r'. Replacing the address drops that
            // '\r', and the '\r' appended below restores it before the '\n' that is left in the
            // part string.
            string newOrganizerEntry = organizerMatch.Value;

            // Replace RFC822 address with new envelope address
            newOrganizerEntry = newOrganizerEntry.Replace(oldOrganizerAddress, newEnvelopeFrom.ToString());


            // Append a carriage return (character 0x0D)
            newOrganizerEntry += '\r';

            // Replace old ORGANIZER entry with new ORGANIZER entry
            Logger.DebugMessage(LogAreaAgent, "Replacing ORGANIZER entry in calendar MIME part");
            Logger.DebugMessage(LogAreaAgent, "Original: {0}", organizerMatch.Value);
            Logger.DebugMessage(LogAreaAgent, "Revised: {0}", newOrganizerEntry);
            // string.Replace changes every copy of the matched line, but only one matching line
            // exists here.
            partString = partString.Replace(organizerMatch.Value, newOrganizerEntry);
        }

        #endregion Internal private methods
    }
}
