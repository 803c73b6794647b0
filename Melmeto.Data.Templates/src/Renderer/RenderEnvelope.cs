/*
 * Provides a message envelope for rendering when no real delivery is in progress. Factory methods
 * build it from a user DN, a directory entry, an address, a mail user or a message, and each path
 * ends by setting Sender, plus Message for the message path. Every other member returns a fixed or
 * freshly made value, and setters discard what they are given.
 */
using System;
using Melmeto.Messaging;
using System.IO;
using System.Collections.Generic;
using System.Reflection;

namespace Melmeto.Data.Templates.Renderer
{
    public sealed class RenderEnvelope : IEnvelope
    {
        private RenderEnvelope()
        {
        }

        /// <summary>
        /// A null or empty userDn gives a sender with no directory entry, and usedProperties is
        /// then never read.
        /// </summary>
        public static IEnvelope CreateEnvelope(string userDn, List<PropertyInfo> usedProperties)
        {
            DirectoryServices.LocalDirectoryEntry lde = null;
            if (!string.IsNullOrEmpty(userDn))
            {
                List<string> fieldlist = new List<string>();
                foreach (PropertyInfo propInfo in usedProperties)
                {
                    string adFieldName = RenderPropertiesHelpers.GetADFieldFrom(propInfo);
                    // Each directory field name is requested once, and properties with no AD field
                    // name are skipped.
                    if (!string.IsNullOrEmpty(adFieldName) && !fieldlist.Contains(adFieldName))
                    {
                        fieldlist.Add(adFieldName);
                    }
                }
                lde = DirectoryServices.LocalDirectoryEntry.Create(userDn, fieldlist.ToArray()); ;
            }
            return CreateEnvelope(lde);
        }


        public static IEnvelope CreateEnvelope(DirectoryServices.LocalDirectoryEntry userLde)
        {
            // The sender is a placeholder with an empty SMTP address; only the directory entry
            // carries user data.
            MailUser mailUser = MailUser.Create(new SmtpMailAddress(string.Empty), string.Empty);
            mailUser.DirectoryEntry = userLde;
            return CreateEnvelope(mailUser);
        }

        public static IEnvelope CreateEnvelope(MailAddress smtpAddress)
        {
            // Unlike the directory-entry path, this one passes null rather than an empty string as
            // the second argument.
            return CreateEnvelope(MailUser.Create(smtpAddress, null));
        }

        public static IEnvelope CreateEnvelope(MailUser mailUser)
        {
            return new RenderEnvelope() { Sender = mailUser };
        }

        public static IEnvelope CreateEnvelope(IMessage message)
        {
            // Sender is read from the message once, here; a later change to the message's sender
            // is not seen.
            return new RenderEnvelope() { Message = message, Sender = message.Sender };
        }

        #region IEnvelope Members

        public MailUserList Recipients {
            get
            {
                // Null, not an empty list, so callers must check before enumerating.
                return null;
            }
        }

        public MailUser Sender
        {
            get; set;
        }

        public DateTime DateTimeReceived
        {
            get
            {                 
                // Each read returns the current local time, so two reads can differ.
                return DateTime.Now;
            }
        }

        public Melmeto.Messaging.Priority DeliveryPriority
        {
            get
            {
                return Priority.Normal;
            }
            set
            {}
        }

        public DsnFormatRequested DsnFormatRequested
        {
            get
            {
                return DsnFormatRequested.AllAddresses;
            }
            set
            {}
        }

        public string EnvelopeId
        {
            get
            {
                return null;
            }
            set
            {}
        }

        public DeliveryMethod InboundDeliveryMethod
        {
            get { return DeliveryMethod.Unsupported; }
        }

        public long MimeStreamLength
        {
            get { return 0; }
        }

        public string OriginalAuthenticator
        {
            get
            {
                return null;
            }
            set
            {}
        }

        public string OriginatingDomain
        {
            get
            {
                return null;
            }
        }

        public System.Collections.Generic.IDictionary<string, object> Properties
        {
            get {
                return null;
            }
        }

        public bool Wrapped
        {
            get { 
                return false;
            }
            set
            {}
        }

        public Guid WrapperId
        {
            get
            {
                // Each read returns a new Guid, so the value is never the same twice and the
                // setter has no effect.
                return Guid.NewGuid();
            }
            set
            {}
        }

        public string WrapBody
        {
            get
            {
                return null;
            }
            set
            {}
        }

        public IMessage Message
        {
            get; set;
        }

        #endregion

        /// <summary>
        /// Writes nothing, so the stream is left unchanged.
        /// </summary>
        public void WriteTo(Stream stream)
        {
            return;
        }              
    }
}
