#region Using
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Exchange.Data;
using Microsoft.Exchange.Data.Common;
using Microsoft.Exchange.Data.Mime;
using Microsoft.Exchange.Data.Transport;
using Microsoft.Exchange.Data.Transport.Email;
using Melmeto.Connectors.MailRules.Features.StoreUpdate;
using Melmeto.Messaging.Transport.E2007;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Connectors.MailRules.Transport;
using Melmeto.DirectoryServices;
using System.Globalization;
#endregion //Using


namespace Melmeto.Connectors.MailRules.Exchange
{

    /// <summary>
    /// Static helpers for the Exchange transport add-on. They build and tag system-generated
    /// notices, hash message bodies for later comparison, edit root-part MIME headers, and save
    /// copies of messages for the sent-items update feature.
    /// </summary>
    public static class MailHelper
    {
        /// <summary>
        /// FindFeature compares this against each feature's declaration Id, so it must equal the Id
        /// declared for the sent-items update feature.
        /// </summary>
        private static Guid sentItemsUpdateFeatureId = new Guid("A8714075-A24C-40a8-8BB1-C8549BDE16D7");

        /// <summary>
        /// Marker header on notices this add-on creates. IsSystemGeneratedMessage checks only
        /// whether the header is present, never its value.
        /// </summary>
        public const string HeaderMailRulesGenerated = "X-MELMETO-MD-GENERATED";

        public static Message CreateSystemGeneratedMessage(Melmeto.Messaging.BodyFormat format, Melmeto.Messaging.MailUser sender)
        {
            // Defaults the body encoding to UTF-8.
            return CreateSystemGeneratedMessage(format, sender, Encoding.UTF8);
        }

        public static Message CreateSystemGeneratedMessage(Melmeto.Messaging.BodyFormat format, Melmeto.Messaging.MailUser sender, Encoding bodyEncoding)
        {
            // The cast throws InvalidCastException unless the factory instance returns a Message.
            return (Message)CreateSystemGeneratedMessage(format, sender, bodyEncoding, MessageFactory.Instance);
        }

        public static Melmeto.Messaging.IMessage CreateSystemGeneratedMessage(Melmeto.Messaging.BodyFormat format, Melmeto.Messaging.MailUser sender, Encoding bodyEncoding, Melmeto.Messaging.IMessageFactory factory)
        {
            if (bodyEncoding == null)
            {
                throw new ArgumentNullException("bodyEncoding");
            }

            if (factory == null)
            {
                throw new ArgumentNullException("factory");
            }

            Type bodyFormatType = typeof(Melmeto.Messaging.BodyFormat);

            // Enum.IsDefined rejects integers cast to the enum that the compiler would accept,
            // e.g. (BodyFormat)99, before the factory sees them. The sender is not checked and is
            // assigned as given, null included.
            if (!Enum.IsDefined(bodyFormatType, format))
            {
                throw new System.ComponentModel.InvalidEnumArgumentException("format", (int)format, bodyFormatType);
            }

            Melmeto.Messaging.IMessage message = factory.CreateMessage(format, bodyEncoding);

            message.From = sender;

            // Tagging is the last step, so every message returned here carries the marker that
            // IsSystemGeneratedMessage looks for.
            AddSystemGeneratedHeader(message);

            return message;
        }

        public static void AddSystemGeneratedHeader(Melmeto.Messaging.IMessage message)
        {
            // Removing first means repeated calls leave exactly one marker header rather than
            // duplicates. Convert.ToString(true) gives "True".
            message.Headers.Remove(HeaderMailRulesGenerated);
            message.Headers.Add(HeaderMailRulesGenerated, Convert.ToString(true));
        }

        /// <summary>
        /// Get the system sender address with the nickname set to the Product Adaptor Type name.
        /// </summary>
        /// <param name="connector">Reference to the current connector</param>
        /// <returns></returns>
        public static Melmeto.Messaging.MailUser GetSystemSender(Melmeto.PolicyProcessingEngine.Connector connector)
        {
            // Every link of the declaration chain is dereferenced, so connector and its
            // declarations must be non-null here.
            return GetSystemSender(connector, connector.Declaration.RootDeclaration.ProductAdaptorDeclaration.ProductAdaptor.ProductName);
        }

