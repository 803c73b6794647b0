/*
 * Connects the mail-rules policies to the processing pipeline. Initialize builds one shared
 * Categorizer from the connector settings and hands it to every policy's capability and to each
 * directory condition. It then initializes the mail-rules conditions and records whether any
 * recipient condition bifurcates or applies only to all users. For each submitted message,
 * PreProcessSubmittedObject categorizes every sender and recipient address, and ApplyPolicy makes
 * sure the user properties the capability needs are loaded before running routed or submitted
 * policy, with special handling for wrapped messages. UnInitialize can dump the categorizer and
 * group caches to files when diagnostics registry values ask for it, then disposes the Categorizer
 * and detaches it from the policies.
 */
using System;
using System.Collections.Generic;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.Pipeline;
using Melmeto.Messaging;
using Melmeto.Connectors.MailRules.Transport;
using Melmeto.DirectoryServices;
using Melmeto.Data.Converters;
using System.IO;
using Melmeto.Connectors.MailRules.Conditions.People;
using Microsoft.Win32;
using Melmeto.Common;

namespace Melmeto.Connectors.MailRules
{
    public class Implementation : ConnectorImplementation
    {
        #region Construction

        public Implementation()
        {
        }

        #endregion

        #region Public Properties

        public static Guid MRDefaultGuid = new Guid("67f3e891-bc84-4b7b-819f-4ef468b8f1a7");

        #endregion 

        #region Private Properties

        /// <summary>
        /// Created in Initialize and set back to null in UnInitialize; between those calls
        /// Categorize and ApplyPolicy read it without a null check.
        /// </summary>
        private Categorizer _categorizer;

        #endregion

        #region Private Static Methods

        /// <summary>
        /// Lazily yields the users whose directory properties a capability needs, chosen by the
        /// flags in requirement. Several flags may be combined, so a user can be yielded more than
        /// once. Under the Sender flag, Sender and From are yielded whether or not they are
        /// resolved; envelope recipients and To and Cc users are yielded only while they have no
        /// DirectoryEntry. Bcc is not consulted. For example, Sender|Cc with two Cc users, one
        /// already resolved, yields Sender, From and the unresolved Cc user.
        /// </summary>
        private static IEnumerable<MailUser> GetApplicableUsers(
            IEnvelope envelope, CategorizeRequirement requirement)
        {
            IMessage message = envelope.Message;

            if ((requirement & CategorizeRequirement.Sender) == CategorizeRequirement.Sender)
            {
                yield return envelope.Sender;
                yield return message.From;
            }

            if ((requirement & CategorizeRequirement.Recipient) == CategorizeRequirement.Recipient)
                foreach (MailUser recipient in envelope.Recipients)
                    if (recipient.DirectoryEntry == null)
                        yield return recipient;

            if ((requirement & CategorizeRequirement.To) == CategorizeRequirement.To)
                foreach (MailUser to in message.To)
                    if (to.DirectoryEntry == null)
                        yield return to;

            if ((requirement & CategorizeRequirement.Cc) == CategorizeRequirement.Cc)
                foreach (MailUser cc in message.Cc)
                    if (cc.DirectoryEntry == null)
                        yield return cc;
        }

        public Categorizer Categorizer
        {
            get { return _categorizer; }
            set { _categorizer = value; }
        }

        /// <summary>
        /// The operand is cast directly, so anything other than a PipelineSubmittedMessage throws
        /// InvalidCastException here; all addresses are categorized before any policy runs.
        /// </summary>
        public override void PreProcessSubmittedObject(PipelineOperand operand, PipelineSubmissionArgs args)
        {
            Categorize(((PipelineSubmittedMessage)operand).Envelope);
        }

