// Stands in for Exchange's transport agent API (Microsoft.Exchange.Data.Transport and its Routing and Smtp
// namespaces): agents, their factories and events, the queued mail item with its envelope, and the event sources.
// The host (stubs/TransportHost) creates the items and raises the events; what an agent asks of a source (delete,
// defer, fork, reject, quarantine) is recorded on it for the host to act on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using Microsoft.Exchange.Data.Transport.Email;

[assembly: InternalsVisibleTo("TransportHost")]

namespace Microsoft.Exchange.Data.Transport
{
    public enum DeliveryPriority
    {
        Normal,
        High,
        Low
    }

    public enum DsnFormatRequested
    {
        Default,
        Full,
        Headers
    }

    public enum DeliveryMethod
    {
        Unknown,
        Smtp,
        Pickup,
        Replay,
        Mailbox,
        File
    }

    /// <summary>An SMTP address (local@domain) of the envelope.</summary>
    public struct RoutingAddress : IEquatable<RoutingAddress>
    {
        public static readonly RoutingAddress Empty = new RoutingAddress(string.Empty);
        public static readonly RoutingAddress NullReversePath = new RoutingAddress("<>");

        readonly string address;

        public RoutingAddress(string address)
        {
            this.address = (address ?? string.Empty).Trim().Trim('<', '>');
            if (address == "<>")
            {
                this.address = "<>";
            }
        }

        public RoutingAddress(string localPart, string domainPart)
            : this(localPart + "@" + domainPart)
        {
        }

        public string LocalPart
        {
            get { int at = (address ?? string.Empty).LastIndexOf('@'); return at < 0 ? address : address.Substring(0, at); }
        }

        public string DomainPart
        {
            get { int at = (address ?? string.Empty).LastIndexOf('@'); return at < 0 ? string.Empty : address.Substring(at + 1); }
        }

        public bool IsValid
        {
            get { return IsValidAddress(address); }
        }

        public static bool IsValidAddress(string address)
        {
            if (string.IsNullOrEmpty(address) || address == "<>")
            {
                return address == "<>";
            }
            int at = address.LastIndexOf('@');
            return at > 0 && at < address.Length - 1 && !address.Any(char.IsWhiteSpace);
        }

        public bool Equals(RoutingAddress other)
        {
            return string.Equals(address ?? string.Empty, other.address ?? string.Empty, StringComparison.OrdinalIgnoreCase);
        }

        public override bool Equals(object obj)
        {
            return obj is RoutingAddress && Equals((RoutingAddress)obj);
        }

        public override int GetHashCode()
        {
            return (address ?? string.Empty).ToLowerInvariant().GetHashCode();
        }

        public static bool operator ==(RoutingAddress left, RoutingAddress right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(RoutingAddress left, RoutingAddress right)
        {
            return !left.Equals(right);
        }

        public static explicit operator string(RoutingAddress address)
        {
            return address.ToString();
        }

        public override string ToString()
        {
            return address ?? string.Empty;
        }
    }

    /// <summary>One envelope recipient of a mail item, with properties agents keep on it.</summary>
    public class EnvelopeRecipient
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        internal EnvelopeRecipient(RoutingAddress address)
        {
            Address = address;
        }

        public RoutingAddress Address { get; set; }

        public IDictionary<string, object> Properties
        {
            get { return properties; }
        }

        public override string ToString()
        {
            return Address.ToString();
        }
    }

    public class EnvelopeRecipientCollection : IEnumerable<EnvelopeRecipient>
    {
        readonly List<EnvelopeRecipient> recipients = new List<EnvelopeRecipient>();

        internal EnvelopeRecipientCollection()
        {
        }

        public int Count
        {
            get { return recipients.Count; }
        }

        public EnvelopeRecipient this[int index]
        {
            get { return recipients[index]; }
        }

        public EnvelopeRecipient Add(RoutingAddress address)
        {
            var recipient = new EnvelopeRecipient(address);
            recipients.Add(recipient);
            return recipient;
        }

        internal void Add(EnvelopeRecipient recipient)
        {
            recipients.Add(recipient);
        }

        public bool Remove(EnvelopeRecipient recipient)
        {
            return recipients.Remove(recipient);
        }

