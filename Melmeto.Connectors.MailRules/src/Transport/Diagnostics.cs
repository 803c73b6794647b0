using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using Melmeto.IO;
using Melmeto.Messaging;
using Melmeto.Messaging.Transport;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Common;
using Melmeto.Common.Extensions;
using Melmeto.PolicyProcessingEngine.Export;
using Melmeto.Connectors.MailRules.Exchange;
using Melmeto.Connectors.MailRules.Resources;
using Melmeto.Diagnostics;
using Melmeto.PolicyProcessingEngine.ConfigurationClient;

namespace Melmeto.Connectors.MailRules.Transport
{
    /// <summary>
    ///   This class provides the implementation of the Melmeto Message Rules diagnostics feature.
    /// </summary>
    public static class Diagnostics
    {

        /// <summary>
        ///   Holds information and configuration options for diagnostics processing.
        /// </summary>
        private class DiagnosticsConfiguration
        {

            #region Public Properties
            /// <summary>
            ///   Gets or sets the connector instance associated with the diagnostics configuration.
            /// </summary>
            /// <value>The connector instance.</value>
            public Connector Connector { get; private set;}

            /// <summary>
            ///   Gets a value indicating whether diagnostics is enabled.
            /// </summary>
            /// <value><c>true</c> if diagnostics is enabled; otherwise, <c>false</c>.</value>
            public bool Enabled { get { return ((Settings)Connector.Settings).DiagnosticsOptions.Enabled; } }
            /// <summary>
            ///   Gets the subject matching value configured for diagnostics.
            /// </summary>
            /// <value>The subject match.</value>
            public string MatchSubject { get { return ((Settings)Connector.Settings).DiagnosticsOptions.MatchSubject; } }
            /// <summary>
            ///   Gets the recipients matching value configured for diagnostics.
            /// </summary>
            /// <value>The match recipients.</value>
            public string MatchRecipients { get { return ((Settings)Connector.Settings).DiagnosticsOptions.MatchRecipients; } }

            /// <summary>
            ///   Gets the sender matching value configured for diagnostics.
            /// </summary>
            /// <value>The match sender.</value>
            public string MatchSender { get { return ((Settings)Connector.Settings).DiagnosticsOptions.MatchSender; } }

            /// <summary>
            ///   Gets the diagnostics recipients value.
            /// </summary>
            /// <value>The diagnostics recipients.</value>
            public string DiagnosticRecipients { get { return ((Settings)Connector.Settings).DiagnosticsOptions.DiagnosticRecipients; } }

    
            /// <summary>
            ///   Gets the attachment extension.
            /// </summary>
            /// <value>The attachment extension.</value>
            public string AttachmentExtension {
                get {
                    return ((Settings)Connector.Settings).DiagnosticsOptions.AttachmentExtension;
                } }
            #endregion



            #region Constructors

            /// <summary>
            ///   Initialises a new instance of the <see cref = "DiagnosticsConfiguration" /> class.
            /// </summary>
            /// <param name = "connector">The connector instance.</param>
            public DiagnosticsConfiguration(Connector connector)
            {
                // Only the connector is stored. Every property below reads the connector's current
                // settings each time it is used, so values reflect the settings when read, not
                // when this object was built.
                Connector = connector;
            }
            #endregion

            #region Private Methods

            /// <summary>
            ///   Checks the message subject to for a diagnostics match.
            /// </summary>
            /// <param name="message">The message.</param>
            /// <returns><c>true</c> if the message matched otherwise, <c>false</c>.</returns>
            private bool MatchDiagnosticSubject(PipelineMessage message)
            {
                string subject = MatchSubject;
                IMessage mailMessage = message.Envelope.Message;

                // An unset subject never matches. Otherwise this is a case-insensitive substring
                // test in the current culture, so "test" matches "Re: TEST run".
                if (!string.IsNullOrEmpty(subject) && mailMessage.Subject.IndexOf(subject,
                                                                                  StringComparison.
                                                                                      CurrentCultureIgnoreCase)!= -1)
                    return true;
                return false;
            }

