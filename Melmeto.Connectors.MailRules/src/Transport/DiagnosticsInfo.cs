using System;

using Microsoft.Exchange.Data.Transport.Smtp;

using Melmeto.Diagnostics;
using Melmeto.Messaging;

namespace Melmeto.Connectors.MailRules.Transport
{
    /// <summary>
    /// Holder class for the diagnostic information generated on the agent.
    /// </summary>
    public class DiagnosticsInfo
    {
        #region s_Empty Field

        /// <summary>
        /// A single shared sentinel. IsEmpty tests for this exact instance, not for null fields.
        /// </summary>
        private static readonly DiagnosticsInfo s_Empty = new DiagnosticsInfo();
        #endregion s_Empty Field

        #region Fields

        private readonly Operation m_DiagnosticOperation;
        private readonly PipelineMessage m_ProcessedMessage;
        private readonly IMessage m_OriginalMessage;

        #endregion Fields

        #region Constructor
        /// <summary>
        /// Used only to build the Empty sentinel. All fields stay null, so ApplyDiagnostic is false
        /// for it.
        /// </summary>
        private DiagnosticsInfo()
        {
            m_DiagnosticOperation = null; 
        }

        public DiagnosticsInfo(Operation diagnosticOperation, PipelineMessage processedMessage)
        {
            // Only diagnosticOperation is checked here. processedMessage and its Envelope are
            // dereferenced below and must also be non-null.
            if (diagnosticOperation == null)
            {
                throw new ArgumentNullException("diagnosticOperation");
            }
            m_DiagnosticOperation = diagnosticOperation;
            m_ProcessedMessage = processedMessage;
            // The clone is taken at construction, so OriginalMessage keeps the message as it stood
            // before rules run. A null message leaves OriginalMessage null, and a clone that is
            // not an IMessage makes the cast throw.
            ICloneable original = processedMessage.Envelope.Message;
            if (original != null)
            {
                m_OriginalMessage = (IMessage)original.Clone();
            }
        }
        #endregion Constructor

        #region ApplyDiagnostic Property
        /// <summary>
        /// Gets whether this instance contains a diagnostic operation (is initialized).
        /// </summary>
        public Boolean ApplyDiagnostic
        {
            get
            {
                // True for every instance made by the public constructor, which rejects a null
                // operation. It is false only for Empty.
                return !(m_DiagnosticOperation == null);
            }
        }
        #endregion ApplyDiagnostic Property

        #region DiagnosticOperation Property
        /// <summary>
        /// Gets the diagnostic information if initialized successfully otherwise null.
        /// </summary>
        public Operation DiagnosticOperation
        {
            get
            {
                return m_DiagnosticOperation;
            }
        }
        #endregion DiagnosticOperation Property
        
        #region ProcessedMessage Property
        /// <summary>
        /// Gets the processed message.
        /// </summary>
        public PipelineMessage ProcessedMessage
        {
            get
            {
                return m_ProcessedMessage;
            }
        }
        #endregion ProcessedMessage Property

        #region OriginalMessage Property
        /// <summary>
        /// Gets the original message (object before applying rules).
        /// </summary>
        public IMessage OriginalMessage
        {
            get
            {
                return m_OriginalMessage;
            }
        } 
        #endregion OriginalMessage Property

        #region IsEmpty Property
        /// <summary>
        /// Gets if this instance does not holds valid diagnostics information
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                // Identity, not content, decides emptiness. A newly constructed instance is never
                // empty.
                return ReferenceEquals(this, Empty);
            }
        }
        #endregion IsEmpty Property

        #region Empty Property
        public static DiagnosticsInfo Empty
        {
            get
            {
                return s_Empty;
            }
        }
        #endregion Empty Property
    }
}