        public bool Contains(RoutingAddress address)
        {
            return recipients.Any(r => r.Address == address);
        }

        public void Clear()
        {
            recipients.Clear();
        }

        public IEnumerator<EnvelopeRecipient> GetEnumerator()
        {
            return recipients.ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>A message queued in transport: its content and its envelope.</summary>
    public class MailItem
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        readonly EnvelopeRecipientCollection recipients = new EnvelopeRecipientCollection();

        internal MailItem(EmailMessage message, RoutingAddress fromAddress, IEnumerable<RoutingAddress> recipientAddresses)
        {
            Message = message;
            FromAddress = fromAddress;
            foreach (var address in recipientAddresses)
            {
                recipients.Add(address);
            }
            DateTimeReceived = DateTime.UtcNow;
            InboundDeliveryMethod = DeliveryMethod.Smtp;
            OriginalAuthenticator = string.Empty;
            OriginatingDomain = string.Empty;
        }

        /// <summary>
        /// A mail item over a message read from a stream. Leading X-Sender and X-Receiver headers give its envelope and
        /// are removed; without them the envelope comes from the Sender or From, and the To, Cc and Bcc headers.
        /// </summary>
        internal static MailItem Load(Stream stream)
        {
            var message = EmailMessage.Create(stream);
            var headers = message.MimeDocument.RootPart.Headers;
            var sender = headers.FindAll("X-Sender").Select(h => h.Value.Trim()).FirstOrDefault();
            var receivers = headers.FindAll("X-Receiver").Select(h => h.Value.Trim()).ToList();
            headers.RemoveAll("X-Sender");
            headers.RemoveAll("X-Receiver");
            if (sender == null && receivers.Count == 0)
            {
                return FromMessage(message);
            }
            return new MailItem(message, sender == null ? RoutingAddress.NullReversePath : new RoutingAddress(sender),
                                receivers.Select(r => new RoutingAddress(r)));
        }

        /// <summary>A mail item for a message, its envelope from the Sender or From, and the To, Cc and Bcc headers.</summary>
        internal static MailItem FromMessage(EmailMessage message)
        {
            var from = message.Sender ?? message.From;
            var addresses = message.To.Concat(message.Cc).Concat(message.Bcc)
                                   .Select(r => r.SmtpAddress).Where(a => !string.IsNullOrEmpty(a))
                                   .Distinct(StringComparer.OrdinalIgnoreCase)
                                   .Select(a => new RoutingAddress(a)).ToList();
            return new MailItem(message, from == null ? RoutingAddress.NullReversePath : new RoutingAddress(from.SmtpAddress), addresses);
        }

        /// <summary>Writes the envelope as leading X-Sender and X-Receiver lines, then the message.</summary>
        internal void WriteTo(Stream stream)
        {
            var envelope = new System.Text.StringBuilder();
            envelope.Append("X-Sender: ").Append(FromAddress).Append("\r\n");
            foreach (var recipient in recipients)
            {
                envelope.Append("X-Receiver: ").Append(recipient.Address).Append("\r\n");
            }
            var bytes = System.Text.Encoding.ASCII.GetBytes(envelope.ToString());
            stream.Write(bytes, 0, bytes.Length);
            Message.MimeDocument.WriteTo(stream);
        }

        /// <summary>A copy of this item with the given recipients, for a fork.</summary>
        internal MailItem Fork(IEnumerable<EnvelopeRecipient> forkedRecipients)
        {
            var buffer = new MemoryStream();
            Message.MimeDocument.WriteTo(buffer);
            buffer.Position = 0;
            var copy = new MailItem(EmailMessage.Create(buffer), FromAddress, new RoutingAddress[0]);
            foreach (var recipient in forkedRecipients)
            {
                copy.recipients.Add(recipient);
            }
            foreach (var pair in properties)
            {
                copy.properties[pair.Key] = pair.Value;
            }
            copy.DeliveryPriority = DeliveryPriority;
            copy.DsnFormatRequested = DsnFormatRequested;
            copy.EnvelopeId = EnvelopeId;
            return copy;
        }

        public EmailMessage Message { get; private set; }
        public RoutingAddress FromAddress { get; set; }

        public EnvelopeRecipientCollection Recipients
        {
            get { return recipients; }
        }

        public IDictionary<string, object> Properties
        {
            get { return properties; }
        }

        public DateTime DateTimeReceived { get; internal set; }
        public DeliveryPriority DeliveryPriority { get; set; }
        public DsnFormatRequested DsnFormatRequested { get; set; }
        public string EnvelopeId { get; set; }
        public DeliveryMethod InboundDeliveryMethod { get; internal set; }
        public string OriginalAuthenticator { get; set; }
        public string OriginatingDomain { get; internal set; }

        public long MimeStreamLength
        {
            get
            {
                using (var buffer = new MemoryStream())
                {
                    Message.MimeDocument.WriteTo(buffer);
                    return buffer.Length;
                }
            }
        }

        public Stream GetMimeReadStream()
        {
            var buffer = new MemoryStream();
            Message.MimeDocument.WriteTo(buffer);
            buffer.Position = 0;
            return buffer;
        }
    }

