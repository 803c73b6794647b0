#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml.Serialization;
using Melmeto.Diagnostics;
using Microsoft.Exchange.WebServices.Autodiscover;
using Microsoft.Exchange.WebServices.Data;

#endregion

namespace Melmeto.Messaging.Store.E2007
{
    /// <summary>
    ///   Exchange 2007 implementation of <see cref="IExchangeStore" />.
    /// </summary>
    public partial class ExchangeStore : IExchangeStore
    {
        #region  Private Fields and Constants

        /// <summary>
        ///   Identifier of the well known category managed by this store
        /// </summary>
        private static Guid fixedCategoryId = new Guid("ACFAD54A-E39C-428e-A9F3-76528CFB0FEE");

        /// <summary>
        ///   Version of the Exchange Server to which the Melmeto Messaging Store is attempting to connect
        /// </summary>
        private Microsoft.Exchange.WebServices.Data.ExchangeVersion requestedExchangeVersion;

        /// <summary>
        ///   Could be replaced with more concrete class to fit a greater range of Exchange 2007 servers
        /// </summary>
        private ExchangeService exchangeService;

        private XmlSerializer categoriesSerializer;

        /// <summary>
        ///   Exchange Web Services URL
        /// </summary>
        private Uri url;

        /// <summary>
        ///   Credentials to use when sending requests to server
        /// </summary>
        private NetworkCredential credentials;

        #endregion

        #region  Constructors

        /// <summary>
        ///   Initializes a new instance of the ExchangeStore class using default exchange version - Exchange2007_SP1
        /// </summary>
        public ExchangeStore() : this(ExchangeVersion.Exchange2007_SP1)
        {
        }