        /// <summary>
        /// Gets the system sender using the specified display name.
        /// </summary>
        /// <param name="connector">Current connector</param>
        /// <param name="displayName">Display name to use for sender</param>
        /// <returns>MailUser</returns>
        public static Melmeto.Messaging.MailUser GetSystemSender(Melmeto.PolicyProcessingEngine.Connector connector, string displayName)
        {
            // An empty display name is reported as ArgumentNullException too, not
            // ArgumentException.
            if (string.IsNullOrEmpty(displayName))
            {
                throw new ArgumentNullException("displayName");
            }

            //try and get the domain from the admin contact email address - if this is not found, fall back to the default domain
            //so the SMTP address can be generated automatically.
            string senderDomain = GetSystemSenderDomain(connector);

            Melmeto.Messaging.MailAddress senderAddress = Melmeto.Messaging.SmtpMailAddress.Create(string.Format("{0}@{1}",
                connector.MelmetoConfiguration.Declaration.ProductAdaptorDeclaration.ProductAdaptor.SystemSender, senderDomain), displayName);

            return Melmeto.Messaging.MailUser.Create(senderAddress);

        }


        /// <summary>
        /// Gets the domain name for the system email address
        /// </summary>
        /// <param name="connector">Active connector</param>
        /// <returns>A string containing the email suffix of the system admin contact; falls back to a default domain if not found</returns>
        public static string GetSystemSenderDomain(Melmeto.PolicyProcessingEngine.Connector connector)
        {
            // Fallback used when connector is null, the admin contact has no mailbox, or the
            // mailbox's mail value has no '@'.
            string senderDomain = "mailrules.example";

            if (connector != null)
            {
                //Get the admin contact email address
                AdminContact adminContact = connector.MelmetoConfiguration.ConfigurationSettings.AdminContact;

                LocalDirectoryEntry adminMailbox = adminContact.Mailbox;
                // Only the mailbox is null-checked; the admin contact and the mailbox's Mail value
                // must be present.
                if (adminMailbox != null)
                {
                    //Get the AD Email
                    int atIndex = adminMailbox.Mail.IndexOf('@');
                    //If we have a valid email address then extract the suffix
                    if (atIndex != -1)
                    {
                        senderDomain = adminMailbox.Mail.Substring(atIndex + 1);
                    }
                }
            }
            return senderDomain;
        }

        /// <summary>
        /// Checks whether a message contains a specific header
        /// </summary>
        /// <param name="message">EmailMessage object containing header to check</param>
        /// <param name="headerName">Name of header to find</param>
        /// <returns>True if the header is found.  False otherwise</returns>
        public static bool ContainsHeader(EmailMessage message, string headerName)
        {
            // Only root-part headers are searched; a header inside a nested or embedded part does
            // not count.
            return (message.MimeDocument.RootPart.Headers.FindFirst(headerName) != null);
        }