        /// <summary>
        /// Dispatches on the type of args. Routed-message args go to ApplyRoutedPolicy, and
        /// submitted-message args go to ApplySubmittedPolicy subject to the wrapping rules below.
        /// Args of any other type get no policy applied.
        /// </summary>
        public override void ApplyPolicy(CapabilityImplementation capabilityImplementation, PipelineOperand operand, PipelineSubmissionArgs args)
        {
            MailRulesCapabilityImplementation mrCapability = capabilityImplementation as MailRulesCapabilityImplementation;

            PipelineSubmittedMessage pipelineSubmittedMessage = operand as PipelineSubmittedMessage;

            // For submitted messages the required user properties are ensured first, before either
            // policy path runs.
            if (pipelineSubmittedMessage != null)
                Categorizer.EnsurePropertiesAvailable(
                    GetApplicableUsers(
                        pipelineSubmittedMessage.Envelope, mrCapability.GetCategorizeRequirements()));

            if (args as RoutedMessageEventArgs != null)
                mrCapability.ApplyRoutedPolicy(
                    operand as PipelineRoutedMessage,
                    args as RoutedMessageEventArgs);

            else if (args as SubmittedMessageEventArgs != null)
            {
                IEnvelope envelope = (operand as PipelineSubmittedMessage).Envelope;
                IManageTransport manageTransport =
                    (args as SubmittedMessageEventArgs).ManageTransport;

                // When this policy is the one that requested wrapping, the envelope is first
                // wrapped through the transport. The policy itself then runs on the wrapped
                // message only if the capability allows it, and the Wrapped flag is cleared
                // afterwards.
                if (envelope.WrapperId == mrCapability.Policy.Id)
                {
                    manageTransport.Wrap(envelope, envelope.WrapBody, envelope.WrapperId);

                    if (capabilityImplementation.ApplyWrappingPolicyToWrappedMessage)
                        mrCapability.ApplySubmittedPolicy(
                            operand as PipelineSubmittedMessage,
                            args as SubmittedMessageEventArgs);

                    (operand as PipelineSubmittedMessage).Envelope.Wrapped = false;
                }
                else
                {
                    // For any other policy, a message still flagged as Wrapped skips submitted
                    // policy entirely.
                    if (!(operand as PipelineSubmittedMessage).Envelope.Wrapped)
                        mrCapability.ApplySubmittedPolicy(
                            operand as PipelineSubmittedMessage,
                            args as SubmittedMessageEventArgs);
                }


            }
        }

        /// <summary>
        /// Assigns the current Categorizer, which may be null, to each DirectoryCondition; other
        /// condition types are left untouched.
        /// </summary>
        private void PropagateCategorizer(IEnumerable<ConditionImplementation> conditionImplementations)
        {
            foreach (ConditionImplementation conditionImplementation in conditionImplementations)
            {
                DirectoryCondition directoryCondition =
                    conditionImplementation as DirectoryCondition;

                if (directoryCondition != null)
                    directoryCondition.Categorizer = Categorizer;
            }
        }

        /// <summary>
        /// Pushes the Categorizer into the exceptions, the conditions and the capability of each
        /// policy. It is called from Initialize with the new instance and from UnInitialize with
        /// null, so the same code both attaches and detaches it.
        /// </summary>
        private void PropagateCategorizer(List<PolicyImplementation> policyImplementations)
        {
            foreach (PolicyImplementation policyImplementation in policyImplementations)
            {
                PropagateCategorizer(policyImplementation.Exceptions);
                PropagateCategorizer(policyImplementation.Conditions);
                (policyImplementation.CapabilityImplementation as MailRulesCapabilityImplementation).Categorizer = this.Categorizer;
            }
        }

        /// <summary>
        /// Set to true by InitializeConditions when any recipient condition has Bifurcate set;
        /// nothing in this class sets it back to false.
        /// </summary>
        public bool HasBifurcatingCondition { get; set; }

        /// <summary>
        /// Set to true when any recipient condition has ApplyOnlyAllUsers set; likewise never reset
        /// in this class.
        /// </summary>
        public bool HasAllRecipientCondition { get; set; }

        /// <summary>
        /// Calls Initialize on every mail-rules condition, and for recipient conditions raises the
        /// two flags from their configuration; conditions of other types are skipped.
        /// </summary>
        private void InitializeConditions(IEnumerable<ConditionImplementation> conditions)
        {
            foreach (ConditionImplementation conditionImplementation in conditions)
            {
                MailRulesConditionImplementation mrConditionImplementation =
                    conditionImplementation as MailRulesConditionImplementation;

                if (mrConditionImplementation != null)
                {
                    mrConditionImplementation.Initialize();

                    Conditions.Recipient.Configuration configuration =
                        conditionImplementation.Configuration as Conditions.Recipient.Configuration;

                    if (configuration != null)
                    {
                        if (configuration.Bifurcate)
                            this.HasBifurcatingCondition = true;

                        if (configuration.ApplyOnlyAllUsers)
                            this.HasAllRecipientCondition = true;
                    }
                }
            }
        }