            /// <summary>
            ///   Checks the message recipients for a diagnostics match.
            /// </summary>
            /// <param name="message">The message.</param>
            /// <returns><c>true</c> if the message matched otherwise, <c>false</c>.</returns>
            private bool MatchDiagnosticRecipient(PipelineMessage message)
            {
                var found = false;

                if (!string.IsNullOrEmpty(MatchRecipients))
                {
                    // Each entry is tested against every envelope recipient. Matching stops at the
                    // first hit, so one match is enough.
                    string[] recipients = MatchRecipients.Split(';');
                    foreach (string item in recipients)
                    {
                        string entry = item.Trim();
                        if (entry.Length == 0) continue;
                        foreach (MailUser user in message.Envelope.Recipients)
                        {
                            // This is a substring test, not equality, so an entry of "example.com"
                            // matches every recipient at that domain.
                            if (user.MailAddress.Address.IndexOf(entry, StringComparison.CurrentCultureIgnoreCase) != -1)
                            {
                                found = true;
                                break;
                            }
                        }
                        // Ends the outer loop once the inner loop has found a match.
                        if (found) break;
                    }
                }

                return found;
            }

            /// <summary>
            ///   Checks the sender of the message for a diagnostics match.
            /// </summary>
            /// <param name="message">The message.</param>
            /// <returns><c>true</c> if the message matched otherwise, <c>false</c>.</returns>
            private bool MatchDiagnosticSender(PipelineMessage message)
            {
                var found = false;

                if (!string.IsNullOrEmpty(MatchSender))
                {
                    string[] senders = MatchSender.Split(';');
                    MailUser sender = message.Envelope.Sender;

                    foreach (string item in senders)
                    {
                        string entry = item.Trim();
                        if (entry.Length == 0) continue;
                        // Same substring rule as recipients: the entry only needs to occur
                        // somewhere in the sender address.
                        if(sender.MailAddress.Address.IndexOf(entry, StringComparison.CurrentCultureIgnoreCase)!=-1)
                        {
                            found = true;
                            break;
                        }
                        if (found)
                            break;
                    }
                }

                return found;
            }

            

            /// <summary>
            /// Creates a new diagnostic operation
            /// </summary>
            /// <param name="master">The master operation to create against</param>
            /// <returns></returns>
            private static Operation CreateDiagnosticOperation(OperationMaster master)
            {
                return master.CreateNew(Strings.operationSendingDiagnosticMessage);
            }

            /// <summary>
            /// The first match creates the DiagnosticsInfo and its operation. Later matches add
            /// info lines to that same operation, so one diagnostic operation records every reason
            /// the message matched.
            /// </summary>
            private static DiagnosticsInfo AddInfo(DiagnosticsInfo original, OperationMaster master,
                                                   PipelineMessage message, string info)
            {
                var diagnosticsInfo = original;
                if (original == null || original.IsEmpty)
                    diagnosticsInfo = new DiagnosticsInfo(CreateDiagnosticOperation(master), message);
                diagnosticsInfo.DiagnosticOperation.Info(info);

                return diagnosticsInfo;
            }
            #endregion
            #region Public Methods

            /// <summary>
            ///   Checks the specified message for matches.
            /// </summary>
            /// <param name="master">The master.</param>
            /// <param name="message">The message.</param>
            /// <returns></returns>
            public DiagnosticsInfo Match(OperationMaster master, PipelineMessage message)
            {
                // Stays Empty when nothing matches, and then no diagnostic operation is created.
                // The three checks are independent, so a message matching both subject and sender
                // gets two info lines.
                DiagnosticsInfo info = DiagnosticsInfo.Empty;

                if (MatchDiagnosticSubject(message))
                    info = AddInfo(info, master, message,
                                   string.Format(Strings.operationDiagnosticsMatchedOnSubject, MatchSubject));

                if (MatchDiagnosticRecipient(message))
                    info = AddInfo(info, master, message,
                                   string.Format(Strings.operationDiagnosticsMatchedOnRecipients, MatchRecipients));

                if (MatchDiagnosticSender(message))
                    info = AddInfo(info, master, message,
                                   string.Format("Message sender matched configured sender '{0}'", MatchSender));

                return info;
            }

        
            
            /// <summary>
            ///   Retrieves the list of recipients who will receive the diagnostic e-mail.
            /// </summary>
            /// <returns>An array of <see cref="MailUser"/>'s one for each of the recipients</returns>
            public IList<MailUser> GetDiagnosticRecipients()
            {
                var recipients = new List<MailUser>();
                if (!string.IsNullOrEmpty(DiagnosticRecipients))
                {
                    string[] addresses = DiagnosticRecipients.Split(';');

                    foreach (string item in addresses)
                    {
                        MailAddress address = SmtpMailAddress.Create(item.Trim());
                        recipients.Add(MailUser.Create(address));
                    }
                }
                return recipients;
            }

            #endregion
        }

