using System;
using System.IO;
using Melmeto.IO;
using System.Text;
using Melmeto.Messaging;
using Melmeto.Messaging.Transport;
using System.Security.Principal;
using Melmeto.Connectors.MailRules.Exchange;
using Melmeto.DirectoryServices;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.Pipeline;
using Melmeto.Diagnostics;
using Melmeto.Common;
using Melmeto.Common.Win32;
using Melmeto.Connectors.MailRules.Resources;
using Melmeto.Common.Extensions;

namespace Melmeto.Connectors.MailRules.Transport
{
    /// <summary>
    /// Manages fault tolerance functionality within the MessageRules connector.
    /// </summary>
    public class FaultTolerance : IPipelineFaultTolerator
    {

        /// <summary>
        /// The current action the fault tolerance manager has taken 
        /// </summary>
        public enum FaultToleranceAction
        {
            /// <summary>
            /// action unknown
            /// </summary>
            [MailRulesResourceDescription("descriptionFTActionUnknown")]
            Unknown,
            /// <summary>
            /// Continued delivery
            /// </summary>
            [MailRulesResourceDescription("descriptionFTActionContinueDelivery")]
            ContinueDelivery,
            /// <summary>
            /// Quarantined 
            /// </summary>
            [MailRulesResourceDescription("descriptionFTActionQuarantined")]
            Quarantined,
            /// <summary>
            /// Quarantine failed, continued delivery
            /// </summary>
            [MailRulesResourceDescription("descriptionFTActionQFContinueDelivery")]
            QuarantineFailureContinueDelivery,
            /// <summary>
            /// Quarantine failed, stopped transport service
            /// </summary>
            [MailRulesResourceDescription("descriptionFTActionQFStopService")]
            QuarantineFailureStopService
        }

        /// <summary>
        /// Static, so across all instances in the process the count check, name choice and file
        /// creation run as one step. This keeps two quarantines from picking the same file name or
        /// both passing the limit.
        /// </summary>
        private static object s_QuarantineLock = new object();

        /// <summary>
        /// Initializes a new instance of the <see cref="FaultTolerance"/> class.
        /// </summary>
        /// <param name="pipeline">The processing pipeline in use by the MessageRules connector.</param>
        /// <param name="mailServer">The mail server.</param>
        public FaultTolerance(ProcessingPipeline pipeline, IMailServer  mailServer)
        {
            Pipeline = pipeline;
            MailServer = mailServer;
        }

        #region Private Methods

        /// <summary>
        /// Shuts down the transport service.
        /// </summary>
        /// <param name="identity">The service account which should be used to shut down the service.</param>
        private void ShutdownTransportService(WindowsIdentity identity)
        {
            using (identity.Impersonate())
            {
                using (var controller = new ServiceControllerEx("MSExchangeTransport"))
                {
                    controller.Stop();
                }
            }
        }

        /// <summary>
        /// Performs a quarantine of a message.
        /// </summary>
        /// <param name="envelope">The envelope containing the message to quarantine.</param>
        /// <param name="options"></param>
        private void QuarantineMessage(IEnvelope envelope, FaultToleranceOptions options)
        {
            lock (s_QuarantineLock)
            {
                string quarantineFolder = options.QuarantineFolder;

                // A missing folder is not created. It is reported as a write failure.
                if (!Directory.Exists(quarantineFolder))
                {
                    throw new QuarantineFailureException(QuarantineFailureReason.UnableWriteToFolder);
                }

                // Only .eml files count toward the limit. With MaxQuarantine 100 and 100 such
                // files present, the next quarantine fails. A limit of 0 makes every quarantine
                // fail.
                string[] existingFiles = Directory.GetFiles(quarantineFolder, "*.eml");

                if (existingFiles != null && existingFiles.Length >= options.MaxQuarantine)
                {
                    throw new QuarantineFailureException(QuarantineFailureReason.TooManyItems);
                }

                string candidateFileName = GetMessageFileName();
                string fileName = candidateFileName;
                string fullPath = Path.Combine(quarantineFolder, fileName);

                int dupeCounter = 1;

                // Clashing names get a counter prefix: "1_name.eml", then "2_name.eml", and so on
                // until a free name is found.
                while (File.Exists(fullPath))
                {
                    fileName = Convert.ToString(dupeCounter) + "_" + candidateFileName;
                    fullPath = Path.Combine(quarantineFolder, fileName);
                    dupeCounter++;
                }

                try
                {
                    // CreateNew refuses to overwrite. If a file with this name appears after the
                    // check, an IOException is raised and reported as a write failure.
                    using (var fileStream = new FileStream(fullPath, FileMode.CreateNew, FileAccess.Write))
                    {
                        envelope.Message.WriteTo(fileStream);
                    }
                }
                catch (PathTooLongException ex)
                {
                    throw new QuarantineFailureException(QuarantineFailureReason.UnableWriteToFolder, ex);
                }
                catch (IOException ex)
                {
                    throw new QuarantineFailureException(QuarantineFailureReason.UnableWriteToFolder, ex);
                }
                catch (System.Security.SecurityException ex)
                {
                    throw new QuarantineFailureException(QuarantineFailureReason.UnableWriteToFolder, ex);
                }
                catch (UnauthorizedAccessException ex)
                {
                    throw new QuarantineFailureException(QuarantineFailureReason.UnableWriteToFolder, ex);
                }
            }
        }

