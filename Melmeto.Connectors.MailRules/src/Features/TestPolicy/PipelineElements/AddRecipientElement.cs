using System.Collections.Generic;

using Melmeto.Messaging;

namespace Melmeto.Connectors.MailRules.Features.TestPolicy.PipelineElements
{
    /// <summary>
    /// Represents the addition of a recipient to a message.
    /// </summary>
    public class AddRecipientElement : ModifyMessageElement
    { 
        /// <summary>
        /// Both recipient sets are snapshotted by cloning each user, so later changes to the live
        /// message do not alter this record. A null list argument throws in the copy loop.
        /// </summary>
        public AddRecipientElement(MailUserList oldTo, MailUserList oldCc, MailUserList oldBcc, IEnumerable<MailUser> newTo, IEnumerable<MailUser> newCc, IEnumerable<MailUser> newBcc, bool suppressReadReceipts)
        {
            OldTo = CloneList(oldTo);
            OldCc = CloneList(oldCc);
            OldBcc = CloneList(oldBcc);

            NewTo = CloneList(newTo);
            NewCc = CloneList(newCc);
            NewBcc = CloneList(newBcc);

            SuppressReadReceipts = suppressReadReceipts;
        }

        public IEnumerable<MailUser> OldTo { get; private set; }

        public IEnumerable<MailUser> OldCc { get; private set; }

        public IEnumerable<MailUser> OldBcc { get; private set; }

        public IEnumerable<MailUser> NewTo { get; private set; }

        public IEnumerable<MailUser> NewCc { get; private set; }

        public IEnumerable<MailUser> NewBcc { get; private set; }

        /// <summary>
        /// Gets the collection of people in the new To list
        /// that were not in the old list
        /// </summary>
        public IEnumerable<MailUser> DeltaTo
        {
            // The delta is recomputed on every read from the stored snapshots.
            get { return GenerateDelta(OldTo, NewTo); }
        }

        /// <summary>
        /// Gets the collection of people in the new Cc list
        /// that were not in the old list
        /// </summary>
        public IEnumerable<MailUser> DeltaCc
        {
            get { return GenerateDelta(OldCc, NewCc); }
        }

        /// <summary>
        /// Gets the collection of people in the new Bcc list
        /// that were not in the old list
        /// </summary>
        public IEnumerable<MailUser> DeltaBcc
        {
            get { return GenerateDelta(OldBcc, NewBcc); }
        }

        public bool SuppressReadReceipts { get; private set; }

        /// <summary>
        /// Copies and converts the given custom MailUserList
        /// into a generic collection of MailUser objects.
        /// </summary>
        /// <param name="list">The list to clone</param>
        /// <returns>A deep copy of the given list</returns>
        private static IEnumerable<MailUser> CloneList(MailUserList list)
        {
            List<MailUser> returnList = new List<MailUser>();

            foreach (MailUser u in list)
                returnList.Add(u.Clone() as MailUser);

            return returnList;
        }

        /// <summary>
        /// Copies and returns the given list generic collection of MailUser objects.
        /// </summary>
        /// <param name="list">The list to copy</param>
        /// <returns>A deep copy of the given list</returns>
        private static IEnumerable<MailUser> CloneList(IEnumerable<MailUser> list)
        {
            // This overload takes plain sequences, for the new lists. It copies the same way as
            // the one above.
            List<MailUser> returnList = new List<MailUser>();

            foreach (MailUser u in list)
                returnList.Add(u.Clone() as MailUser);

            return returnList;
        }
        
        /// <summary>
        /// Generates a List of MailUsers who are in the 
        /// given newList, but not the given oldList.
        /// </summary>
        /// <param name="oldList">The list of users to check</param>
        /// <param name="newList">The list of new users</param>
        /// <returns>A List of users not in the oldList</returns>
        private static IEnumerable<MailUser> GenerateDelta(IEnumerable<MailUser> oldList, IEnumerable<MailUser> newList)
        {
            List<MailUser> deltaList = new List<MailUser>();

            // New-list order is kept, and duplicates missing from the old list all appear. For
            // example, old {a, b} and new {b, c, c} give {c, c}. The cost is one comparison per
            // old and new pair.
            foreach(MailUser newUser in newList)
            {
                bool foundUser = false;

                foreach(MailUser oldUser in oldList)
                {
                    // Matching is on address alone, so a user whose other details changed is not
                    // reported as added.
                    if(oldUser.MailAddress.Equals(newUser.MailAddress))
                    {
                        foundUser = true;
                        break;
                    }
                }

                if(!foundUser)
                    deltaList.Add(newUser);
            }

            return deltaList;
        }
    }
}