        /// <summary>
        /// Checks whether a message is a system generated message - i.e. has the X-MELMETO-MD-GENERATED header or is flagged as a system message
        /// </summary>
        /// <param name="message">EmailMessage object to test</param>
        /// <returns>True if the message is system generated, false otherwise</returns>
        public static bool IsSystemGeneratedMessage(EmailMessage message)
        {
            // A null message counts as system generated, so callers that skip system messages skip
            // null rather than fail. Exchange's own system-message flag is checked before the
            // header.
            if (message == null || message.IsSystemMessage)
            {
                return true;
            }

            if (ContainsHeader(message, HeaderMailRulesGenerated))
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// Determines if the  sent items update feature is enabled in config
        /// </summary>
        /// <param name="connector"></param>
        /// <returns></returns>
        public static bool SentItemsFeatureEnabled(Connector connector)
        {
            // The feature is looked up on every call; a connector without it reports the feature
            // as off.
            Melmeto.PolicyProcessingEngine.Feature.Feature sentItemsFeature = FindFeature(connector, sentItemsUpdateFeatureId);
            if (sentItemsFeature != null)
            {
                Configuration sentItemsFeatureConfiguration =
                    sentItemsFeature.Configuration as Configuration;

                return sentItemsFeatureConfiguration.FeatureSettings.Enabled;
            }

            return false;
        }

        /// <summary>
        /// Adds a hash of the message content as a header for later validation
        /// </summary>
        /// <param name="message">Message to which the header should be added</param>
        /// <param name="headerName">Name of header to add (will be recreated if already present)</param>
        public static void AddMessageHashHeader(Melmeto.Messaging.IMessage message, string headerName)
        {
            if (message == null)
            {
                throw new ArgumentNullException("message");
            }

            if (string.IsNullOrEmpty(headerName))
            {
                throw new ArgumentNullException("headerName");
            }

            //Calculate the hash for the message
            string messageHash = ComputeMessageHash(message);

            //Remove any existing header, then add the header with the hash value
            message.Headers.Remove(headerName);
            // The hash covers only the body content stream, so adding this header does not change
            // the value ValidateMessageHashHeader recomputes.
            message.Headers.Add(headerName, messageHash);
        }

        /// <summary>
        /// Validates an existing message hash header
        /// </summary>
        /// <param name="message">Message containing the hash header</param>
        /// <param name="headerName">Name of hash header</param>
        /// <returns>True if the header is present, and the hash value matches the message</returns>
        public static bool ValidateMessageHashHeader(Melmeto.Messaging.IMessage message, string headerName)
        {
            if (message == null)
            {
                throw new ArgumentNullException("message");
            }

            if (string.IsNullOrEmpty(headerName))
            {
                throw new ArgumentNullException("headerName");
            }

            //Return false if the hash header is not found
            bool isSameMessage = false;

            // A missing or empty header yields false rather than an exception.
            string existingHash = message.Headers.Get(headerName);

            if (!string.IsNullOrEmpty(existingHash))
            {
                // The comparison is ordinal because Base64 is case-sensitive. Any change to the
                // body after AddMessageHashHeader makes the result false; header-only changes do
                // not.
                string messageHash = ComputeMessageHash(message);

                //Consider the message the same if the hashes are the same
                isSameMessage = string.Equals(existingHash, messageHash, StringComparison.Ordinal);
            }

            return isSameMessage;
        }

        /// <summary>
        /// Adds an existing message as an embedded message attachment
        /// </summary>
        /// <param name="mainMessage">Message into which the message will be added as an attachment</param>
        /// <param name="attachmentMessage">Message to be added as an attachment</param>
        public static void AddMessageAsAttachment(Melmeto.Messaging.IMessage mainMessage, Melmeto.Messaging.IMessage attachmentMessage)
        {
            // The attachment is named after the embedded message's subject; message/rfc822 is the
            // MIME type for an embedded message.
            Melmeto.Messaging.IAttachment attachment = mainMessage.CreateAttachment(attachmentMessage.Subject, "message/rfc822");

            attachment.EmbeddedMessage = attachmentMessage;

            mainMessage.Attachments.Add(attachment);
        }

        /// <summary>
        /// Computes a SHA1 hash of the message body content and returns it as a base64 encoded string
        /// </summary>
        /// <param name="message">Message to hash</param>
        /// <returns>Base64 encoded hash</returns>
        private static string ComputeMessageHash(Melmeto.Messaging.IMessage message)
        {
            // With no name, HashAlgorithm.Create() returns the framework default, SHA1 on .NET
            // Framework. The add and validate sides share this method, so changing the algorithm
            // invalidates every hash already stored.
            using (HashAlgorithm hashAlgorithm = HashAlgorithm.Create())
            {
                // Only the body content stream is hashed; headers never affect the result.
                using (Stream stream = message.Body.ContentReadStream.GetReadOnly())
                {
                    byte[] hash = hashAlgorithm.ComputeHash(stream);
                    // A SHA1 digest is 20 bytes, which Base64-encodes to 28 characters.
                    return Convert.ToBase64String(hash);
                }
            }
        }

        private static Melmeto.PolicyProcessingEngine.Feature.Feature FindFeature(
            Connector connector, Guid featureId)
        {
            // Linear scan where the first matching declaration Id wins. Null means no such
            // feature, and callers treat that as disabled.
            foreach (Melmeto.PolicyProcessingEngine.Feature.Feature feature
                in connector.Features)
            {
                if (feature.Declaration.Id.Equals(featureId))
                {
                    return feature;
                }
            }

            return null;
        }

        #region Extension Methods

        #region EmailMessage

        /// <summary>
        /// Removes all mime headers by name and adds a new header with the specified value.
        /// </summary>
        /// <param name="message">Message</param>
        /// <param name="headerName">Header name to find</param>
        /// <param name="headerValue">New header value</param>
        /// <returns>Updated/new header</returns>
        public static Header AddReplaceHeader(this EmailMessage message, string headerName, string headerValue)
        {
            // The removal must come first. Otherwise AddHeader would find the old header and
            // append to it with ';' instead of replacing it.
            RemoveHeader(message, headerName);
            return AddHeader(message, headerName, headerValue);
        }

        /// <summary>
        /// Finds and removes all mime headers by name.
        /// </summary>
        /// <param name="message">Message</param>
        /// <param name="headerName">Header name to find</param>
        public static void RemoveHeader(this EmailMessage message, string headerName)
        {
            // Removes every root-part header with that name, not just the first.
            message.MimeDocument.RootPart.Headers.RemoveAll(headerName);
        }

        /// <summary>
        /// Adds new header using specified header name and value. If header already exists
        /// header value is appended using semicolon separator
        /// </summary>
        /// <param name="message">Message</param>
        /// <param name="headerName">New header name</param>
        /// <param name="headerValue">New header value</param>
        /// <returns>Updated/new header</returns>
        public static Header AddHeader(this EmailMessage message, string headerName, string headerValue)
        {
            // ';' is the default separator.
            return AddHeader(message, headerName, headerValue, ';');
        }

        /// <summary>
        /// Adds new header using specified header name and value. If header already exists
        /// header value is appended using specified separator
        /// </summary>
        /// <param name="message">Message</param>
        /// <param name="headerName">New header name</param>
        /// <param name="headerValue">New header value</param>
        /// <param name="separator">Separator</param>
        /// <returns>Updated/new header</returns>
        public static Header AddHeader(this EmailMessage message, string headerName, string headerValue, char separator)
        {
            // Only the first header of that name is extended; later duplicates stay as they were.
            // For example, existing "a" plus "b" gives "a;b".
            Header headerFound = message.MimeDocument.RootPart.Headers.FindFirst(headerName);

            if (headerFound != null)
            {
                // add header value to the end of existing value
                headerFound.Value = String.Format("{0}{1}{2}",
                    headerFound.Value, separator, headerValue);
            }
            else
            {
                //Create header
                headerFound = Header.Create(headerName);
                headerFound.Value = headerValue;
                // A new header goes at the end of the root part's header list.
                message.MimeDocument.RootPart.Headers.AppendChild(headerFound);
            }

            return headerFound;
        }

        /// <summary>
        /// Finds exising header by name in header collection.
        /// </summary>
        /// <param name="message">Message to find header in</param>
        /// <param name="headerName">Header name to find</param>
        /// <returns>Header found. Null if if has not been found.</returns>
        public static Header FindHeader(this EmailMessage message, string headerName)
        {
            if (message.MimeDocument.RootPart.Headers == null)
            {
                throw new ArgumentNullException("headers");
            }

            try
            {
                // A parse failure is reported as not found rather than propagated, so callers only
                // need a null check.
                Header headerFound = message.MimeDocument.RootPart.Headers.FindFirst(headerName); // will throw error in case of X500 headers
                if (headerFound != null)
                {
                    return headerFound;
                }
            }
            catch (ExchangeDataException)
            {
                return null;
            }

            return null;
        }

        #endregion

        #endregion

        /// <summary>
        /// Add an email to Store Update's SubmissionPath for it to be bifurcated for
        /// sent items folder update
        /// </summary>
        /// <param name="connector">The connector containing the store update feature</param>
        /// <param name="mailItem">Email to add for sent items update</param>
        /// <param name="bifurcationInstance"></param>
        internal static void SubmitToSentItemsFeature(Connector connector, MailItem mailItem, long bifurcationInstance)
        {
            // Does nothing unless the feature exists, its configuration is the expected type, and
            // it is enabled.
            Melmeto.PolicyProcessingEngine.Feature.Feature sentItemsFeature = FindFeature(connector, sentItemsUpdateFeatureId);
            if (sentItemsFeature != null)
            {
                Configuration sentItemsFeatureConfiguration =
                    sentItemsFeature.Configuration as Configuration;

                if (sentItemsFeatureConfiguration != null && sentItemsFeatureConfiguration.FeatureSettings.Enabled)
                {

                    // add X-MELMETO-MD-BIFURCATION-INSTANCE header
                    Header header = Header.Create("X-MELMETO-MD-BIFURCATION-INSTANCE");
                    // Unlike the BCC header below, this header stays on the in-flight message
                    // after the copy is written.
                    header.Value = bifurcationInstance.ToString();
                    mailItem.Message.MimeDocument.RootPart.Headers.AppendChild(header);

                    // Add the stored BCC recipients as a temporary header for the saved copy
                    bool removedBccHeader = false;
                    // The BCC list comes from the mail item's properties under the same name. It
                    // is written as a header only for the saved copy.
                    if (mailItem.Properties.ContainsKey("X-MELMETO-MD-BCC"))
                    {
                        List<string> CurrentBcc =
                            mailItem.Properties["X-MELMETO-MD-BCC"] as List<string>;

                        if(CurrentBcc != null && CurrentBcc.Count > 0)
                        {
                            StringBuilder mergedBcc = new StringBuilder();
                            foreach (string recipient in CurrentBcc)
                            {
                                if(mergedBcc.Length > 0)
                                {
                                    mergedBcc.Append(",");
                                }

                                mergedBcc.Append(recipient);
                            }

                            header = Header.Create("X-MELMETO-MD-BCC");
                            header.Value = mergedBcc.ToString();
                            mailItem.Message.MimeDocument.RootPart.Headers.AppendChild(header);

                            // Removal happens afterwards only when this call added the header.
                            // RemoveAll then drops every header with that name.
                            removedBccHeader = true;
                        }
                    }

                    //Save the MIME message
                    string filePath = Path.Combine(sentItemsFeatureConfiguration.FeatureSettings.CacheFolder, string.Format("{0}.eml", Guid.NewGuid().ToString()));
                    //Save the MIME message that the Sent Items Processing Agent will use
                    try
                    {
                        using (FileStream stream = new FileStream(filePath, FileMode.Create, FileAccess.ReadWrite, FileShare.Write))
                        {
                            // Each call writes a separate file named by a fresh GUID in the cache
                            // folder. Header encoding uses UTF-8 and the current culture's name.
                            EncodingOptions headerEncodingOptions;
                            headerEncodingOptions = new EncodingOptions(Encoding.UTF8.WebName,
                                                                        CultureInfo.CurrentCulture.Name,
                                                                        EncodingFlags.None);

                            // The document is written as it stands, including the headers appended
                            // above.
                            mailItem.Message.MimeDocument.WriteTo(stream, headerEncodingOptions, null);
                            stream.Flush();
                            stream.Close();
                        }
                    }
                    finally
                    {
                        if (removedBccHeader)
                        {
                            // Removing after the write means the saved copy keeps the BCC list
                            // while the message continuing through transport does not.
                            mailItem.Message.MimeDocument.RootPart.Headers.RemoveAll("X-MELMETO-MD-BCC");
                        }
                    }
                }
            }
        }
    }
}