        /// <summary>
        /// Gets the message file name.
        /// </summary>
        /// <returns>The file name, including extension without the directory, e.g. 201009271446000000.eml</returns>
        private String GetMessageFileName()
        {
            DateTime date = DateTime.Now;
            // Local time down to ten-thousandths of a second. FFFF drops trailing zeros, so a
            // fraction of .1230 s adds "123", .0000 adds nothing, and name lengths vary.
            return String.Format("{0:yyyyMMddHHmmssFFFF}.eml", date);
        }

        /// <summary>
        /// Returns an address that matches an OOO contact, or <c>null</c> if the contact is unavailable.
        /// </summary>
        /// <param name="contact">The OOO contact.</param>
        /// <returns>An <see cref="MailAddress"/>, or <c>null</c> if the contact could not be found.</returns>
        private MailAddress FromContact(AdminContact contact)
        {
            LocalDirectoryEntry contactDetails = contact.Mailbox;

            // A null return means no admin mailbox. Handle treats that as an error.
            if (contactDetails != null)
            {
                return SmtpMailAddress.Create(contactDetails.Mail,contactDetails.CN);
            }

            return null;
        }

        /// <summary>
        /// Sends a message from one user to another.
        /// </summary>
        /// <remarks>
        /// This method is required simply to achieve correct behaviour in this class, e.g. this class
        /// sends messages out directly rather than making them leave the Submission queue and hitting
        /// the OnSubmittedMessage method again.
        /// </remarks>
        /// <param name="envelope">The envelope. </param>
        /// <param name="server">The server.</param>
        /// <param name="fromUser">The from.</param>
        /// <param name="toUser">To.</param>
        /// <param name="subject">The subject.</param>
        /// <param name="body">The body.</param>
        private void SendMessage(IEnvelope envelope, IMailServer server, MailUser fromUser, MailUser toUser, 
            string subject, string body)
        {
            IMessage message = MailHelper.CreateSystemGeneratedMessage(BodyFormat.Html, fromUser);

            message.To.Add(toUser);
            message.Subject = subject;

            //Add message body
            IBody messageBody = message.Body;
            Encoding encoding = new NoBOMEncoding(Encoding.GetEncoding(messageBody.CharsetName));
            using (var sw = new StreamWriter(messageBody.GetContentWriteStream(), encoding))
            {
                sw.WriteLine(body);
            }

            
            server.Send(message);
        }

        /// <summary>
        /// Creates a WindowsIndentity object capable of impersonation.
        /// </summary>
        /// <param name="account">An <see cref="LocalDirectoryEntry"/> from the directory service.</param>
        /// <param name="password">The account's login password.</param>
        /// <returns></returns>
        private WindowsIdentity CreatePrincipal(LocalDirectoryEntry account, string password)
        {
            // The caller owns the returned identity and must dispose it.
            return account.CreateIdentity(password);
        }

        /// <summary>
        /// Creates the fault tolerance message body for administrator.
        /// </summary>
        /// <param name="connector">the connector instance</param>
        /// <param name="envelope">The message that had a problem, and the sub-message/sub-operation that caused it.</param>
        /// <param name="operation">The disclaimer operation that resulted in the exception.</param>
        /// <param name="action">The action that fault tolerance has taken.</param>
        /// <returns></returns>
        private static string CreateAdminFaultToleranceMessageBody(Connector connector, IEnvelope envelope, Operation operation, FaultToleranceAction action)
        {
            // The product adaptor must implement IFaultToleranceInfo. Otherwise an Exception is
            // thrown, which Handle wraps together with the result already decided.
            IFaultToleranceInfo info = connector.MelmetoConfiguration.Declaration.ProductAdaptorDeclaration.ProductAdaptor as IFaultToleranceInfo;
            if (info != null)
            {
                return info.GetAdminBody(envelope, operation, action);
            }
            else
            {
                throw new Exception("Implementation Failure. The Product Adpater Must Implement the IFaultToleranceInfo interface");
            }
        }