        #region Private methods
        /// <summary>
        ///   Applies the diagnostics MessageInformation configuration.
        /// </summary>
        /// <param name = "master"></param>
        /// <param name = "message">The message.</param>
        /// <param name = "info">The MessageInformation.</param>
        private static DiagnosticsInfo ApplyDiagnostics(OperationMaster master, PipelineMessage message,
                                                        DiagnosticsConfiguration info)
        {
            var returnValue = DiagnosticsInfo.Empty;
            // When diagnostics is disabled, the match rules are not evaluated at all.
            if (info.Enabled)
                returnValue = info.Match(master, message);

            return returnValue;
        }

        /// <summary>
        /// Tidies the provided attachment extension to ensure it starts with a .
        /// </summary>
        /// <param name="extension">The extension to tidy.</param>
        /// <returns>The tidied attachment extension</returns>
        private static string TidyExtension(string extension)
        {
            string attachmentExtension = extension;
            // A null or empty extension is returned as is, so attachments keep their plain names.
            // "zip" becomes ".zip", and ".zip" is unchanged, giving names such as
            // "OriginalMail.eml.zip".
            if (!string.IsNullOrEmpty(attachmentExtension)&& !attachmentExtension.StartsWith(".", StringComparison.InvariantCulture))
            {
                attachmentExtension = "." + extension;
            }
            return attachmentExtension;
        }
       
        /// <summary>
        ///   Creates the diagnostic message e-mail, this includes the export of the configuration data, original e-mail and processed e-mail.
        /// </summary>
        /// <param name = "connector">The connector.</param>
        /// <param name="originalMessage">The original MIME representation of the message as submitted.</param>
        /// <param name = "processedMessage">The processed message.</param>
        /// <param name = "recipients">A list of recipients to send the diagnostic e-mail to.</param>
        /// <param name = "sender">The sender of the diagnostic e-mail.</param>
        /// <param name = "config">The diagnostic configuration context.</param>
        private static IMessage CreateDiagnosticMessage(Connector connector, IMessage originalMessage, PipelineMessage processedMessage, IList<MailUser> recipients, MailUser sender, DiagnosticsConfiguration config)
        {
            IMessage message = MailHelper.CreateSystemGeneratedMessage(BodyFormat.Html, sender);
            string attachmentExtension = TidyExtension(config.AttachmentExtension);
            message.To.AddRange(recipients);
            IMessage subjectSource = originalMessage ?? processedMessage.Envelope.Message;
            message.Subject = string.Format(Strings.subjectDiagnostics,
                                            connector.MelmetoConfiguration.Declaration.ProductAdaptorDeclaration.ProductAdaptor.ProductName,
                                            subjectSource.MessageId,
                                            subjectSource.SentDate);

            //write operation details
            IBody body = message.Body;
            // The operation log is written in the charset the body declares, so the text decodes
            // as the message headers say.
            var encoding = new NoBOMEncoding(Encoding.GetEncoding(body.CharsetName));
            // Disposing the writer also closes the body content stream.
            using (var sw = new StreamWriter(body.GetContentWriteStream(), encoding))
            {
                sw.WriteLine(processedMessage.Operation.ToString());
            }

            //Diagnostic export now
            using (Stream stream = new FileBackedMemoryStream(51200))
            {
                // Only configuration marked as in use is exported.
                ExportHelper.ExportConfiguration(connector.MelmetoConfiguration, stream, new ExportOptions { IncludeInUseOnly = true });
                stream.Flush();
                // The stream is disposed when this block ends, right after the attachment is
                // added.
                message.Attachments.Add(message.CreateAttachment("configurationdata.econfig" + attachmentExtension, null, new ContentStream(stream)));

            }

            // Without an original message, the OriginalMail attachment is left out and the other
            // attachments are still added.
            if (originalMessage != null)
            {
                using (Stream stream = new FileBackedMemoryStream(51200))
                {
                    originalMessage.WriteTo(stream);
                    stream.Flush();
                    message.Attachments.Add(message.CreateAttachment("OriginalMail.eml" + attachmentExtension, null, new ContentStream(stream)));
                }
            }

            using (Stream stream = new FileBackedMemoryStream(51200))
            {
                // This is the message as it stands after pipeline processing, not as submitted.
                processedMessage.Envelope.Message.WriteTo(stream);
                stream.Flush();
                message.Attachments.Add(message.CreateAttachment("ProcessedMail.eml" + attachmentExtension, null, new ContentStream(stream)));
            }

            //write out system information
            using (Stream stream = new FileBackedMemoryStream(51200))
            using (var streamWriter = new StreamWriter(stream, Encoding.UTF8))
            {
                // Failures to read system information are written into this text as a message, so
                // the attachment is still produced.
                WriteSystemInformation(streamWriter);
                // The writer buffers its output. It is only disposed after the attachment is
                // added, so this flush is what puts the text into the stream.
                streamWriter.Flush();
                message.Attachments.Add(message.CreateAttachment("SystemInformation.txt" + attachmentExtension, null, new ContentStream(stream)));
            }

            return message;
        }
        #endregion
        #region Public Methods