    /// <summary>The base of all agents.</summary>
    public abstract class Agent
    {
        public string Name { get; protected set; }
    }

    /// <summary>Entry of the directory that the server looks recipients up in.</summary>
    public abstract class AddressBookEntry
    {
        public abstract RoutingAddress PrimaryAddress { get; }
        public abstract bool AntispamBypass { get; }
        public abstract bool IsSafeSender(RoutingAddress senderAddress);
        public abstract bool IsSafeRecipient(RoutingAddress recipientAddress);
    }

    public abstract class AddressBook
    {
        public abstract AddressBookEntry Find(RoutingAddress address);
    }

    public abstract class AcceptedDomain
    {
        public abstract string NameSpecification { get; }
        public abstract bool IsInCorporation { get; }
    }

    public abstract class AcceptedDomainCollection : IEnumerable<AcceptedDomain>
    {
        public abstract AcceptedDomain Find(RoutingAddress smtpAddress);
        public abstract AcceptedDomain Find(string domainName);
        public abstract IEnumerator<AcceptedDomain> GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>The server an agent runs in: it takes new messages for delivery.</summary>
    public abstract class SmtpServer
    {
        public abstract string Name { get; }
        public abstract AddressBook AddressBook { get; }
        public abstract AcceptedDomainCollection AcceptedDomains { get; }
        public abstract void SubmitMessage(EmailMessage message);
    }

    // In the Routing namespace, as in the real API (callers import Microsoft.Exchange.Data.Transport.Routing).
    namespace Routing
    {
    public class QueuedMessageEventArgs : System.EventArgs
    {
        internal QueuedMessageEventArgs(MailItem mailItem)
        {
            MailItem = mailItem;
        }

        public MailItem MailItem { get; private set; }
    }
    }

    /// <summary>The source of a queued-message event: what the agent asks of it is recorded for the host.</summary>
    public abstract class QueuedMessageEventSource
    {
        internal bool Deleted { get; private set; }
        internal TimeSpan? DeferredFor { get; private set; }
        internal readonly List<MailItem> Forks = new List<MailItem>();
        internal MailItem Item { get; set; }

        public void Delete()
        {
            Deleted = true;
        }

        public void Delete(string sourceContext)
        {
            // The sourceContext argument is ignored here. Exchange's Delete(string) takes it as
            // context for the message tracking log.
            Delete();
        }

        public void Defer(TimeSpan waitTime)
        {
            DeferredFor = waitTime;
        }

        /// <summary>Moves the given recipients into a copy of the message that goes on separately.</summary>
        internal void ForkRecipients(IList<EnvelopeRecipient> recipients)
        {
            var moved = recipients.Where(r => Item.Recipients.Contains(r.Address)).ToList();
            foreach (var recipient in moved)
            {
                Item.Recipients.Remove(recipient);
            }
            if (moved.Count > 0)
            {
                Forks.Add(Item.Fork(moved));
            }
        }
    }
}

namespace Microsoft.Exchange.Data.Transport.Routing
{
    public class SubmittedMessageEventSource : QueuedMessageEventSource
    {
        internal SubmittedMessageEventSource()
        {
        }

        public void Fork(IList<EnvelopeRecipient> recipients)
        {
            ForkRecipients(recipients);
        }
    }

