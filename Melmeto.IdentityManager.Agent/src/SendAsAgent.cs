/*
 * Exchange routing agent that lets a user send from another of their own addresses, chosen either
 * by a trigger in the subject line or by a custom send-as MIME header. The submitted, resolved and
 * routed events all run ProcessMailItem. That pass checks the licence and user list, finds the
 * trigger or header through ActOnSendAsTrigger, and rewrites From or Sender, Reply-To and the
 * envelope sender via ApplySendAs. It records its decision in per-item properties, and only the
 * routed pass changes the subject and writes the information event. The categorized event reads
 * those properties back, restores the on-behalf Sender, adjusts meeting-request parts and the
 * send-as header, then deletes the properties. Licence and user-list state is static, shared by
 * every instance, and reloaded whenever the file text on disk changes.
 */
using Melmeto.IdentityManager.Agent.Properties;
using Melmeto.IdentityManager.Core;
using Melmeto.LeanLicensing;
using Microsoft.Exchange.Data.Mime;
using Microsoft.Exchange.Data.Transport;
using Microsoft.Exchange.Data.Transport.Email;
using Microsoft.Exchange.Data.Transport.Routing;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace Melmeto.IdentityManager.Agent
{
    /// <summary>
    /// Agent.SendAsAgent is a class that implements the send-as functionality
    /// </summary>
    public sealed class SendAsAgent : RoutingAgent
    {
        #region Constants, Classes, Enums, and Instance Data Structures

        /// <summary>
        /// Area tag passed with most debug messages written by this agent.
        /// </summary>
        public const string LogAreaAgent = "IdentityManager.Agent";

        /// <summary>
        /// ProcessFlagPropertyName is a boolean property used to store the new behaviour (EEAM 1.4) that allows
        /// message to be processed to not have to be inspected if they have been inspected by an earlier hub transport 
        /// instance.  Additionally, it allows modified (FCC-ized CU4) messages to re-inspect to see if configuration has
        /// changed, thus aborting inspection if the item has already been checked, and an inspection result determined.
        /// </summary>
        private const string ProcessFlagPropertyName = @"Melmeto.EmailAliasManager.Process";
        /// <summary>
        /// Used to store the address for the sender in the case that they are assigned to send on behalf of another user
        /// </summary>
        private const string SentOnBehalfOfAddressPropertyName = @"Melmeto.EmailAliasManager.SentOnBehalfOfAddress";
        /// <summary>
        /// Used to flag a user as being sent on behalf of another user
        /// </summary>
        private const string SentOnBehalfOfFlagPropertyName= @"Melmeto.EmailAliasManager.SentOnBehalfOfFlag";
        /// <summary>
        /// Used to flag a message for stripping in the case where EEAM (from EEAM 1.2 onwards) has worked out that the 
        /// user is a valid user, but it is going to use an alternative address from the trigger instead.
        /// </summary>
        private const string StripOutSendAsHeaderPropertyName = @"Melmeto.EmailAliasManager.StripOutSendAsHeader";

        /// <summary>
        /// Mime content type for messages that are meeting requests
        /// </summary>
        private const string MultipartAlternativeContentType = @"multipart/alternative";
        /// <summary>
        /// Mime content type for messages that are meeting requests, but with attachments
        /// </summary>
        private const string MultipartMixedContentType = @"multipart/mixed";
        #endregion

        #region Singleton Classes

        /// <summary>
        /// Stores the current license, which is read lazily from disk whenever the 'refresh licensing' routine is called
        /// </summary>
        private static LicenseValidator _license;

        /// <summary>
        /// Stores the contents of the license file, so we can detect changed licenses, without 
        /// switching between file and memory based licensing validator instances all the time
        /// </summary>
        private static string _licenseText;

        /// <summary>
        /// Global reference to object locks, one per global
        /// </summary>
        private static readonly object LicenseLock = new object();
        /// <summary>
        /// Guards _licenseText; when both are needed, RefreshLicense takes this lock before
        /// LicenseLock, and LoadLicense takes them in the same order.
        /// </summary>
        private static readonly object LicenseTextLock = new object();
        //Since EEAM version 1.1, license capability GUID is 637CD799-E867-4924-BFA8-0D5CF672129E
        private static readonly Guid SendAsCapabilityGuid = new Guid("637CD799-E867-4924-BFA8-0D5CF672129E");
        /// <summary>
        /// Version of the send-as capability registered on each licence validator created in
        /// LoadLicense, together with the two identifiers above.
        /// </summary>
        private static readonly CapabilityVersion SendAsVersion = new CapabilityVersion(1, 0);
        private static readonly Guid _EEAMFEReleaseGuid = new Guid("A00044E6-B3E4-4228-A043-B52743E53DFC");
        /// <summary>
        /// Fixed licence location under the machine-wide application data folder; every licence
        /// read and existence check in this class uses this path.
        /// </summary>
        private static readonly string _licenseFilePath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Melmeto Ltd\\Email Alias Manager\\license.lic";

        /// <summary>
        /// Stores the dictionary of users
        /// </summary>
        private static Dictionary<string, string> _userList;
        /// <summary>
        /// Stores the contents of the user list file, so we can detect changed user lists, without 
        /// switching between file and memory based user list deserialiser instances all the time
        /// </summary>
        private static string _userListFileText;

        /// <summary>
        /// Global reference to object locks, one per global
        /// </summary>
        private static readonly object UserListFileTextLock = new object();
        /// <summary>
        /// Guards _userList; RefreshUserList takes UserListFileTextLock first and then this lock
        /// before deciding whether to reload.
        /// </summary>
        private static readonly object UserListLock = new object();
        #endregion

        #region Instance Data

        /// <summary>
        /// If the store could not be loaded, no processing is invoked
        /// </summary>
        private bool _unlicensed;

        #endregion

        #region Constructors and Public Methods

        /// <summary>
        /// Hooks the four routing events before the licence is checked, so the handlers stay
        /// attached even when the check marks this instance unlicensed; each handler then consults
        /// the licence state itself.
        /// </summary>
        public SendAsAgent()
        {
            Logger.DebugMessage(LogAreaAgent, Resources.EventLog_CreatingSendAsAgent);

            // Exchange raises submitted, resolved, routed and categorized in that order for a
            // message; the first three share MessageHandler, and the categorized handler finishes
            // the work using properties the earlier passes stored on the item.
            OnResolvedMessage += ResolvedMessageHandler;
            OnRoutedMessage += RoutedMessageHandler;
            OnCategorizedMessage += CategorizedMessageHandler;
            OnSubmittedMessage += SubmittedMessageHandler;

            // Whenever the agent is created, Set the diagnostic appender to our own agent mode
            //
            Melmeto.Diagnostics.Operation.Source = Resources.EventSourceName;

            // Loads the shared licence and user list and sets _unlicensed for this instance if the
            // licence cannot be used.
            CheckLicensingOnLoad();
        }

        /// <summary>
        /// Utility method to re read license and user lists if required
        /// </summary>
        public static void RefreshLicenseAndUsers()
        {
            // Both refreshes sit in one try, so if reading the licence throws (for example
            // File.ReadAllText on a deleted file) the user list is not refreshed either and the
            // licence is cleared to null, which CheckLicensingOnLoad then reports as an unreadable
            // licence.
            try
            {
                RefreshLicense();
                RefreshUserList();
            }
            catch (Exception exception)
            {
                Logger.DebugMessage(LogAreaAgent, "Could not load license due to exception.");
                PrintExceptionDiagnostics(exception);
                // The licence reference is shared by every instance, so clearing it is done under
                // the same lock its readers take.
                lock (LicenseLock)
                {
                    _license = null;
                }
            }
        }

        /// <summary>
        /// Rewrites the sender identity in place and returns the new address as a routing address
        /// for the envelope. On a sent-on-behalf message only Sender changes, leaving From as the
        /// represented mailbox; otherwise From changes. The subject is replaced only when
        /// doChangeSubject is true. Each change is logged and appended to eventLogEntry, which the
        /// caller must supply.
        /// </summary>
        public static RoutingAddress ApplySendAs(EmailMessage message, string newFromAddress, string revisedSubject, StringBuilder eventLogEntry, bool doChangeSubject, bool sentOnBehalfOf)
        {
            var logEntry = string.Format(Resources.EventLog_ChangedFrom, newFromAddress);
            Logger.DebugMessage(LogAreaAgent, logEntry);
            eventLogEntry.Append(logEntry + Environment.NewLine);

            // Check to see if reply to address is different
            var changeReplyTo = false;

            // This is for some special case rule order issues 
            if (!sentOnBehalfOf && message.ReplyTo.Count == 1)
            {
                // SMTP Addresses
                changeReplyTo = string.Compare(message.From.SmtpAddress, message.ReplyTo[0].SmtpAddress, true, CultureInfo.InvariantCulture) == 0;
            }

            // Reply-To was compared with From above, before this rewrite; comparing afterwards
            // would test against the new address. Example: From a@x, a single Reply-To a@x and new
            // address b@x end with From b@x and Reply-To b@x; a Reply-To of c@x, or two Reply-To
            // entries, stays untouched.
            if (sentOnBehalfOf)
            {
                Logger.DebugMessage(LogAreaAgent, "ApplySendAs changing Sender address '{0}': '{1}' to '{2}'", message.Sender.DisplayName, message.Sender.SmtpAddress, newFromAddress);
                message.Sender.SmtpAddress = newFromAddress;
            }
            else
            {
                Logger.DebugMessage(LogAreaAgent, "ApplySendAs changing From address '{0}': '{1}' to '{2}'", message.From.DisplayName, message.From.SmtpAddress, newFromAddress);
                message.From.SmtpAddress = newFromAddress;
            }

            if (doChangeSubject)
            {
                Logger.DebugMessage(LogAreaAgent, "Changing subject to: '{0}'", revisedSubject);
                message.Subject = revisedSubject;
            }

            // EEAM-75 Changing the Reply To header aswell
            if (changeReplyTo)
            {
                // Only the first Reply-To entry is rewritten, which is the only one that exists
                // when changeReplyTo is true.
                Logger.DebugMessage(LogAreaAgent, "Modifying reply to from '{0}': '{1}' to '{2}'", message.ReplyTo[0].DisplayName, message.ReplyTo[0].SmtpAddress, newFromAddress);
                var rtEntry = string.Format(Resources.EventLog_ReplyTo, newFromAddress);
                Logger.DebugMessage(LogAreaAgent, rtEntry);
                eventLogEntry.Append(rtEntry + Environment.NewLine);
                message.ReplyTo[0].SmtpAddress = newFromAddress;
            }

            // The caller decides whether this address is actually written to the envelope sender;
            // sent-on-behalf passes only store it in an item property.
            return new RoutingAddress(newFromAddress);
        }

        /// <summary>
        /// Builds the common start of an event-log entry: the header line, the subject and original
        /// sender being processed, and the start time, each on its own line. Callers append their
        /// outcome lines to the returned builder.
        /// </summary>
        public static StringBuilder InitialiseLogEntry(string subject, string originalFromAddress)
        {
            var entry = new StringBuilder();
            entry.Append(Resources.EventLog_Header + Environment.NewLine);
            entry.AppendFormat(CultureInfo.CurrentCulture, Resources.EventLog_Processing, subject, originalFromAddress);
            entry.Append(Environment.NewLine);
            entry.AppendFormat(CultureInfo.CurrentCulture, Resources.EventLog_Started, Logger.GetFormattedTime());
            entry.Append(Environment.NewLine);
            return entry;
        }
        #endregion Constructors and Public Methods

        #region Private Methods


        // Checks whether EEAM should act on the send as trigger.  
        private static bool ActOnSendAsTrigger(MailItem mailItem, out RoutingAddress newEnvelopeFrom, StringBuilder eventLogEntry, bool finalProcessingPass, bool sentOnBehalfOf)
        {
            // Decides the sending address and applies it. A subject trigger takes precedence over
            // the send-as header, and when a trigger is used the header is removed. With neither,
            // the original From is returned and the result is false. Both routes require the owner
            // to be licensed and the chosen address to belong to the same directory user as the
            // owner. The result is true only when a rewrite was applied.
            EmailMessage message = mailItem.Message;
            RoutingAddress originalEnvelopeFrom = mailItem.FromAddress;

            Logger.DebugMessage(LogAreaAgent, "Commencing ActOnSendAsTrigger(...)");
            var originalSmtpAddress = message.From.SmtpAddress;
            // On sent-on-behalf messages the owner is the Sender, the mailbox actually sending, so
            // the trigger address must belong to that mailbox rather than to the represented From.
            var ownerSmtpAddress = sentOnBehalfOf ? message.Sender.SmtpAddress : originalSmtpAddress;
            var originalSubject = message.Subject;
            var sendAsProcessingOccurred = false;

            //STEP 1 - TRIGGER CHECKING

            SMTPSendAsProcessor processor = new SMTPSendAsProcessor(originalSubject, ownerSmtpAddress);

            // Now have whether we have found an SA trigger yet or not
            string newFromAddress = processor.SendAsAddress;
            // An empty SendAsAddress from SMTPSendAsProcessor means no trigger was found;
            // SubjectWithoutTrigger is the subject to use if the trigger is honoured.
            string revisedSubject = processor.SubjectWithoutTrigger;

            // Has a SA trigger been found?
            if (!string.IsNullOrEmpty(newFromAddress))
            {
                // The licence check runs only once a trigger is found, so users who never use one
                // produce no unlicensed-user events.
                if (!CheckUserLicense(sentOnBehalfOf ? message.Sender.SmtpAddress : originalSmtpAddress, originalSubject))
                {
                    newEnvelopeFrom = originalEnvelopeFrom;
                    return false;
                }

                // A trigger naming an address that does not belong to the owner is ignored
                // entirely: the envelope sender and the header stay as they were.
                if (!Utilities.AreSMTPAddressesOnSameUser(ownerSmtpAddress, newFromAddress))
                {
                    Logger.DebugMessage("IdentityManager.Core", "The subject line trigger address '{0}' is NOT a valid smtp address for '{1}'; will not use", newFromAddress, originalSmtpAddress);
                    newEnvelopeFrom = originalEnvelopeFrom;
                    return false;
                }

                Logger.DebugMessage(LogAreaAgent, "Subject line trigger found: changing from address '{0}' to '{1}'", originalEnvelopeFrom.ToString(), newFromAddress);

                sendAsProcessingOccurred = true;
                // finalProcessingPass doubles as doChangeSubject: earlier passes leave the trigger
                // in the subject so the routed pass can find it again, and the subject is
                // rewritten just once, on that pass.
                newEnvelopeFrom = ApplySendAs(message, newFromAddress, revisedSubject, eventLogEntry, finalProcessingPass, sentOnBehalfOf);

                Logger.DebugMessage(LogAreaAgent, "Removing sendas header: it is overridden by the subject line trigger");
                // Any send-as header is dropped because the trigger already determined the address
                // and the header would otherwise disagree with it.
                RemoveSendAsHeader(message);
            }
            else
            {
                // Only the root part's headers are searched, and only the first matching header is
                // used.
                Header headerValue = message.MimeDocument.RootPart.Headers.FindFirst("X-MELMETO-EMAILALIASMANAGER-SENDAS");

                if (headerValue != null)
                {
                    string sendAsAddress = headerValue.Value;

                    Logger.DebugMessage(LogAreaAgent, "SendAs header found with address '{0}'", sendAsAddress);

                    // Same licence gate as the trigger path, applied only when a header is
                    // actually present.
                    if (!CheckUserLicense(sentOnBehalfOf ? message.Sender.SmtpAddress : originalSmtpAddress, originalSubject))
                    {
                        newEnvelopeFrom = originalEnvelopeFrom;
                        return false;
                    }

                    if (Utilities.AreSMTPAddressesOnSameUser(ownerSmtpAddress, sendAsAddress))
                    {
                        Logger.DebugMessage("IdentityManager.Core", "The found sendAsAddress '{0}' is a valid smtp address for '{1}'; will use", sendAsAddress, originalSmtpAddress);
                    }
                    else
                    {
                        // An address that does not belong to the owner is removed now, and the
                        // item is flagged so StripSendAsHeaderIfFlagged removes the header again
                        // at the start of every later pass.
                        Logger.DebugMessage("IdentityManager.Core", "The found sendAsAddress '{0}' is NOT a valid smtp address for '{1}'; will not use", sendAsAddress, originalSmtpAddress);
                        newEnvelopeFrom = originalEnvelopeFrom;
                        RemoveSendAsHeader(message);
                        SetStripOutSendAsHeaderProperty(mailItem);
                        return false;
                    }

                    Logger.DebugMessage(LogAreaAgent, "SendAs header found => changing from address '{0}' to '{1}'", originalSmtpAddress, sendAsAddress);

                    sendAsProcessingOccurred = true;
                    // The header route never touches the subject, so doChangeSubject is false
                    // whatever the pass.
                    newEnvelopeFrom = ApplySendAs(message, sendAsAddress, message.Subject, eventLogEntry, false, sentOnBehalfOf);
                }
                else
                {
                    // With neither trigger nor header, the header From address is returned as the
                    // envelope address and the method reports that no rewrite occurred.
                    newEnvelopeFrom = new RoutingAddress(originalSmtpAddress);
                }
            }
            return sendAsProcessingOccurred;
        }


        /// <summary>
        /// Returns true only when the process flag property exists, is non-null and equals
        /// stateToCheck. A missing property bag, missing flag or null value gives false for both
        /// states, so an item seen for the first time is neither aborted nor treated as processed.
        /// Example: a stored false makes ShouldAbortItemProcessing true and ShouldProcessItem
        /// false.
        /// </summary>
        private static bool CheckProcessingFlagOnItem(MailItem mailItem, bool stateToCheck)
        {
            if (mailItem.Properties == null)
            {
                return false;
            }

            object flag;

            // check to see if we already have determined whether we should process this item 
            // (and the process flag has been set) but it has been recategorised by FCC as a modified item
            // => do not process the item and return
            if (!mailItem.Properties.TryGetValue(ProcessFlagPropertyName, out flag))
            {
                return false;
            }

            // if the flag is null, we should carry on and process the item
            if (flag == null)
            {
                return false;
            }

            // cast the flag, which can be null, so we compare it to the parameter
            var boolFlag = (bool)flag;

            return stateToCheck == boolFlag;
        }

        /// <summary>
        /// Writes the message and stack trace of the exception and of its direct inner exception
        /// only; deeper nested exceptions are not written, and empty parts are skipped.
        /// </summary>
        private static void PrintExceptionDiagnostics(Exception exception)
        {
            if (!string.IsNullOrEmpty(exception.Message))
            {
                Logger.DebugMessage(LogAreaAgent, exception.Message);
            }
            if (!string.IsNullOrEmpty(exception.StackTrace))
            {
                Logger.DebugMessage(LogAreaAgent, exception.StackTrace);
            }
            if (exception.InnerException != null)
            {
                if (!string.IsNullOrEmpty(exception.InnerException.Message))
                {
                    Logger.DebugMessage(LogAreaAgent, exception.InnerException.Message);
                }
                if (!string.IsNullOrEmpty(exception.InnerException.StackTrace))
                {
                    Logger.DebugMessage(LogAreaAgent, exception.InnerException.StackTrace);
                }
            }
        }

        /// <summary>
        /// Returns true for a licensed user. For an unlicensed one it writes an event whose level
        /// comes from the UnlicensedUserEventLevel registry value: 3 error, 2 warning, 1
        /// information, with 2 as the default when the key or value is absent. Any other number,
        /// such as 0, writes no event but still returns false.
        /// </summary>
        private static bool CheckUserLicense(string userSmtpAddress, string subject)
        {
            if (!IsUserLicensed(userSmtpAddress))
                {
                    RegistryKey eventLogLevelKey =
                    Registry.LocalMachine.OpenSubKey("Software\\Melmeto Ltd\\Email Alias Manager",
                                                     false);

                    // EEAM-73 Change return code for not licensed from 1 to 2
                    var eventEntryLevel = 2;

                    if (eventLogLevelKey != null)
                    {
                        Logger.DebugMessage(LogAreaAgent, "Found key HKLM\\Software\\Melmeto Ltd\\Email Alias Manager");

                        var eventLogLevelValue = eventLogLevelKey.GetValue(
                            "UnlicensedUserEventLevel",
                            2);

                        if (eventLogLevelValue != null)
                        {
                            // The registry value is unboxed as an int, so it has to be stored as a
                            // numeric value.
                            var objValue = (int)eventLogLevelValue;
                            eventEntryLevel = objValue;

                            Logger.DebugMessage(LogAreaAgent, "Set event log type based on key value to '{0}'", eventEntryLevel);
                        }
                    }
                    else
                    {
                        Logger.DebugMessage(LogAreaAgent, "Did not find key HKLM\\Software\\Melmeto Ltd\\Email Alias Manager");
                    }

                    Logger.DebugMessage(LogAreaAgent, " ... User is not licensed; aborting ProcessMailItem ]");

                    // The entry names the user and subject so the event identifies which message
                    // was left unchanged.
                    var eventLogEntry = InitialiseLogEntry(subject, userSmtpAddress);
                    eventLogEntry.Append(string.Format(Resources.EventLog_UserUnlicensed, subject, userSmtpAddress) + Environment.NewLine);

                    #region HubCrap:  Determine Log Event Level

                    // Levels outside 1 to 3 fall through the switch without logging, which
                    // silences the event while keeping the false result.
                    switch (eventEntryLevel)
                    {
                        case 3:
                            Logger.EventLogError(eventLogEntry.ToString());
                            break;
                        case 2:
                            Logger.EventLogWarning(eventLogEntry.ToString());
                            break;
                        case 1:
                            Logger.EventLogInformation(eventLogEntry.ToString());
                            break;
                    }

                    #endregion
                    return false;
                }
                return true;
        }

        /// <summary>
        /// Only the root part's content type is checked here; the search through nested parts is
        /// done by CalendarHelper, starting at depth 0 and given the envelope address.
        /// </summary>
        private static void DealWithMeetingRequests(EmailMessage message, RoutingAddress newEnvelopeFrom)
        {
            Logger.DebugMessage(LogAreaAgent, "Looking for meeting requests (vCalendar parts) in message");

            // The MimeDocument is the "main" part of the message - from here, all headers and parts are accessible
            MimeDocument messageMimeDoc = message.MimeDocument;

            Logger.DebugMessage(LogAreaAgent, "The message contains {0} Mime document", messageMimeDoc == null ? "no" : "a");

            // Not all messages that are processed will have the users alias in them (think bounce messages!)
            if (messageMimeDoc == null)
            {
                // Messages without a MIME document are skipped without error.
                return;
            }

            MimePart rootPart = messageMimeDoc.RootPart;

            Logger.DebugMessage(LogAreaAgent, "The MimeDocument's root part {0} multipart", rootPart.IsMultipart ? "is" : "is not");

            string rootMimeType = rootPart.ContentType;

            Logger.DebugMessage(LogAreaAgent, "The MimeDocument's content type is {0}", rootMimeType);

            // Only multipart/alternative and multipart/mixed types need be checked (other types can't be meeting requests)
            if (!string.Equals(rootMimeType, MultipartAlternativeContentType, StringComparison.OrdinalIgnoreCase) &&
                !string.Equals(rootMimeType, MultipartMixedContentType, StringComparison.OrdinalIgnoreCase))
            {
                // Roots of any other type are not searched at all, even if a calendar part were
                // nested deeper inside them.
                Logger.DebugMessage(LogAreaAgent, "Since the content type is not {0} or {1} (=> message is not a meeting request), aborting search for a calendar entry",  MultipartAlternativeContentType, MultipartMixedContentType);
                return;
            }

            // Recurse the message's MIME tree looking for the Calendar content-type
            CalendarHelper.SearchMimeNodeForVCalendar(newEnvelopeFrom, rootPart, 0); 

            Logger.DebugMessage(LogAreaAgent, "Finished processing for meeting requests");
        }

        /// <summary>
        /// Last stage of the pipeline. It acts only if an earlier pass stored a true process flag,
        /// and every return after that flag check removes the temporary item properties first. It
        /// restores the on-behalf Sender recorded earlier and re-checks licensing. It then sets the
        /// header From to the envelope sender and updates meeting-request parts and the send-as
        /// header. Exceptions are caught and logged.
        /// </summary>
        private void CategorizedMessageHandler(CategorizedMessageEventSource source, QueuedMessageEventArgs eventArgs)
        {
            try
            {
                Logger.DebugMessage(LogAreaAgent, " [ CategorizedMessageHandler invoked ...");

                MailItem mailItem = eventArgs.MailItem;

                if (mailItem == null)
                {
                    Logger.DebugMessage(LogAreaAgent, " ... aborting CategorizedMessageHandler - no mail item ]");
                    return;
                }

                EmailMessage message = mailItem.Message;

                // Without a message or a header From address there is nothing this handler can
                // align.
                if (message == null || message.From == null || message.From.SmtpAddress == null)
                {
                    Logger.DebugMessage(LogAreaAgent, " ... aborting CategorizedMessageHandler - no message 'from' smtp address ]");
                    return;
                }
                Logger.DebugMessage(LogAreaAgent, "Envelope from is '{0}'", mailItem.FromAddress.ToString());
                if (message.From != null)
                {
                    Logger.DebugMessage(LogAreaAgent, "Message from is '{0}': '{1}'", message.From.DisplayName, message.From.SmtpAddress);
                }
                if (message.Sender != null)
                {
                    Logger.DebugMessage(LogAreaAgent, "Message sender is '{0}': '{1}'", message.Sender.DisplayName, message.Sender.SmtpAddress);
                }
                LogSendAsHeader(message);

                // Stripping runs before the flag check so a header marked invalid on an earlier
                // pass is removed even when this handler then does nothing else.
                StripSendAsHeaderIfFlagged(mailItem);

                // A missing flag also returns here, so messages that never passed through the
                // earlier handlers are not modified.
                if (!ShouldProcessItem(mailItem))
                {
                    RemoveTemporaryProperties(mailItem);
                    LogSendAsHeader(message);
                    Logger.DebugMessage(LogAreaAgent, " ... aborting CategorizedMessageHandler, as 'process' flag is not set to indicate we should proceed ]");
                    return;
                }

                var sentOnBehalfOf = false;
                if (IsSentOnBehalfOf(mailItem))
                {
                    sentOnBehalfOf = true;

                    // The decision and address come from properties ProcessMailItem stored on an
                    // earlier pass; the stored address is written into Sender again here.
                    string sentOnBehalfOfAddress = GetSentOnBehalfOfAddress(mailItem);

                    if (message.Sender != null)
                    {
                        Logger.DebugMessage(LogAreaAgent, "Sent on behalf of flag set. Changing message.Sender from '{0}' to '{1}'", message.Sender.SmtpAddress, sentOnBehalfOfAddress);
                        message.Sender.SmtpAddress = sentOnBehalfOfAddress;
                    }
                }

                // This handler does not refresh the licence from disk; it relies on the shared
                // state loaded by the earlier passes.
                if (IsUnlicensed(sentOnBehalfOf ? message.Sender.SmtpAddress : message.From.SmtpAddress))
                {
                    RemoveTemporaryProperties(mailItem);
                    LogSendAsHeader(message);
                    Logger.DebugMessage(LogAreaAgent, " ... aborting CategorizedMessageHandler, as user in unlicensed");
                    return;
                }

                // RFC5321.MailFrom applied to Envelope-From address set by the client
                if (!sentOnBehalfOf && message.From != null)
                {
                    if (mailItem.FromAddress.IsValid)
                    {
                        // For a normal message the header From is set to the envelope sender,
                        // which ProcessMailItem already replaced with the chosen address, provided
                        // the envelope address is valid and matches this local-part@domain
                        // pattern. Sent-on-behalf messages keep From, since it names the
                        // represented mailbox.
                        var rfc5321mailfrom = new Regex(@"\A(?<Username>[a-zA-Z0-9._!#$%&'*+/=?^`{|}~\-]+)@(?<Domainname>[a-zA-Z0-9.-]+.[a-zA-Z]{2,10})\z");
                        if (rfc5321mailfrom.IsMatch(mailItem.FromAddress.ToString()))
                        {
                            Logger.DebugMessage(LogAreaAgent, "Changing message.From.SmtpAddress from '{0}': '{1}' to '{2}'", message.From.DisplayName, message.From.SmtpAddress, mailItem.FromAddress.ToString());
                            message.From.SmtpAddress = mailItem.FromAddress.ToString();
                        }
                    }
                }

                // Process meeting requests
                DealWithMeetingRequests(message, mailItem.FromAddress);

                // If there is a SendAs header, then update it to the latest calculated from address
                if (message.From != null)
                {
                    // Any surviving send-as header is collapsed to one header carrying the
                    // effective address: Sender on sent-on-behalf messages, otherwise From.
                    ModifySendAsHeader(message, sentOnBehalfOf ? message.Sender.SmtpAddress : message.From.SmtpAddress);
                }

                // Clearing the properties here stops the agent's flags from travelling on with the
                // message past this stage.
                RemoveTemporaryProperties(mailItem);

                Logger.DebugMessage(LogAreaAgent, "Envelope from is '{0}'", mailItem.FromAddress.ToString());
                if (message.From != null)
                {
                    Logger.DebugMessage(LogAreaAgent, "Message from is '{0}': '{1}'", message.From.DisplayName, message.From.SmtpAddress);
                }
                if (message.Sender != null)
                {
                    Logger.DebugMessage(LogAreaAgent, "Message sender is '{0}': '{1}'", message.Sender.DisplayName, message.Sender.SmtpAddress);
                }

                LogSendAsHeader(message);

                Logger.DebugMessage(LogAreaAgent, " ... CategorizedMessageHandler completed ]");
            }
            catch (Exception ex)
            {
                // The inner catch discards failures of the logging itself, so nothing thrown here
                // leaves the event handler.
                try
                {
                    Logger.DebugMessage(LogAreaAgent, "Exception caught in CategorizedMessageHandler");
                    Logger.EventLogError(ex);
                    Logger.DebugMessage(LogAreaAgent, "Exception diagnostics follow");
                    PrintExceptionDiagnostics(ex);
                    Logger.EventLogError(string.Format(Resources.EventLog_Header + Environment.NewLine + Resources.EventLog_FailedMessage));
                    Logger.DebugMessage(LogAreaAgent, "Finished logging exception caught in CategorizedMessageHandler");
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Shared wrapper for the submitted, resolved and routed events. logMessageChangedEvent is
        /// passed on as finalProcessingPass, and it is true only from the routed event, the pass
        /// that rewrites the subject and writes the information event.
        /// </summary>
        private void MessageHandler(QueuedMessageEventSource source, QueuedMessageEventArgs eventArgs, bool logMessageChangedEvent, string nameOfHandler)
        {
            try
            {
                Logger.DebugMessage(LogAreaAgent, "[ " + nameOfHandler + " invoked ...");
                ProcessMailItem(eventArgs, logMessageChangedEvent);
                Logger.DebugMessage(LogAreaAgent, " ... " + nameOfHandler + " completed ]");
            }
            catch (Exception ex)
            {
                // Failures while logging are swallowed so the exception never propagates back to
                // the transport.
                try
                {
                    Logger.DebugMessage(LogAreaAgent, "Exception caught in " + nameOfHandler);
                    PrintExceptionDiagnostics(ex);
                    Logger.EventLogError(ex);
                    Logger.EventLogError(string.Format(Resources.EventLog_Header + Environment.NewLine + Resources.EventLog_FailedMessage));
                }
                catch (Exception)
                {
                }

            }
        }

        // Main alias processing function
        private bool ProcessMailItem(bool finalProcessingPass, EmailMessage message, MailItem mailItem, bool sentOnBehalfOf)
        {
            // Runs one pass for a message already known to have a From address. The process flag
            // is written only if absent, so the first pass decides later ones: ShouldProcessItem
            // re-reads the stored flag rather than this pass's result. Normal messages get the new
            // envelope sender; sent-on-behalf messages keep their envelope and store the flag and
            // chosen address for the categorized handler. The result is true in every case,
            // including after a caught exception.
            try
            {
                Logger.DebugMessage(LogAreaAgent, "Commencing ProcessMailItem(a, b, c)");
                var originalSubject = message.Subject;
                var originalFromAddress = message.From.SmtpAddress;

                Logger.DebugMessage(LogAreaAgent, "Message subject: " + originalSubject);
                Logger.DebugMessage(LogAreaAgent, "Message original from '{0}': '{1}'", message.From.DisplayName, originalFromAddress);
                if (message.Sender != null)
                {
                    Logger.DebugMessage(LogAreaAgent, "Message sender '{0}': '{1}'", message.Sender.DisplayName, message.Sender.SmtpAddress);
                }

                // EEAM-75  Append the subject and from to the info event log
                var eventLogEntry = InitialiseLogEntry(originalSubject, originalFromAddress);

                RoutingAddress newEnvelopeFrom;
                // The out address is always assigned, either the chosen address or the unchanged
                // sender, so it can be used below even when no rewrite occurred.
                var sendAsProcessingOccurred = ActOnSendAsTrigger(mailItem, out newEnvelopeFrom, eventLogEntry, finalProcessingPass, sentOnBehalfOf);
                SetProcessProperty(mailItem, sendAsProcessingOccurred);

                if (ShouldProcessItem(mailItem))
                {
                    Logger.DebugMessage(LogAreaAgent, "New envelope FromAddress: {0}", newEnvelopeFrom);

                    // Act only if sendAsProcessingOccurred and if newEnvelopeFrom isn't null or empty
                    if (!string.IsNullOrEmpty(newEnvelopeFrom.ToString())
                        && !string.IsNullOrEmpty(newEnvelopeFrom.ToString())
                        && !sentOnBehalfOf)
                    {
                        // Sent-on-behalf messages are excluded, so their envelope sender is never
                        // changed by this agent.
                        mailItem.FromAddress = newEnvelopeFrom;
                    }
                }

                if (sentOnBehalfOf)
                {
                    Logger.DebugMessage(LogAreaAgent, "Setting sent on behalf of flag, and setting sent on behalf of address to '{0}'", newEnvelopeFrom.ToString());
                    // Both properties are add-if-absent, so the address stored on the first pass
                    // is the one the categorized handler later restores.
                    SetSentOnBehalfOfFlag(mailItem);

                    SetSentOnBehalfOfAddress(mailItem, newEnvelopeFrom.ToString());
                }

                eventLogEntry.Append(Resources.EventLog_Complete + Environment.NewLine);

                // The information event is written only on the final routed pass and only when a
                // rewrite happened.
                if (sendAsProcessingOccurred && finalProcessingPass)
                {
                    Logger.EventLogInformation(eventLogEntry.ToString());
                }

                Logger.DebugMessage(LogAreaAgent, " ... ProcessMailItem completed ]");
            }
            catch (Exception ex)
            {
                Logger.DebugMessage(LogAreaAgent, "Exception caught in ProcessMailItem");
                PrintExceptionDiagnostics(ex);

                Logger.EventLogError(string.Format(Resources.EventLog_Header + Environment.NewLine + Resources.EventLog_FailedMessage, message.Subject, message.From.SmtpAddress, ex));
                Logger.EventLogError(ex);
            }
            return true;
        }

        // Central processing time!
        private void ProcessMailItem(QueuedMessageEventArgs eventArgs, bool finalProcessingPass)
        {
            // Gatekeeper for a pass. It strips a flagged header, stops if an earlier pass stored a
            // false process flag, requires the licence file and refreshes the licence and user
            // list from disk. It then fills a missing From from Sender, applies the overall
            // licence test and decides whether the message was sent on behalf of someone else
            // before calling the other overload.
            Logger.DebugMessage(LogAreaAgent, " [ ProcessMailItem invoked ...");

            MailItem mailItem = eventArgs.MailItem;

            if (mailItem == null)
            {
                Logger.DebugMessage(LogAreaAgent, " ... No MailItem in QueuedMessageEventArgs; aborting ProcessMailItem ]");
                return;
            }

            EmailMessage message = mailItem.Message;

            if (message == null)
            {
                Logger.DebugMessage(LogAreaAgent, " ... No EmailMessage in MailItem; aborting ProcessMailItem ]");
                return;
            }

            Logger.DebugMessage(LogAreaAgent, "Envelope from is '{0}'", mailItem.FromAddress.ToString());
            if (message.From != null)
            {
                Logger.DebugMessage(LogAreaAgent, "Message from is '{0}': '{1}'", message.From.DisplayName, message.From.SmtpAddress);
            }
            if (message.Sender != null)
            {
                Logger.DebugMessage(LogAreaAgent, "Message sender is '{0}': '{1}'", message.Sender.DisplayName, message.Sender.SmtpAddress);
            }

            LogSendAsHeader(message);

            // Runs before the abort check so an invalid header flagged earlier is removed on every
            // pass, even one that then stops.
            StripSendAsHeaderIfFlagged(mailItem);

            // EEAM-41 prevent multiple processing for replicated Contacts
            if (ShouldAbortItemProcessing(mailItem))
            {
                // A stored false flag means an earlier pass found neither trigger nor header, so
                // this and later passes for the item do no further work.
                Logger.DebugMessage(LogAreaAgent, " ... aborting ProcessMailItem as indicated by 'process' flag on item ]");
                return;
            }

            // Checked before refreshing, because RefreshLicense reads the file directly and would
            // throw on a missing file, clearing the shared licence.
            if (!File.Exists(_licenseFilePath))
            {
                Logger.DebugMessage(LogAreaAgent, " ... No license file; aborting ProcessMailItem ]");
                return;
            }

            // The files are read on every pass, but the licence and user list are only reloaded
            // when their text differs from what was last loaded.
            RefreshLicenseAndUsers();

            try
            {
                if (message.From == null || string.IsNullOrEmpty(message.From.SmtpAddress))
                {
                    if (message.Sender == null || string.IsNullOrEmpty(message.Sender.SmtpAddress))
                    {
                        Logger.DebugMessage(LogAreaAgent, " ... No 'From' or 'Sender' smtp address; aborting ProcessMailItem ]");
                        return;
                    }

                    Logger.DebugMessage(LogAreaAgent, "No 'From', but have 'Sender'; setting 'From' to match 'Sender' as '{0}': '{1}'", message.Sender.DisplayName, message.Sender.SmtpAddress);
                    // A new recipient object copies the Sender's name and address into From, so
                    // the rest of the pass can assume From is set.
                    message.From = new EmailRecipient(message.Sender.DisplayName, message.Sender.SmtpAddress);
                }

                lock (LicenseLock)
                {
                    // A user-count limit below 1 stops processing even for an otherwise valid
                    // licence; for example a limit of 0 logs the unlicensed error and returns.
                    if (_unlicensed || _license.UserCountLimit() < 1)
                    {
                        Logger.DebugMessage(LogAreaAgent, Resources.EventLog_Unlicensed);
                        var entry = new StringBuilder();
                        entry.Append(Resources.EventLog_Header + Environment.NewLine);
                        entry.Append(Resources.EventLog_Unlicensed);
                        Logger.EventLogError(entry.ToString());
                        Logger.DebugMessage(LogAreaAgent, " ... Unlicensed; aborting ProcessMailItem ]");
                        return;
                    }
                }

                Logger.DebugMessage(LogAreaAgent, "Envelope from is '{0}'", mailItem.FromAddress.ToString());
                Logger.DebugMessage(LogAreaAgent, "Message from is '{0}': '{1}'", message.From.DisplayName, message.From.SmtpAddress);
                if (message.Sender != null)
                {
                    Logger.DebugMessage(LogAreaAgent, "Message sender is '{0}': '{1}'", message.Sender.DisplayName, message.Sender.SmtpAddress);
                }

                var sentOnBehalfOf = false;
                // Sent on behalf is inferred when both Sender and From are present and differ
                // ignoring case, for example Sender assistant@x with From manager@x. The same
                // address in different case counts as a match.
                if (message.Sender != null && !string.IsNullOrEmpty(message.Sender.SmtpAddress) &&
                    message.From != null && !string.IsNullOrEmpty(message.From.SmtpAddress))
                {
                    Logger.DebugMessage(LogAreaAgent, "The mail has both a 'Sender' and a 'From'");
                    if (string.Compare(message.Sender.SmtpAddress, message.From.SmtpAddress, StringComparison.InvariantCultureIgnoreCase) != 0)
                    {
                        Logger.DebugMessage(LogAreaAgent, "The 'Sender' and 'From' smtp addresses do not match => mail was 'sent on behalf of'");
                        sentOnBehalfOf = true;
                    }
                }

                // This overload returns true in every case, so the logging below runs after each
                // pass that reaches it.
                if (!ProcessMailItem(finalProcessingPass, message, mailItem, sentOnBehalfOf))
                    return;

                Logger.DebugMessage(LogAreaAgent, "Envelope from is '{0}'", mailItem.FromAddress.ToString());
                Logger.DebugMessage(LogAreaAgent, "Message from is '{0}': '{1}'", message.From.DisplayName, message.From.SmtpAddress);
                if (message.Sender != null)
                {
                    Logger.DebugMessage(LogAreaAgent, "Message sender is '{0}': '{1}'", message.Sender.DisplayName, message.Sender.SmtpAddress);
                }
            }
            catch (Exception ex)
            {
                Logger.DebugMessage(LogAreaAgent, "Exception caught (outer catch) in ProcessMailItem");
                PrintExceptionDiagnostics(ex);

                Logger.EventLogError(ex);
            }
        }        
        
        private void ResolvedMessageHandler(ResolvedMessageEventSource resolvedMessageEventSource, QueuedMessageEventArgs eventArgs)
        {
            // Don't generate the message changed event in this mode, as the categorised message event will do it if the store is changed
            MessageHandler(resolvedMessageEventSource, eventArgs, false, "ResolvedMessageHandler");
        }

        /// <summary>
        /// The only event that passes true, making the routed pass the final one that changes the
        /// subject and logs the outcome.
        /// </summary>
        private void RoutedMessageHandler(QueuedMessageEventSource source, QueuedMessageEventArgs eventArgs)
        {
            MessageHandler(source, eventArgs, true, "RoutedMessageHandler");
        }

        private void SubmittedMessageHandler(SubmittedMessageEventSource submittedMessageEventSource, QueuedMessageEventArgs eventArgs)
        {
            // Don't generate the message changed event in this mode, as the categorised message event will do it if the store is changed
            MessageHandler(submittedMessageEventSource, eventArgs, false, "SubmittedMessageHandler");
        }

        /// <summary>
        /// An unlimited licence accepts everyone without reading the user list. Otherwise the list
        /// is loaded if it has never been loaded, and the address is first mapped to the directory
        /// user's primary SMTP address, so any of a user's addresses matches the list. Example:
        /// alias@x of a user whose primary is primary@x is looked up as primary@x. A missing or
        /// empty list, or a user without a primary address, gives false.
        /// </summary>
        private static bool IsUserLicensed(string originalFromAddress)
        {
            Logger.DebugMessage(LogAreaAgent, "Checking if user with address '{0}' is licensed ", originalFromAddress);

            var isLicensed = false;
            lock (LicenseLock)
            {
                if (_license.UserCountIsUnlimited())
                {
                    Logger.DebugMessage(LogAreaAgent, "Unlimited users => from address '{0}' is licensed ", originalFromAddress);
                    return true;
                }
            }

            lock (UserListLock)
            {
                // A second null after loading means the user list could not be produced, which
                // counts as not licensed.
                if (_userList == null)
                {
                    LoadUserList();

                    if (_userList == null)
                    {
                        Logger.DebugMessage(LogAreaAgent, "There is no user list");
                        return false;
                    }
                }

                if (_userList.Count == 0)
                {
                    Logger.DebugMessage(LogAreaAgent, "There are no users listed in the licensed user list file");
                    return false;
                }

                //EEAM-40 remap from address to SMTP address using current user
                var adUser = Utilities.GetADUser(originalFromAddress, false);
                if (!string.IsNullOrEmpty(adUser.PrimarySMTPAddress))
                {
                    Logger.DebugMessage(LogAreaAgent, "Checking licensed user list for match with " + adUser.PrimarySMTPAddress);
                    isLicensed = _userList.ContainsKey(adUser.PrimarySMTPAddress);

                    if (!isLicensed)
                        Logger.DebugMessage(LogAreaAgent, Resources.UnlicensedUser);
                }
                else
                {
                    Logger.DebugMessage(LogAreaAgent, "No primary SMTP address could be obtained for user with address " + originalFromAddress);
                }
            }

            return isLicensed;
        }


        /// <summary>
        /// Helper method to load the current license from disk into memory
        /// </summary>
        private static void LoadLicense()
        {
            Logger.DebugMessage(LogAreaAgent, "About to load license file from: " + _licenseFilePath);
            // The raw text is kept so RefreshLicense can detect changes by comparison, while the
            // validator parses the file itself from its path. Monitor locks are re-entrant, so
            // this runs correctly when RefreshLicense already holds both locks.
            lock (LicenseTextLock)
            {
                // A missing file is recorded as empty text rather than throwing.
                _licenseText = !File.Exists(_licenseFilePath) ? string.Empty : File.ReadAllText(_licenseFilePath);
            }

            lock (LicenseLock)
            {
                _license = LicenseValidator.FromSignedLicense(_licenseFilePath);
                // The release and capability identifiers are registered inside the same lock as
                // the assignment, so other threads never see a validator without them.
                _license.SetCapabilityOfInterest(_EEAMFEReleaseGuid, SendAsCapabilityGuid, SendAsVersion);
            }
        }

        /// <summary>
        /// Helper method to load the current user list from disk into memory
        /// </summary>
        private static void LoadUserList()
        {
            // Mirrors LoadLicense: the raw text is saved for change detection and the dictionary
            // itself comes from Users.LoadUsers.
            Logger.DebugMessage(LogAreaAgent, "About to load user list file from: " + Users.UsersFilePath);
            lock (UserListFileTextLock)
            {
                _userListFileText = !File.Exists(Users.UsersFilePath) ? string.Empty : File.ReadAllText(Users.UsersFilePath);
            }

            lock (UserListLock)
            {
                _userList = Users.LoadUsers();
            }
        }

        /// <summary>
        /// Reads the signed file from disk, and compares it with the license file that was last read.
        /// If the files are different, the license file is loaded from disk
        /// </summary>
        private static void RefreshLicense()
        {
            // A reload happens when no licence is loaded yet or the file text differs by ordinal
            // comparison from the text saved at the last load. The file is read unconditionally,
            // so a missing file throws here and is handled by the caller.
            lock (LicenseTextLock)
            {
                string fileText = File.ReadAllText(_licenseFilePath);

                lock (LicenseLock)
                {
                    if (null == _license || string.CompareOrdinal(fileText, _licenseText) != 0)
                    {
                        Logger.DebugMessage(LogAreaAgent, Resources.ChangedLicense);
                        LoadLicense();
                    }
                }
            }
        }

        /// <summary>
        /// Reads the user list file from disk, and compares it with a string representation of the current user list.
        /// If the files are different, the user list file is loaded from disk
        /// </summary>
        private static void RefreshUserList()
        {
            // A missing user file counts as empty text. The saved text starts as null, so the
            // first call always loads; afterwards a file that is still missing compares equal to
            // the saved empty text and nothing is reloaded.
            var fileText = File.Exists(Users.UsersFilePath) ? File.ReadAllText(Users.UsersFilePath) : string.Empty;

            lock (UserListFileTextLock)
            {
                lock (UserListLock)
                {
                    if (string.CompareOrdinal(fileText, _userListFileText) == 0)
                    {
                        return;
                    }
                    Logger.DebugMessage(LogAreaAgent, Resources.ChangedUserList);
                    LoadUserList();
                }
            }
        }

        /// <summary>
        /// Sets _unlicensed when the licence could not be loaded or is not valid. The field is
        /// never reset in this class, so the instance keeps refusing work even if the licence file
        /// is fixed later. An error event is written in addition to the debug messages.
        /// </summary>
        private void CheckLicensingOnLoad()
        {
            RefreshLicenseAndUsers();

            // Check that EEAM is licensed and if not unregister the agent
            lock (LicenseLock)
            {
                // The null check comes first because every later branch calls into the validator.
                if (_license == null || !_license.IsLicensed())
                {
                    if (_license == null)
                    {
                        Logger.DebugMessage(LogAreaAgent, "Could not load license file");
                    }
                    else if (_license.IsNoLicense())
                    {
                        Logger.DebugMessage(LogAreaAgent, "No license");
                    }
                    else if (!_license.IsLicensed())
                    {
                        Logger.DebugMessage(LogAreaAgent, "License file present, but not valid");
                    }

                    _unlicensed = true;

                    Logger.DebugMessage(LogAreaAgent, Resources.EventLog_Unlicensed);
                    var oEntry = new StringBuilder();
                    oEntry.Append(Resources.EventLog_Header + Environment.NewLine);
                    oEntry.Append(Resources.EventLog_Unlicensed);
                    Logger.EventLogError(oEntry.ToString());
                }
            }
        }

        /// <summary>
        /// Combines the file, instance-level and per-user checks used by the categorized handler
        /// and returns true at the first failure, logging which one it was. IsUserLicensed takes
        /// LicenseLock again, which works because Monitor locks are re-entrant on the same thread.
        /// </summary>
        private bool IsUnlicensed(string userSMTPAddress)
        {
            string failMessage = null;

            lock (LicenseLock)
            {
                if (!File.Exists(_licenseFilePath))
                {
                    failMessage = " ... No license file, aborting CategorizedMessageHandler ]";
                }
                else if (_unlicensed || _license.UserCountLimit() < 1)
                {
                    failMessage = " ... Unlicensed, aborting CategorizedMessageHandler ]";
                }
                else if (!SendAsAgent.IsUserLicensed(userSMTPAddress))
                {
                    failMessage = " ... Unlicensed user, aborting CategorizedMessageHandler ]";
                }
            }

            if (failMessage != null)
            {
                Logger.DebugMessage(LogAreaAgent, failMessage);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gets the address the email was sent on behalf of from the MailItem, or returns null
        /// </summary>
        /// <param name="mailItem"></param>
        /// <returns></returns>
        private static string GetSentOnBehalfOfAddress(MailItem mailItem)
        {
            // Each missing level (property bag, property or value) yields null; the stored object
            // is cast to string as written by SetSentOnBehalfOfAddress.
            if (mailItem.Properties == null)
            {
                return null;
            }

            object flag;
            if (!mailItem.Properties.TryGetValue(SentOnBehalfOfAddressPropertyName, out flag))
            {
                return null;
            }

            if (flag == null)
            {
                return null;
            }

            return (string)flag;
        }

        /// <summary>
        /// Determines if the message is a 'sent on behalf of' message, based on the mailitem properties
        /// </summary>
        /// <param name="mailItem"></param>
        /// <returns></returns>
        private static bool IsSentOnBehalfOf(MailItem mailItem)
        {
            // Each missing level yields false; the stored value is the boolean written by
            // SetSentOnBehalfOfFlag.
            if (mailItem.Properties == null)
            {
                return false;
            }

            object flag;
            if (!mailItem.Properties.TryGetValue(SentOnBehalfOfFlagPropertyName, out flag))
            {
                return false;
            }

            if (flag == null)
            {
                return false;
            }

            return (bool)flag;
        }

        /// <summary>
        /// Conveince method to log the SendAs header collection
        /// </summary>
        /// <param name="message"></param>
        private static void LogSendAsHeader(EmailMessage message)
        {
            // For diagnostics only: exceptions, such as a message without a MIME document, are
            // logged and swallowed so logging cannot interrupt processing.
            Logger.DebugMessage(LogAreaAgent, "Attempting to log SendAs header");

            try
            {
                if (message == null)
                {
                    Logger.DebugMessage(LogAreaAgent, "message is null; aborting header log attempt");
                    return;
                }

                Header[] headers = message.MimeDocument.RootPart.Headers.FindAll("X-MELMETO-EMAILALIASMANAGER-SENDAS");
                Logger.DebugMessage(LogAreaAgent, "Message had {0} headers of type {1}", headers.Length, "X-MELMETO-EMAILALIASMANAGER-SENDAS");
                for (var index = 0; index < headers.Length; index++)
                {
                    Logger.DebugMessage(LogAreaAgent, "Send as header index '{0}' value is: {1}", index, headers[index].Value);
                }
            }
            catch (Exception exception)
            {
                Logger.DebugMessage(LogAreaAgent, "Exception caught attempting to log SendAs header: " + exception);
            }
            Logger.DebugMessage(LogAreaAgent, "Finished attempting to log SendAs header");
        }

        /// <summary>
        /// If the SendAs header exists on the message, then change its value to the new address
        /// </summary>
        /// <param name="message"></param>
        private static void ModifySendAsHeader(EmailMessage message, string newSendAsAddress)
        {
            // Only changes a header that already exists; with none, nothing is added. The first
            // header object is kept, all copies are removed, and that one is appended again with
            // the new value, so duplicates collapse into a single header at the end of the root
            // header list.
            Logger.DebugMessage(LogAreaAgent, "Modifying SendAs header with new send as address '{0}'", newSendAsAddress);
            Header header = message.MimeDocument.RootPart.Headers.FindFirst("X-MELMETO-EMAILALIASMANAGER-SENDAS");
            if (header != null)
            {
                Logger.DebugMessage(LogAreaAgent, "Removing all existing headers of type {0}", "X-MELMETO-EMAILALIASMANAGER-SENDAS");
                message.MimeDocument.RootPart.Headers.RemoveAll("X-MELMETO-EMAILALIASMANAGER-SENDAS");
                header.Value = newSendAsAddress;
                message.MimeDocument.RootPart.Headers.AppendChild(header);
            }
        }

        /// <summary>
        /// If the SendAs header exists on the message, then remove it
        /// </summary>
        /// <param name="message"></param>
        private static void RemoveSendAsHeader(EmailMessage message)
        {
            // Removes every copy from the root part and logs the counts before and after; any
            // exception is swallowed, so callers continue whether or not removal succeeded.
            Logger.DebugMessage(LogAreaAgent, "Attempting to remove SendAs header");
            try
            {
                if (message == null)
                {
                    return;
                }

                Header[] headers = message.MimeDocument.RootPart.Headers.FindAll("X-MELMETO-EMAILALIASMANAGER-SENDAS");
                Logger.DebugMessage(LogAreaAgent, "Message had {0} headers of type {1}", headers.Length, "X-MELMETO-EMAILALIASMANAGER-SENDAS");
                message.MimeDocument.RootPart.Headers.RemoveAll("X-MELMETO-EMAILALIASMANAGER-SENDAS"); // a key, it is safe to delete all
                headers = message.MimeDocument.RootPart.Headers.FindAll("X-MELMETO-EMAILALIASMANAGER-SENDAS");
                Logger.DebugMessage(LogAreaAgent, "Message now has {0} headers of type {1}", headers.Length, "X-MELMETO-EMAILALIASMANAGER-SENDAS");
                Logger.DebugMessage(LogAreaAgent, "Removed SendAs header");
            }
            catch (Exception)
            {
            }
            Logger.DebugMessage(LogAreaAgent, "Finished attempting to remove SendAs header");
        }

        /// <summary>
        /// Marks the item so later passes strip the header again; the marker is add-if-absent, and
        /// its presence alone is what StripSendAsHeaderIfFlagged checks.
        /// </summary>
        private static void SetStripOutSendAsHeaderProperty(MailItem mailItem)
        {
            Logger.DebugMessage(LogAreaAgent, "SetStripOutSendAsHeaderProperty() called ..");
            if (mailItem.Properties == null)
            {
                return;
            }

            // Do not overwrite existing property with same name
            if (mailItem.Properties.ContainsKey(StripOutSendAsHeaderPropertyName))
            {
                Logger.DebugMessage(LogAreaAgent, ".. Done SetStripOutSendAsHeaderProperty(): property was already present (=> set)");
                return;
            }

            Logger.DebugMessage(LogAreaAgent, "Creating property '{0}' with value '{1}'", StripOutSendAsHeaderPropertyName, true);
            mailItem.Properties.Add(StripOutSendAsHeaderPropertyName, true);
            Logger.DebugMessage(LogAreaAgent, ".. Done SetStripOutSendAsHeaderProperty()");
        }

        /// <summary>
        /// True when an earlier pass stored false, meaning no trigger or header was acted on.
        /// </summary>
        private static bool ShouldAbortItemProcessing(MailItem mailItem)
        {
            return CheckProcessingFlagOnItem(mailItem, false);
        }

        /// <summary>
        /// True when an earlier pass stored true, meaning a rewrite was applied.
        /// </summary>
        private static bool ShouldProcessItem(MailItem mailItem)
        {
            return CheckProcessingFlagOnItem(mailItem, true);
        }

        /// <summary>
        /// Removes the send-as header when the strip marker is present; any exception is logged and
        /// swallowed so the calling handler continues.
        /// </summary>
        private static void StripSendAsHeaderIfFlagged(MailItem mailItem)
        {
            Logger.DebugMessage(LogAreaAgent, "StripSendAsHeaderIfFlagged() called ..");
            try
            {
                if (mailItem.Message == null)
                {
                    Logger.DebugMessage(LogAreaAgent, ".. Done StripSendAsHeaderIfFlagged(): mailItem.Message is null, so aborting");
                    return;
                }

                if (mailItem.Properties.ContainsKey(StripOutSendAsHeaderPropertyName))
                {
                    Logger.DebugMessage(LogAreaAgent, "Stripping now: message IS flagged for stripping");
                    RemoveSendAsHeader(mailItem.Message);
                }
                else
                {
                    Logger.DebugMessage(LogAreaAgent, "Leaving intact: message IS NOT flagged for stripping");
                }
            }
            catch (Exception exception)
            {
                Logger.DebugMessage(LogAreaAgent, "Exception caught: " + exception);
            }
            Logger.DebugMessage(LogAreaAgent, ".. Done StripSendAsHeaderIfFlagged()");
        }

        /// <summary>
        /// Convenience method to remove mail properties from the current mail item
        /// </summary>
        /// <param name="mailItem"></param>
        private void RemoveTemporaryProperties(MailItem mailItem)
        {
            // Deletes all four properties this agent stores on an item, so none of its state
            // remains once the categorized stage has finished.
            if (mailItem.Properties == null)
            {
                return;
            }

            try
            {
                mailItem.Properties.Remove(ProcessFlagPropertyName);
                mailItem.Properties.Remove(SentOnBehalfOfAddressPropertyName);
                mailItem.Properties.Remove(SentOnBehalfOfFlagPropertyName);
                mailItem.Properties.Remove(StripOutSendAsHeaderPropertyName);
            }
            catch (Exception ex)
            {
                Logger.DebugMessage(LogAreaAgent, "Exception while deleting properties");
                PrintExceptionDiagnostics(ex);
            }
        }

        /// <summary>
        /// Add-if-absent: the first pass to reach this fixes the flag for the item, and later
        /// passes cannot change it.
        /// </summary>
        private void SetProcessProperty(MailItem mailItem, bool processItem)
        {
            if (mailItem.Properties == null)
            {
                return;
            }

            // Do not overwrite existing property with same name
            if (mailItem.Properties.ContainsKey(ProcessFlagPropertyName))
            {
                return;
            }

            Logger.DebugMessage(LogAreaAgent, "Creating flag with value '{0}'", processItem);
            mailItem.Properties.Add(ProcessFlagPropertyName, processItem);
        }

        /// <summary>
        /// Add-if-absent, so the address chosen on the first sent-on-behalf pass is the one later
        /// restored into Sender.
        /// </summary>
        private void SetSentOnBehalfOfAddress(MailItem mailItem, string sentOnBehalfOfAddress)
        {
            if (mailItem.Properties == null)
            {
                return;
            }

            // Do not overwrite existing property with same name
            if (mailItem.Properties.ContainsKey(SentOnBehalfOfAddressPropertyName))
            {
                return;
            }

            Logger.DebugMessage(LogAreaAgent, "Creating sent on behalf of address property '{0}' with value '{1}'", SentOnBehalfOfAddressPropertyName, sentOnBehalfOfAddress);
            mailItem.Properties.Add(SentOnBehalfOfAddressPropertyName, sentOnBehalfOfAddress);
        }

        /// <summary>
        /// Add-if-absent; the flag is always stored as true, and its absence means the message is
        /// not treated as sent on behalf of another user.
        /// </summary>
        private void SetSentOnBehalfOfFlag(MailItem mailItem)
        {
            if (mailItem.Properties == null)
            {
                return;
            }

            // Do not overwrite existing property with same name
            if (mailItem.Properties.ContainsKey(SentOnBehalfOfFlagPropertyName))
            {
                return;
            }

            Logger.DebugMessage(LogAreaAgent, "Creating sent on behalf of flag '{0}'", ProcessFlagPropertyName);
            mailItem.Properties.Add(SentOnBehalfOfFlagPropertyName, true);
        }
        #endregion
    }
}
