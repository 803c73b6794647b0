/*
 * Counts external mail for the anti-spam reports. When an external SMTP session sends MAIL, the
 * message is tagged with MelmetoAntiSpamFlag and the received counters go up. When a routed
 * message still carries that tag, the accepted counters go up, so acceptance is only ever counted
 * for messages that arrived externally. Reject events are only written to the operation log and
 * never counted. The filter has no icon, panels or settings, and ignores scenario changes and
 * initialization.
 */
using System.Collections.Generic;
using Melmeto.Capabilities.MailRules.AntiSpam.Protocol;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Commtouch;
using Melmeto.Console.Elements;
using Melmeto.Diagnostics;
using Microsoft.Exchange.Data.Transport.Routing;
using Microsoft.Exchange.Data.Transport.Smtp;
using ReceiveEventArgs = Microsoft.Exchange.Data.Transport.Smtp.ReceiveEventArgs;
using TransportAgent = Melmeto.Capabilities.MailRules.AntiSpam.Transport.Agent;
using TransportEvent = Melmeto.Capabilities.MailRules.AntiSpam.Transport.TransportEvent;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Reports
{
    public class ReportsFilter : ClassificationProvider
    {
        #region Constructors

        public ReportsFilter()
        {
        }

        public ReportsFilter(Configuration configuration) 
            : base(configuration)
        {
        }
        #endregion

        #region Overridden Properties

        public override bool ReceiveSmtpAgentEvents
        {
            // Both event sources must stay on. The SMTP handler sets the flag that the transport
            // handler looks for, so without either one no message is ever counted as accepted.
            get { return true;}
        }

        public override bool ReceiveTransportAgentEvents
        {
            get { return true; }
        }

        public override string Title
        {
            get { return "Reports"; }
        }

        public override System.Drawing.Icon Icon
        {
            get { return null; }
        }

        public override IList<PagePanel<ClassificationProvider>> ConfigurationPanels
        {
            // Null means the filter offers no configuration tabs.
            get { return null; }
        }
        #endregion

        #region Overridden Methods

        public override void Initialize()
        {
        }

        internal override void SelectScenario(ScenarioType scenario)
        {
        }

        public override void OnSmtpAgentEvent(SmtpEvent smtpEvent, Agent agent, object source, ReceiveEventArgs e, OperationDetail operation)
        {
            // The base handling runs before any counting or logging.
            base.OnSmtpAgentEvent(smtpEvent, agent, source, e, operation);

            switch (smtpEvent)
            {
                case SmtpEvent.OnMailCommand:
                    // operation may be null. Every use of it in this method is guarded, so
                    // counting never depends on it.
                    if (operation != null)
                        operation.Info("Recording ON MAIL smtp event stats.");

                    OnMailCommand(agent, source as ReceiveCommandEventSource, e as MailCommandEventArgs);

                    break;

                case SmtpEvent.OnReject:
                    if (operation != null)
                    {
                        // This is a direct cast, so on OnReject the arguments are expected to be
                        // RejectEventArgs. It happens only when there is an operation to log to.
                        var eq = (RejectEventArgs)e;

                        // Each detail is read in its own try block. If reading one detail throws,
                        // the exception is swallowed and the remaining details are still logged.
                        try
                        {
                            operation.Info(string.Format("Reject. Command: {0}.", eq.Command.ToString()));
                        }
                        catch
                        { }

                        try
                        {
                            operation.Info(string.Format("Reject. Parsing Status: {0}.", eq.ParsingStatus.ToString()));
                        }
                        catch
                        { }

                        try
                        {
                            var text = string.Empty;
                            var response = eq.SmtpResponse;
                            // Each status line is followed by a single space. For example, the
                            // lines "a" and "b" give "a b ", which is then logged after the status
                            // code.
                            foreach (var s in response.StatusText)
                                text += s + ' ';

                            operation.Info(string.Format("Reject. Response: {0} {1}.", eq.SmtpResponse.StatusCode, text));
                        }
                        catch
                        { }
                    }

                    break;
            }
        }

        public override void OnTransportAgentEvent(TransportEvent transportEvent, TransportAgent agent, object source, QueuedMessageEventArgs e, OperationDetail operation)
        {
            base.OnTransportAgentEvent(transportEvent, agent, source, e, operation);

            switch (transportEvent)
            {
                case TransportEvent.OnRoutedMessage:
                    // Counting happens before the log line. Transport events other than
                    // OnRoutedMessage pass through untouched.
                    OnRoutedMessage(agent, source as RoutedMessageEventSource, e);

                    if (operation != null)
                        operation.Info("Recording ON ROUTED transport event stats.");

                    break;
            }
        }
        #endregion

        #region Calls

        private void OnMailCommand(Agent agent, ReceiveCommandEventSource source, MailCommandEventArgs e)
        {
            // Internal sessions are neither tagged nor counted, which also keeps them out of the
            // accepted counters later.
            if (!e.SmtpSession.IsExternalConnection)
                return;

            // Only the presence of this key is checked later, by OnRoutedMessage; the value true
            // itself is never read there.
            e.MailItemProperties[AntiSpamProperties.MelmetoAntiSpamFlag] = true;

            // A received message raises the Commtouch total counter and the hourly counter from
            // this namespace by one each.
            CounterCollectionClient.IncrementCounter(Commtouch.PerfCounters.NumberOfMessagesReceived);
            CounterCollectionClient.IncrementCounter(PerfCounters.NumberOfMessagesReceivedPerHour);
        }

        private void OnRoutedMessage(TransportAgent agent, RoutedMessageEventSource source, QueuedMessageEventArgs e)
        {
            // Messages without the tag came over an internal session, or were tagged by nothing in
            // this filter, and are not counted.
            if (!e.MailItem.Properties.ContainsKey(AntiSpamProperties.MelmetoAntiSpamFlag))
                return;

            // This mirrors the received counting: the Commtouch total plus the hourly accepted
            // counter.
            CounterCollectionClient.IncrementCounter(Commtouch.PerfCounters.NumberOfMessagesAccepted);
            CounterCollectionClient.IncrementCounter(PerfCounters.NumberOfMessagesAcceptedPerHour);
        }
        #endregion
    }
}