    public class ResolvedMessageEventSource : QueuedMessageEventSource
    {
        internal ResolvedMessageEventSource()
        {
        }

        public void Fork(IList<EnvelopeRecipient> recipients)
        {
            ForkRecipients(recipients);
        }
    }

    public class RoutedMessageEventSource : QueuedMessageEventSource
    {
        internal RoutedMessageEventSource()
        {
        }

        public void Fork(IList<EnvelopeRecipient> recipients)
        {
            ForkRecipients(recipients);
        }
    }

    public class CategorizedMessageEventSource : QueuedMessageEventSource
    {
        internal CategorizedMessageEventSource()
        {
        }

        public void Fork(IList<EnvelopeRecipient> recipients)
        {
            ForkRecipients(recipients);
        }
    }

    public delegate void SubmittedMessageEventHandler(SubmittedMessageEventSource source, QueuedMessageEventArgs e);
    public delegate void ResolvedMessageEventHandler(ResolvedMessageEventSource source, QueuedMessageEventArgs e);
    public delegate void RoutedMessageEventHandler(RoutedMessageEventSource source, QueuedMessageEventArgs e);
    public delegate void CategorizedMessageEventHandler(CategorizedMessageEventSource source, QueuedMessageEventArgs e);

    /// <summary>An agent of the categorizer: its events are raised as a message passes submission, resolving, routing and categorizing.</summary>
    public abstract class RoutingAgent : Agent
    {
        protected event SubmittedMessageEventHandler OnSubmittedMessage;
        protected event ResolvedMessageEventHandler OnResolvedMessage;
        protected event RoutedMessageEventHandler OnRoutedMessage;
        protected event CategorizedMessageEventHandler OnCategorizedMessage;

        internal QueuedMessageEventSource RaiseSubmitted(MailItem item)
        {
            var source = new SubmittedMessageEventSource { Item = item };
            if (OnSubmittedMessage != null) OnSubmittedMessage(source, new QueuedMessageEventArgs(item));
            return source;
        }

        internal QueuedMessageEventSource RaiseResolved(MailItem item)
        {
            var source = new ResolvedMessageEventSource { Item = item };
            if (OnResolvedMessage != null) OnResolvedMessage(source, new QueuedMessageEventArgs(item));
            return source;
        }

        internal QueuedMessageEventSource RaiseRouted(MailItem item)
        {
            var source = new RoutedMessageEventSource { Item = item };
            if (OnRoutedMessage != null) OnRoutedMessage(source, new QueuedMessageEventArgs(item));
            return source;
        }

        internal QueuedMessageEventSource RaiseCategorized(MailItem item)
        {
            var source = new CategorizedMessageEventSource { Item = item };
            if (OnCategorizedMessage != null) OnCategorizedMessage(source, new QueuedMessageEventArgs(item));
            return source;
        }
    }

    public abstract class RoutingAgentFactory
    {
        public abstract RoutingAgent CreateAgent(SmtpServer server);

        public virtual void Close()
        {
        }
    }
}

namespace Microsoft.Exchange.Data.Transport.Smtp
{
    using Microsoft.Exchange.Data.Mime;

    /// <summary>A reply of the SMTP server.</summary>
    public struct SmtpResponse
    {
        public SmtpResponse(string statusCode, string enhancedStatusCode, params string[] statusText)
            : this()
        {
            StatusCode = statusCode;
            EnhancedStatusCode = enhancedStatusCode;
            StatusText = statusText ?? new string[0];
        }

        public string StatusCode { get; private set; }
        public string EnhancedStatusCode { get; private set; }
        public string[] StatusText { get; private set; }

        public override string ToString()
        {
            return (StatusCode + " " + EnhancedStatusCode).Trim() + " " + string.Join(" ", StatusText ?? new string[0]);
        }
    }

    public class SmtpSession
    {
        internal SmtpSession(IPEndPoint remoteEndPoint, bool isExternalConnection)
        {
            RemoteEndPoint = remoteEndPoint;
            // Here LastExternalIPAddress is always the address of the connecting peer. In Exchange
            // it can name an earlier external hop when the message came through internal servers.
            LastExternalIPAddress = remoteEndPoint.Address;
            IsExternalConnection = isExternalConnection;
        }