        /// <summary>
        ///   Applies the diagnostics configuration to the specified message.
        /// </summary>
        /// <param name = "master"></param>
        /// <param name = "message">The message.</param>
        /// <param name = "connector">The connector instance</param>
        public static DiagnosticsInfo ApplyDiagnostics(OperationMaster master, PipelineMessage message, Connector connector)
        {
            //get the diagnostics info
            return ApplyDiagnostics(master, message, new DiagnosticsConfiguration(connector));
        }

        /// <summary>
        ///   Creates the diagnostics message.
        /// </summary>
        /// <param name="connector"> The connector.</param>
        /// <param name="diagnosticInfo">The diagnostics info.</param>
        /// <param name="server"> The mail server.</param>
        /// <exception cref="System.ArgumentNullException">Thrown if the diagnosticInfo is null.</exception>
        public static void ProcessMessage(Connector connector, DiagnosticsInfo diagnosticInfo, IMailServer server)
        {
            if (diagnosticInfo == null)
                throw new ArgumentNullException("diagnosticInfo");

            // When the message was not selected for diagnostics, nothing is sent and the operation
            // is not touched.
            if (diagnosticInfo.ApplyDiagnostic)
            {

                Operation operation = diagnosticInfo.DiagnosticOperation;

                try
                {
                    var diagnosticsConfig = new DiagnosticsConfiguration(connector);
                    IList<MailUser> recipients = diagnosticsConfig.GetDiagnosticRecipients();
                    MailUser sender = MailHelper.GetSystemSender(connector, Strings.displayNameDiagnostics);
                    // Sending needs at least one configured recipient and a system sender.
                    // Otherwise a warning is recorded and logged instead, and the operation still
                    // completes.
                    if (recipients != null && recipients.Count > 0 && sender != null)
                    {
                        operation.Info(string.Format(Strings.operationDiagnosticRecipients, diagnosticsConfig.DiagnosticRecipients));

                        //create the diag message
                        IMessage diagEMail = CreateDiagnosticMessage(connector, diagnosticInfo.OriginalMessage, diagnosticInfo.ProcessedMessage, recipients, sender, diagnosticsConfig);
                        server.Send(diagEMail);
                    }
                    else
                    {
                        operation.Warning(Strings.operationWarningDiagnosticsConfiguration);
                        Connectors.MailRules.Log.LogWarning(Strings.errorDiagnosticsMailConfiguration);
                    }
                    // Reached in both branches. Only an exception leaves the operation incomplete.
                    operation.SetComplete();
                }
                catch (Exception exception)
                {
                    // The failure is recorded on the diagnostic operation, and then the same
                    // exception is rethrown to the caller.
                    operation.Error(exception.Message, exception.ToString());
                    throw;
                }
            }
        }
        #endregion
        #region System Information

        /// <summary>
        /// Cached for the life of the process after the first successful fetch.
        /// WriteSystemInformation clears it to force a fresh fetch.
        /// </summary>
        private static MelmetoSystemInformation s_SystemInformation;

        private static MelmetoSystemInformation SystemInformation
        {
            get { return s_SystemInformation ?? (s_SystemInformation = GetSystemInformation()); }
        }
        

        private static MelmetoSystemInformation GetSystemInformation()
        {
            //talk to the install agent to get system information.
            //use a using here to ensure the data store is destroyed after we have retrieved the system information
            using (var installationClient = new MelmetoInstallation())
            {
                return installationClient.SystemInformation;
            }
        }
        
