/*
 * Applies greylisting to mail arriving on the Exchange receive path. OnSmtpAgentEvent routes the
 * agent events. Initialize builds a verified and an unverified GreyListDatabase, loads both from
 * their files and creates the SHA-256 hasher. RCPT and end-of-headers events test each combination
 * of sending IP, sender domain and recipient through VerifyTriplet, and Close writes both
 * databases back. VerifyTriplet keys entries by a 64-bit hash of that triplet: it refuses and
 * records unknown triplets, then promotes them to the verified set once the blocking period has
 * passed. The databases and hasher are assigned only in Initialize, so it must run before the
 * other events.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.Security.Cryptography;
using System.Drawing;

using Melmeto.Diagnostics;
using Melmeto.Console.Elements;
using Melmeto.Capabilities.MailRules.AntiSpam.Resources;
using Melmeto.Capabilities.MailRules.AntiSpam.Protocol;
using Microsoft.Exchange.Data.Transport;
using Microsoft.Exchange.Data.Transport.Smtp;
using Microsoft.Exchange.Data.Mime;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Greylisting.UI;


namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Greylisting
{
    public class GreylistingFilter : ClassificationProvider
    {
        public GreylistingFilter()
            : base()
        {
        }

        public GreylistingFilter(Configuration configuration)
            : base(configuration)
        {
        }

        /// <summary>
        /// Holds triplets that passed greylisting; a hit here admits the mail and saves the entry
        /// again with the current time.
        /// </summary>
        private GreyListDatabase verifiedDatabase;
        /// <summary>
        /// Holds triplets refused once, which wait for the initial blocking period to pass before a
        /// retry promotes them.
        /// </summary>
        private GreyListDatabase unverifiedDatabase;
        /// <summary>
        /// One hasher is shared by all calls. HashTriplet locks on it because a single
        /// SHA256Managed instance must not compute two hashes at once.
        /// </summary>
        private System.Security.Cryptography.SHA256Managed hashManager;

        public static class PropertyNames
        {
            public const string GreylistingSettings = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.GreylistingFilter.GreylistingSettings";
            public const string VerifiedDatabaseLocation = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.GreylistingFilter.VerifiedDatabaseLocation";
            public const string UnverifiedDatabaseLocation = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.GreylistingFilter.UnverifiedDatabaseLocation";
        }

        public GreylistingSettings GreylistingSettings
        {
            get { return (GreylistingSettings)Properties[PropertyNames.GreylistingSettings].Value; }
            set { Properties[PropertyNames.GreylistingSettings].Value = value; }
        }

        /// <summary>
        /// The getter uses as, so a stored value of another type gives null here.
        /// </summary>
        public PPESpecialFileHolder VerifiedDatabaseLocation
        {
            get
            {
                return Properties[PropertyNames.VerifiedDatabaseLocation].Value as PPESpecialFileHolder;
            }
        }

        public PPESpecialFileHolder UnverifiedDatabaseLocation
        {
            get
            {
                return Properties[PropertyNames.UnverifiedDatabaseLocation].Value as PPESpecialFileHolder;
            }
        }

        protected override void DefineProperties()
        {
            base.DefineProperties();

            DefineProperty(PropertyNames.GreylistingSettings, typeof(GreylistingSettings), new GreylistingSettings());

            // The two databases default to separate files under the common application data
            // folder; OnSmtpAgentEvent reads and writes them through FileName.
            DefineExternalFileProperty(PropertyNames.VerifiedDatabaseLocation,
                 "Melmeto Ltd\\Anti-spam\\Configs\\GreylistingV.dat",
                 Environment.SpecialFolder.CommonApplicationData);

            DefineExternalFileProperty(PropertyNames.UnverifiedDatabaseLocation,
                 "Melmeto Ltd\\Anti-spam\\Configs\\GreylistingU.dat",
                 Environment.SpecialFolder.CommonApplicationData);
        }

        public override void OnDeserialize()
        {
            base.OnDeserialize();
        }

        #region Member Overrides

        public override string Title
        {
            get { return "Greylisting"; }
        }

        /// <summary>
        /// We are interested in the receive SMTP agent events
        /// </summary>
        public override bool ReceiveSmtpAgentEvents
        {
            get
            {
                return true;
            }
        }

        public override Icon Icon
        {
            get { return Icons.Greylisting; }
        }

        // Though the class is implemented as a ClassificationProvider, it does not take the MailDirection property
        protected override bool SupportMailDirection
        {
            get { return false; }
        }

        public override IList<PagePanel<ClassificationProvider>> ConfigurationPanels
        {
            get
            {
                // Keeps the base panels and appends the greylisting editor, while the Exchange
                // sender providers build their panel list from scratch.
                List<PagePanel<ClassificationProvider>> panels =
                    new List<PagePanel<ClassificationProvider>>(base.ConfigurationPanels);
                panels.Add(new GreylistingSettingsEditorPanel());
                return panels;
            }
        }

        internal override void SelectScenario(ScenarioType scenario)
        {
            switch (scenario)
            {
                case ScenarioType.Evaluation:
                case ScenarioType.Quarantine:
                case ScenarioType.ToJunkFolder:
                case ScenarioType.Deployed:
                case ScenarioType.Evaluation | ScenarioType.PrependSubject:
                    //External e-mail check
                    GeneralSettings.Enabled = false;
                    // Greylisting stays disabled in every preset, so OnSmtpAgentEvent ignores all
                    // events until it is switched on; the presets only prepare its direction and
                    // timing values.
                    GeneralSettings.ExternalMailEnabled = true;
                    GeneralSettings.InternalMailEnabled = false;

                    // Greylisting Settings
                    GreylistingSettings.VerifiedExpirationTime = new TimeSpan(14, 0, 0, 0).ToString();
                    // Durations are kept as TimeSpan strings and parsed with TimeSpan.Parse at
                    // each use: 14 days is stored as "14.00:00:00", 4 hours as "04:00:00" and 30
                    // seconds as "00:00:30".
                    GreylistingSettings.UnverifiedExpirationTime = new TimeSpan(0, 4, 0, 0).ToString();
                    GreylistingSettings.InitialBlockingPeriod = new TimeSpan(0, 0, 0, 30).ToString();
                    // These caps become the capacities of the two databases at the next Initialize
                    // event.
                    GreylistingSettings.MaxVerifiedEntries = 100000;
                    GreylistingSettings.MaxUnverifiedEntries = 10000;


                    break;

                default:
                    // Nothing seems sensible. Better leave it alone
                    break;
            }
        }

        #endregion

        public override void OnSmtpAgentEvent(Protocol.SmtpEvent smtpEvent, Protocol.Agent agent, object source, ReceiveEventArgs e, OperationDetail operation)
        {
            // The base handler runs for every event, whether or not greylisting is enabled.
            base.OnSmtpAgentEvent(smtpEvent, agent, source, e, operation);

            // While greylisting is disabled, even Initialize and Close are skipped, so the
            // databases are neither loaded nor saved.
            if (GeneralSettings.Enabled)
            {
                switch (smtpEvent)
                {
                    case SmtpEvent.Initialize:
                        {
                            if(operation != null)
                                operation.Info("Initializing greylisting provider");

                            // Capacities are read from the settings at this moment; later changes
                            // take effect only when Initialize runs again.
                            verifiedDatabase = new GreyListDatabase(GreylistingSettings.MaxVerifiedEntries);
                            unverifiedDatabase = new GreyListDatabase(GreylistingSettings.MaxUnverifiedEntries);

                            // Both databases are filled from the files that Close writes to,
                            // before any RCPT or end-of-headers event uses them.
                            verifiedDatabase.ReadPersistedData(VerifiedDatabaseLocation.FileName);
                            unverifiedDatabase.ReadPersistedData(UnverifiedDatabaseLocation.FileName);

                            hashManager = new SHA256Managed();
                        }
                        break;

                    case SmtpEvent.OnRcptCommand:
                        {
                            // The source and arguments are cast with as, so an unexpected type
                            // reaches OnRcptCommand as null.
                            OnRcptCommand(agent, source as ReceiveCommandEventSource, e as RcptCommandEventArgs, operation);
                        }
                        break;

                    case SmtpEvent.OnEndOfHeaders:
                        {
                            OnEndOfHeaders(agent, source as ReceiveMessageEventSource, e as EndOfHeadersEventArgs, operation);
                        }
                        break;

                    case SmtpEvent.Close:
                        {
                            if(operation != null)
                                operation.Info("Saving greylisting provider settings");

                            // Both databases are written to the same files that Initialize reads,
                            // so the greylist carries over to the next Initialize.
                            unverifiedDatabase.PersistToDisk(UnverifiedDatabaseLocation.FileName);
                            verifiedDatabase.PersistToDisk(VerifiedDatabaseLocation.FileName);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Sends delay rejection message to external caller if sender should be blocked
        /// </summary>
        /// <param name="agent"> receiving agent</param>
        /// <param name="source"> ReceiveCommandEventSource to reject command from</param>
        /// <param name="e">rcpt command event args</param>
        void OnRcptCommand(Protocol.Agent agent, ReceiveCommandEventSource source, RcptCommandEventArgs e, OperationDetail operation)
        {
            // Greylisting applies only to external connections; internal sessions return before
            // any database is touched.
            if (!e.SmtpSession.IsExternalConnection)
            {
                if (operation != null)
                    operation.Info("Greylisting is bypassed for the internal connections.");
                return;
            }

            // The envelope sender, the remote IP and the recipient of this RCPT form the triplet.
            RoutingAddress sender = e.MailItem.FromAddress;
            IPAddress senderIp = e.SmtpSession.RemoteEndPoint.Address;
            RoutingAddress rcptAddress = e.RecipientAddress;

            bool shouldReject;

            // An empty reverse path, as bounces use, has no sender domain to hash. This RCPT is
            // therefore accepted, and OnEndOfHeaders decides for all recipients at once.
            if (sender.Equals(RoutingAddress.NullReversePath))
            {
                if (operation != null)
                    operation.Info("Greylisting will be tested on END OF HEADERS event.");
                // If we don't have a sender address, just cache it for testing on END_OF_HEADERS
                e.MailItem.Properties[AntiSpamProperties.GreylistingTestOnEndOfHeaders] = true;
                return;
            }

            // Test here against address books as the AttachmentFilter isn't necessarily present to set this property
            if (ShouldBypassFilter(sender, rcptAddress, agent.SmtpServer))
            {
                if (operation != null)
                    operation.Info(string.Format("Sender {0} is on the safe list and should be bypassed.", sender));
                return;
            }

            // VerifyTriplet also changes the databases: an unknown triplet is recorded as
            // unverified, so a later retry of the same RCPT can pass.
            if (VerifyTriplet(senderIp,
                               sender,
                               rcptAddress))
            {
                shouldReject = false;
            }
            else
            {
                shouldReject = true;
            }

            if (operation != null)
                operation.Info(string.Format("Sender {0}. Sender IP: {1}. Recipient: {2}. Should reject: {3}", sender, senderIp.ToString(), rcptAddress, shouldReject));

            // Expiry runs on each external RCPT that gets this far, after the verdict. The spans
            // are parsed every time, so a malformed setting string makes TimeSpan.Parse throw
            // here.
            verifiedDatabase.RetireOldEntries(10, TimeSpan.Parse(GreylistingSettings.VerifiedExpirationTime));
            unverifiedDatabase.RetireOldEntries(10, TimeSpan.Parse(GreylistingSettings.UnverifiedExpirationTime));

            // Though we should technically just reject the command, some senders may choose to 
            // keep trying if the command times-out, rather than re-sending the header.
            // Throw MessageRejectedException to terminate connection
            if (shouldReject)
            {
                if (operation != null)
                    operation.Info("Sending delay rejection command to the caller.");
                // SMTP 451 with enhanced code 4.7.1 is a temporary failure, so a conforming sender
                // queues the mail and retries; that retry is what moves the triplet to the
                // verified set.
                source.RejectCommand(DelayResponseMessage);
                throw new MessageRejectedException();
            }
        }

        void OnEndOfHeaders(Protocol.Agent agent, ReceiveMessageEventSource source, EndOfHeadersEventArgs e, OperationDetail operation)
        {
            // The flag must exist, be a bool and be true; a missing or differently typed property
            // skips greylisting for this message.
            if (e.MailItem.Properties.ContainsKey(AntiSpamProperties.GreylistingTestOnEndOfHeaders) &&
                e.MailItem.Properties[AntiSpamProperties.GreylistingTestOnEndOfHeaders] is bool &&
                (bool)e.MailItem.Properties[AntiSpamProperties.GreylistingTestOnEndOfHeaders] == true)
            {
                if (operation != null)
                    operation.Info("Running greylisting on END OF HEADERS event.");
                // The flag is cleared before any rejection is thrown.
                e.MailItem.Properties.Remove(AntiSpamProperties.GreylistingTestOnEndOfHeaders);

                RoutingAddress sender = e.MailItem.FromAddress;
                IPAddress senderIp = e.SmtpSession.RemoteEndPoint.Address;


                // With no envelope sender, the Sender header supplies the address whose domain
                // enters the triplet.
                Header senderHeader = e.Headers.FindFirst(HeaderId.Sender);

                // A message with neither an envelope sender nor a Sender header is refused with
                // the delay response, and no triplet is recorded.
                if (senderHeader != null)
                {
                    sender = new RoutingAddress(senderHeader.Value);
                }
                else
                {
                    if (operation != null)
                        operation.Info("There is no sender. Message will be rejected");

                    // Without the sender header hope is lost...
                    source.RejectMessage(DelayResponseMessage);
                    throw new MessageRejectedException();
                }

                bool rejectMessage = false;
                // Every recipient is tested without stopping at the first refusal, so each unknown
                // triplet is recorded in one pass. A single refusal rejects the whole message for
                // all recipients.
                foreach (EnvelopeRecipient recipient in e.MailItem.Recipients)
                {
                    RoutingAddress rcptAddress = recipient.Address;

                    if (!ShouldBypassFilter(sender, rcptAddress, agent.SmtpServer) && !VerifyTriplet(senderIp, sender, rcptAddress))
                    {
                        if (operation != null)
                            operation.Info(string.Format("Sender {0}. Sender IP: {1}. Recipient: {2}. Should reject: true.", sender, senderIp.ToString(), rcptAddress));
                        rejectMessage = true;
                    }
                    else
                        if (operation != null)
                            operation.Info(string.Format("Sender {0}. Sender IP: {1}. Recipient: {2}. Should reject: false.", sender, senderIp.ToString(), rcptAddress));
                }

                if (rejectMessage)
                {
                    if (operation != null)
                        operation.Info("Sending delay rejection command to the caller.");
                    // At end of headers the whole message is rejected instead of one command, with
                    // the same 451 response.
                    source.RejectMessage(DelayResponseMessage);
                    throw new MessageRejectedException();
                }
            }
        }


        /// <summary>
        /// Bypass is decided by the recipient's address book entry. It applies when that entry has
        /// antispam bypass set or lists the sender or the recipient as safe. A null server, a
        /// missing address book or an unknown recipient means no bypass.
        /// </summary>
        static bool ShouldBypassFilter(RoutingAddress sender, RoutingAddress recipient, SmtpServer server)
        {
            if (server == null)
                return false;

           AddressBook book = server.AddressBook;
            
            if (book != null)
            {
                AddressBookEntry entry = book.Find(recipient);

                if(entry != null)
                {
                    if (entry.AntispamBypass
                        || entry.IsSafeSender(sender)
                        || entry.IsSafeRecipient(recipient))
                        return true;
                }
            }

            return false;

        }

        //returns true to allow the message, false to reject it
        bool VerifyTriplet(IPAddress remoteIP, RoutingAddress sender, RoutingAddress recipient)
        {
            UInt64 newHashed = HashTriplet(remoteIP, sender.DomainPart, recipient.ToString());
            // This entry carries the hash for every lookup and is the object saved in each branch
            // below.
            GreyListEntry newEntry = new GreyListEntry(newHashed);

            //first check verified
            if (verifiedDatabase.GetEntry(newEntry.Hash) != null)
            {
                //if found, refresh and save, and allow this message to pass
                newEntry.TimeStamp = DateTime.UtcNow;
                // The found entry is not reused; a fresh one with the same hash and the current
                // UTC time is saved.
                verifiedDatabase.SaveEntry(newEntry);
                return true;
            }

            //next check unverified
            GreyListEntry unverifiedEntry = unverifiedDatabase.GetEntry(newEntry.Hash);

            // IsPastPeriod is given InitialBlockingPeriod, 30 seconds in the presets, parsed from
            // its string each time.
            if (unverifiedEntry != null)
            {
                //found, see if it has waited long enough
                if (unverifiedEntry.IsPastPeriod(TimeSpan.Parse(GreylistingSettings.InitialBlockingPeriod)))
                {
                    //if so, reverify
                    verifiedDatabase.SaveEntry(newEntry);
                    // Promotion saves into the verified database before deleting from the
                    // unverified one, and both use the same hash.
                    unverifiedDatabase.DeleteEntry(newEntry);
                    return true;
                }
                //if not, do nothing, let it still fail
                return false;
            }

            //isn't in either database, so add it to unverified and still fail this one
            unverifiedDatabase.SaveEntry(newEntry);

            // A triplet in neither database is saved as unverified and refused, so its first
            // attempt never passes.
            return false;
        }

        ulong HashTriplet(IPAddress senderIP, String senderDomain, String rcptAddress)
        {
            String concat = String.Empty;
            
            if(senderIP != null)
                concat += senderIP.ToString();

            if (rcptAddress != null)
                concat += rcptAddress;

            if (senderDomain != null)
                concat += senderDomain;

            // Lowercasing makes letter case irrelevant; ASCIIEncoding turns any non-ASCII
            // character into '?'.
            byte[] bytes = asciiEncoding.GetBytes(concat.ToLowerInvariant());

            byte[] hash;

            // The lock covers only ComputeHash, the shared part; concatenation and encoding use
            // locals.
            lock (hashManager)
            {
                hash = hashManager.ComputeHash(bytes);
            }
			// only the first 8 bytes of the hash are used
			return BitConverter.ToUInt64(hash, 0);
        }

        /// <summary>
        /// One static encoder is shared by every instance.
        /// </summary>
        static System.Text.ASCIIEncoding asciiEncoding = new System.Text.ASCIIEncoding();
        /// <summary>
        /// Shared by the RCPT and end-of-headers rejections, so both tell the sender to retry
        /// later.
        /// </summary>
        static readonly SmtpResponse DelayResponseMessage = new SmtpResponse("451", "4.7.1", new string[] { "Please try again later." });
    }
}