        public IPEndPoint RemoteEndPoint { get; private set; }
        public IPAddress LastExternalIPAddress { get; private set; }
        public bool IsExternalConnection { get; private set; }
    }

    public abstract class ReceiveEventArgs : System.EventArgs
    {
        internal ReceiveEventArgs(SmtpSession session)
        {
            SmtpSession = session;
        }

        public SmtpSession SmtpSession { get; private set; }
    }

    public class ConnectEventArgs : ReceiveEventArgs
    {
        internal ConnectEventArgs(SmtpSession session) : base(session) { }
    }

    public class DisconnectEventArgs : ReceiveEventArgs
    {
        internal DisconnectEventArgs(SmtpSession session) : base(session) { }
    }

    public class MailCommandEventArgs : ReceiveEventArgs
    {
        internal MailCommandEventArgs(SmtpSession session, RoutingAddress fromAddress, IDictionary<string, object> mailItemProperties)
            : base(session)
        {
            FromAddress = fromAddress;
            MailItemProperties = mailItemProperties;
        }

        public RoutingAddress FromAddress { get; set; }
        public IDictionary<string, object> MailItemProperties { get; private set; }
    }

    public class RcptCommandEventArgs : ReceiveEventArgs
    {
        internal RcptCommandEventArgs(SmtpSession session, MailItem mailItem, RoutingAddress recipientAddress)
            : base(session)
        {
            MailItem = mailItem;
            RecipientAddress = recipientAddress;
        }

        public MailItem MailItem { get; private set; }
        public RoutingAddress RecipientAddress { get; set; }
    }

    public class EndOfHeadersEventArgs : ReceiveEventArgs
    {
        internal EndOfHeadersEventArgs(SmtpSession session, MailItem mailItem)
            : base(session)
        {
            MailItem = mailItem;
        }

        public MailItem MailItem { get; private set; }

        public HeaderList Headers
        {
            get { return MailItem.Message.MimeDocument.RootPart.Headers; }
        }
    }

    public class EndOfDataEventArgs : ReceiveEventArgs
    {
        internal EndOfDataEventArgs(SmtpSession session, MailItem mailItem)
            : base(session)
        {
            MailItem = mailItem;
        }

        public MailItem MailItem { get; private set; }
    }

    public enum ParsingStatus
    {
        Complete,
        MoreDataRequired,
        ProtocolError
    }

    public class RejectEventArgs : ReceiveEventArgs
    {
        internal RejectEventArgs(SmtpSession session, SmtpResponse response, string command)
            : base(session)
        {
            SmtpResponse = response;
            Command = command;
            // ParsingStatus is always Complete in this stub. Exchange reports MoreDataRequired or
            // ProtocolError when the command line was not read in full or was malformed.
            ParsingStatus = ParsingStatus.Complete;
        }

        public SmtpResponse SmtpResponse { get; private set; }

        /// <summary>The SMTP command the rejection answered (MAIL, RCPT, DATA).</summary>
        public string Command { get; private set; }

        /// <summary>Whether the command line was read in full.</summary>
        public ParsingStatus ParsingStatus { get; private set; }
    }

    /// <summary>What a receive agent asks of the session is recorded for the host.</summary>
    public abstract class ReceiveEventSource
    {
        internal SmtpResponse? Rejection { get; private set; }
        internal bool Disconnected { get; private set; }

        public void Disconnect()
        {
            Disconnected = true;
        }

        internal void Reject(SmtpResponse response)
        {
            Rejection = response;
        }
    }

    public class ConnectEventSource : ReceiveEventSource
    {
        internal ConnectEventSource() { }

        public void RejectConnection(SmtpResponse response)
        {
            Reject(response);
        }
    }

    public class DisconnectEventSource : ReceiveEventSource
    {
        internal DisconnectEventSource() { }
    }

    public class RejectEventSource : ReceiveEventSource
    {
        internal RejectEventSource() { }
    }

    public class ReceiveCommandEventSource : ReceiveEventSource
    {
        internal ReceiveCommandEventSource() { }

        public void RejectCommand(SmtpResponse response)
        {
            Reject(response);
        }
    }

    public class ReceiveMessageEventSource : ReceiveEventSource
    {
        internal ReceiveMessageEventSource() { }