        /// <summary>
        /// Writes the system information and exchange information to the stream. 
        /// </summary>
        /// <param name="writer">The writer to write the information to.</param>
        private static void WriteSystemInformation(StreamWriter writer)
        {
            //retry flag, if we attempt to retrieve the system information and we receive a socket exception 
            //we will attempt to retrieve it again before blowing up.
            bool retry = false;
            bool writeOutErrorInfo = false;
            string writeOutMessage=string.Empty;
            // At most two attempts. Only a SocketException leads to a second try. Any other
            // failure ends the loop at once with a message.
            do
            {
                //get the system information
                MelmetoSystemInformation info = SystemInformation;

                try
                {
                    //write out system information.
                    WriteSystemInformationDetails(writer,info);
                    WriteExchangeInformationDetails(writer,info);
                    break;
                }
                catch (System.Net.Sockets.SocketException)
                {
                    
                    if (!retry)
                    {
                        //remove the system information object and try one more time
                        s_SystemInformation = null;
                        retry = true;
                    }
                    else
                    {
                        // This ends the loop, because writeOutErrorInfo is now true.
                        writeOutErrorInfo = true;
                        writeOutMessage = "Unable to retrieve system information after retrying";
                    }
                }
                catch (MelmetoConfigurationCommunicationException)
                {
                    writeOutErrorInfo = true;
                    writeOutMessage = "Unable to retrieve system information from MelmetoInstall";
                }
                catch
                {
                    writeOutErrorInfo = true;
                    writeOutMessage = "Unable to retrieve system information due to an unexpected error";
                }
            } while (retry && !writeOutErrorInfo);

            //if the flag is set, its because the system failed to retrieve any system information. Write this out here.
            if (writeOutErrorInfo)
            {
                writer.WriteLine(writeOutMessage);

            }
        }

        private static void WriteExchangeInformationDetails(StreamWriter writer,MelmetoSystemInformation info)
        {
            writer.WriteLine("Exchange Information");
            writer.WriteLine();
            var exchangeInformation = info.ExchangeInformation;
            // When Exchange is not detected, only this line is written, and roles and agents are
            // left out.
            if (exchangeInformation.ExchangeProductVersion == ExchangeVersion.Unknown)
            {
                writer.WriteLine("Exchange not present or version could not be determined");
                return;
            }
            writer.WriteLine("Exchange product version: " + exchangeInformation.ExchangeProductVersion);
            writer.WriteLine("Exchange Installation Path: " + exchangeInformation.InstallationPath);
            writer.WriteLine("Exchange version: " + exchangeInformation.Version);
            writer.WriteLine("Exchange Edition: " + exchangeInformation.Edition);
            writer.WriteLine();

            writer.Write("Exchange Roles: ");

            // An empty role list writes a placeholder, so the line is never blank.
            if(exchangeInformation.ExchangeRoles.Count==0)
            {
                writer.Write("Unable to determine exchange roles");
                
            }
            else
            {
                writer.Write(exchangeInformation.ExchangeRoles.Join(", "));
            }
            writer.WriteLine();
            writer.WriteLine();
            writer.WriteLine("Transport Agents");
            writer.WriteLine();

            // One line per transport agent, in the order the information lists them.
            foreach (var agentInfo in exchangeInformation.Agents)
            {
                writer.WriteLine("Agent: {0}, Enabled: {1}, Priority: {2}",agentInfo.Identity,agentInfo.Enabled,agentInfo.Priority);
            }


        }

        /// <summary>
        /// Write out the system information
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="info"></param>
        private static void WriteSystemInformationDetails(StreamWriter writer, MelmetoSystemInformation info)
        {
            writer.WriteLine("System Information");
            writer.WriteLine();
            writer.WriteLine("OS Version: " + info.OSVersionText);
            writer.WriteLine("OS Name: " + info.OSFullName);
            writer.WriteLine("Model: " + info.SystemModel);
            writer.WriteLine("Processor Architecture: " + info.ProcessorArchitecture);
            
            writer.WriteLine("Processor Count: " + info.ProcessorCount);
            writer.WriteLine("Machine Name: " + info.ComputerName);
            writer.WriteLine("Domain Name: " + info.DomainName);
            writer.WriteLine("Locale: " + info.Locale);
            writer.WriteLine("Total Physical Memory: {0} bytes",info.TotalPhysicalMemory);
            writer.WriteLine();
            writer.WriteLine("Drive information");
            writer.WriteLine();
            foreach (var driveInfo in info.DriveSpace)
            {
                writer.WriteLine("Drive: {0}, Total Space: {1}, Used Space: {2}", driveInfo.Name,driveInfo.TotalSize,driveInfo.TotalSize - driveInfo.TotalFreeSpace);
            }
            writer.WriteLine();
            writer.Write("Server Roles: ");
            writer.WriteLine();
            // An empty role list writes a placeholder instead of an empty line.
            if(info.ServerRoles.Count==0)
            {
                writer.WriteLine("Unable to determine Server Roles");
            }
            else
            {
                writer.Write(info.ServerRoles.Join(", "));
                writer.WriteLine();
            }

            writer.WriteLine();
        }
        #endregion
    }
}