        /// <summary>
        /// Creates the fault tolerance message body for sender.
        /// </summary>
        /// <param name="connector">the connector instance</param>
        /// <param name="envelope">The message that had a problem, and the sub-message/sub-operation that caused it.</param>
        /// <param name="operation">The disclaimer operation that resulted in the exception.</param>
        /// <param name="action">The action that fault tolerance has taken.</param>
        /// <returns></returns>
        private static string CreateSenderFaultToleranceMessageBody(Connector connector, IEnvelope envelope, Operation operation, FaultToleranceAction action)
        {
            IFaultToleranceInfo info = connector.MelmetoConfiguration.Declaration.ProductAdaptorDeclaration.ProductAdaptor as IFaultToleranceInfo;
            if (info != null)
            {
                return info.GetSenderBody(envelope, operation, action);
            }
            else
            {
                throw new Exception("Implementation Failure. The Product Adpater Must Implement the IFaultToleranceInfo interface");
            }
        }

        /// <summary>
        /// Converts an <see cref="MailUser"/> to a friendly string.
        /// </summary>
        /// <param name="user">The <see cref="MailUser"/>.</param>
        /// <returns>The mail address as a string.</returns>
        private static string FormatMailAddress(MailUser user)
        {
            return user.MailAddress.ToString();
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets the processing pipeline in use by the MessageRules connector.
        /// </summary>
        public ProcessingPipeline Pipeline { get; private set; }

        /// <summary>
        /// Gets the mail server would be sending notification emails to administrator or sender.
        /// </summary>
        public IMailServer MailServer { get; private set; }

        #endregion

        #region Public methods

        /// <summary>
        /// Performs fault tolerance activity as per the fault tolerance options
        /// configured by the administrator.
        /// </summary>
        /// <param name="connector">The connector instance</param>
        /// <param name="envelope">The message that had a problem, and the sub-message/sub-operation that caused it.</param>
        /// <param name="operation">The disclaimer operation that resulted in the exception.</param>
        /// <param name="messageArgs"></param>
        /// <returns>The fault tolerance result.</returns>
        public FaultToleranceResult Handle(Connector connector, IEnvelope envelope, Operation operation, SubmittedMessageEventArgs messageArgs)
        {
            // The result is decided before any notification is sent. A later notification failure
            // is wrapped with this result, so the decided outcome for the message is kept.
            FaultToleranceResult result = FaultToleranceResult.Unknown; //Can be transformed by later operations here
            FaultToleranceAction action = FaultToleranceAction.Unknown; //tells admin and sender what we did
            try
            {
                FaultToleranceOptions options = ((Settings)Pipeline.ConnectorImplementation.Connector.Settings).FaultTolerance;

                switch (options.DeliveryOption)
                {
                    case FaultToleranceDeliveryOption.Deliver:
                        result = FaultToleranceResult.Continue;
                        action = FaultToleranceAction.ContinueDelivery;
                        break;
                    case FaultToleranceDeliveryOption.Quarantine:
                    // Both options write the quarantine file. Only Quarantine cancels delivery,
                    // and QuarantineDeliver still lets the message continue.
                    case FaultToleranceDeliveryOption.QuarantineDeliver:
                        try
                        {
                            QuarantineMessage(envelope, options);

                            if (options.DeliveryOption == FaultToleranceDeliveryOption.Quarantine)
                            {
                                result = FaultToleranceResult.Cancel;
                            }
                            else
                            {
                                result = FaultToleranceResult.Continue;
                            }
                            action = FaultToleranceAction.Quarantined;
                        }
                        catch (QuarantineFailureException)
                        {
                            // Only quarantine failures reach this switch. Any other exception from
                            // QuarantineMessage leaves the result Unknown and goes to the outer
                            // catch.
                            switch (options.QuarantineFailureOption)
                            {
                                case FaultToleranceQuarantineFailureOption.Deliver:
                                    result = FaultToleranceResult.Continue;
                                    action = FaultToleranceAction.QuarantineFailureContinueDelivery;
                                    break;
                                case FaultToleranceQuarantineFailureOption.ShutdownTransportService:
                                    // The identity is disposed after StopService returns. Cancel
                                    // is only set if the stop call does not throw.
                                    using (WindowsIdentity principal = CreatePrincipal(options.StopServiceAccount, options.StopServiceAccountPassword))
                                    {
                                        messageArgs.ManageTransport.StopService(principal);
                                        result = FaultToleranceResult.Cancel;
                                        action = FaultToleranceAction.QuarantineFailureStopService;
                                    }
                                    break;
                                default:
                                    throw new InvalidOperationException("Unexpected quarantine failure option");
                            }
                        }
                        break;
                    default:
                        throw new InvalidOperationException("Unexpected delivery option");
                }

                // Notifications run after the action is fixed, so the message bodies can report
                // what was done.
                if (options.NotifyAdministrator)
                {
                    MailUser systemSender = Connectors.MailRules.Exchange.MailHelper.GetSystemSender(Pipeline.ConnectorImplementation.Connector);
                    MailAddress adminAddress = FromContact(Pipeline.ConnectorImplementation.Connector.MelmetoConfiguration.ConfigurationSettings.AdminContact);
                    if (adminAddress != null)
                    {
                        //Admin contact exists, so send them a message
                        MailUser adminUser = MailUser.Create(adminAddress);
                        SendMessage(envelope, MailServer, systemSender, adminUser, Strings.subjectMailDisclaimingFailure,
                            CreateAdminFaultToleranceMessageBody(connector, envelope, operation, action));

                    }
                    else
                    {
                        //Admin contact does not exist, log error
                        throw new FaultToleranceException(Strings.exceptionFTNoAdminMailbox, result);
                    }
                }


                if (options.NotifyOriginator)
                {
                    MailUser systemSender = MailHelper.GetSystemSender(Pipeline.ConnectorImplementation.Connector); 
                    MailUser recipient = envelope.Sender;
                    SendMessage(envelope, MailServer, systemSender, recipient, Strings.subjectMailDisclaimingFailure,
                        CreateSenderFaultToleranceMessageBody(connector, envelope, operation,action));
                }
            }
            catch (FaultToleranceException)
            {
                // Rethrown unchanged so its result is kept and it is not wrapped twice.
                throw;
            }
            catch (Exception ex)
            {
                // Any other failure is wrapped with the result reached so far, which is Unknown if
                // no action was decided.
                throw new FaultToleranceException(ex, result);
            }
            return result;
        }

        #endregion

        /// <summary>
        /// Examines the suboperations within an operation to see if any of them failed to complete.
        /// </summary>
        /// <param name="operand">The operation to examine.</param>
        /// <returns><c>true</c> if the operation failed, otherwise <c>false</c>.</returns>
        public static bool HasErrors(PipelineOperand operand)
        {
            // Only an operation in the Failed state counts. A null operation means no errors.
            return operand.Operation != null && 
                operand.Operation.CurrentState == Operation.State.Error;
        }

        /// <summary>
        /// Perform fault tolerance additional actions when a message of the pipeline has been processed successfully.
        /// </summary>
        /// <param name="implementation">The connector implementation.</param>
        /// <param name="operand">The pipeline operand.</param>
        /// <param name="args">The fault tolerance specific arguments.</param>
        void IPipelineFaultTolerator.OperandProcessed(ConnectorImplementation implementation, PipelineOperand operand, PipelineSubmissionArgs args)
        {
            // Fault tolerance runs only for operands whose operation failed.
            if (HasErrors(operand))
            {
                var operation = (PipelineSubmittedMessage) operand;
                var submittedArgs = (SubmittedMessageEventArgs) args;

                FaultToleranceResult result = FaultToleranceResult.Unknown;
                try
                {
                    result = Handle(implementation.Connector,operation.Envelope, operation.Operation, submittedArgs);
                }
                catch (FaultToleranceException ex)
                {
                    Log.LogError(ex, Strings.errorFaultToleranceException);

                    // An Unknown result in the exception does not override the current value.
                    if(ex.MessageResult!=FaultToleranceResult.Unknown)
                        result = ex.MessageResult;
                }
                catch (Exception ex)
                {
                    // Other failures are logged, and the result stays Unknown, so delivery is not
                    // prevented.
                    Log.LogError(ex, Strings.errorFaultToleranceException);
                }

                //check to see if we need to stop delivery
                if (result == FaultToleranceResult.Cancel)
                {
                    //safe to call this method multiple times
                    submittedArgs.ManageTransport.PreventDelivery();
                }
            }
        }

    }
}
