/*
 * Holds the output of a policy test run as defined properties: the original message, the envelopes
 * that came out, the audit trails per message, and the TestingPipeline. The result owns these
 * objects: the OriginalMessage, Messages and PipelineOutput setters dispose the old value before
 * storing a new one, and Dispose releases all three. Each setter ends with CheckOutputAvailable,
 * and output counts as available only while both the pipeline and the message list are set.
 */
using System;
using System.Collections.Generic;
using Melmeto.Messaging;
using Melmeto.Connectors.MailRules.Resources;
using Melmeto.Connectors.MailRules.Transport;
using Melmeto.PolicyProcessingEngine.Feature;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.Pipeline;

namespace Melmeto.Connectors.MailRules.Features.TestPolicy
{
    public class TestPolicyResult : FeatureOutputParameterBase, ITestPolicyResult
    {
        /// <summary>
        /// Keys under which each value is stored in the base property table.
        /// </summary>
        public static class PropertyNames
        {
            public static readonly string OriginalMessage = "TestPolicyResult.OriginalMessage";
            public static readonly string Messages = "TestPolicyResult.Messages";
            public static readonly string AuditTrails = "TestPolicyResult.AuditTrails";
            public static readonly string PipelineOutput = "TestPolicyResult.PipelineOutput";
        }

        public TestPolicyResult()
            : base()
        {
            this.NoBubbleModify = false;
        }

        /// <summary>
        /// Disposes the Message of every envelope in the current list when that message implements
        /// IDisposable; the list itself is left unchanged.
        /// </summary>
        void DisposeMessages()
        {
            if (this.Messages != null)
                foreach (IEnvelope envelope in this.Messages)
                {
                    IDisposable disposableMessage = envelope.Message as IDisposable;
                    if (disposableMessage != null)
                        disposableMessage.Dispose();
                }
        }

        protected override void DefineProperties()
        {
            base.DefineProperty(PropertyNames.OriginalMessage, typeof(PipelineSubmittedMessage), null);
            // Messages and AuditTrails start as empty collections, OriginalMessage starts as null,
            // and PipelineOutput is given no default.
            base.DefineProperty(PropertyNames.Messages, typeof(List<IEnvelope>), new List<IEnvelope>());
            base.DefineProperty(PropertyNames.AuditTrails, typeof(Dictionary<PipelineSubmittedMessage, List<AuditItem>>), new Dictionary<PipelineSubmittedMessage, List<AuditItem>>());
            base.DefineProperty(PropertyNames.PipelineOutput, typeof(TestingPipeline));
        }

        /// <summary>
        /// Clearing through the setters disposes the current pipeline and messages. An
        /// ObjectDisposedException from objects already released is ignored so the remaining reset
        /// steps still run.
        /// </summary>
        protected override void ResetImpl()
        {
            try
            {
                this.PipelineOutput = null;
            }
            catch (ObjectDisposedException)
            { }

            try
            {
                this.Messages = null;
            }
            catch (ObjectDisposedException)
            { }

            base.ResetImpl();
        }

        /// <summary>
        /// Releases the owned objects only on an explicit dispose that has not already happened;
        /// AuditTrails is not disposed here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!this.Disposed && disposing)
            {
                if (this.OriginalMessage != null)
                    this.OriginalMessage.Dispose();

                if (this.PipelineOutput != null)
                    this.PipelineOutput.Dispose();

                this.DisposeMessages();
            }

            base.Dispose(disposing);
        }

        protected override bool OutputAvailableImpl
        {
            get { return (this.PipelineOutput != null) && (this.Messages != null); }
        }

        public PipelineSubmittedMessage OriginalMessage
        {
            get { return (PipelineSubmittedMessage)base.Properties[PropertyNames.OriginalMessage].Value; }
            set
            {
                // Assigning the instance already stored does nothing, so it is not disposed while
                // still in use.
                if (this.OriginalMessage != value)
                {
                    if (this.OriginalMessage != null)
                        this.OriginalMessage.Dispose();

                    base.Properties[PropertyNames.OriginalMessage].Value = value;
                    base.CheckOutputAvailable();
                }
            }
        }

        public List<IEnvelope> Messages
        {
            get { return (List<IEnvelope>)base.Properties[PropertyNames.Messages].Value; }
            set
            {
                if (value != this.Messages)
                {
                    this.DisposeMessages();
                    base.Properties[PropertyNames.Messages].Value = value;
                    base.CheckOutputAvailable();
                }
            }
        }

        public Dictionary<PipelineSubmittedMessage, List<AuditItem>> AuditTrails
        {
            get { return (Dictionary<PipelineSubmittedMessage,List<AuditItem>>)base.Properties[PropertyNames.AuditTrails].Value; }
            // Unlike the other setters, this one stores the new value without comparing or
            // disposing the old one.
            set
            {
                base.Properties[PropertyNames.AuditTrails].Value = value;
                base.CheckOutputAvailable();
            }
        }
        
        public TestingPipeline PipelineOutput
        {
            get { return (TestingPipeline)base.Properties[PropertyNames.PipelineOutput].Value; }
            set
            {
                if (value != this.PipelineOutput)
                {
                    if (this.PipelineOutput != null)
                        this.PipelineOutput.Dispose();

                    base.Properties[PropertyNames.PipelineOutput].Value = value;
                    base.CheckOutputAvailable();
                }
            }
        }

        /// <summary>
        /// A test result is never reported as modified, and assigned values are discarded.
        /// </summary>
        public override bool Modified 
        { 
            get { return false; } 
            set { } 
        }
    }
}
