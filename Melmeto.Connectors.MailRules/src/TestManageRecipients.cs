using System;
using System.Collections.Generic;
using Melmeto.Messaging;

namespace Melmeto.Connectors.MailRules
{
    class TestManageRecipients : IManageRecipients
    {
        #region Implementation of IManageRecipients

        public void Bifurcate(IEnvelope envelope, IEnumerable<MailUser> retainedRecipients, long uniqueId)
        {
        }

        /// <summary>
        /// Replaces the specified recipient with the specified expansion list.
        /// </summary>
        /// <param name="envelope">The envelope containing the recipient to be replaced.</param>
        /// <param name="expandedRecipient">The recipient to be replaced.</param>
        /// <param name="expansionList">The expansion list.</param>
        public void ExpandRecipient(IEnvelope envelope, MailUser expandedRecipient, IEnumerable<MailUser> expansionList)
        {
            // remove current recipient
            envelope.Recipients.Remove(expandedRecipient);

            // add expanded list recipients
            foreach (MailUser mailUser in expansionList)
            {
                //This little bit of code checks if the recipient already exists in the envelope, and does not add them again
                //Only need to do this for distribution lists, but do it every time for safety
                if (envelope.Recipients.FindFirst(user =>
                                                  user.Equals(mailUser)) ==
                    null)
                {
                    // Duplicates are decided by Equals, so an entry already on the envelope, or
                    // listed twice in the expansion, is added only once.
                    envelope.Recipients.Add(mailUser);
                }
            }
        }

        #endregion
    }
}
