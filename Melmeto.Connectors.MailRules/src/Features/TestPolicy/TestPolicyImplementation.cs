/*
 * Runs a test mail message through a connector's policy pipeline and hands the results to the
 * feature's output. ExecuteImpl first builds an envelope from the feature's input properties with
 * ConvertToEnvelope. It then finds the enclosing connector by walking up the host chain and drives
 * a TestingPipeline, while an OperandProcessed handler collects each resulting envelope and audit
 * trail through ProcessMessageOperand. When a trail shows that no policy element ran, the handler
 * adds an element listing likely reasons taken from the connector's settings. The pipeline passes
 * to the feature output only after SetOutput succeeds; otherwise ExecuteImpl disposes it.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;
using System.IO;
using System.Reflection;
using System.Runtime.Remoting;
using Melmeto.Common;
using Melmeto.Console;
using Melmeto.Diagnostics;
using Melmeto.IO;
using Melmeto.Messaging;
using Melmeto.Connectors.MailRules.Resources;
using Melmeto.Connectors.MailRules.Transport;
using Melmeto.Connectors.MailRules.Features.TestPolicy.PipelineElements;
using Melmeto.Connectors.MailRules.Features.TestPolicy.UI;
using Melmeto.Connectors.MailRules.Features.TestPolicy.UI.Actions;
using Melmeto.Common.UI;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.Feature;
using Melmeto.PolicyProcessingEngine.Pipeline;
using Melmeto.PolicyProcessingEngine.PipelineElements;

namespace Melmeto.Connectors.MailRules.Features.TestPolicy
{
    public class TestPolicyImplementation : FeatureImplementationBase, IConsoleActionClient
    {
        public TestPolicyImplementation()
            : base()
        {
        }

        /// <summary>
        /// Maps the two flags of the security settings input to one SecurityType: both set gives
        /// DigitalSignatureAndEncryptMessage, encryption alone gives EncryptMessage, signing alone
        /// gives DigitalSignatureOnly, and neither leaves None. Both values are unboxed directly,
        /// so each key must hold a bool.
        /// </summary>
        static SecurityType ConvertToSecurityType(IPPEFeatureInput securityProperties)
        {
            SecurityType securityType = SecurityType.None;

            bool encryptContents = (bool)securityProperties["EncryptMessageContents"];
            bool digitalSignature = (bool)securityProperties["DigitalSignature"];

            if (encryptContents && (digitalSignature != false))
                securityType = SecurityType.DigitalSignatureAndEncryptMessage;
            else if (encryptContents)
                securityType = SecurityType.EncryptMessage;
            else if (digitalSignature)
                securityType = SecurityType.DigitalSignatureOnly;

            return securityType;
        }

        static void PopulateUsers(Dictionary<MailUser, bool> list, string users)
        {
            if (!string.IsNullOrEmpty(users))
            {
                string[] strUsers = users.Split(new char[] { ';' });
                foreach (string strUser in strUsers)
                    if (!string.IsNullOrEmpty(strUser.Trim()))
                        list[MailUser.Create(SmtpMailAddress.Create(strUser.Trim()))] = true;
            }
        }

        /// <summary>
        /// Walks up from the feature's parent to the first host whose visibility is Connector and
        /// returns it; if the chain ends first, host is null and null is returned.
        /// </summary>
        Connector FindFeatureConnector()
        {
            IPPEFeatureHost host = Feature.Parent;
            while (host != null)
                if (host.SupportedFeatureVisibility == FeatureVisibility.Connector)
                    break;
                else
                    host = host.Parent;
            return (Connector)host;
        }

        /// <summary>
        /// Returns a new dictionary with the same entries, added in ascending order of each
        /// message's BifurcationInstance; the input dictionary is left untouched.
        /// </summary>
        Dictionary<PipelineSubmittedMessage, List<AuditItem>> SortAuditTrail(Dictionary<PipelineSubmittedMessage, List<AuditItem>> auditTrail)
        {
            Dictionary<PipelineSubmittedMessage, List<AuditItem>> sortedAuditTrail = new Dictionary<PipelineSubmittedMessage, List<AuditItem>>();
            List<PipelineSubmittedMessage> keys = new List<PipelineSubmittedMessage>(auditTrail.Keys);
            keys.Sort(delegate(PipelineSubmittedMessage first, PipelineSubmittedMessage second)
                {
                    return first.BifurcationInstance.CompareTo(second.BifurcationInstance);
                });
            foreach (PipelineSubmittedMessage key in keys)
                sortedAuditTrail.Add(key, auditTrail[key]);
            return sortedAuditTrail;
        }

        /// <summary>
        /// Handles one processed operand. It records the operand's operation for ExecuteImpl
        /// through the ref parameter, keeps the envelope unless the message was aborted, and stores
        /// the audit trail keyed by the message. The ref points at the local captured by the event
        /// handler, so each call overwrites it and after the run it holds the last operand's
        /// operation. Any exception is shown in a message box and is not passed back to the
        /// pipeline that raised the event.
        /// </summary>
        void ProcessMessageOperand(PipelineOperand operand, 
            List<IEnvelope> outputEnvelopes, 
            Dictionary<PipelineSubmittedMessage, List<AuditItem>> auditTrails, 
            ref Operation testOperation)
        {
            try
            {
                testOperation = operand.Operation;

                PipelineSubmittedMessage message = operand as PipelineSubmittedMessage;
                if (!message.Aborted)
                    outputEnvelopes.Add(message.Envelope);

                // A trail of exactly two items, where the first holds only the start element and
                // the second is the result item, means no policy element acted on the message;
                // only then are reasons gathered from the connector's state.
                if (operand.AuditTrail.Count == 2 
                    && operand.AuditTrail[0].PolicyAuditTrail.Count == 1 
                    && operand.AuditTrail[0].PolicyAuditTrail[0] is Melmeto.PolicyProcessingEngine.PipelineElements.StartElement
                    && operand.AuditTrail[1] is ResultAuditItem)
                {
                    Connector connector = FindFeatureConnector();
                    List<string> issues = new List<string>();
                    if (connector.Policies.Count == 0)
                        issues.Add("No policies exist.");
                    else
                    {
                        // Stays true only if no policy in any collection is enabled; the break
                        // leaves only the inner loop.
                        bool allPoliciesDisabled = true;
                        foreach (PPEObjectCollection<Policy> policies in connector.Policies)
                        {
                            foreach (Policy policy in policies)
                            {
                                if (policy.GeneralInfo.Enabled)
                                {
                                    allPoliciesDisabled = false;
                                    break;
                                }
                            }
                        }

                        if (allPoliciesDisabled)
                            issues.Add("All policies have been disabled.");
                    }

                    if (!connector.Settings.Enabled)
                        issues.Add(string.Format("{0} is disabled.", connector.Settings.Resources.DisplayName));

                    bool allFeaturesDisabled = true;
                    // Set as soon as any one capability fails the license check, while a single
                    // enabled capability is enough to clear allFeaturesDisabled.
                    bool allLicenseExpired = false;
                    foreach (Capability feature in connector.Capabilities)
                    {
                        if (feature.Settings.Enabled)
                            allFeaturesDisabled = false;

                        if (!connector.MelmetoConfiguration.LicenseConfiguration.CapabilityLicensed(feature))
                            allLicenseExpired = true;
                    }

                    if (allFeaturesDisabled)
                        issues.Add("All features have been disabled.");

                    if (allLicenseExpired)
                        issues.Add("License has expired or is invalid.");

                    // The explanation is added to the first audit item's trail, with the message
                    // as its output, only when at least one reason was found.
                    if (issues.Count > 0)
                        ((AuditItem)operand.AuditTrail[0]).PolicyAuditTrail.Add(
                            new NoPoliciesAppliedElement(issues.ToArray()) { Output = message });
                }

                // Add throws if the same message key arrives twice, and that exception lands in
                // the catch below.
                auditTrails.Add(message, operand.AuditTrail);
            }
            catch (Exception error)
            {
                ExceptionMessageBox.Show(error);
            }
        }
         
        /// <summary>
        /// Builds a Message and its delivery Envelope from the test input properties. The body is
        /// written in the body's own charset without a byte-order mark, and WriteLine appends a
        /// line break. To and Cc addresses go into both the message and the envelope recipients,
        /// while BCC addresses go only into the envelope. One dictionary is reused as a set for
        /// each list and cleared between them, so duplicates collapse.
        /// </summary>
        public static IEnvelope ConvertToEnvelope(IPPEFeatureInput properties)
        {
            Message message = new Message();
            Message.MessageBody body = message.TypedBody;
            body.BodyFormat = (BodyFormat)properties["BodyFormat"];
            Encoding bodyEncoding = new NoBOMEncoding(Encoding.GetEncoding(body.CharsetName));
            using (StreamWriter bodyWriter = new StreamWriter(body.GetContentWriteStream(), bodyEncoding))
                bodyWriter.WriteLine((string)properties["BodyText"]);

            string strFrom = (string)properties["From"];
            string strSender = string.Empty;
            char senderSeparator = 'õ';
            bool hasSender = strFrom.Contains(senderSeparator.ToString(System.Globalization.CultureInfo.InvariantCulture));
            if (hasSender)
            {
                //If contains international character - then contatin sender info
                string[] senderInfo = strFrom.Split(new char[] { 'õ' });
                strFrom = senderInfo[0];
                strSender = senderInfo[1];
                message.Sender = MailUser.Create(SmtpMailAddress.Create(strSender));
            }
           
            strFrom = strFrom.Trim().Replace(";", string.Empty);
            message.From = MailUser.Create(SmtpMailAddress.Create(strFrom));

            Dictionary<MailUser, bool> users = new Dictionary<MailUser, bool>();
            PopulateUsers(users, (string)properties["To"]);
            message.To.AddRange(users.Keys);
            users.Clear();
            PopulateUsers(users, (string)properties["CC"]);
            message.Cc.AddRange(users.Keys);
            users.Clear();
            PopulateUsers(users, (string)properties["RepliesSentTo"]);
            message.ReplyTo.AddRange(users.Keys);
            users.Clear();

            NameValueCollection headers = message.Headers;
            foreach (MessageHeader header in (IList<MessageHeader>)properties["Headers"])
                headers.Add(header.Name, header.Value);

            message.Importance = (Importance)properties["Importance"];
            message.Sensitivity = (Sensitivity)properties["Sensitivity"];
            // A null SendDate falls back to the current local time.
            message.SentDate = ((DateTime?)properties["SendDate"]) ?? DateTime.Now;
            message.Subject = (string)properties["Subject"];
            message.SecurityType = ConvertToSecurityType((IPPEFeatureInput)properties["SecuritySettings"]);
            
            //Attachments
            AttachmentList attachList = message.Attachments;
            // Each listed file is opened for reading and wrapped in a ContentStream for
            // CreateAttachment; the stream is closed when the using block ends, after the
            // attachment has been added.
            foreach (string file in (IList<string>)properties["Attachments"])
            {
                using (Stream stream = File.OpenRead(file))
                    attachList.Add(message.CreateAttachment(file, string.Empty, new ContentStream(stream)));
            }

            Envelope envelope = new Envelope(message);
            // The envelope sender is the separated sender when one was given, otherwise the From
            // address.
            envelope.Sender = hasSender ? message.Sender : message.From;
            MailUserList rcbUsers = envelope.Recipients;
            envelope.DateTimeReceived = DateTime.Now;

            // users was cleared above, so the envelope recipients are rebuilt from To, Cc and BCC
            // together.
            foreach (MailUser user in message.To)
                users[user] = true;

            foreach (MailUser user in message.Cc)
                users[user] = true;

            PopulateUsers(users, (string)properties["BCC"]);
            rcbUsers.AddRange(users.Keys);
            users.Clear();

            return envelope;
        }

        /// <summary>
        /// Runs the test. Missing input throws to the caller before any pipeline exists. The
        /// pipeline is created inside the try so every failure path can dispose it.
        /// pipelineHandedOver records whether the feature output now owns it, and the finally block
        /// disposes it only when it was not handed over.
        /// </summary>
        protected override void ExecuteImpl()
        {
            IPPEFeatureInput properties = Feature.Configuration.Input;
            if (properties == null)
                throw new FeatureImplementationException(Strings.errorMissingMailProperties);

            IEnvelope messageEnvelope = ConvertToEnvelope(properties);

            Connector connector = FindFeatureConnector();
            List<IEnvelope> outputMessages = new List<IEnvelope>();
            Dictionary<PipelineSubmittedMessage, List<AuditItem>> auditTrails = new Dictionary<PipelineSubmittedMessage, List<AuditItem>>();
            TestingPipeline pipelineOutput = null;
            bool pipelineHandedOver = false;

            try
            {
                pipelineOutput = new TestingPipeline(connector);
                Operation testOperation = null;

                // The anonymous method captures testOperation, outputMessages and auditTrails, so
                // results raised by the pipeline land in these locals. It is detached in the inner
                // finally so the pipeline stops calling back into this run.
                ProcessingPipeline.OperandProcessedHandler handler = delegate(object sender, OperandProcessedEventArgs e)
                {
                    ProcessMessageOperand(e.Operand, outputMessages, auditTrails, ref testOperation);
                };
                pipelineOutput.OperandProcessed += handler;
                try
                {   
                    // A separate copy of the input message is taken before the run, to be reported
                    // later as the original message.
                    PipelineSubmittedMessage originalMessage = (new PipelineSubmittedMessage(messageEnvelope, 0) as ICloneable).Clone() as PipelineSubmittedMessage;

                    // The message given to the pipeline is marked as a test and dated by the
                    // message's sent date, and it is disposed as soon as TestPipeline returns.
                    using (PipelineSubmittedMessage inputMessage = new PipelineSubmittedMessage(messageEnvelope, 0) { OperationDate = messageEnvelope.Message.SentDate, IsTest = true })
                    {
                        pipelineOutput.ConnectorImplementation.TestPipeline(pipelineOutput, inputMessage);
                    }
                    // No operand was reported, so an error operation is created to give the result
                    // an explanatory entry.
                    if (testOperation == null)
                    {
                        testOperation = pipelineOutput.OperationMaster.CreateNew(Strings.errorTestPolicyResultTitle);
                        testOperation.Error(Strings.errorTestPolicyResultDetail, string.Empty);
                    }

                    auditTrails = this.SortAuditTrail(auditTrails);

                    IPPEFeatureOutput featureOutput = base.Feature.Configuration.Output;
                    if (featureOutput != null)
                    {
                        // The output receives a fresh clone of the original message along with the
                        // collected envelopes, sorted trails and the pipeline itself.
                        IDictionary<string, object> outputParams = new Dictionary<string, object>
                        {
                            { "OriginalMessage", originalMessage.Clone() },
                            { "Messages", outputMessages },
                            { "AuditTrails", auditTrails },
                            { "PipelineOutput", pipelineOutput }
                        };
                        featureOutput.SetOutput(outputParams);
                        // From here the output owns the pipeline, so the finally block leaves it
                        // alone; with no output configured it is disposed there instead.
                        pipelineHandedOver = true;
                    }
                }
                catch (RemotingException error)
                {
                    // The wrapped exception is caught by the general handler below and shown in a
                    // message box rather than reaching the caller.
                    throw new FeatureImplementationException(Strings.errorTestPolicyRemoting, error);
                }
                finally
                {
                    pipelineOutput.OperandProcessed -= handler;
                }
            }
            catch (TargetInvocationException)
            {
            }
            catch (ObjectDisposedException) { }
            catch (Exception ex)
            {
                // Any other failure, including the wrapped remoting error, disposes the pipeline
                // here and nulls it so the finally block does not dispose it again, then shows the
                // error. TargetInvocationException and ObjectDisposedException are swallowed
                // without a message and leave disposal to the finally block.
                if (pipelineOutput != null)
                {
                    try
                    {
                        pipelineOutput.Dispose();
                    }
                    catch { /* We can't do anything about that */ }
                    pipelineOutput = null;
                }
                ExceptionMessageBox.Show(ex);
            }
            finally
            {
                if (!pipelineHandedOver && pipelineOutput != null)
                {
                    try
                    {
                        pipelineOutput.Dispose();
                    }
                    catch { /* We can't do anything about that */ }
                }
            }
        }

        #region IConsoleActionClient Members

        /// <summary>
        /// Offers the test action only in the console view of this feature itself, and only when
        /// its configuration defines input panels.
        /// </summary>
        void IConsoleActionClient.AddActions(ConsoleActionList actionList, Melmeto.PolicyProcessingEngine.PPEObject viewOwner)
        {
            if (viewOwner == this.Feature)
            {
                Melmeto.PolicyProcessingEngine.Feature.Feature feature = (Melmeto.PolicyProcessingEngine.Feature.Feature)viewOwner;
                if (feature.Configuration.InputPanels != null && feature.Configuration.InputPanels.Count > 0)
                {
                    actionList.Add(new TestPolicyAction(feature, feature.Configuration.Input));
                }
            }
        }

        /// <summary>
        /// No actions are added outside the feature's own view.
        /// </summary>
        public void AddContextInsensitiveActions(ConsoleActionList actionList)
        {
        }

        #endregion
    }
}
