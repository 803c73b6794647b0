/*
 * Wraps a single IMessage together with delivery metadata: sender, recipients, dates, delivery
 * method, wrap settings and a free-form property bag. Each envelope gets a new GUID string as its
 * id when it is constructed. Recipients and the property bag are created lazily on first access.
 * Clone gives the copy its own message, recipient list and property dictionary, while other
 * members are shared as MemberwiseClone leaves them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Melmeto.IO;
using Melmeto.Messaging;

namespace Melmeto.Connectors.MailRules.Features.TestPolicy
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix", Justification = "This is the corrct suffix")]
    [Serializable()]
    public class Envelope : MailBase<Envelope>, IEnvelope
    {
        #region Members

        private IMessage m_Message;
        private MailUserList m_Recipients;
        private Dictionary<string, object> m_Properties;

        #endregion

        #region Constructors

        /// <summary>
        /// A null message throws ArgumentNullException; otherwise the message is kept by reference,
        /// not copied.
        /// </summary>
        public Envelope(IMessage message)
        {
            if (message == null)
            {
                throw new ArgumentNullException("message");
            }

            EnvelopeId = Guid.NewGuid().ToString();
            this.m_Message = message;
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Creates user lists whose container is this envelope.
        /// </summary>
        protected override MailUserList CreateUserList()
        {
            return MailUserList.Create(this);
        }

        #endregion

        #region Members

        /// <summary>
        /// MemberwiseClone copies all fields shallowly, so reference-typed properties such as
        /// Sender stay shared with the original. Only the message, the To recipient list and the
        /// property dictionary are replaced with copies, the dictionary through a serialization
        /// round trip.
        /// </summary>
        public override Envelope Clone()
        {
            var newEnv = (Envelope)MemberwiseClone();
            newEnv.m_Message = (m_Message as ICloneable).Clone() as IMessage;
            newEnv.m_Recipients = Clone(m_Recipients, AddressType.To);
            newEnv.m_Properties = CloneSerializable<Dictionary<string, object>>(m_Properties);

            return newEnv;
        }

        #endregion

        #region Properties

        public MailUserList Recipients
        {
            get
            {
                // Created on first read as a To-type list, so an envelope whose recipients are
                // never read keeps the field null.
                return m_Recipients ?? (m_Recipients = CreateUserList(AddressType.To));
            }
        }

        public bool Wrapped
        {
            get;
            set;
        }

        public Guid WrapperId
        {
            get;
            set;
        }

        public string WrapBody
        {
            get;
            set;
        }

        public MailUser Sender
        {
            get;
            set;
        }

        public DateTime DateTimeReceived
        {
            get;
            set;
        }

        public Priority DeliveryPriority
        {
            get;
            set;
        }

        public DsnFormatRequested DsnFormatRequested
        {
            get;
            set;
        }

        public string EnvelopeId
        {
            get;
            set;
        }

        public DeliveryMethod InboundDeliveryMethod
        {
            get;
            set;
        }

        /// <summary>
        /// Measured by writing the whole envelope to a NullStream and reading its Length, so every
        /// read does a full write pass and the cost grows with message size.
        /// </summary>
        public long MimeStreamLength
        {
            get
            {
                var nullStream = new NullStream();
                WriteTo(nullStream);
                return nullStream.Length;
            }
        }

        public string OriginalAuthenticator
        {
            get;
            set;
        }

        public string OriginatingDomain
        {
            get;
            set;
        }

        /// <summary>
        /// Created on first access, so an envelope that never uses the bag keeps the field null.
        /// </summary>
        public IDictionary<string, object> Properties
        {
            get
            {
                if (m_Properties == null)
                {
                    m_Properties = new Dictionary<string, Object>();
                }

                return m_Properties;
            }
        }

        public IMessage Message
        {
            get { return m_Message; }
        }

        #endregion

        #region Public Members

        /// <summary>
        /// Builds an envelope from a stream by passing it to the base class's CreateImpl.
        /// </summary>
        public static IEnvelope Create(Stream stream)
        {
            return CreateImpl(stream);
        }

        #endregion
    }
}
