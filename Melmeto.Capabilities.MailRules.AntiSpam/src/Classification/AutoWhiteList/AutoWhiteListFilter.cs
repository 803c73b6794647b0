/*
 * Keeps one on-disk list of addresses, shared by Exchange SMTP and transport events, so that mail
 * from listed senders can skip the other spam filters. Initialize loads the list from the
 * configured data file, with a size cap taken from MaximumEntries. OnSubmittedMessage adds
 * addresses taken from submitted mail. OnEndOfHeaders checks each incoming sender against the list
 * and marks a match as allow-listed. Close writes the list back to disk and drops it. Both event
 * sources share the single autoWhiteListDatabase field, so the first Initialize from either side
 * creates it and the first Close persists it; while the settings are disabled, none of this runs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml.Serialization;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.AutoWhiteList.UI;
using Melmeto.Common.Imaging.Icons;
using Melmeto.Diagnostics;
using Melmeto.Messaging;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Console.Elements;
using Melmeto.Capabilities.MailRules.AntiSpam.Protocol;
using Microsoft.Exchange.Data.Transport;
using Microsoft.Exchange.Data.Transport.Routing;
using Microsoft.Exchange.Data.Transport.Smtp;
using Melmeto.Connectors.MailRules.Exchange;
using Melmeto.Capabilities.MailRules.AntiSpam.Transport;
using Melmeto.Connectors.MailRules.Transport;
using Melmeto.Common;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.AutoWhiteList
{
    public class AutoWhiteListFilter : ClassificationProvider
    {
        /// <summary>
        /// Null until InitializeDatabase runs, and null again after DisposeDatabase. Every reader
        /// checks for null first, so events that arrive before Initialize or after Close record and
        /// match nothing.
        /// </summary>
        private AutoWhiteListDatabase autoWhiteListDatabase;

        public static class PropertyNames
        {
            public const string AutoWhiteListSettings = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.AutoWhiteListFilter.AutoWhiteListSettings";
            public const string DatabaseLocation = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.AutoWhiteListFilter.DatabaseLocation";
            public const string AcceptedDomains = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.AutoWhiteListFilter.AcceptedDomains";
        }

        public AutoWhiteListFilter()
        { 

        }

        public AutoWhiteListFilter(Configuration configuration)
            : base(configuration)
        { 

        }

        /// <summary>
        /// Reads and writes the settings under the literal key that DefineProperties registers. The
        /// two strings must stay identical, or the lookup finds no property.
        /// </summary>
        public AutoWhiteListSettings AutoWhiteListSettings
        {
            get
            {
                return (AutoWhiteListSettings)Properties["Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.GeneralSettings"].Value;
            }
            set
            {
                Properties["Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.GeneralSettings"].Value = value;
            }
        }

        /// <summary>
        /// XmlIgnore leaves the accepted domain list out of the filter's XML serialization.
        /// </summary>
        [XmlIgnore]
        public AcceptedDomainList AcceptedDomains
        {
            get
            {
                return (AcceptedDomainList)Properties[PropertyNames.AcceptedDomains].Value;
            }
        }

        public PPESpecialFileHolder DatabaseLocation
        {
            get { return Properties[PropertyNames.DatabaseLocation].Value as PPESpecialFileHolder; }
        }

        protected override void DefineProperties()
        {
            base.DefineProperties();

            // Discards whatever the base registered, so the filter carries exactly the three
            // properties defined below.
            Properties.Clear();
            DefineProperty("Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.GeneralSettings", typeof(AutoWhiteListSettings), new AutoWhiteListSettings());
            // The data file path is relative to the machine-wide CommonApplicationData folder.
            // InitializeDatabase reads the list from this file's FileName and DisposeDatabase
            // writes it back there.
            DefineExternalFileProperty(PropertyNames.DatabaseLocation, @"Melmeto Ltd\Anti-spam\Configs\AutoWhiteList.dat",
                 Environment.SpecialFolder.CommonApplicationData);
            DefineProperty(PropertyNames.AcceptedDomains, typeof(AcceptedDomainList), new AcceptedDomainList());
        }

        public override void OnDeserialize()
        {
            base.OnDeserialize();
        }
        
        #region Metadata

        public override string Title
        {
            get { return "Auto White List"; }
        }

        public override Icon Icon
        {
            get
            {
                return Resources.Icons.WhiteList;
            }
        }

        /// <summary>
        /// Reports that this filter takes no mail direction options; ConfigurationPanels sets the
        /// same false on its panel.
        /// </summary>
        protected override bool SupportMailDirection
        {
            get
            {
                return false;
            }
        }

        public override bool ReceiveSmtpAgentEvents
        {
            get
            {
                return true;
            }
        }

        public override bool ReceiveTransportAgentEvents
        {
            get
            {
                return true;
            }
        }

        public override System.Collections.Generic.IList<Console.Elements.PagePanel<ClassificationProvider>> ConfigurationPanels
        {
            get
            {
                // A new panel instance is built every time this property is read.
                return new PagePanel<ClassificationProvider>[] { new AutoWhiteListSettingsPanel() { SupportMailDirection = false } };
            }
        }

        #endregion

        /// <summary>
        /// Every listed scenario gets the same defaults: enabled, external on, internal off, cap
        /// 50000. The combined case matches only the exact value Evaluation | PrependSubject, so,
        /// for example, Quarantine | PrependSubject matches no case. Any unmatched scenario leaves
        /// the settings as they were, because the switch has no default.
        /// </summary>
        internal override void SelectScenario(ScenarioType scenario)
        {
            switch (scenario)
            {
                case ScenarioType.Evaluation:
                case ScenarioType.Evaluation | ScenarioType.PrependSubject:
                case ScenarioType.Quarantine:
                case ScenarioType.ToJunkFolder:
                case ScenarioType.Deployed:
                    this.AutoWhiteListSettings.Enabled = true;
                    this.AutoWhiteListSettings.ExternalMailEnabled = true;
                    this.AutoWhiteListSettings.InternalMailEnabled = false;
                    this.AutoWhiteListSettings.MaximumEntries = 50000;
                    break;
            }
        }

        #region IAntiSpamProvider Implementation

        public override void OnSmtpAgentEvent(SmtpEvent smtpEvent, Protocol.Agent agent, object source, ReceiveEventArgs e, OperationDetail operation)
        {
            // Base handling runs before the Enabled check, so it happens even when this filter is
            // disabled. While disabled, Initialize and Close are ignored as well, so no database
            // is loaded or saved.
            base.OnSmtpAgentEvent(smtpEvent, agent, source, e, operation);

            if (AutoWhiteListSettings.Enabled)
            {
                switch (smtpEvent)
                {
                    case SmtpEvent.Initialize:
                        {
                            if(operation != null)
                            {
                                operation.Info("Initializing Auto White List database.");
                            }

                            // Shared with the transport side; a database that
                            // TransportEvent.Initialize already created is reused rather than
                            // reloaded.
                            this.InitializeDatabase();
                            break;
                        }
                    case SmtpEvent.OnEndOfHeaders:
                        {
                            // OnEndOfHeaders expects this event to carry a
                            // ReceiveMessageEventSource and EndOfHeadersEventArgs.
                            this.OnEndOfHeaders(agent, source as ReceiveMessageEventSource, e as EndOfHeadersEventArgs, operation);
                            break;
                        }
                    case SmtpEvent.Close:
                        {
                            if(operation != null)
                            {
                                operation.Info("Saving Auto White List database");
                            }

                            // The first Close from either side persists and clears the shared
                            // database. A later Close finds null and does nothing, and SMTP
                            // lookups stop matching until the next Initialize.
                            this.DisposeDatabase();
                            break;
                        }
                }
            }
            else
            {
                if (operation != null)
                {
                    operation.Info("Auto White List Classification Provider is Disabled");
                }
            }
        }

        public override void OnTransportAgentEvent(TransportEvent transportEvent, Transport.Agent agent, object source, QueuedMessageEventArgs e, OperationDetail operation)
        {
            base.OnTransportAgentEvent(transportEvent, agent, source, e, operation);

            if (AutoWhiteListSettings.Enabled)
            {
                switch(transportEvent)
                {
                    case TransportEvent.Initialize:
                        {
                            if (operation != null)
                            {
                                operation.Info("Initializing Auto White List database.");
                            }

                            this.InitializeDatabase();
                            break;
                        }
                    case TransportEvent.OnSubmittedMessage:
                        {
                            // Recording is skipped when there is no mail item, or when the
                            // database has not been loaded yet or has already been closed.
                            if (e.MailItem != null && autoWhiteListDatabase != null)
                            {
                                // There are two ways to choose the addresses to record. When
                                // IsAdam is true, the server's accepted domains classify each
                                // recipient; otherwise the connector's categorizer resolves
                                // mailbox locations.
                                if (ExchangeInformation.Default.IsAdam)
                                {
                                    if (agent.SmtpServer != null &&
                                        agent.SmtpServer.AcceptedDomains != null &&
                                        agent.SmtpServer.AcceptedDomains.Any())
                                    {
                                        foreach (EnvelopeRecipient recipient in e.MailItem.Recipients)
                                        {
                                            Microsoft.Exchange.Data.Transport.AcceptedDomain recipientDomain = agent.SmtpServer.AcceptedDomains.Find(recipient.Address);

                                            // A recipient is recorded when its domain is not an
                                            // accepted domain at all, or is accepted but not in
                                            // the corporation. For example, with an accepted
                                            // in-corporation domain D, a recipient at D is skipped
                                            // and a recipient at any other domain is saved.
                                            if (recipientDomain == null || !recipientDomain.IsInCorporation)
                                            {
                                                autoWhiteListDatabase.SaveEntry(new AutoWhiteListEntry(recipient.Address.ToString()));

                                                if (operation != null)
                                                {
                                                    operation.Info(string.Format("Saving address <{0}> to the auto white list database. ", recipient.Address.ToString()));
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Without accepted domain data, every recipient is
                                        // recorded unless the message carries the
                                        // MelmetoAntiSpamFlag property. Only the presence of that
                                        // key is tested, not its value.
                                        if (e.MailItem.Properties.ContainsKey(AntiSpamProperties.MelmetoAntiSpamFlag) == false)
                                        {
                                            foreach (EnvelopeRecipient recipient in e.MailItem.Recipients)
                                            {
                                                autoWhiteListDatabase.SaveEntry(new AutoWhiteListEntry(recipient.Address.ToString()));

                                                if (operation != null)
                                                {
                                                    operation.Info(string.Format("Saving address <{0}> to the auto white list database. ", recipient.Address.ToString()));
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // The categorizer comes from the pipeline's connector
                                    // implementation; when it is null, no addresses are recorded
                                    // for this message.
                                    var categorizer = ((agent.GetPipeline().ConnectorImplementation) as Melmeto.Connectors.MailRules.Implementation).Categorizer;

                                    if (categorizer != null)
                                    {
                                        var users = new List<MailUser>();

                                        foreach (EnvelopeRecipient recipient in e.MailItem.Recipients)
                                        {
                                            RoutingAddress address = recipient.Address;

                                            MailUser user = MailUser.Create(SmtpMailAddress.Create(address.ToString()));

                                            categorizer.Categorize(user);

                                            users.Add(user);
                                        }

                                        // Each recipient has been categorized one by one. The
                                        // sender is now appended, and Lookup then runs once over
                                        // the whole list to fill in MailboxLocation.
                                        var sender = MailUser.Create(SmtpMailAddress.Create(e.MailItem.FromAddress.ToString()));

                                        users.Add(sender);

                                        categorizer.Lookup(users);

                                        // Recording happens only when the sender's mailbox is
                                        // on-premise, and then every user in the list who is not
                                        // on-premise is saved. The sender is in the list but is
                                        // never saved here, because it is on-premise. Example: an
                                        // on-premise sender writes to recipients A (on-premise)
                                        // and B (not on-premise); only B is saved.
                                        if (sender.MailboxLocation == MailboxLocation.OnPremise)
                                        {
                                            foreach (var user in users)
                                            {
                                                if (user.MailboxLocation != MailboxLocation.OnPremise)
                                                {
                                                    autoWhiteListDatabase.SaveEntry(new AutoWhiteListEntry(user.MailAddress.Address));

                                                    if (operation != null)
                                                    {
                                                        operation.Info(string.Format("Saving address <{0}> to the auto white list database. ", user.MailAddress.Address));
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                       
                            break;
                        } 
                    case TransportEvent.Close:
                        {
                            if (operation != null)
                            {
                                operation.Info("Saving auto white list database.");
                            }

                            // Same shared teardown as the SMTP Close.
                            this.DisposeDatabase();
                            break;
                        }
                }
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Creates the database only when none exists. The cap is read from MaximumEntries at this
        /// moment, so a changed cap takes effect only after a Close and a new Initialize. Persisted
        /// entries are read from the data file right after construction.
        /// </summary>
        private void InitializeDatabase()
        {
            if (autoWhiteListDatabase == null)
            {
                autoWhiteListDatabase = new AutoWhiteListDatabase(this.AutoWhiteListSettings.MaximumEntries);
                autoWhiteListDatabase.ReadPersistedData(this.DatabaseLocation.FileName);
            }
        }

        /// <summary>
        /// Looks up the envelope sender by the Hash of an AutoWhiteListEntry built from the address
        /// string, the same way recorded entries are built. On a match, it sets
        /// ExchangeIsOnAllowList on the mail item and adds an X-Melmeto-Sender header naming this
        /// list; nothing else about the message changes. An empty sender string skips the lookup.
        /// </summary>
        private void OnEndOfHeaders(Protocol.Agent agent, ReceiveMessageEventSource source, EndOfHeadersEventArgs e, OperationDetail operation)
        {
            if(autoWhiteListDatabase == null)
            {
                return;
            }

            if(e.MailItem != null)
            {
                if(!String.IsNullOrEmpty(e.MailItem.FromAddress.ToString()))
                {
                    var entry = new AutoWhiteListEntry(e.MailItem.FromAddress.ToString());

                    if(autoWhiteListDatabase.GetEntry(entry.Hash) != null)
                    {
                        e.MailItem.Properties[AntiSpamProperties.ExchangeIsOnAllowList] = true;

                        MailHelper.AddHeader(e.MailItem.Message, "X-Melmeto-Sender", "Auto White List", ';');

                        if (operation != null)
                        {
                            operation.Info(string.Format("Address <{0}> is in the auto white list database. Setting header to bypass filters.", e.MailItem.FromAddress.ToString()));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes to the same file that InitializeDatabase read, then clears the field, so the next
        /// Initialize builds a fresh instance and rereads the file.
        /// </summary>
        private void DisposeDatabase()
        {
            if(autoWhiteListDatabase != null)
            {
                autoWhiteListDatabase.PersistToDisk(DatabaseLocation.FileName);
                autoWhiteListDatabase = null;
            }
        }

        #endregion
    }
}
