using System;
using System.Collections.Generic;
using Melmeto.PolicyProcessingEngine;
using Microsoft.Exchange.Data.Transport;
using Microsoft.Exchange.Data.Transport.Routing;

namespace Melmeto.Messaging.Transport.E2007
{
    /// <summary>
    /// Splits and expands the envelope recipients of the message of one event source.
    /// </summary>
    public class ManageRecipients : IManageRecipients
    {
        private readonly QueuedMessageEventSource _source;
        private readonly ConnectorImplementation _connectorImplementation;

        public ManageRecipients(QueuedMessageEventSource source, ConnectorImplementation connectorImplementation)
        {
            _source = source;
            _connectorImplementation = connectorImplementation;
        }

        /// <summary>
        /// The recipient property that carries the bifurcation instance of a forked copy, one per connector.
        /// </summary>
        public static string GetBifurcationInstanceProperty(ConnectorImplementation connectorImplementation)
        {
            return "Melmeto.BifurcationInstance." + connectorImplementation.Connector.Declaration.Id.ToString();
        }

        /// <summary>
        /// The retained recipients stay on this message; the others move to a forked copy whose recipients carry the
        /// instance id, so that the copy resumes from the policy recorded for that instance.
        /// </summary>
        public void Bifurcate(IEnvelope envelope, IEnumerable<MailUser> retainedRecipients, long uniqueId)
        {
            Envelope exchangeEnvelope = (Envelope)envelope;
            MailItem mailItem = exchangeEnvelope.MailItem;

            HashSet<string> retained = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (MailUser user in retainedRecipients)
            {
                retained.Add(user.MailAddress.Address);
            }

            string property = GetBifurcationInstanceProperty(_connectorImplementation);
            List<EnvelopeRecipient> forked = new List<EnvelopeRecipient>();
            foreach (EnvelopeRecipient recipient in mailItem.Recipients)
            {
                if (!retained.Contains(recipient.Address.ToString()))
                {
                    recipient.Properties[property] = uniqueId;
                    forked.Add(recipient);
                }
            }

            if (forked.Count > 0)
            {
                Fork(forked);
                exchangeEnvelope.RefreshRecipients();
            }
        }

        /// <summary>
        /// Replaces the expanded recipient by the expansion list; users already on the envelope are not added again.
        /// </summary>
        public void ExpandRecipient(IEnvelope envelope, MailUser expandedRecipient, IEnumerable<MailUser> expansionList)
        {
            envelope.Recipients.Remove(expandedRecipient);

            foreach (MailUser mailUser in expansionList)
            {
                if (envelope.Recipients.FindFirst(user => user.Equals(mailUser)) == null)
                {
                    envelope.Recipients.Add(mailUser);
                }
            }
        }

        private void Fork(IList<EnvelopeRecipient> recipients)
        {
            if (_source is SubmittedMessageEventSource)
            {
                ((SubmittedMessageEventSource)_source).Fork(recipients);
            }
            else if (_source is CategorizedMessageEventSource)
            {
                ((CategorizedMessageEventSource)_source).Fork(recipients);
            }
            else if (_source is RoutedMessageEventSource)
            {
                ((RoutedMessageEventSource)_source).Fork(recipients);
            }
            else if (_source is ResolvedMessageEventSource)
            {
                ((ResolvedMessageEventSource)_source).Fork(recipients);
            }
            else
            {
                throw new InvalidOperationException("This event source cannot fork its message");
            }
        }
    }
}
