/*
 * Applies an auto-responder policy to a message at submission: it may send templated replies, then
 * either lets the original through, rewritten as configured, or stops its delivery.
 * ApplySubmittedPolicy drives the flow. SendAutoResponse picks candidate recipients, asks the
 * process-wide LoopDetectionManager whether each address may get another reply, builds each reply
 * in CreateAutoResponse and hands it to the server. Afterwards UpdateOriginalMessage rewrites the
 * sender, recipients and subject through placeholder templates, so replies are always built from
 * the message as received. Aborting works by throwing AbortDeliveryException, which
 * PostProcessSubmittedObject turns into a prevented delivery. Loop detection state is shared by
 * all messages and threads, keyed by policy and recipient address, and a timer prunes it.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Melmeto.Capabilities.MailRules.AutoResponders.Templates;
using Melmeto.Common.Gallery.Feature;
using Melmeto.Connectors.MailRules;
using Melmeto.Connectors.MailRules.Conditions.People;
using Melmeto.Connectors.MailRules.Exchange;
using Melmeto.Connectors.MailRules.Features.TestPolicy.PipelineElements;
using Melmeto.Connectors.MailRules.Transport;
using Melmeto.Data.Templates;
using Melmeto.Data.Templates.Specialized;
using Melmeto.Common.Extensions;
using Melmeto.Messaging;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.ConfigurationClient;
using Microsoft.Exchange.Data;
using Microsoft.Exchange.Data.Common;
using Microsoft.Exchange.Data.Globalization;
using System;
using System.Text;
using System.Threading;
using Diag = Melmeto.Diagnostics;

namespace Melmeto.Capabilities.MailRules.AutoResponders
{
    #region AutoResponder Capability Implementation Class

    /// <summary>
    /// Implementation class for the auto responder capability operand
    /// </summary>
    internal class AutoResponderCapabilityImplementation
        : MailRulesCapabilityImplementation
    {
        /// <summary>
        /// Updates the original message if required
        /// </summary>
        /// <param name="configuration">
        /// The configuration settings.
        /// </param>
        /// <param name="message">
        /// The MailItem message reference.
        /// </param>
        /// <param name="args">
        /// The arguments that allow bifurcation to occure
        /// </param>
        /// <returns>
        /// Returns true if the target message is updated, otherwise false.
        /// </returns>
        bool UpdateOriginalMessage(AutoResponderCapabilityConfiguration configuration,
            PipelineSubmittedMessage message,
            SubmittedMessageEventArgs args)
        {
            // The sender and content steps log under this sub-detail, which is named after the
            // policy, so their entries group together in the operation log.
            Diag.OperationDetail subDetail = message.Operation
                .Info(string.Format("{0}: Updating the original message",
                    this.Policy.GeneralInfo.Name));

            OriginalMessageOptions options = configuration.OriginalMessageOptions;

            // All three updates are evaluated into locals before they are combined, so every
            // enabled option is applied. Writing the calls straight into a short-circuiting ||
            // would skip the later updates once an earlier one returned true.
            bool updatedSender = this.UpdateOriginalMessageSender(
                options.SenderOption,
                message,
                subDetail);

            bool updatedRecipients = this.UpdateOriginalMessageRecipients(
                options.RecipientOption,
                message,
                subDetail, args);

            bool updatedContent = this.UpdateOriginalMessageContent(
                options.ContentOption,
                message,
                subDetail);

            // The result is true when any step changed something. For example, sender false,
            // recipients false and content true gives true.
            if (updatedSender || updatedRecipients)
            {
                return true;
            }

            return updatedContent;
        }

        /// <summary>
        /// Updates the original message content.
        /// </summary>
        /// <param name="originalMessageContentOptions">
        /// The original message content options.
        /// </param>
        /// <param name="message">
        /// The pipeline submitted message.
        /// </param>
        /// <param name="detail">
        /// The operation detail.
        /// </param>
        /// <returns>
        /// True if the message was updated.
        /// </returns>
        private bool UpdateOriginalMessageContent(OriginalMessageContentOptions originalMessageContentOptions,
            PipelineSubmittedMessage message,
            Diag.OperationDetail detail)
        {
            IEnvelope envelope = message.Envelope;
            IMessage messageObject = envelope.Message;

            // Only the subject is replaced here. Nothing else in the body is touched, and a
            // disabled option leaves the message unchanged and returns false.
            if (originalMessageContentOptions.Enabled)
            {
                detail.Info("Updating the original message subject");

                // Kept so the audit element can show the subject both before and after the change.
                var previousSubject = messageObject.Subject;

                // The configured subject is a template. Its placeholders are filled from an
                // OriginalMessageImprint initialised with the categorizer and this message, so it
                // can refer to values of the incoming message.
                messageObject.Subject = TemplateHelper<OriginalMessageTemplate>.ReplaceCurlies(
                            originalMessageContentOptions.Subject,
                            imprint => ((OriginalMessageImprint) imprint).Init(this.Categorizer, message));

                // Recorded whenever the subject changes, without checking
                // AuditTrailRecordingEnabled.
                message.RecordFlow(new ReplaceSubjectElement(previousSubject, messageObject.Subject));

                return true;
            }

            return false;
        }

        /// <summary>
        /// Updates the original message recipients.
        /// </summary>
        /// <param name="originalMessageRecipientOptions">
        /// The original message recipient options.
        /// </param>
        /// <param name="message">
        /// The pipeline submitted mesage.
        /// </param>
        /// <param name="detail">
        /// The operation detail
        /// </param>
        /// <param name="args">
        /// The message arguments that allow bifurcation.
        /// </param>
        /// <returns>
        /// True if the message was updated.
        /// </returns>
        private bool UpdateOriginalMessageRecipients(OriginalMessageRecipientOptions originalMessageRecipientOptions,
            PipelineSubmittedMessage message,
            Diag.OperationDetail detail,
            SubmittedMessageEventArgs args)
        {
            // Set to true when either the modify branch or the add branch runs.
            bool updated = false;
            IEnvelope envelope = message.Envelope;
            IMessage messageObject = envelope.Message;

            // These stay null when AddRecipients is off. The add branch further down reads them
            // only under that same option.
            IList<MailUser> addTo = null;
            IList<MailUser> addCC = null;
            IList<MailUser> addBCC = null;

            // Added recipients are resolved before any modification, and ToList forces the users
            // to be created now. Placeholders and categorization therefore use the message as
            // received, not as redirected or re-domained below.
            if (originalMessageRecipientOptions.AddRecipients)
            {
                // To, CC and BCC are each a semicolon-separated template string, and an empty
                // setting yields an empty list. These users are categorized, like the message's
                // own recipients.
                addTo = ResolveUsers<OriginalMessageCorrespondentTemplate>(originalMessageRecipientOptions.To,
                    imprint => ((OriginalMessageCorrespondentImprint)imprint).Init(Categorizer, message),
                    address => CreateUser(address, true)).ToList();

                addCC = ResolveUsers<OriginalMessageCorrespondentTemplate>(originalMessageRecipientOptions.CC,
                    imprint => ((OriginalMessageCorrespondentImprint)imprint).Init(Categorizer, message),
                    address => CreateUser(address, true)).ToList();

                addBCC = ResolveUsers<OriginalMessageCorrespondentTemplate>(originalMessageRecipientOptions.BCC,
                    imprint => ((OriginalMessageCorrespondentImprint)imprint).Init(Categorizer, message),
                    address => CreateUser(address, true)).ToList();
            }

            if (originalMessageRecipientOptions.ModifyRecipients)
            {
                detail.Info("Modifying the original message recipients");

                MailUserList oldTo = null, oldCc = null, oldBcc = null;
                // The audit needs the lists as they were before the change. Clones are taken
                // because the lists are changed in place below.
                if (message.AuditTrailRecordingEnabled)
                {
                    oldTo = MailUserList.Create((IMessage)null);
                    messageObject.To.ForEach(mu => oldTo.Add(mu.Clone() as MailUser));

                    oldCc = MailUserList.Create((IMessage)null);
                    messageObject.Cc.ForEach(mu => oldCc.Add(mu.Clone() as MailUser));

                    oldBcc = MailUserList.Create((IMessage)null);
                    messageObject.Bcc.ForEach(mu => oldBcc.Add(mu.Clone() as MailUser));
                }

                // Stays empty if ModifyOption matches neither case. No list is changed then, yet
                // the modification is still recorded and reported as an update.
                string auditText = string.Empty;

                switch (originalMessageRecipientOptions.ModifyOption)
                {
                    // Redirect drops every envelope recipient and every header recipient. It then
                    // puts the single resolved address in both the envelope and the To header.
                    case ModifyRecipientOption.RedirectToAddress:
                        {
                            envelope.Recipients.Clear();
                            messageObject.To.Clear();
                            messageObject.Cc.Clear();
                            messageObject.Bcc.Clear();

                            // The expanded text is passed to CreateUser as one address. Unlike the
                            // added recipients, it is not split on semicolons.
                            string adddress = TemplateHelper<OriginalMessageCorrespondentTemplate>.ReplaceCurlies(
                                originalMessageRecipientOptions.RedirectAddress,
                                imprint =>
                                    ((OriginalMessageCorrespondentImprint) imprint).Init(Categorizer,
                                        message));
                            MailUser recipient = CreateUser(adddress, true);
                            envelope.Recipients.Add(recipient);
                            messageObject.To.Add(recipient);

                            if (message.AuditTrailRecordingEnabled)
                            {
                                auditText =
                                    string.Format("Message will be redirected to the new recipient(s): '{0}'.",
                                        adddress);
                            }
                        }

                        break;

                    case ModifyRecipientOption.UpdateDomain:
                        {
                            string domainText = TemplateHelper<OriginalMessageTemplate>.ReplaceCurlies(
                                originalMessageRecipientOptions.Domain,
                                imprint => ((OriginalMessageImprint)imprint).Init(Categorizer, message));
                            ReplaceMessageRecipients(envelope.Recipients, domainText);
                            ReplaceMessageRecipients(messageObject.To, domainText);
                            ReplaceMessageRecipients(messageObject.Cc, domainText);
                            ReplaceMessageRecipients(messageObject.Bcc, domainText);

                            if (message.AuditTrailRecordingEnabled)
                            {
                                auditText =
                                    string.Format("Recipient(s) domain will be replaced with '{0}'",
                                        domainText);
                            }
                        }

                        break;
                }

                // Clearing DispositionNotificationTo stops the message from asking for a read
                // receipt. It is cleared only when the option is set and a value is present.
                if (originalMessageRecipientOptions.SuppressModifyRecipientsReadReceipt &&
                    messageObject.DispositionNotificationTo != null)
                {
                    messageObject.DispositionNotificationTo = null;
                }

                // Recorded after the change, so the element gets both the cloned old lists and the
                // live new ones, plus the suppression flag.
                if (message.AuditTrailRecordingEnabled)
                {
                    message.RecordFlow(new ModifyRecipientElement(auditText, oldTo, oldCc, oldBcc, messageObject.To,
                        messageObject.Cc, messageObject.Bcc, originalMessageRecipientOptions
                            .SuppressModifyRecipientsReadReceipt));
                }

                updated = true;
            }

            // Runs after any redirect or domain change, so the added users are appended to the
            // already modified lists. They are not themselves redirected or re-domained.
            if (originalMessageRecipientOptions.AddRecipients)
            {
                message.Operation.Info("Adding recipients to the original message");

                if (message.AuditTrailRecordingEnabled)
                {
                    // Called before the lists are extended. The element receives the current lists
                    // and the three resolved additions separately.
                    message.RecordFlow(new AddRecipientElement(messageObject.To, messageObject.Cc, messageObject.Bcc, addTo, addCC, addBCC,
                        originalMessageRecipientOptions.SuppressAddRecipientsReadReceipt));
                }

                updated = true;

                // Every added user, whichever header it goes into, also becomes an envelope
                // recipient, so delivery reaches it.
                IEnumerable<MailUser> additions = addTo.Concat(addCC).Concat(addBCC);

                envelope.Recipients.AddRange(additions);
                messageObject.To.AddRange(addTo);
                messageObject.Cc.AddRange(addCC);
                messageObject.Bcc.AddRange(addBCC);

                // With read-receipt suppression, the added users are passed to Bifurcate while the
                // header is still present. Only after that is the header cleared on this message.
                if (originalMessageRecipientOptions.SuppressAddRecipientsReadReceipt &&
                    messageObject.DispositionNotificationTo != null)
                {
                    args.Bifurcate(additions);
                    messageObject.DispositionNotificationTo = null;
                }
            }

            return updated;
        }

        /// <summary>
        /// Resolves the users.
        /// </summary>
        /// <typeparam name="TTemplate">The type of the template.</typeparam>
        /// <param name="users">The users.</param>
        /// <param name="initializer">The initializer.</param>
        /// <param name="createUser">The create user.</param>
        /// <returns></returns>
        private static IEnumerable<MailUser> ResolveUsers<TTemplate>(string users, Action<Imprint> initializer, Func<string, MailUser> createUser)
            where TTemplate : Template, new()
        {
            // Null or empty input returns an empty sequence and never runs the template.
            var result = Enumerable.Empty<MailUser>();

            if (!string.IsNullOrEmpty(users))
            {
                // Placeholders are expanded once for the whole string, before it is split into
                // addresses.
                users = TemplateHelper<TTemplate>.ReplaceCurlies(users, initializer);
                result = users.Split(new[] {';'}, StringSplitOptions.RemoveEmptyEntries)
                    .Select(user => createUser(user.Trim()));
            }
            return result;
        }

        /// <summary>
        /// Replaces the domain in the given mail user list with a new one
        /// </summary>
        /// <param name="mailUserList">List of mail users to update the domain.</param>
        /// <param name="domainText">New domain to use.</param>
        void ReplaceMessageRecipients(MailUserList mailUserList, string domainText)
        {
            // The replacements are collected first and written back afterwards, so the list is not
            // changed while it is being enumerated. The order of users is kept.
            var result = new List<MailUser>(mailUserList.Count);
            foreach (MailUser mailUser in mailUserList)
            {
                result.Add(this.UpdateUserDomain(mailUser, domainText));
            }

            mailUserList.Clear();
            mailUserList.AddRange(result);
        }

        /// <summary>
        /// Updates the original messages sender.
        /// </summary>
        /// <param name="originalMessageSenderOptions">
        /// The original message sender options.
        /// </param>
        /// <param name="message">
        /// The message object.
        /// </param>
        /// <param name="detail">
        /// The operation detail.
        /// </param>
        /// <returns>
        /// True if the message was updated.
        /// </returns>
        private bool UpdateOriginalMessageSender(OriginalMessageSenderOptions originalMessageSenderOptions,
            PipelineSubmittedMessage message,
            Diag.OperationDetail detail)
        {
            // When disabled, the message is left as is and false is returned.
            if (originalMessageSenderOptions.Enabled)
            {
                detail.Info("Updating the original message sender");

                IEnvelope envelope = message.Envelope;
                IMessage messageObject = envelope.Message;

                MailUser updatedSender = null;

                // The new sender is either a fully templated address or the current envelope
                // sender with its domain replaced. Any other option value throws before anything
                // on the message changes.
                switch (originalMessageSenderOptions.ModifySenderOption)
                {
                    case ModifySenderOption.SpecifiedAddress:
                        string newSender =
                        TemplateHelper<OriginalMessageCorrespondentTemplate>.ReplaceCurlies(originalMessageSenderOptions
                            .SenderAddress, imprint => ((OriginalMessageCorrespondentImprint) imprint).Init(Categorizer,
                                message));

                        updatedSender = CreateUser(newSender, true);
                        break;

                    case ModifySenderOption.UpdateDomain:
                        string domainText = TemplateHelper<OriginalMessageTemplate>.ReplaceCurlies(
                            originalMessageSenderOptions.SenderDomain,
                            imprint => ((OriginalMessageImprint)imprint).Init(Categorizer, message));

                        // The local part comes from the envelope sender, not from the From header.
                        updatedSender = this.UpdateUserDomain(envelope.Sender, domainText);
                        break;

                    default:
                        throw new InvalidOperationException("Unexpected sender option");
                }

                // Cloned before From is overwritten, so the audit can show the previous header
                // sender.
                MailUser oldSender = null;
                if (message.AuditTrailRecordingEnabled)
                {
                    oldSender = messageObject.From.Clone() as MailUser;
                }

                // The envelope sender and the From header are set to the same object, which keeps
                // them in step.
                envelope.Sender = updatedSender;
                messageObject.From = updatedSender;

                // Reply-To is rebuilt as a single entry: either the new sender or a templated
                // address. The templated address is not categorized.
                MailUser replyTo;
                switch (originalMessageSenderOptions.ReplyToOption)
                {
                    case ReplyToOption.IsSender:
                        replyTo = updatedSender;
                        break;

                    case ReplyToOption.SpecifiedAddress:
                        string replyToAddress = TemplateHelper<OriginalMessageCorrespondentTemplate>.ReplaceCurlies(
                            originalMessageSenderOptions.ReplyTo,
                            imprint => ((OriginalMessageCorrespondentImprint) imprint).Init(Categorizer,
                                message));
                        replyTo = CreateUser(replyToAddress, false);
                        break;

                    default:
                        throw new InvalidOperationException("Unexpected reply-to option");
                }

                // Only the first existing Reply-To entry is captured for the audit. It is read
                // before the list is cleared below.
                if (message.AuditTrailRecordingEnabled)
                {
                    MailUser oldReplyTo = null;
                    if (messageObject.ReplyTo.Count > 0)
                    {
                        oldReplyTo = messageObject.ReplyTo[0];
                    }
                    message.RecordFlow(new ModifySenderElement(oldSender, updatedSender, oldReplyTo, replyTo));
                }

                // Any earlier Reply-To entries are discarded, leaving exactly the one chosen
                // above.
                messageObject.ReplyTo.Clear();
                messageObject.ReplyTo.Add(replyTo);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Updates the user domain.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <param name="newDomain">The new domain.</param>
        /// <returns></returns>
        private MailUser UpdateUserDomain(MailUser user, string newDomain)
        {
            newDomain = newDomain.Trim();

            if (newDomain.StartsWith("@", StringComparison.Ordinal))
            {
                newDomain = newDomain.Substring(1);
            }

            string user1 = user.MailAddress.Address;
            // The address is split at the first '@', and everything after it is replaced.
            int index = user1.IndexOf("@", StringComparison.Ordinal);

            // An address without '@' cannot be rewritten, so the whole policy step fails with this
            // exception.
            if (index == -1)
            {
                throw new InvalidOperationException("Address is not a valid SMTP address");
            }

            string user2 = user1.Substring(0, index);

            string newAddress = user2 + "@" + newDomain;
            // The result is a new, categorized user. The MailUser passed in is not changed.
            return this.CreateUser(newAddress, true);
        }

        /// <summary>
        /// Builds a MailUser from an SMTP address string. Categorize is true for users that become
        /// the sender or recipients of the original message. It is false for the reply-to address
        /// of either message and for the sender and extra recipients of an auto response.
        /// </summary>
        private MailUser CreateUser(string address, bool categorize)
        {
            var user = MailUser.Create(SmtpMailAddress.Create(address));
            if (categorize)
            {
                this.Categorizer.Categorize(user);
            }
            return user;
        }

        /// <summary>
        /// Sends any required auto responses
        /// </summary>
        /// <param name="configuration">
        /// The configuration settings.
        /// </param>
        /// <param name="message">
        /// The message object.
        /// </param>
        /// <param name="args">
        /// Arguments containing the PPE Pipeline, TransportMail item, etc
        /// </param>
        /// <returns>The auto response messages that were sent.</returns>
        private IEnumerable<IMessage> SendAutoResponse(AutoResponderCapabilityConfiguration configuration,
            PipelineSubmittedMessage message,
            SubmittedMessageEventArgs args)
        {
            // Collected eagerly into a list, so the audit element can enumerate exactly the
            // replies that were sent.
            List<IMessage> result = new List<IMessage>();
            Diag.OperationDetail detail = message.Operation
                .Info(string.Format("{0}: Creating Auto Response",
                    this.Policy.GeneralInfo.Name));

            // Test messages and policies with loop detection turned off always send. The send is
            // still recorded below, so those replies count toward the limit for later messages.
            bool skipLoopDetection = message.IsTest || !configuration.AutoReplyOptions.LoopDetectionOption.Enabled;
            TemplateHolder template = configuration.TemplateOptions.Template;

            foreach (var recipient in GetAutoResponseCandidates(configuration.AutoReplyOptions, message.Envelope))
            {
                var recipientAddress = recipient.MailAddress.Address;
                // Example with MaxAutoResponseCount 3: after three replies to one address within
                // the window, the next message for that address gets no reply until the oldest
                // reply ages out of the window.
                if (skipLoopDetection || LoopDetectionManager.Instance.CanSend(this.Policy, recipientAddress))
                {
                    // Recorded before the reply is built and sent, so the send counts even if
                    // creating or sending it throws.
                    LoopDetectionManager.Instance.AddSentMessage(this.Policy, recipientAddress);
                    var response = this.CreateAutoResponse(configuration.AutoReplyOptions, detail, template, message, recipient);
                    // Each reply is submitted through the server from the event arguments right
                    // away, before the next candidate is examined.
                    args.Server.Send(response);
                    result.Add(response);
                }
                else
                {
                    detail.Info(string.Format(
                        "No Auto Response will be sent for '{0}' as this would exceed the configured loop detection limit",
                        recipientAddress));
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the recipients of the original message that an auto response is created for.
        /// </summary>
        /// <param name="options">The auto reply options.</param>
        /// <param name="messageEnvelope">The envelope of the original message.</param>
        /// <returns>The recipients to respond for.</returns>
        private static IEnumerable<MailUser> GetAutoResponseCandidates(AutoReplyOptions options, IEnvelope messageEnvelope)
        {
            // PerRecipient yields every envelope recipient, so one message to five people can
            // trigger five replies. Single yields only the first recipient. Any other value yields
            // nothing.
            switch (options.DeliveryOption)
            {
                case AutoReplyDeliveryOption.PerRecipient:
                    foreach (MailUser recipient in messageEnvelope.Recipients)
                    {
                        yield return recipient;
                    }
                    break;

                case AutoReplyDeliveryOption.Single:
                    // First throws InvalidOperationException when the envelope has no recipients.
                    // Because this is an iterator, that happens while SendAutoResponse enumerates
                    // it.
                    yield return messageEnvelope.Recipients.First();
                    break;
            }
        }

        /// <summary>
        /// Builds one reply for one original recipient. It chooses the sender, matches the body
        /// format and charset to the original, and fills in Reply-To, recipients, subject and
        /// attachments. It then applies the template content as a disclaimer. Every template here
        /// is initialised with the message and this recipient, so placeholders can differ from one
        /// reply to the next.
        /// </summary>
        private IMessage CreateAutoResponse(
            AutoReplyOptions options,
            Diag.OperationDetail detail,
            TemplateHolder template,
            PipelineSubmittedMessage message,
            MailUser originalMessageRecipient)
        {
            IEnvelope envelope = message.Envelope;
            IMessage messageObject = envelope.Message;

            AutoReplySenderOptions senderOptions = options.SenderOption;

            MailUser sender;
            switch (senderOptions.SenderOption)
            {
                // The reply appears to come from the person the original message was addressed to.
                case AutoReplySenderOption.OriginalMessageRecipient:
                    sender = originalMessageRecipient;
                    break;

                case AutoReplySenderOption.SpecifiedAddress:
                    string senderAddress = TemplateHelper<AutoResponseCorrespondentTemplate>.ReplaceCurlies(senderOptions.Sender,
                        imprint => ((AutoResponseCorrespondentImprint) imprint).Init(Categorizer, message, originalMessageRecipient));

                    sender = CreateUser(senderAddress, false);
                    break;

                default:
                    throw new InvalidOperationException("Unexpected sender option");
            }

            // The reply's body format and encoding follow the original message; see
            // GetResponseFormat.
            BodyInfo bodyInfo = GetResponseFormat(messageObject);

            // The factory of the original message is reused to build the reply.
            IMessage autoResponse = MailHelper.CreateSystemGeneratedMessage(
                bodyInfo.Format,
                sender,
                bodyInfo.Encoding,
                messageObject.Factory);

            MailUser replyTo;
            switch (senderOptions.ReplyToOption)
            {
                case ReplyToOption.IsSender:
                    replyTo = sender;
                    break;

                case ReplyToOption.SpecifiedAddress:
                    string replyToAddress = TemplateHelper<AutoResponseCorrespondentTemplate>.ReplaceCurlies(senderOptions.ReplyTo,
                        imprint => ((AutoResponseCorrespondentImprint)imprint).Init(Categorizer, message, originalMessageRecipient));
                    replyTo = CreateUser(replyToAddress, false);
                    break;

                default:
                    throw new InvalidOperationException("Unexpected ReplyTo option");
            }

            // Reply-To on the reply always gets exactly one entry.
            autoResponse.ReplyTo.Add(replyTo);

            AutoReplyRecipientOptions recipientOptions = options.RecipientOption;

            // The sender is taken from the envelope, not from From. Auto responses are sent before
            // UpdateOriginalMessage runs, so these are the original sender and header recipients,
            // not rewritten ones.
            if (recipientOptions.SendToOriginalSender)
            {
                autoResponse.To.Add(envelope.Sender);
            }

            if (recipientOptions.SendToOriginalRecipients)
            {
                // The original To, Cc and Bcc lists are copied into the same lists on the reply.
                // No duplicate check is made against entries added above.
                autoResponse.To.AddRange(messageObject.To);
                autoResponse.Cc.AddRange(messageObject.Cc);
                autoResponse.Bcc.AddRange(messageObject.Bcc);
            }

            // Extra recipients come from semicolon-separated templates, and an empty setting adds
            // nothing.
            autoResponse.To.AddRange(ResolveUsers<AutoResponseCorrespondentTemplate>(recipientOptions.AdditionalTo,
                imprint => ((AutoResponseCorrespondentImprint) imprint).Init(Categorizer, message, originalMessageRecipient),
                address => CreateUser(address, false)));
            autoResponse.Cc.AddRange(ResolveUsers<AutoResponseCorrespondentTemplate>(recipientOptions.AdditionalCC,
                imprint => ((AutoResponseCorrespondentImprint)imprint).Init(Categorizer, message, originalMessageRecipient),
                address => CreateUser(address, false)));
            autoResponse.Bcc.AddRange(ResolveUsers<AutoResponseCorrespondentTemplate>(recipientOptions.AdditionalBCC,
                imprint => ((AutoResponseCorrespondentImprint)imprint).Init(Categorizer, message, originalMessageRecipient),
                address => CreateUser(address, false)));

            // The subject is templated with the same per-recipient imprint.
            AutoReplyContentOptions contentOptions = options.ContentOption;
            autoResponse.Subject = TemplateHelper<AutoResponseTemplate>.ReplaceCurlies(contentOptions.Subject,
                imprint => ((AutoResponseImprint) imprint).Init(Categorizer, message,
                    originalMessageRecipient));

            if (contentOptions.AttachOriginalMessage)
            {
                MailHelper.AddMessageAsAttachment(autoResponse, messageObject);
            }

            if (contentOptions.AttachAdditionalAttachments)
            {
                // Each configured file is opened read-only from its stored path and named in the
                // reply by its file name alone. The stream is disposed when the using block ends.
                // A file that cannot be opened throws out of this method, and no reply is sent for
                // this recipient.
                foreach (PPEFileHolder fileHolder in contentOptions.AdditionalAttachments)
                {
                    using (FileStream fs = new FileStream(fileHolder.FileName, FileMode.Open,FileAccess.Read, FileShare.Read))
                    {
                        ContentStream stream = new ContentStream(fs);
                        IAttachment attachment =
                            autoResponse.CreateAttachment(Path.GetFileName(fileHolder.FileName), string.Empty, stream);
                        autoResponse.Attachments.Add(attachment);
                    }
                }
            }

            // The gallery entry must be an AutoResponseTemplate, or this cast throws.
            AutoResponseTemplate autoResponseTemplate = (AutoResponseTemplate) template.GalleryEntry;
            AutoResponseDisclaimer disclaimer = new AutoResponseDisclaimer(autoResponseTemplate, detail, envelope);
            // InitializeImprint also sets DOMSplitter, which the other template calls in this
            // method do not.
            disclaimer.ApplyDisclaimer(message.Envelope, autoResponse,
                imprint => this.InitializeImprint(imprint, message, originalMessageRecipient), true);
            return autoResponse;
        }

        /// <summary>
        /// Plain text and RTF originals get an HTML reply. HTML and any other format are kept as
        /// they are.
        /// </summary>
        private static BodyInfo GetResponseFormat(IMessage originalMessage)
        {
            IBody originalBody = originalMessage.Body;

            BodyFormat format;
            switch (originalBody.BodyFormat)
            {
                case BodyFormat.TextPlain:
                    format = BodyFormat.TextHtml;
                    break;

                case BodyFormat.Rtf:
                    format = BodyFormat.TextHtml;
                    break;

                case BodyFormat.TextHtml:
                default:
                    format = originalBody.BodyFormat;
                    break;
            }

            // ASCII is used when the original has no charset name or when reading the name throws
            // ExchangeDataException.
            Encoding encoding = Encoding.ASCII;
            try
            {
                string charSet = originalBody.CharsetName;
                if (!string.IsNullOrEmpty(charSet))
                {
                    Charset.TryGetEncoding(charSet, out encoding);
                }
            }
            catch (ExchangeDataException)
            {
            }

            return new BodyInfo(format, encoding);
        }

        /// <summary>
        /// Uses the same initialisation as the other auto-response templates, plus the DOMSplitter
        /// taken from the policy's capability settings.
        /// </summary>
        private void InitializeImprint(
            AutoResponseImprint imprint,
            PipelineSubmittedMessage message,
            MailUser recipient)
        {
            imprint.Init(this.Categorizer, message, recipient);
            imprint.DOMSplitter = ((AutoResponderCapabilitySettings)this.Policy.Capability.Settings).DOMSplitter;
        }

        #region AbortDeliveryException Class

        /// <summary>
        /// Exception class to use when aborting a message delivery
        /// </summary>
        private sealed class AbortDeliveryException : Melmeto.PolicyProcessingEngine.PipelineTerminationException
        {
            /// <summary>
            /// Initialises a new instance of the <see cref="AbortDeliveryException"/> class.
            /// </summary>
            /// <param name="message">
            /// Textual message describing the exception
            /// </param>
            /// <param name="policy">
            /// The policy that is the main cause for the abortion
            /// </param>
            public AbortDeliveryException(string message, Policy policy)
                : base(message, policy)
            {
            }
        }
        #endregion

        #region Loop Detection Management Class

        /// <summary>
        /// Process-wide record of when auto replies were sent, per policy and per recipient
        /// address. It is used to cap the replies one address can get within a time window.
        /// </summary>
        private sealed class LoopDetectionManager
        {
            /// <summary>
            /// Serves as both the first delay and the period of the cleanup timer. It stands before
            /// s_Instance, whose constructor reads it: static fields are set in the order written.
            /// </summary>
            private static readonly TimeSpan s_CheckInterval = TimeSpan.FromMinutes(10);
            /// <summary>
            /// Created when the class is first used. The constructor subscribes to events and
            /// starts the cleanup timer.
            /// </summary>
            private static LoopDetectionManager s_Instance = new LoopDetectionManager();

            private Timer m_GarbageCollector;
            /// <summary>
            /// Used only for its ClientConfigurationChanged event, and disposed on process exit.
            /// </summary>
            private MelmetoInstallation m_Installation = new MelmetoInstallation();
            /// <summary>
            /// Guards m_PolicyMap and each container's Recipients dictionary. Each
            /// AutoResponseRecipient has its own lock for its list of dates.
            /// </summary>
            private readonly object m_Padlock = new object();
            /// <summary>
            /// Keyed by the Policy object itself, so policy instances from a reloaded configuration
            /// get new containers.
            /// </summary>
            private Dictionary<Policy, AutoResponseRecipientContainer> m_PolicyMap = new Dictionary<Policy, AutoResponseRecipientContainer>();

            #region Construction

            public LoopDetectionManager()
            {
                this.m_Installation.ClientConfigurationChanged += this.Installation_ClientConfigurationChanged;

                AppDomain.CurrentDomain.ProcessExit += this.CurrentDomain_ProcessExit;

                this.m_GarbageCollector = new Timer(
                    GarbageCollection_Callback,
                    null,
                    s_CheckInterval,
                    s_CheckInterval);
            }

            /// <summary>
            /// Any configuration change drops all counts. New loop options then take effect, and
            /// replies sent before the change no longer count.
            /// </summary>
            void Installation_ClientConfigurationChanged(object sender, ClientConfigurationChangedEventArgs args)
            {
                lock (this.m_Padlock)
                {
                    this.m_PolicyMap.Clear();
                }
            }

            /// <summary>
            /// Stops the timer, disposes the installation and detaches from both events as the
            /// process ends.
            /// </summary>
            void CurrentDomain_ProcessExit(object sender, EventArgs e)
            {
                this.m_GarbageCollector.Dispose();
                this.m_Installation.ClientConfigurationChanged -= this.Installation_ClientConfigurationChanged;
                this.m_Installation.Dispose();
                AppDomain.CurrentDomain.ProcessExit -= this.CurrentDomain_ProcessExit;
            }

            /// <summary>
            /// Runs on a timer thread every ten minutes. It purges out-of-window dates for each
            /// recipient and removes recipients with none left, so addresses that stop receiving
            /// replies do not stay in memory.
            /// </summary>
            void GarbageCollection_Callback(object state)
            {
                lock (this.m_Padlock)
                {
                    foreach (AutoResponseRecipientContainer container in this.m_PolicyMap.Values)
                    {
                        List<string> emptyBucket = new List<string>();

                        foreach (AutoResponseRecipient recipient in container.Recipients.Values)
                        {
                            // Purge and GetCount take the recipient's own lock while m_Padlock is
                            // held. Nothing here takes m_Padlock while holding a recipient lock.
                            recipient.Purge();
                            if (recipient.GetCount() == 0)
                            {
                                emptyBucket.Add(recipient.Recipient);
                            }
                        }

                        // Removal happens after the inner loop, because a dictionary cannot change
                        // while it is being enumerated.
                        foreach (string recipient in emptyBucket)
                        {
                            container.Recipients.Remove(recipient);
                        }
                    }
                }
            }
            #endregion

            #region Properties

            /// <summary>
            /// Gets the instance.
            /// </summary>
            /// <value>The instance.</value>
            public static LoopDetectionManager Instance
            {
                get { return s_Instance; }
            }
            #endregion

            #region Public methods

            public void AddSentMessage(Policy policy, string recipient)
            {
                // Records a send at the current local time.
                this.AddSentMessage(policy, recipient, DateTime.Now);
            }

            /// <summary>
            /// Creates the policy container on first use, and the recipient entry on the first send
            /// to that address. The date is added after the map lock is released, under the
            /// recipient's own lock.
            /// </summary>
            public void AddSentMessage(Policy policy, string recipient, DateTime sentDate)
            {
                AutoResponseRecipientContainer container;
                AutoResponseRecipient recipientData;

                lock (this.m_Padlock)
                {
                    if (!this.m_PolicyMap.TryGetValue(policy, out container))
                    {
                        AutoResponderCapabilityConfiguration configuration =
                            (AutoResponderCapabilityConfiguration)policy.Configuration;
                        // Loop options are captured once per container. Later changes reach it
                        // only after the map is cleared.
                        container = new AutoResponseRecipientContainer(configuration.AutoReplyOptions.LoopDetectionOption);
                        this.m_PolicyMap.Add(policy, container);
                    }

                    if (!container.Recipients.TryGetValue(recipient, out recipientData))
                    {
                        recipientData = new AutoResponseRecipient(container, recipient);
                        container.Recipients.Add(recipient, recipientData);
                    }
                }

                recipientData.AddDate(sentDate);
            }

            /// <summary>
            /// True when the policy or the address has no record yet, or when the sends within the
            /// window are fewer than MaxAutoResponseCount. Example: max 2, window 30 minutes,
            /// replies at 10:00 and 10:20. At 10:25 the count is 2, so the result is false. At
            /// 10:35 the 10:00 entry is purged, the count is 1, and the result is true.
            /// </summary>
            public bool CanSend(Policy policy, string recipient)
            {
                bool result = true;
                AutoResponseRecipientContainer container;
                AutoResponseRecipient recipientData = null;
                lock (this.m_Padlock)
                {
                    if (this.m_PolicyMap.TryGetValue(policy, out container))
                    {
                        container.Recipients.TryGetValue(recipient, out recipientData);
                    }
                }

                if (recipientData != null)
                {
                    // GetCount purges old dates first, so the count covers only the window.
                    int count = recipientData.GetCount();
                    result = count < container.LoopOptions.MaxAutoResponseCount;
                }

                return result;
            }
            #endregion

            #region AutoResponseRecipientContainer Class

            /// <summary>
            /// Holds the loop options of one policy and the records for each address. The
            /// dictionary is accessed only under the manager's lock.
            /// </summary>
            private sealed class AutoResponseRecipientContainer
            {
                private readonly AutoReplyLoopDetectionOptions m_LoopOptions;
                /// <summary>
                /// Keys use the default string comparer, which is case-sensitive, so addresses that
                /// differ only in case are counted separately.
                /// </summary>
                private readonly Dictionary<string, AutoResponseRecipient> m_Recipients;

                public AutoResponseRecipientContainer(AutoReplyLoopDetectionOptions loopOptions)
                {
                    this.m_LoopOptions = loopOptions;
                    this.m_Recipients = new Dictionary<string, AutoResponseRecipient>();
                }

                public AutoReplyLoopDetectionOptions LoopOptions
                {
                    get { return this.m_LoopOptions; }
                }

                public Dictionary<string, AutoResponseRecipient> Recipients
                {
                    get { return this.m_Recipients; }
                }
            }
            #endregion

            #region AutoResponseRecipient Class

            /// <summary>
            /// Send times for one address, kept sorted in ascending order so old entries can be
            /// removed from the front.
            /// </summary>
            private sealed class AutoResponseRecipient
            {
                private readonly AutoResponseRecipientContainer m_Container;
                private readonly List<DateTime> m_MessagesSent = new List<DateTime>(32);
                private readonly string m_Recipient;
                private readonly object m_Padlock = new object();

                public AutoResponseRecipient(AutoResponseRecipientContainer container, string recipient)
                {
                    this.m_Container = container;
                    this.m_Recipient = recipient;
                }

                private void InternalPurge()
                {
                    DateTime allBefore = this.CalculatePurgeDate();

                    this.InternalPurge(allBefore);
                }

                /// <summary>
                /// Finds the last index whose date is before the cutoff, stopping at the first date
                /// that is not, and removes that whole prefix. Example: dates 9:00, 9:30 and 10:05
                /// with a cutoff of 9:20 give removeTo 0, leaving 9:30 and 10:05. With no old
                /// entries, removeTo stays null and nothing is removed.
                /// </summary>
                private void InternalPurge(DateTime allBefore)
                {
                    int? removeTo = null;
                    for (int i = 0; i < this.m_MessagesSent.Count && this.m_MessagesSent[i] < allBefore; i++)
                    {
                        removeTo = i;
                    }

                    if (removeTo.HasValue)
                    {
                        this.m_MessagesSent.RemoveRange(0, removeTo.Value + 1);
                    }
                }

                private DateTime CalculatePurgeDate()
                {
                    AutoReplyLoopDetectionOptions loopOptions = this.m_Container.LoopOptions;
                    // Window is in minutes, and dates before now minus Window are out of range.
                    // Uses local time, matching AddSentMessage.
                    DateTime allBefore = DateTime.Now.AddMinutes(-loopOptions.Window);

                    return allBefore;
                }
        
                public string Recipient
                {
                    get { return this.m_Recipient; }
                }

                public AutoResponseRecipientContainer Container
                {
                    get { return this.m_Container; }
                }

                public void Purge()
                {
                    lock (this.m_Padlock)
                    {
                        this.InternalPurge();
                    }
                }

                public void AddDate(DateTime date)
                {
                    lock (this.m_Padlock)
                    {
                        // When the date is absent, BinarySearch returns the complement of its
                        // insertion point, which keeps the list sorted. A date equal to one
                        // already stored is not added again, so it counts once.
                        int index = this.m_MessagesSent.BinarySearch(date);
                        if (index < 0)
                        {
                            this.m_MessagesSent.Insert(~index, date);
                        }
                    }
                }

                /// <summary>
                /// Purges before counting, so the result reflects the window at the moment of the
                /// call.
                /// </summary>
                public int GetCount()
                {
                    int count;
                    lock (this.m_Padlock)
                    {
                        this.InternalPurge();
                        count = this.m_MessagesSent.Count;
                    }

                    return count;
                }
            }
            #endregion
        }
        #endregion

        #region BodyInfo Class

        /// <summary>
        /// Pairs the body format and the encoding chosen for a reply.
        /// </summary>
        private sealed class BodyInfo
        {
            public BodyInfo(BodyFormat format, Encoding encoding)
            {
                this.Format = format;
                this.Encoding = encoding;
            }

            public BodyFormat Format { get; private set; }

            public Encoding Encoding { get; private set; }
        }
        #endregion

        #region Override methods

        /// <summary>
        /// Gets the typed configuration.
        /// </summary>
        /// <value>
        /// The typed configuration.
        /// </value>
        private AutoResponderCapabilityConfiguration TypedConfiguration
        {
            get
            {
                // Casts the policy configuration, and throws if it is of another type.
                return (AutoResponderCapabilityConfiguration)this.Policy.Configuration;
            }
        }

        /// <summary>
        /// Prepare a collection of mail user objects with properties required by this capability
        /// </summary>
        protected override void DefineProperties()
        {
        }

        /// <summary>
        /// Request cached properties
        /// </summary>
        protected override void RequestCachedProperties()
        {
            // Base properties are requested first. Then come whatever properties the configuration
            // declares, when it implements ISupportCachedProperties.
            base.RequestCachedProperties();

            CachedPropertiesHelper.RequestCachedProperties(this.Categorizer, this.Policy.Configuration as ISupportCachedProperties);
        }

        /// <summary>
        /// Gets the categorize requirements.
        /// </summary>
        /// <returns></returns>
        public override CategorizeRequirement GetCategorizeRequirements()
        {
            return CategorizeRequirement.Sender | CategorizeRequirement.Recipient;
        }

        /// <summary>
        /// Applies the policy
        /// </summary>
        /// <param name="message">
        /// The message as a pipeline object
        /// </param>
        /// <param name="args">
        /// The submission event arguments object
        /// </param>
        public override void ApplyRoutedPolicy(PipelineRoutedMessage message, RoutedMessageEventArgs args)
        {
            // This capability cannot be applied at routed stage
        }

        /// <summary>
        /// Applies the policy
        /// </summary>
        /// <param name="message">
        /// The message as a pipeline object.
        /// </param>
        /// <param name="args">
        /// The submission event arguments object.
        /// </param>
        public override void ApplySubmittedPolicy(PipelineSubmittedMessage message, SubmittedMessageEventArgs args)
        {
            // Tracks whether anything was done to the message. If nothing was, a plain deliver
            // element is recorded at the end.
            bool messageWasUpdate = false;

            var typedConfiguration = (AutoResponderCapabilityConfiguration)base.Policy.Configuration;
            // Auto replies go out first, before the original is changed or aborted, so they are
            // sent even when delivery is then aborted.
            if (typedConfiguration.AutoReplyOptions.Enabled)
            {
                var sentMessages = this.SendAutoResponse(typedConfiguration, message, args);
                if (message.AuditTrailRecordingEnabled)
                {
                    // Recorded even when loop detection let no reply through; the list is then
                    // empty.
                    message.RecordFlow(new SendAutoResponseElement(sentMessages, typedConfiguration.TemplateOptions.Template.Name));
                }

                // Counts as an update whenever auto reply is enabled, however many replies were
                // actually sent.
                messageWasUpdate = true;
            }

            // Any other delivery option neither updates nor aborts the original.
            switch (typedConfiguration.OriginalMessageOptions.DeliveryOption)
            {
                case OriginalMessageDeliveryOption.Deliver:
                    {
                        // The or-assignment keeps the true set by the auto reply step, even when
                        // no original-message option is enabled.
                        messageWasUpdate |= this.UpdateOriginalMessage(typedConfiguration, message, args);
                    }
                    break;

                case OriginalMessageDeliveryOption.Abort:
                    {
                        message.Operation.Info(string.Format("{0}: Aborting delivery of original message", this.Policy.GeneralInfo.Name));
                        messageWasUpdate = true;

                        // The abort element is recorded without checking
                        // AuditTrailRecordingEnabled, before the throw ends this method.
                        message.RecordFlow(new AbortDeliveryElement());
                        // Throw an exception to terminate the pipeline
                        throw new AbortDeliveryException(
                            string.Format("Delivery of this message has been aborted by policy '{0}'.  No further policies will be applied", base.Policy.GeneralInfo.Name),
                            base.Policy);
                    }
            }

            if (!messageWasUpdate)
            {
                message.RecordFlow(new DeliverMessageElement());
            }
        }

        /// <summary>
        /// Runs after the submitted policy, with any exception it threw.
        /// </summary>
        public override void PostProcessSubmittedObject(
            PipelineOperand operand,
            PipelineSubmissionArgs args,
            Exception e)
        {
            // Base processing runs first, whatever the outcome.
            base.PostProcessSubmittedObject(operand, args, e);

            // Only an AbortDeliveryException from this class leads to PreventDelivery on the
            // transport. Other exceptions are handled by the base alone.
            if (e is AbortDeliveryException)
            {
                ((SubmittedMessageEventArgs)args).ManageTransport.PreventDelivery();
            }
        }
        #endregion
    }
    #endregion
}