        /// <summary>
        ///   Initializes a new instance of the ExchangeStore class
        /// </summary>
        /// <param name="requestedVersion">Version of the Exchange Server to which the Melmeto Messaging Store is attempting to connect</param>
        public ExchangeStore(ExchangeVersion requestedVersion)
        {
            //Override for callback handling SSL errors
            ServicePointManager.ServerCertificateValidationCallback =
                delegate(object obj, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
                    { return errors == SslPolicyErrors.None || IgnoreSSLErrors; };

            switch (requestedVersion)
            {
                case ExchangeVersion.Exchange2007_SP1:
                    requestedExchangeVersion = Microsoft.Exchange.WebServices.Data.ExchangeVersion.Exchange2007_SP1;
                    break;
                case ExchangeVersion.Exchange2010:
                    requestedExchangeVersion =
                        Microsoft.Exchange.WebServices.Data.ExchangeVersion.Exchange2010;
                    break;
                default:
                    throw new InvalidOperationException(
                        "The requested Exchange server version is not supported by this provider");
            }
        }

        #endregion

        #region  Public Properties

        /// <summary>
        ///   instructs store implementation whether certificate verification errors should be ignored,
        ///   this is particularly helpful when you are using temporary Exchange self-signed certificates
        /// </summary>
        public bool IgnoreSSLErrors { get; set; }

        #endregion

        #region  Private Methods

        private EmailMessage FindMessage(string subject, DateTime dateSent)
        {
            Microsoft.Exchange.WebServices.Data.ItemView view =
                new Microsoft.Exchange.WebServices.Data.ItemView(int.MaxValue);
            view.PropertySet = new PropertySet(BasePropertySet.IdOnly);
            view.PropertySet.Add(ItemSchema.Subject);
            view.PropertySet.Add(ItemSchema.DateTimeSent);
            view.PropertySet.Add(ItemSchema.Categories);
            view.PropertySet.Add(MelmetoProperties.MelmetoGenerated);

            SearchFilter.SearchFilterCollection filter = new SearchFilter.SearchFilterCollection(LogicalOperator.And);
            if (!string.IsNullOrEmpty(subject))
            {
                filter.Add(new SearchFilter.IsEqualTo(ItemSchema.Subject, subject));
            }

            filter.Add(new SearchFilter.IsGreaterThan(ItemSchema.DateTimeSent, dateSent.Subtract(TimeSpan.FromSeconds(5))));
            filter.Add(new SearchFilter.IsLessThan(ItemSchema.DateTimeSent, dateSent.Add(TimeSpan.FromSeconds(5))));
            return
                FindMessage(
                    exchangeService.FindItems(Microsoft.Exchange.WebServices.Data.WellKnownFolderName.SentItems, filter,
                                              view), dateSent);
        }

        /// <summary>
        /// Finds the message by subject and time as above; with recipients given, a message whose To, Cc or Bcc
        /// holds an address outside them is passed over.
        /// </summary>
        private EmailMessage FindMessage(string subject, DateTime dateSent, ICollection<string> recipients)
        {
            EmailMessage message = FindMessage(subject, dateSent);
            if (message == null || recipients == null || recipients.Count == 0)
            {
                return message;
            }

            HashSet<string> expected = new HashSet<string>(recipients, StringComparer.OrdinalIgnoreCase);
            foreach (EmailAddress address in message.ToRecipients.Concat(message.CcRecipients).Concat(message.BccRecipients))
            {
                if (!expected.Contains(address.Address))
                {
                    return null;
                }
            }
            return message;
        }

        private EmailMessage FindMessage(FindItemsResults<Item> results, DateTime? dateSent)
        {
            EmailMessage returnValue = null;
            if (results != null)
            {
                double timeDelta;
                bool melmetoGenerated;
                foreach (EmailMessage message in results)
                {
                    if (message != null)
                    {
                        timeDelta = 0;
                        if (dateSent.HasValue)
                        {
                            // There may be differences is time zone information where SentDate is read from the mailbox
                            // when converting back to UTC it may cause time difference of several seconds.
                            DateTime sentTimeUtc = message.DateTimeSent.ToUniversalTime();
                            timeDelta = sentTimeUtc.Subtract(dateSent.Value.ToUniversalTime()).TotalSeconds;
                        }

                        // We assume that the message should be no older than a second
                        if (Math.Abs(timeDelta) <= 1)
                        {
                            melmetoGenerated = false;
                            foreach (ExtendedProperty property in message.ExtendedProperties)
                            {
                                if ((property.PropertyDefinition.Equals(MelmetoProperties.MelmetoGenerated)) &&
                                    (bool)property.Value)
                                {
                                    melmetoGenerated = true;
                                    break;
                                }
                            }
                            if (!melmetoGenerated)
                            {
                                returnValue = message;
                            }
                        }
                    }
                }
            }
            return returnValue;
        }

        private EmailMessage FindMessage(string messageId)
        {
            Microsoft.Exchange.WebServices.Data.ItemView view =
                new Microsoft.Exchange.WebServices.Data.ItemView(int.MaxValue);
            view.PropertySet = new PropertySet(BasePropertySet.IdOnly);
            view.PropertySet.Add(ItemSchema.Categories);
            view.PropertySet.Add(EmailMessageSchema.InternetMessageId);

            SearchFilter filter = new SearchFilter.IsEqualTo(EmailMessageSchema.InternetMessageId, messageId);
            return
                FindMessage(
                    exchangeService.FindItems(Microsoft.Exchange.WebServices.Data.WellKnownFolderName.SentItems, filter,
                                              view), null);
        }

        private void UpdateMessageContent(EmailMessage exchangeMessage, string characterSet, byte[] newData,
                                          bool replaceOriginal, string category, Operation operation)
        {
            if (!replaceOriginal)
            {
                if (operation != null)
                {
                    operation.Info(
                        "Original message will be preserved and new message will be generated.");
                }
                exchangeMessage =
                    exchangeMessage.Copy(Microsoft.Exchange.WebServices.Data.WellKnownFolderName.SentItems) as
                    EmailMessage;
                exchangeMessage.SetExtendedProperty(MelmetoProperties.MelmetoGenerated, true);
            }

            exchangeMessage.MimeContent = new MimeContent(characterSet, newData);

            if ((!string.IsNullOrEmpty(category)) && (!exchangeMessage.Categories.Contains(category)))
            {
                if (operation != null)
                {
                    operation.Info(string.Format("Adding specified category <{0}>.", category));
                }
                exchangeMessage.Categories.Add(category);
            }
            try
            {
                if (operation != null)
                {
                    operation.Info("Writing changes back to the Exchange server.");
                }
                exchangeMessage.Update(ConflictResolutionMode.AlwaysOverwrite);
            }
            catch
            {
                if (operation != null)
                {
                    operation.Info("Write failed.");
                }
                if (!replaceOriginal)
                {
                    if (operation != null)
                    {
                        operation.Info("Cleaning copy of the message.");
                    }
                    exchangeMessage.Delete(DeleteMode.HardDelete);
                }
                throw;
            }
        }

        #endregion

        #region  Public Methods

        /// <summary>
        ///   Locate message in Sent Items folder using subject and date as criteria.
        ///   This routine is Exchange Mailbox operation, it may fail for users with Exchange mailboxes over 2 GB.
        ///   Method allows overwriting category name.
        /// </summary>
        /// <param name="emailSubject">Subject of the to be searched message</param>
        /// <param name="dateSent">The send date of the to be searched message</param>
        /// <param name="characterSet">Character set of the stream to write that will be inserted in the message</param>
        /// <param name="newData">New signature data byte array</param>
        /// <param name="replaceOriginal">
        ///   Indicates if message should be duplicated and original kept intact. First option should be used for debugging and second for
        ///   regular signature insertion.
        /// </param>
        /// <param name="category">Category name to set on the message content</param>
        public void UpdateSentItem(string emailSubject, DateTime dateSent, string characterSet, byte[] newData,
                                   bool replaceOriginal, string category)
        {
            UpdateSentItem(emailSubject, dateSent, characterSet, newData, replaceOriginal, category, null);
        }

        /// <summary>
        ///   Locate message in Sent Items folder using subject and date send as criteria.
        ///   This routine is Exchange Mailbox operation, it may fail for users with Exchange mailboxes over 2 GB.
        ///   Method allows overwriting category name. This method provides operation where monitoring can be done
        /// </summary>
        /// <param name="emailSubject">Subject of the to be searched message</param>
        /// <param name="dateSent">The send date of the to be searched message</param>
        /// <param name="characterSet">Character set of the stream to write that will be inserted in the message</param>
        /// <param name="newData">New signature data byte array</param>
        /// <param name="replaceOriginal">
        ///   Indicates if message should be duplicated and original kept intact. First option should be used for debugging and second for
        ///   regular signature insertion.
        /// </param>
        /// <param name="category">Category name to set on the message content</param>
        /// <param name="operation">Operation used to report progress, may be null</param>
        public void UpdateSentItem(string emailSubject, DateTime dateSent, string characterSet, byte[] newData,
                                   bool replaceOriginal, string category, Operation operation)
        {
            EmailMessage exchangeMessage = null;
            try
            {
                if (operation != null)
                {
                    operation.Info(
                        string.Format("Looking in Sent Items folder for message <{0}> sent on <{1}>.", emailSubject,
                                      dateSent.ToString("U")));
                }
                exchangeMessage = FindMessage(emailSubject, dateSent);
                if (exchangeMessage == null)
                {
                    if (operation != null)
                    {
                        operation.Info("Message not found.");
                    }
                    throw new MessageNotFoundException(
                        string.Format("Unable to locate message with subject '{0}' sent on '{1}'.", emailSubject,
                                      dateSent.ToString()));
                }
            }
            catch (Exception exception)
            {
                if (operation != null)
                {
                    operation.Info("Error occured while looking for the message.");
                }
                throw new MessageNotFoundException(exception.Message, exception);
            }

            try
            {
                if (operation != null)
                {
                    operation.Info(
                        string.Format(
                            "Attempting to update message <{0}> sent on <{1}> in  Sent Items folder.", emailSubject,
                            dateSent.ToString("U")));
                }
                UpdateMessageContent(exchangeMessage, characterSet, newData, replaceOriginal, category, operation);
            }
            catch (Exception exception)
            {
                if (operation != null)
                {
                    operation.Info("Update failed. There was an error writing message to the Exchange Store.");
                }
                throw new UnableToUpdateMessageException(exception.Message, exception);
            }
        }

        /// <summary>
        ///   Sets html and plain text signature in Outlook Web Access settings
        /// </summary>
        /// <param name="htmlSignature">HTML signature</param>
        /// <param name="plainTextSignature">Plain text version of the signature</param>
        /// <param name="setAsDefault">Indicates if signature should be set as default for new messages</param>
        /// <summary>
        /// Replaces the content of the user's Sent Items message with the given subject, sent at the given time to
        /// the given recipients, and adds the category. With readFlag set, the updated message shows as unread.
        /// </summary>
        public void UpdateSentItem(string emailSubject, DateTime dateSent, string characterSet, byte[] newData,
                                   bool readFlag, string category, ICollection<string> recipients, Operation operation)
        {
            EmailMessage exchangeMessage = null;
            try
            {
                if (operation != null)
                {
                    operation.Info(
                        string.Format("Looking in Sent Items folder for message <{0}> sent on <{1}>.", emailSubject,
                                      dateSent.ToString("U")));
                }
                exchangeMessage = FindMessage(emailSubject, dateSent, recipients);
                if (exchangeMessage == null)
                {
                    if (operation != null)
                    {
                        operation.Info("Message not found.");
                    }
                    throw new MessageNotFoundException(
                        string.Format("Unable to locate message with subject '{0}' sent on '{1}'.", emailSubject,
                                      dateSent.ToString()));
                }
            }
            catch (Exception exception)
            {
                if (operation != null)
                {
                    operation.Info("Error occured while looking for the message.");
                }
                throw new MessageNotFoundException(exception.Message, exception);
            }

            try
            {
                if (operation != null)
                {
                    operation.Info(
                        string.Format(
                            "Attempting to update message <{0}> sent on <{1}> in  Sent Items folder.", emailSubject,
                            dateSent.ToString("U")));
                }
                exchangeMessage.IsRead = !readFlag;
                UpdateMessageContent(exchangeMessage, characterSet, newData, true, category, operation);
            }
            catch (Exception exception)
            {
                if (operation != null)
                {
                    operation.Info("Update failed. There was an error writing message to the Exchange Store.");
                }
                throw new UnableToUpdateMessageException(exception.Message, exception);
            }
        }

        public void SetOWASignature(string htmlSignature, string plainTextSignature, bool setAsDefault)
        {
            UserConfiguration userConfiguration = UserConfiguration.Bind(ExchangeService, "OWA.UserOptions",
                                                                         Folder.Bind(ExchangeService,
                                                                                     Microsoft.Exchange.WebServices.Data.
                                                                                         WellKnownFolderName.Root).
                                                                             ParentFolderId,
                                                                         UserConfigurationProperties.All);
            userConfiguration.Dictionary["signaturehtml"] = htmlSignature;
            userConfiguration.Dictionary["signaturetext"] = plainTextSignature;
            userConfiguration.Dictionary["autoaddsignature"] = setAsDefault;
            userConfiguration.Update();
        }

        /// <summary>
        ///   Add a settings for custom Category.
        /// </summary>
        /// <param name="categoryName">Name of the category to add</param>
        /// <param name="categoryColor">Category color, one from the list set in Outlook.</param>
        public void AddCategory(string categoryName, int categoryColor)
        {
            if (requestedExchangeVersion < Microsoft.Exchange.WebServices.Data.ExchangeVersion.Exchange2010)
            {
                return;
            }
            UserConfiguration userConfiguration = UserConfiguration.Bind(ExchangeService, "CategoryList",
                                                                         Microsoft.Exchange.WebServices.Data.
                                                                             WellKnownFolderName.Calendar,
                                                                         UserConfigurationProperties.XmlData);

            categories categoryList = null;
            using (MemoryStream memoryStream = new MemoryStream(userConfiguration.XmlData))
            {
                using (StreamReader streamReader = new StreamReader(memoryStream))
                {
                    categoryList = CategoriesSerializer.Deserialize(streamReader) as categories;
                }
            }

            bool changesMade = false;
            if ((categoryList != null) && (categoryList.category != null))
            {
                categoriesCategory existingCategory = null;
                string categoryGuid = string.Format("{{{0}}}", fixedCategoryId.ToString());
                foreach (categoriesCategory category in categoryList.category)
                {
                    if (category.guid.Equals(categoryGuid, StringComparison.InvariantCultureIgnoreCase))
                    {
                        existingCategory = category;
                        break;
                    }
                }

                if (existingCategory == null)
                {
                    existingCategory = new categoriesCategory();
                    existingCategory.name = categoryName;
                    existingCategory.color = categoryColor.ToString();
                    existingCategory.guid = categoryGuid;

                    List<categoriesCategory> categoryListValues =
                        new List<categoriesCategory>(categoryList.category);
                    categoryListValues.Add(existingCategory);

                    categoryList.category = categoryListValues.ToArray();
                    changesMade = true;
                }

                if (existingCategory.name != categoryName)
                {
                    existingCategory.name = categoryName;
                    changesMade = true;
                }
                if (existingCategory.color != categoryColor.ToString())
                {
                    existingCategory.color = categoryColor.ToString();
                    changesMade = true;
                }
                if (changesMade)
                {
                    using (MemoryStream outputStream = new MemoryStream())
                    {
                        using (StreamWriter outputWriter = new StreamWriter(outputStream, new UTF8Encoding(false)))
                        {
                            CategoriesSerializer.Serialize(outputWriter, categoryList);
                        }
                        userConfiguration.XmlData = outputStream.ToArray();
                    }
                    userConfiguration.Update();
                }
            }
        }

        #endregion

        #region  Private Properties

        internal ExchangeService ExchangeService
        {
            get
            {
                if (exchangeService == null)
                {
                    exchangeService = new ExchangeService(requestedExchangeVersion);
                }
                return exchangeService;
            }
        }

        private XmlSerializer CategoriesSerializer
        {
            get
            {
                if (categoriesSerializer == null)
                {
                    categoriesSerializer = new XmlSerializer(typeof (categories));
                }
                return categoriesSerializer;
            }
        }

        #endregion

        #region  Interface properties

        /// <summary>
        ///   Returns the version of Exchange Server specified in the current ExchangeStore instance.
        /// </summary>
        public Version ServerVersion
        {
            get
            {
                if (ExchangeService.ServerInfo != null)
                {
                    return new Version(ExchangeService.ServerInfo.MajorVersion, ExchangeService.ServerInfo.MinorVersion,
                                       ExchangeService.ServerInfo.MajorBuildNumber,
                                       ExchangeService.ServerInfo.MinorBuildNumber);
                }
                return null;
            }
        }

        /// <summary>
        ///   Returns the version of Exchange Server specified in the current ExchangeStore instance.
        /// </summary>
        public ExchangeVersion ExchangeVersion
        {
            get
            {
                Microsoft.Exchange.WebServices.Data.ExchangeVersion exchangeVersion =
                    ExchangeService.RequestedServerVersion;
                switch (exchangeVersion)
                {
                    case Microsoft.Exchange.WebServices.Data.ExchangeVersion.Exchange2007_SP1:
                        return ExchangeVersion.Exchange2007_SP1;
                    case Microsoft.Exchange.WebServices.Data.ExchangeVersion.Exchange2010:
                        return ExchangeVersion.Exchange2010;
                    default:
                        return ExchangeVersion.Exchange2007_SP1;
                }
            }
        }

        /// <summary>
        ///   Gets or sets the used Exchange Web Services URL.
        /// </summary>
        public Uri Url
        {
            get { return ExchangeService.Url; }
            set { ExchangeService.Url = value; }
        }

        /// <summary>
        ///   Sets or re-sets credentials to be used when connecting to the given mailbox.
        ///   If set to null <see cref="ExchangeService.UseDefaultCredentials" />
        ///   flag is set to 'true'
        /// </summary>
        public NetworkCredential Credentials
        {
            get { return credentials; }
            set
            {
                if (value == null)
                {
                    ExchangeService.UseDefaultCredentials = true;
                }
                else
                {
                    ExchangeService.Credentials = value;
                }
                credentials = value;
            }
        }

        /// <summary>
        ///   Gets or sets e-mail address of account to impersonate when connection to the given mailbox
        /// </summary>
        public string ImpersonatedUserEmail
        {
            get
            {
                if ((ExchangeService.ImpersonatedUserId != null) &&
                    (ExchangeService.ImpersonatedUserId.IdType == ConnectingIdType.SmtpAddress))
                {
                    return ExchangeService.ImpersonatedUserId.Id;
                }
                return string.Empty;
            }
            set { ExchangeService.ImpersonatedUserId = new ImpersonatedUserId(ConnectingIdType.SmtpAddress, value); }
        }

        #endregion

        #region  Interface Methods

        /// <summary>
        ///   Connects to the mailbox of the given user using Autodiscover service.
        ///   Connection settings are retrieved automatically using Autodiscover feature
        /// </summary>
        /// <param name="email">Email address of the user's mailbox</param>
        /// <param name="allowRedirects">Indicates whether Autodiscover redirections are allowed</param>
        public void ConnectToMailbox(string email, bool allowRedirects)
        {
            if (!string.IsNullOrEmpty(email) && (Url == null))
            {
                try
                {
                    ExchangeService.AutodiscoverUrl(email,
                                                    delegate(string redirectUrl) { return allowRedirects; });
                    // This seems to be needed to explicitly bind the authentication mechanism as required.
                    try
                    {
                        ExchangeService.GetUserOofSettings(email);
                    }
                    catch
                    {
                    }
                }
                catch (AutodiscoverLocalException ule)
                {
                    throw new ExchangeAutodiscoverException(
                        string.Format(
                            "There was an error determining Exchange server connectivity settings for the mailbox: '{0}'. Please make sure that Autodiscover feature is enabled and configured for the mailbox specified. If you are using temporary SSL certificate please turn option to ignore SSL errors.",
                            email), ule);
                }
                catch (Exception exception)
                {
                    throw new ExchangeConnectionError(
                        string.Format(
                            "Unable to determine Exchange server connectivity settings for the mailbox: '{0}'. Please make sure that Autodiscover feature is enabled and configured for the mailbox specified. Alternatively you can specify Exchange Web Services Url manually.",
                            email), exception);
                }
            }
        }

        #endregion
    }
}