        private void InitializeConditions(List<PolicyImplementation> policyImplementations)
        {
            foreach (PolicyImplementation policyImplementation in policyImplementations)
            {
                InitializeConditions(policyImplementation.Conditions);
                InitializeConditions(policyImplementation.Exceptions);
            }
        }

        private Settings Settings { get { return this.Connector.Settings as Settings; } }

        /// <summary>
        /// The cache duration setting is multiplied by 60 × 1000 before construction, so a setting
        /// of 5 becomes 300000. The Categorizer must exist before propagation so that policies
        /// receive the new instance rather than null. Conditions are initialized only after they
        /// already hold it.
        /// </summary>
        public override void Initialize(IPolicyProcessor policyProcessor, List<PolicyImplementation> policyImplementations)
        {
            this.Categorizer = 
                new Transport.Categorizer(
                    this.Settings.CategorizerCacheSize, this.Settings.CategorizerCacheDuration * 60 * 1000,
                    policyProcessor.OperationMaster);

            PropagateCategorizer(policyImplementations);
            InitializeConditions(policyImplementations);
        }

        /// <summary>
        /// The categorizer dump runs before Dispose because it writes from the live instance.
        /// Afterwards the field is nulled and propagated, so no policy or directory condition keeps
        /// the disposed Categorizer.
        /// </summary>
        public override void UnInitialize(IPolicyProcessor policyProcessor, List<PolicyImplementation> policyImplementations)
        {
            if (DumpCategorizerCache &&
                this.Categorizer != null)
                this.WriteCategorizerCache();

            if (DumpGroupCache)
                this.WriteDirectoryGroupCache();

            if (Categorizer != null)
                Categorizer.Dispose();

            Categorizer = null;

            PropagateCategorizer(policyImplementations);
        }

        /// <summary>
        /// Writes the static directory group cache to the diagnostics path. I/O and access-denied
        /// failures are logged rather than thrown, so shutdown continues; other exception types
        /// propagate.
        /// </summary>
        private void WriteDirectoryGroupCache()
        {
            String path = this.DumpGroupCachePath;

            try
            {
                DirectoryGroupCache.WriteCache(path);
            }
            catch (IOException ex)
            {
                Log.LogError(ex);
            }
            catch (UnauthorizedAccessException ex)
            {
                Log.LogError(ex);
            }
        }

        /// <summary>
        /// Same handling as the group cache dump, applied to the categorizer's own contents.
        /// </summary>
        private void WriteCategorizerCache()
        {
            String path = this.DumpCategorizerCachePath;
            try
            {
                Categorizer.Write(path);
            }
            catch (IOException ex)
            {
                Log.LogError(ex);
            }
            catch (UnauthorizedAccessException ex)
            {
                Log.LogError(ex);
            }
        }

        /// <summary>
        /// Reads DumpCategorizerCache from the Diagnostics subkey of the read-only local-machine
        /// root, and a missing key or value yields false. Convert.ToBoolean turns a numeric 0 into
        /// false and any non-zero number into true. A string must read True or False, ignoring
        /// case; anything else raises FormatException, which is swallowed, and false is returned.
        /// </summary>
        private static bool DumpCategorizerCache
        {
            get
            {
                Boolean result = false;

                using (RegistryKey localMachineRoot = Information.ReadOnlyLocalMachineRegistryRoot)
                    using (RegistryKey logSubKey = localMachineRoot.OpenSubKey("Diagnostics"))
                    {
                        if (logSubKey != null)
                        {
                            Object value = logSubKey.GetValue("DumpCategorizerCache", 0);

                            try
                            {
                                result = Convert.ToBoolean(value);
                            }
                            catch (FormatException) { }
                            catch (InvalidCastException) { }
                        }
                    }

                return result;
            }
        }

