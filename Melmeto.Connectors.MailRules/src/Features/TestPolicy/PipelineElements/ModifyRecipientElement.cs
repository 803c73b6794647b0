/*
 * Pipeline record of a recipient change: the To, Cc and Bcc lists before and after, a reason, and
 * whether read receipts are suppressed. The constructor snapshots every list into a new list of
 * cloned users. Later edits to the message's lists therefore do not change what this element
 * reports.
 */
using System.Collections.Generic;

using Melmeto.Messaging;

namespace Melmeto.Connectors.MailRules.Features.TestPolicy.PipelineElements
{
    /// <summary>
    /// Represents the modification of recipients of a mail message.
    /// </summary>
    public class ModifyRecipientElement : ModifyMessageElement
    {
        public ModifyRecipientElement(string reason, MailUserList oldTo, MailUserList oldCc, MailUserList oldBcc, MailUserList newTo, MailUserList newCc, MailUserList newBcc, bool suppressReadReceipts)
        {
            Reason = reason;

            OldTo = CloneList(oldTo);
            OldCc = CloneList(oldCc);
            OldBcc = CloneList(oldBcc);

            NewTo = CloneList(newTo);
            NewCc = CloneList(newCc);
            NewBcc = CloneList(newBcc);

            SuppressReadReceipts = suppressReadReceipts;
        }

        public string Reason { get; private set; }

        public IEnumerable<MailUser> OldTo { get; private set; }

        public IEnumerable<MailUser> OldCc { get; private set; }

        public IEnumerable<MailUser> OldBcc { get; private set; }

        public IEnumerable<MailUser> NewTo { get; private set; }

        public IEnumerable<MailUser> NewCc { get; private set; }

        public IEnumerable<MailUser> NewBcc { get; private set; }

        public bool SuppressReadReceipts { get; private set; }

        /// <summary>
        /// An empty list yields an empty list. Each entry is the clone of a user, cast with as,
        /// rather than the caller's object.
        /// </summary>
        private IEnumerable<MailUser> CloneList(MailUserList list)
        {
            List<MailUser> returnList = new List<MailUser>();

            foreach (MailUser u in list)
                returnList.Add(u.Clone() as MailUser);

            return returnList;
        }
    }
}