        internal string QuarantineReason { get; private set; }

        public void RejectMessage(SmtpResponse response)
        {
            Reject(response);
        }

        public void Quarantine(IEnumerable<EnvelopeRecipient> recipients, string quarantineReason)
        {
            // The recipients argument is ignored here: the stub records only the reason, for the
            // whole message. Exchange quarantines the message for the recipients it is given.
            QuarantineReason = quarantineReason ?? string.Empty;
        }
    }

    public delegate void ConnectEventHandler(ConnectEventSource source, ConnectEventArgs e);
    public delegate void DisconnectEventHandler(DisconnectEventSource source, DisconnectEventArgs e);
    public delegate void MailCommandEventHandler(ReceiveCommandEventSource source, MailCommandEventArgs e);
    public delegate void RcptCommandEventHandler(ReceiveCommandEventSource source, RcptCommandEventArgs e);
    public delegate void EndOfHeadersEventHandler(ReceiveMessageEventSource source, EndOfHeadersEventArgs e);
    public delegate void EndOfDataEventHandler(ReceiveMessageEventSource source, EndOfDataEventArgs e);
    public delegate void RejectEventHandler(RejectEventSource source, RejectEventArgs e);

    /// <summary>An agent of the SMTP receive protocol: its events follow the SMTP conversation.</summary>
    public abstract class SmtpReceiveAgent : Agent
    {
        protected event ConnectEventHandler OnConnect;
        protected event DisconnectEventHandler OnDisconnect;
        protected event MailCommandEventHandler OnMailCommand;
        protected event RcptCommandEventHandler OnRcptCommand;
        protected event EndOfHeadersEventHandler OnEndOfHeaders;
        protected event EndOfDataEventHandler OnEndOfData;
        protected event RejectEventHandler OnReject;

        internal ReceiveEventSource RaiseConnect(SmtpSession session)
        {
            var source = new ConnectEventSource();
            if (OnConnect != null) OnConnect(source, new ConnectEventArgs(session));
            return source;
        }

        internal ReceiveEventSource RaiseMailCommand(SmtpSession session, MailItem item)
        {
            var source = new ReceiveCommandEventSource();
            var args = new MailCommandEventArgs(session, item.FromAddress, item.Properties);
            if (OnMailCommand != null) OnMailCommand(source, args);
            item.FromAddress = args.FromAddress;
            return source;
        }

        internal ReceiveEventSource RaiseRcptCommand(SmtpSession session, MailItem item, RoutingAddress recipient)
        {
            var source = new ReceiveCommandEventSource();
            if (OnRcptCommand != null) OnRcptCommand(source, new RcptCommandEventArgs(session, item, recipient));
            return source;
        }

        internal ReceiveEventSource RaiseEndOfHeaders(SmtpSession session, MailItem item)
        {
            var source = new ReceiveMessageEventSource();
            if (OnEndOfHeaders != null) OnEndOfHeaders(source, new EndOfHeadersEventArgs(session, item));
            return source;
        }

        internal ReceiveEventSource RaiseEndOfData(SmtpSession session, MailItem item)
        {
            var source = new ReceiveMessageEventSource();
            if (OnEndOfData != null) OnEndOfData(source, new EndOfDataEventArgs(session, item));
            return source;
        }

        internal ReceiveEventSource RaiseReject(SmtpSession session, SmtpResponse response, string command)
        {
            var source = new RejectEventSource();
            if (OnReject != null) OnReject(source, new RejectEventArgs(session, response, command));
            return source;
        }

        internal ReceiveEventSource RaiseDisconnect(SmtpSession session)
        {
            var source = new DisconnectEventSource();
            if (OnDisconnect != null) OnDisconnect(source, new DisconnectEventArgs(session));
            return source;
        }
    }

    public abstract class SmtpReceiveAgentFactory
    {
        public abstract SmtpReceiveAgent CreateAgent(SmtpServer server);

        public virtual void Close()
        {
        }
    }
}

namespace Microsoft.Exchange.Data.Transport.Mime
{
    /// <summary>Names of the MIME headers transport itself adds.</summary>
    public static class TransportHeaderNames
    {
        public const string OriginalArrivalTime = "X-OriginalArrivalTime";
    }
}
