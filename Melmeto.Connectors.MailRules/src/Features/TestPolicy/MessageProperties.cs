/*
 * Holds the inputs for a test mail message as a set of named, typed properties kept by the base
 * class, with the validation rule and default for each one. DefineProperties registers every key
 * with its type, default value and validator, and the typed accessors below read and write those
 * same entries by key. Instances are saved and loaded as XML, and XmlSerializer passes the work to
 * the IXmlSerializable methods. CopyTo pushes the values into another IMessageProperties inside
 * one BeginUpdate/EndUpdate batch, so the target raises a single update notification instead of
 * one per field.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Melmeto.Common;
using Melmeto.Common.Extensions;
using Melmeto.Connectors.MailRules.Features.TestPolicy.UI;
using Melmeto.Connectors.MailRules.Resources;
using Melmeto.DirectoryServices;
using Melmeto.Diagnostics;
using Melmeto.Messaging;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.Feature;

namespace Melmeto.Connectors.MailRules.Features.TestPolicy
{
    /// <summary>
    /// Every value is stored in the base Properties collection under a PropertyNames key, so each
    /// accessor only casts the stored object back to its declared type.
    /// </summary>
    [Serializable]
    public class MessageProperties : FeatureInputParameterBase, IMessageProperties, IXmlSerializable
    {
        #region Fields

        /// <summary>
        /// Set only between BeginUpdate and EndUpdate, so the two methods can reject a nested begin
        /// or an unmatched end.
        /// </summary>
        private bool m_Updating;

        #endregion

        #region PropertyNames definition

        /// <summary>
        /// Keys under which DefineProperties registers each value and the typed accessors below
        /// look it up; a key used by an accessor but not registered would fail on lookup.
        /// </summary>
        public static class PropertyNames
        {
            public static readonly string BodyText = "Connectors.MailRules.Features.TestPolicy.MailProperties.BodyText";
            public static readonly string BodyFormat = "Connectors.MailRules.Features.TestPolicy.MailProperties.BodyFormat";
            public static readonly string To = "Connectors.MailRules.Features.TestPolicy.MailProperties.To";
            public static readonly string From = "Connectors.MailRules.Features.TestPolicy.MailProperties.From";
            public static readonly string CC = "Connectors.MailRules.Features.TestPolicy.MailProperties.CC";
            public static readonly string BCC = "Connectors.MailRules.Features.TestPolicy.MailProperties.BCC";
            public static readonly string Subject = "Connectors.MailRules.Features.TestPolicy.MailProperties.Subject";
            public static readonly string Headers = "Connectors.MailRules.Features.TestPolicy.MailProperties.Headers";
            public static readonly string Importance = "Connectors.MailRules.Features.TestPolicy.MailProperties.Importance";
            public static readonly string SecuritySettings = "Connectors.MailRules.Features.TestPolicy.MailProperties.SecuritySettings";
            public static readonly string Sensitivity = "Connectors.MailRules.Features.TestPolicy.MailProperties.Sensitivity";
            public static readonly string RepliesSentTo = "Connectors.MailRules.Features.TestPolicy.MailProperties.RepliesSentTo";
            public static readonly string SendDate = "Connectors.MailRules.Features.TestPolicy.MailProperties.SendDate";
            public static readonly string Attachments = "Connectors.MailRules.Features.TestPolicy.MailProperties.Attachments";
        }

        #endregion

        #region Validation

        /// <summary>
        /// Checks the property's current Value as one address, not the value argument, and returns
        /// Invalid for anything SmtpAddressEntry rejects.
        /// </summary>
        private ValidationResult ValidateEmail(PPEProperty property, string value)
        {
            if (SmtpAddressEntry.IsValidAddress(Convert.ToString(property.Value)))
            {
                return property.CreateValidationResult(Validity.Valid);
            }

            return property.CreateValidationResult(Validity.Invalid);
        }

        private ValidationResult ValidateEmails(PPEProperty property, string value)
        {
            return ValidateAllEmails(property, value);
        }

        /// <summary>
        /// Lets CC and BCC stay empty: a null or empty value is Valid at once, and only a non-empty
        /// list goes on to the per-address check.
        /// </summary>
        private ValidationResult ValidateOptionalEmails(PPEProperty property, string value)
        {
            if (String.IsNullOrEmpty(Convert.ToString(property.Value)))
            {
                return property.CreateValidationResult(Validity.Valid);
            }

            return ValidateAllEmails(property, value);
        }

        private ValidationResult ValidateAllEmails(PPEProperty property, string value)
        {
            Validity validity = Validity.Invalid;
            if (!String.IsNullOrEmpty(Convert.ToString(property.Value)))
            {
                string[] addresses = (property.Value).ToString().Split(new[] { ';' });
                bool success = true;
                
                // Stops at the first address that fails, so one bad entry makes the whole list
                // Invalid.
                foreach (string address in addresses)
                {
                    if (!String.IsNullOrEmpty(address.Trim()) && !SmtpAddressEntry.IsValidAddress(address))
                    {
                        success = false;
                        break;
                    }
                }

                if (success)
                {
                    validity = Validity.Valid;
                }
            }

            return property.CreateValidationResult(validity);
        }

        /// <summary>
        /// Valid only when the passed value is non-empty, so null and "" both give Invalid.
        /// </summary>
        private ValidationResult ValidateString(PPEProperty property, string value)
        {
            Validity validity = Validity.Invalid;
            if (!String.IsNullOrEmpty(value))
            {
                validity = Validity.Valid;
            }
            return property.CreateValidationResult(validity);
        }

        /// <summary>
        /// Gives a missing body format (None) a Warn rather than Invalid, so the message stays
        /// usable with a caution.
        /// </summary>
        private ValidationResult ValidateBodyFormat(PPEProperty property)
        {
            Validity validity = BodyFormat != BodyFormat.None ? Validity.Valid : Validity.Warn;
            return property.CreateValidationResult(validity);
        }

        /// <summary>
        /// Checks every attachment path on disk when validation runs, so a file deleted after it
        /// was added turns the property Invalid. An empty list is Valid.
        /// </summary>
        private ValidationResult ValidateAttachments(PPEProperty property)
        {
            ValidationResult result;
            var missingFiles = new List<string>(Attachments.Count);
            foreach (string path in Attachments)
            {
                if (!File.Exists(path))
                {
                    missingFiles.Add(path);
                }
            }

            if (missingFiles.Count == 0)
            {
                result = property.CreateValidationResult(Validity.Valid);
            }
            else
            {
                // The failure message lists all missing paths, one per line, in the order they
                // appear in Attachments.
                string statusMessage = String.Format(Strings.messageMailPropertiesValidationFailureAttachment, string.Join(Environment.NewLine, missingFiles.ToArray()));
                result = property.CreateValidationResult(Validity.Invalid, statusMessage);
            }

            return result;
        }

        #endregion

        public MessageProperties()
        {
        }

        #region Properties

        /// <summary>
        /// Always reports false and ignores assignments, so this object never shows as having
        /// unsaved changes, even when Load and Save set it.
        /// </summary>
        [XmlIgnore()]
        public override bool Modified
        {
            get { return false; }
            set { }
        }

        public string BodyText
        {
            get { return (string)(Properties[PropertyNames.BodyText].Value); }
            set { Properties[PropertyNames.BodyText].Value = value; }
        }

        public BodyFormat BodyFormat
        {
            get { return (BodyFormat)(Properties[PropertyNames.BodyFormat].Value); }
            set { Properties[PropertyNames.BodyFormat].Value = value; }
        }

        public string To
        {
            get { return (string)(Properties[PropertyNames.To].Value); }
            set { Properties[PropertyNames.To].Value = value; }
        }

        public string From
        {
            get { return (string)(Properties[PropertyNames.From].Value); }
            set { Properties[PropertyNames.From].Value = value; }
        }

        public string CC
        {
            get { return (string)(Properties[PropertyNames.CC].Value); }
            set { Properties[PropertyNames.CC].Value = value; }
        }

        public string BCC
        {
            get { return (string)(Properties[PropertyNames.BCC].Value); }
            set { Properties[PropertyNames.BCC].Value = value; }
        }

        public string Subject
        {
            get { return (string)(Properties[PropertyNames.Subject].Value); }
            set { Properties[PropertyNames.Subject].Value = value; }
        }

        /// <summary>
        /// Has no setter: callers change headers in place through the returned list, which is the
        /// List created in DefineProperties.
        /// </summary>
        public IList<MessageHeader> Headers
        {
            get { return (List<MessageHeader>)(Properties[PropertyNames.Headers].Value); }
        }

        public Importance Importance
        {
            get { return (Importance)(Properties[PropertyNames.Importance].Value); }
            set { Properties[PropertyNames.Importance].Value = value; }
        }

        public Sensitivity Sensitivity
        {
            get { return (Sensitivity)(Properties[PropertyNames.Sensitivity].Value); }
            set { Properties[PropertyNames.Sensitivity].Value = value; }
        }

        public MessageSecurityProperties SecuritySettings
        {
            get { return (MessageSecurityProperties)(Properties[PropertyNames.SecuritySettings].Value); }
            set { Properties[PropertyNames.SecuritySettings].Value = value; }
        }

        public string RepliesSentTo
        {
            get { return (string)(Properties[PropertyNames.RepliesSentTo].Value); }
            set { Properties[PropertyNames.RepliesSentTo].Value = value; }
        }

        public DateTime? SendDate
        {
            get { return (DateTime?)(Properties[PropertyNames.SendDate].Value); }
            set { Properties[PropertyNames.SendDate].Value = value; }
        }

        /// <summary>
        /// Has no setter: the stored value is the BindingList created in DefineProperties, whose
        /// ListChanged handler turns in-place edits into content-change notifications.
        /// </summary>
        public IList<string> Attachments
        {
            get { return (IList<string>)(Properties[PropertyNames.Attachments].Value); }
        }

        #endregion

        #region Static methods

        /// <summary>
        /// An empty file name throws ArgumentNullException just like null, and FileMode.Open throws
        /// if the file does not exist.
        /// </summary>
        public static MessageProperties Load(string filename)
        {
            if (String.IsNullOrEmpty(filename))
            {
                throw new ArgumentNullException("filename");
            }

            using (var stream = new FileStream(filename, FileMode.Open, FileAccess.Read))
            {
                return Load(stream);
            }
        }

        /// <summary>
        /// XmlSerializer calls ReadXml on a new instance, so the values come from the stream over
        /// the defaults set up in DefineProperties. The caller keeps ownership of the stream.
        /// </summary>
        public static MessageProperties Load(Stream messageStream)
        {
            if (messageStream == null)
            {
                throw new ArgumentNullException("messageStream");
            }

            var serializer = new XmlSerializer(typeof(MessageProperties));
            var obj = (MessageProperties)serializer.Deserialize(messageStream);
            obj.Modified = false;

            return obj;
        }

        #endregion

        #region Public member methods

        /// <summary>
        /// Runs the registrations the typed accessors depend on. The validators are closures that
        /// read the typed properties, so they always check the current value rather than the one
        /// present at registration.
        /// </summary>
        protected override void DefineProperties()
        {
            DefineProperty(PropertyNames.BodyText, typeof(string), string.Empty);

            // From defaults to the current user's address on its own; To defaults to the same
            // address with a trailing ';', which ValidateAllEmails skips as an empty entry.
            DefineProperty(PropertyNames.From, typeof(string), GetMyEmail(true),
                           property => ValidateEmail(property, From));

            DefineProperty(PropertyNames.To, typeof(string), GetMyEmail(false),
                           property => ValidateEmails(property, To));

            DefineProperty(PropertyNames.BodyFormat, typeof(BodyFormat), BodyFormat.None,
                           property => ValidateBodyFormat(property));

            DefineProperty(PropertyNames.CC, typeof(string), string.Empty,
                           property => ValidateOptionalEmails(property, CC));

            DefineProperty(PropertyNames.BCC, typeof(string), string.Empty,
                           property => ValidateOptionalEmails(property, BCC));

            DefineProperty(PropertyNames.Headers, typeof(List<MessageHeader>), new List<MessageHeader>());

            DefineProperty(PropertyNames.Importance, typeof(Importance), Messaging.Importance.Normal);

            DefineProperty(PropertyNames.RepliesSentTo, typeof(string), string.Empty);

            DefineProperty(PropertyNames.SecuritySettings, typeof(MessageSecurityProperties), MessageSecurityProperties.Create());

            DefineProperty(PropertyNames.SendDate, typeof(DateTime?), null);

            DefineProperty(PropertyNames.Sensitivity, typeof(Sensitivity), Messaging.Sensitivity.None);

            DefineProperty(PropertyNames.Subject, typeof(string), string.Empty);

            // A BindingList is used so that Add, Remove and Clear raise ListChanged, which is
            // forwarded as FireObjectContentChanged; Headers is a plain List and raises nothing
            // when edited.
            var attachments = new BindingList<string>();
            attachments.ListChanged += (sender, e) => FireObjectContentChanged();

            DefineProperty(PropertyNames.Attachments, typeof(BindingList<string>), attachments,
                           property => ValidateAttachments(property));
        }

        private string GetMyEmail(bool single)
        {
            string email = DeriveMailAddressFromCurrentUser();
            if (!single)
            {
                email += ";";
            }

            return email;
        }

        /// <summary>
        /// Tries the directory mail attribute first, then the first UserPrincipalName value, and
        /// finally builds an address from the directory CN under a fixed domain.
        /// </summary>
        private static string DeriveMailAddressFromCurrentUser()
        {
            string email = string.Empty;
            try
            {
                var properties = new System.Collections.Specialized.StringCollection();
                properties.Add(DirectoryAttributes.UserPrincipalName);
                var me = LocalDirectoryEntry.Me(properties);
                email = me.Mail;
                if (String.IsNullOrEmpty(email))
                {
                    if (me.PropertyValues.ContainsKey(DirectoryAttributes.UserPrincipalName))
                    {
                        object upn = me.PropertyValues[DirectoryAttributes.UserPrincipalName].FirstOrDefault();
                        if (upn != null)
                        {
                            email = upn.ToString();
                        }
                    }

                    if (String.IsNullOrEmpty(email))
                    {
                        // Reached only when both the mail attribute and the UPN are missing or
                        // empty.
                        email = String.Format("{0}@mail.example", me.CN);
                    }
                }
            }
            catch
            {
            }

            return email;
        }

        /// <summary>
        /// Clears everything to empty or neutral values. From and To become empty rather than going
        /// back to the user-derived defaults, and the collections and security settings are cleared
        /// in place, so existing references to them stay valid.
        /// </summary>
        protected override void ResetImpl()
        {
            BodyText = string.Empty;
            From = string.Empty;
            To = string.Empty;
            CC = string.Empty;
            BCC = string.Empty;
            Headers.Clear();
            Importance = Importance.Normal;
            RepliesSentTo = string.Empty;
            SendDate = null;
            Sensitivity = Sensitivity.None;
            Subject = string.Empty;
            SecuritySettings.Reset();
            // Clearing the BindingList raises ListChanged, which fires a content-change
            // notification before the base reset runs.
            Attachments.Clear();

            base.ResetImpl();
        }

        #endregion

        #region IMessageProperties Members

        /// <summary>
        /// Exposes the concrete security settings through the interface type the IMessageProperties
        /// contract requires.
        /// </summary>
        IMessageSecurityProperties IMessageProperties.SecuritySettings
        {
            get { return SecuritySettings; }
        }

        #endregion

        #region IXmlSerializable Members

        /// <summary>
        /// Returns null, as expected for IXmlSerializable implementations that do not publish a
        /// schema.
        /// </summary>
        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Both directions go through the same CustomXmlSerializationHelper type, so the read and
        /// write formats stay matched.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            var helper = new CustomXmlSerializationHelper<MessageProperties>();
            helper.Deserialize(reader, this);
        }

        public void WriteXml(XmlWriter writer)
        {
            var helper = new CustomXmlSerializationHelper<MessageProperties>();
            helper.Serialize(writer, this);
        }

        /// <summary>
        /// FileMode.Create overwrites an existing file; an empty path is rejected like null.
        /// </summary>
        public void Save(string filePath)
        {
            if (String.IsNullOrEmpty(filePath))
            {
                throw new ArgumentNullException("filePath");
            }

            using (var stream = new FileStream(filePath, FileMode.Create, FileAccess.Write))
            {
                Save(stream);
            }
        }

        /// <summary>
        /// Writes XML to the stream but does not close it; the caller disposes it.
        /// </summary>
        public void Save(Stream messageStream)
        {
            if (messageStream == null)
            {
                throw new ArgumentNullException("messageStream");
            }

            var serializer = new XmlSerializer(typeof(MessageProperties));
            serializer.Serialize(messageStream, this);
            this.Modified = false;
        }

        /// <summary>
        /// Uses the target's own batch bracket. The finally block ensures EndUpdate runs, and the
        /// target's single update notification is raised, even if a copy step throws partway.
        /// </summary>
        public void CopyTo(IMessageProperties message)
        {
            if (message == null)
            {
                throw new ArgumentNullException("message");
            }

            message.BeginUpdate();
            try
            {
                message.BCC = this.BCC;
                message.BodyFormat = this.BodyFormat;
                message.BodyText = this.BodyText;
                message.CC = this.CC;
                message.From = this.From;
                // Headers and attachments are copied by clearing the target's existing lists and
                // adding this object's items, not by replacing the list objects.
                IList<MessageHeader> messageHeaders = message.Headers;
                messageHeaders.Clear();
                messageHeaders.AddRange(this.Headers);

                message.Importance = this.Importance;
                message.RepliesSentTo = this.RepliesSentTo;

                // Security settings are copied into the target's existing settings object instead
                // of sharing this instance's one.
                this.SecuritySettings.CopyTo(message.SecuritySettings);

                message.SendDate = this.SendDate;
                message.Sensitivity = this.Sensitivity;
                message.Subject = this.Subject;
                message.To = this.To;

                IList<string> messageAttachments = message.Attachments;
                messageAttachments.Clear();
                messageAttachments.AddRange(this.Attachments);
            }
            finally
            {
                message.EndUpdate();
            }
        }

        /// <summary>
        /// Not re-entrant: a second BeginUpdate before EndUpdate throws. Setting Paused holds
        /// change handling in the base class until EndUpdate.
        /// </summary>
        public void BeginUpdate()
        {
            if (m_Updating)
            {
                throw new InvalidOperationException("Update in progress");
            }

            m_Updating = true;
            Paused = true;
        }

        /// <summary>
        /// Unpauses first and raises one input-updated event before clearing the flag, so a handler
        /// that calls BeginUpdate during that event gets an exception.
        /// </summary>
        public void EndUpdate()
        {
            if (!m_Updating)
            {
                throw new InvalidOperationException("No update in progress");
            }

            Paused = false;
            OnInputUpdated(EventArgs.Empty);
            m_Updating = false;
        }

        #endregion
    }
}