        /// <summary>
        /// Uses the DumpCategorizerCachePath registry value when it is present and non-empty;
        /// otherwise it falls back to Categorizer.log inside the declared Logs function folder.
        /// </summary>
        private String DumpCategorizerCachePath
        {
            get
            {
                String result = null;

                using (RegistryKey localMachineRoot = Information.ReadOnlyLocalMachineRegistryRoot)
                    using (RegistryKey logSubKey = localMachineRoot.OpenSubKey("Diagnostics"))
                    {
                        if (logSubKey != null)
                        {
                            Object value = logSubKey.GetValue("DumpCategorizerCachePath", String.Empty);

                            if (value != null)
                                result = value.ToString();
                        }
                    }

                if (String.IsNullOrEmpty(result))
                    result = System.IO.Path.Combine(
                        this.Settings.ConnectorDeclaration.RootDeclaration.GetFunctionFolder("Logs"),
                        "Categorizer.log");

                return result;
            }
        }

        /// <summary>
        /// Same registry rules as DumpCategorizerCache, applied to the DumpGroupCache value.
        /// </summary>
        private static bool DumpGroupCache
        {
            get
            {
                Boolean result = false;

                using (RegistryKey localMachineRoot = Information.ReadOnlyLocalMachineRegistryRoot)
                    using (RegistryKey logSubKey = localMachineRoot.OpenSubKey("Diagnostics"))
                    {
                        if (logSubKey != null)
                        {
                            Object value = logSubKey.GetValue("DumpGroupCache", 0);

                            try
                            {
                                result = Convert.ToBoolean(value);
                            }
                            catch (FormatException) { }
                            catch (InvalidCastException) { }
                        }
                    }

                return result;
            }
        }

        /// <summary>
        /// Same lookup as DumpCategorizerCachePath, with GroupCache.log as the default file name.
        /// </summary>
        private String DumpGroupCachePath
        {
            get
            {
                String result = null;

                using (RegistryKey localMachineRoot = Information.ReadOnlyLocalMachineRegistryRoot)
                    using (RegistryKey logSubKey = localMachineRoot.OpenSubKey("Diagnostics"))
                    {
                        if (logSubKey != null)
                        {
                            Object value = logSubKey.GetValue("DumpGroupCachePath", String.Empty);

                            if (value != null)
                                result = value.ToString();
                        }
                    }

                if (String.IsNullOrEmpty(result))
                    result = System.IO.Path.Combine(
                        this.Settings.ConnectorDeclaration.RootDeclaration.GetFunctionFolder("Logs"),
                        "GroupCache.log");

                return result;
            }
        }

        #endregion

        #region Overrides
        protected override void DefineProperties()
        {
        }

        public override bool UsesRemotedTestPipeline
        {
            get { return false; }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Passes every address on the envelope to the Categorizer, including Bcc and
        /// already-resolved users, unlike the filtering in GetApplicableUsers. A user appearing in
        /// several lists is passed once for each list.
        /// </summary>
        public void Categorize(IEnvelope envelope)
        {
            Categorizer.Categorize(envelope.Sender);
            Categorizer.Categorize(envelope.Message.From);

            foreach (MailUser recipient in
                envelope.Recipients)
                Categorizer.Categorize(recipient);

            foreach (MailUser recipient in
                envelope.Message.To)
                Categorizer.Categorize(recipient);

            foreach (MailUser recipient in
                envelope.Message.Cc)
                Categorizer.Categorize(recipient);

            foreach (MailUser recipient in
                envelope.Message.Bcc)
                Categorizer.Categorize(recipient);
        }

        /// <summary>
        /// Processes the operand as a submitted message whose consumer is a TestPipelineConsumer
        /// and whose recipient, transport and server handlers are the Test types, so any
        /// bifurcation during the test goes through that consumer.
        /// </summary>
        public override void TestPipeline(IPolicyProcessor policyProcessor, PipelineOperand operand)
        {
            policyProcessor.Process(operand,
                new SubmittedMessageEventArgs(
                    new TestPipelineConsumer(policyProcessor),
                    (operand as PipelineSubmittedMessage),
                    new TestManageRecipients(),
                    new TestManageTransport(),
                    new TestMailServer()));
        }

        /// <summary>
        /// Records the exception, which may be null, on the message before the base post-processing
        /// runs.
        /// </summary>
        public override void PostProcessSubmittedObject(PipelineOperand operand, PipelineSubmissionArgs args, Exception e)
        {
            (operand as PipelineSubmittedMessage).Exception = e;

            base.PostProcessSubmittedObject(operand, args, e);
        }

        #endregion
    }
}
