#region Using
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Melmeto.Messaging;
using Melmeto.Diagnostics;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Connectors.MailRules.Disclaimers;
#endregion //Using

namespace Melmeto.Connectors.MailRules.Transport
{
    /// <summary>
    /// Extends the base Pipeline operand with support for ME specific operations
    /// such as GroupExpansion
    /// </summary>
    public abstract class PipelineMessage : PipelineOperand
    {
        #region Private Fields
        /// <summary>
        /// Only this class can set the envelope, and it is assigned once, in the constructor.
        /// </summary>
        private IEnvelope _envelope;
        #endregion //Private Fields

        #region Constructors
        /// <summary>
        /// Create a new instance of the PipelineMessage.
        /// </summary>
        /// <param name="envelope">Not Null. An Envelope wrapper around the inbound message.</param>
        internal PipelineMessage(IEnvelope envelope) : base()
        {
            // Not checked for null here, though most members dereference Envelope, so callers must
            // pass one.
            Envelope = envelope;
        }
        #endregion //Constructors

        #region Private Methods
        /// <summary>
        /// Chooses the DisplayName layout. NoPolicy applies while no policy is current; otherwise
        /// the policy's UseSenderAsFrom setting picks the mode.
        /// </summary>
        private enum Modes
        {
            UseFrom,
            UseSenderAsFrom,
            NoPolicy
        }

        /// <summary>
        /// Maps the CategorizerSerial of each expanded group member to the address type of the
        /// group it came from. ExpandGroupRecipient fills it and GetAddressType reads it.
        /// </summary>
        private Dictionary<long, AddressType> _groupExpansionInfo = new Dictionary<long, AddressType>();

        /// <summary>
        /// Get the list of mail addresses which were not expanded prior to submission into the pipeline.
        /// </summary>
        /// <param name="mailUser"></param>
        /// <returns></returns>
        public AddressType GetAddressType(MailUser mailUser)
        {
            // Recorded group expansion takes precedence over looking at the message headers.
            if (_groupExpansionInfo.ContainsKey(mailUser.CategorizerSerial))
            {
                return _groupExpansionInfo[mailUser.CategorizerSerial];
            }
            else
            {
                // To is checked before Cc, so an address on both counts as To. An address on
                // neither, such as an envelope-only recipient, counts as Bcc.
                if (Envelope.Message.To.Find(mailUser.MailAddress) != null)
                {
                    return AddressType.To;
                }
                else if (Envelope.Message.Cc.Find(mailUser.MailAddress) != null)
                {
                    return AddressType.Cc;
                }
                else
                {
                    return AddressType.Bcc;
                }
            }
        }

        /// <summary>
        /// Gets the address type - 'To', 'Cc' or 'Bcc' of the specified 'Group' recipient.  Then for each email address
        /// of each group member, add it to a dictionary of group members to compare during policy evaluation
        /// </summary>
        /// <param name="mailUser"></param>
        /// <param name="groupMembers"></param>
        public void ExpandGroupRecipient(MailUser mailUser, IEnumerable<MailUser> groupMembers)
        {
            // Same To-then-Cc-then-Bcc precedence as GetAddressType.
            AddressType addressType;

            //Find out what address type (to, cc etc) the group is, and then cascade this for all 
            //expanded group members
            if (Envelope.Message.To.Find(mailUser.MailAddress) != null)
            {
                addressType = AddressType.To;
            }
            else if (Envelope.Message.Cc.Find(mailUser.MailAddress) != null)
            {
                addressType = AddressType.Cc;
            }
            else
            {
                addressType = AddressType.Bcc;
            }

            // A later expansion overwrites an earlier one for the same serial, so a member of two
            // groups takes the type of the last group expanded. An empty member list records
            // nothing.
            foreach (MailUser member in groupMembers)
            {
                _groupExpansionInfo[member.CategorizerSerial] = addressType;
            }
        }
        #endregion //Private Methods

        #region Internal Properties
        /// <summary>
        /// Gets or sets the current message being processing.  This corresponds to 
        /// one message containing multiple recipients.
        /// </summary>
        public IEnvelope Envelope
        {
            get { return _envelope; }
            private set { _envelope = value; }
        }

        /// <summary>
        /// Gets the from of the inbound message or the sender of the inbound message.
        /// The Fallback mechanism is <mailfrom> <from> <sender>.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                string format = "<{0}> from <{1}>";
                // Blank or postmaster addresses count as absent, so each slot falls back to the
                // other party.
                MailUser sender = MailUser.NullIfBlankEmptyOrPostmaster(Envelope.Sender);
                MailUser from = MailUser.NullIfBlankEmptyOrPostmaster(Envelope.Message.From);

                // Each case picks a format, then the goto shares one string.Format call: {0} is
                // the subject, {1} is from-else-sender, and {2} is sender-else-from.
                switch (UseSenderAsFrom)
                {
                    case Modes.NoPolicy:
                        if (sender != null)
                        {
                            format = "<{0}> from <{1}> sender <{2}>";
                        }

                        goto case Modes.UseFrom;
                    case Modes.UseSenderAsFrom:
                        format = "<{0}> sender <{2}>";

                        goto case Modes.UseFrom;
                    case Modes.UseFrom:
                        // When only one user is known, both slots show that address; when neither
                        // is known, both are empty.
                        return string.Format(format, Envelope.Message.Subject, FallbackDisplayName(from, sender), FallbackDisplayName(sender, from));
                    default:
                        throw new ApplicationException("Unknown mode: " + UseSenderAsFrom);
                }
            }
        }

        private static string FallbackDisplayName(MailUser user, MailUser fallbackUser)
        {
            MailUser candidate = (user ?? fallbackUser);

            string displayName = string.Empty;
            if (candidate != null)
            {
                // Shows only the SMTP address, not the user's display name.
                displayName = candidate.MailAddress.Address;
            }

            return displayName;
        }

        private Modes UseSenderAsFrom
        {
            get
            {
                if (CurrentPolicy == null)
                    return Modes.NoPolicy;

                Disclaimers.Settings settings = CurrentPolicy.Policy.Capability.Settings as Disclaimers.Settings;

                // Only the disclaimer capability has the setting; another capability's policy (image analyzer,
                // auto responder) shows the From.
                if (settings == null || !settings.UseSenderAsFrom)
                    return Modes.UseFrom;

                return Modes.UseSenderAsFrom;
            }
        }
        #endregion //Internal Properties
    }

    /// <summary>
    /// Extends the PipelineMessage with Routed Message specifics
    /// such as OriginalRecipients
    /// </summary>
    public class PipelineRoutedMessage : PipelineMessage
    {
        #region Constructors
        internal PipelineRoutedMessage(IEnvelope envelope) : base(envelope)
        {
        }
        #endregion //Constructors

        #region Public Properties
        /// <summary>
        /// Gets and Sets a dictionary of original recipient information
        /// useful in the policy evaluation step.
        /// </summary>
        public Dictionary<string, MailUser> OriginalRecipients
        {
            get; set;
        }
        #endregion //Public Properties

        #region Protected Properties
        protected override string PipelineSubmissionOperationTitle
        {
            get { return string.Format("Processing Routed Message: {0}", DisplayName); }
        }
        #endregion //Protected Properties
    }

    /// <summary>
    /// Extends the PipelineMessage with Submitted Message specifics
    /// such as BifurcationInstance
    /// </summary>
    public class PipelineSubmittedMessage : PipelineMessage, ICloneable
    {
        #region Constructors
        internal PipelineSubmittedMessage(IEnvelope envelope, long bifurcationInstance) : base(envelope)
        {
            // Zero means the message was not split; the operation title depends on that.
            BifurcationInstance = bifurcationInstance;
            Modified = false;
        }
        #endregion //Constructors

        #region Public Properties
        /// <summary>
        /// Gets and Sets the bifurcation instance. Only messages which are bifurcated have non-zero
        /// values.
        /// </summary>
        public long BifurcationInstance { get; private set; }        

        /// <summary>
        /// Gets and Sets whether the message has been bifurcated
        /// </summary>
        public bool Bifurcated { get; set; }

        /// <summary>
        /// Gets and Sets whether the message has been modified
        /// </summary>
        public bool Modified { get; set; }
        #endregion //Public Properties

        #region Public Methods
        /// <summary>
        /// Overrides the base class to ensure only 10 email addresses make it into the log.
        /// </summary>
        /// <param name="operationMaster">Not Null. Master operation wrapper.</param>
        /// <param name="configurationVersion">Configuration version.</param>
        /// <param name="record">If true then the operation will be recorded in the supplied master operation.</param>
        public override void Start(OperationMaster operationMaster, int configurationVersion, bool record)
        {
            base.Start(operationMaster, configurationVersion, record);

            // At most 10 recipients are logged, followed by "..." when there are more. With 12
            // recipients the line ends "<tenth address>...".
            StringBuilder sb = new StringBuilder();
            
            //Only show the first 10 recipients in the log
            for (int i = 0; i < Math.Min(10, Envelope.Recipients.Count); i++)
            {
                if (i == 0)
                {
                    sb.Append(Envelope.Recipients[i].MailAddress.Address);
                }
                else
                {
                    sb.Append(string.Format(", {0}", Envelope.Recipients[i].MailAddress.Address));
                }
            }

            if (Envelope.Recipients.Count > 10)
            {
                sb.Append("...");
            }

            Operation.Info(string.Format("Message recipients: {0}", sb.ToString()));
        }

        /// <summary>
        /// Overrides the base class to add additional log entries when certain conditions
        /// are met.
        /// </summary>
        public override void Stop()
        {
            if (Operation != null)
            {
                // The note is written only when an Operation exists; base.Stop runs last either
                // way.
                if(PoliciesApplied.Count == 0)
                {
                    Operation.Info("No policies were applied to this message");
                }
            }

            base.Stop();
        }
        #endregion //Public Methods
 
        #region Internal Properties

        /// <summary>
        /// Gets and Sets whether this message has had its headers changed.
        /// </summary>
        public bool Wrapped
        {
            get; set;
        }

        /// <summary>
        /// Gets and Sets a stored exception for transport layer replies.
        /// </summary>
        public Exception Exception
        {
            get; set;
        }
        #endregion //Internal Properties

        #region Protected Properties
        protected override string PipelineSubmissionOperationTitle
        {
            get
            {
                try
                {
                    // Wrapped takes precedence over the split check.
                    if (Wrapped == true)
                        return string.Format("Processing Wrapper Message: {0}", DisplayName);
                    else if (BifurcationInstance == 0)
                        return string.Format("Processing Submitted Message: {0}", DisplayName);

                    return string.Format("Processing Split Message ({0}): {1}", BifurcationInstance, DisplayName);
                }
                catch (Exception)
                {
                    // If DisplayName throws, the title is rebuilt without it, so producing the
                    // title does not fail.
                    if (Wrapped)
                        return "Processing Wrapper Message";
                    else if (BifurcationInstance == 0)
                        return "Processing Submitted Message";

                    return string.Format("Processing Split Message ({0})", BifurcationInstance);
                }
            }
        }
        #endregion //Protected Properties

        #region ICloneable Members

        public object Clone()
        {
            // Envelope must implement ICloneable; otherwise the cast gives null and Clone throws
            // NullReferenceException. Only the envelope and BifurcationInstance carry over.
            // Bifurcated, Modified, Wrapped, Exception and group expansion info start fresh.
            ICloneable envelopeClone = (Envelope as ICloneable);

            PipelineSubmittedMessage result = 
                new PipelineSubmittedMessage(envelopeClone.Clone() as IEnvelope, BifurcationInstance);

            return result;
        }

        #endregion
    }

    /// <summary>
    /// Category for the preview mode
    /// </summary>
    public class PreviewCategorizer : Categorizer
    {
        /// <summary>
        /// Three fixed preview recipients, built once per AppDomain and shared by all instances.
        /// Any other address goes to the base categorizer.
        /// </summary>
        static List<PreviewMailUser> PredefinedUsers;

        static PreviewCategorizer()
        {
            PredefinedUsers = new List<PreviewMailUser>(new PreviewMailUser[] { new KarenGreen(SmtpMailAddress.Create("sales.manager@sample-org.example")), 
                          new GeorgeWrong(SmtpMailAddress.Create("media.buyer@sample-group.example")),
                          new MrCurly(SmtpMailAddress.Create("missing.values@sample-test.example")) });
            
        }

        /// <summary>
        /// Initializes an instance of the PreviewCategorizer class.
        /// </summary>
        public PreviewCategorizer()
        {
        }

        /// <summary>
        /// Resolves the mailUser for the predefined address, and returns the override MailUser.  Returns null if 
        /// no override values exist.
        /// </summary>
        /// <param name="mailUser">Not null.</param>
        /// <returns>MailUser or null.</returns>
        private PreviewMailUser ResolveBuiltInMailUser(MailUser mailUser)
        {
            // Matches on the SMTP address only, ignoring case.
            return PredefinedUsers.Find(delegate(PreviewMailUser user) { return (user.MailAddress.Address.Equals(mailUser.MailAddress.Address, StringComparison.OrdinalIgnoreCase)); });
        }

        //Methods
        /// <summary>
        /// PreviewCategorizer. Performs value lookup on the MailUser over value cache.
        /// </summary>
        /// <param name="mailUser">Not null.</param>
        public override void Categorize(MailUser mailUser)
        {
            if (ResolveBuiltInMailUser(mailUser) == null)
            {
                base.Categorize(mailUser);
            }
            else
            {
                // Predefined users skip real categorization and all get serial 1, so they share
                // one key in group expansion info.
                mailUser.CategorizerSerial = 1;
            }
        }

        /// <summary>
        /// PreviewCategorizer. Gets the value of the property from the preview override values.
        /// </summary>
        /// <param name="mailUser">Not null.</param>
        /// <param name="propertyName">Not null.</param>
        /// <returns>Value</returns>
        public override object GetCachedProperty(MailUser mailUser, string propertyName)
        {
            PreviewMailUser previewUser = ResolveBuiltInMailUser(mailUser);
            if (previewUser == null)
            {
                return base.GetCachedProperty(mailUser, propertyName);
            }
            else
            {
                // An unknown property name returns null for two of the users; the missing-values
                // user echoes the name in braces instead.
                return previewUser.GetProperty(propertyName);
            }
        }
        #region Nested

        /// <summary>
        /// Class for preview email addresses
        /// </summary>
        private abstract class PreviewMailUser : MailUser
        {
            protected internal PreviewMailUser(MailAddress address)
                : base(address)
            {
            }

            /// <summary>
            /// Properties created from the method CreateProperties
            /// </summary>
            protected Dictionary<string, object> properties = null;

            /// <summary>
            /// Methods that creates the properties for this preview address
            /// </summary>
            protected abstract void CreateProperties();

            /// <summary>
            /// Retrieves the property value - null if no match found
            /// </summary>
            /// <param name="propertyName"></param>
            /// <returns></returns>
            public virtual object GetProperty(string propertyName)
            {
                // Properties are built on first lookup and then reused.
                if (properties == null)
                {
                    CreateProperties();
                }

                // The missing-values user overrides GetProperty, so its empty CreateProperties
                // never reaches this line with properties still null.
                if (properties.ContainsKey(propertyName))
                {
                    return properties[propertyName];
                }

                return null;
            }
        }

        /// <summary>
        /// Karen Green's Preview mailbox object
        /// </summary>
        private class KarenGreen : PreviewMailUser
        {
            protected internal KarenGreen(MailAddress address)
                : base(address)
            {
            }

            protected override void CreateProperties()
            {
                // Keys ignore case, so "DisplayName" finds "displayName". Add throws on a
                // duplicate key, so each name must appear once.
                properties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

                properties.Add("title", "Sales Manager");
                properties.Add("department", "Sales");
                properties.Add("description", "Karen is in charge of all sales");
                properties.Add("info", "Updated last week");
                properties.Add("company", "Green Organisation");
                properties.Add("physicalDeliveryOfficeName", "physicalDeliveryOfficeName");
                properties.Add("postalAddress", "postalAddress");
                properties.Add("displayName", "Karen Green");
                properties.Add("givenName", "Karen");
                properties.Add("initials", "");
                properties.Add("sn", "Green");
                properties.Add("mail", "sales.manager@sample-org.example");
                properties.Add("telephoneNumber", "+44 (0) 1632 960 000");
                properties.Add("mobile", "+44 (0) 7700 900000");
                properties.Add("facsimileTelephoneNumber", "+44 (0) 1632 960 000");
                properties.Add("streetAddress", "Suite 15\r\n10 High Street\r\n");
                properties.Add("l", "Sampletown");
                properties.Add("st", "Samplecounty");
                properties.Add("postalCode", "AB1 2CD");
                properties.Add("wWWHomePage", "www.sample-org.example");
                properties.Add("homePhone", "");
                properties.Add("personalTitle", "");
                properties.Add("homePostalAddress", "");
                properties.Add("thumbnailPhoto", Resources.Icons.KarenGreen_ThumbnailPhoto);
                properties.Add("photo", null);
                properties.Add("jpegPhoto", Resources.Icons.KarenGreen_JPEGPhoto);
                properties.Add("thumbnailLogo", null);
                properties.Add("extensionAttribute1", "en-gb");
                properties.Add("c", "GB");
                properties.Add("countryCode", 826);
                properties.Add("postOfficeBox", "P.O. Box 3");
            }
        }

        /// <summary>
        /// George Wrong's Preview mailbox
        /// </summary>
        private class GeorgeWrong : PreviewMailUser
        {
            protected internal GeorgeWrong(MailAddress address)
                : base(address)
            {
            }

            protected override void CreateProperties()
            {
                properties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

                properties.Add("thumbnailPhoto", Resources.Icons.KarenGreen_ThumbnailPhoto);
                properties.Add("photo", null);
                properties.Add("jpegPhoto", Resources.Icons.KarenGreen_JPEGPhoto);
                properties.Add("title", "Media Buyer");
                properties.Add("department", "Marketing");
                properties.Add("description", "George is responsible for negotiating advertising space");
                properties.Add("info", "Updated two weeks ago");
                properties.Add("company", "Sample Group");
                properties.Add("physicalDeliveryOfficeName", "physicalDeliveryOfficeName");
                properties.Add("postalAddress", "postalAddress");
                properties.Add("displayName", "George Wrong");
                properties.Add("givenName", "George");
                properties.Add("initials", "");
                properties.Add("sn", "Wrong");
                properties.Add("mail", "media.buyer@sample-group.example");
                properties.Add("telephoneNumber", "020 123 4567");
                properties.Add("mobile", "020 123 4568");
                properties.Add("facsimileTelephoneNumber", "020 123 4569");
                properties.Add("streetAddress", "Address 1\r\nAddress 2\r\n");
                properties.Add("l", "Town");
                properties.Add("st", "County");
                properties.Add("postalCode", "Zip/Postcode");
                properties.Add("wWWHomePage", "www.sample-group.example");
                properties.Add("homePhone", "");
                properties.Add("personalTitle", "");
                properties.Add("homePostalAddress", "");
                // The indexer replaces the photo values added above; Add would throw
                // ArgumentException for these existing keys.
                properties["thumbnailPhoto"] = Resources.Icons.George_Wrong;
                properties["photo"] = null;
                properties["jpegPhoto"] = Resources.Icons.George_Wrong;
                properties.Add("thumbnailLogo", null);
                properties.Add("extensionAttribute1", "en-gb");
                properties.Add("c", "GB");
                properties.Add("countryCode", 826);
                properties.Add("postOfficeBox", "P.O. Box 3");
            }
        }

        /// <summary>
        /// Class for the preview email address used to test missing values
        /// </summary>
        private class MrCurly : PreviewMailUser
        {
            protected internal MrCurly(MailAddress address)
                : base(address)
            {
            }

            protected override void CreateProperties()
            {
                //No properties to load, as we are testing missing values here
            }

            public override object GetProperty(string propertyName)
            {
                // Every property resolves to its own name in braces, so "title" gives "{title}".
                // Doubled braces are literal braces in string.Format.
                return string.Format("{{{0}}}", propertyName);
            }
        }
        #endregion //Nested
    }

    /// <summary>
    /// Provides the information relating to routed message events.
    /// </summary>
    public class RoutedMessageEventArgs : PipelineSubmissionArgs
    {
        private Agent _agent;
        /// <summary>
        /// Gets the agent that routed the message.
        /// </summary>
        public Agent Agent
        {
            get
            {
                return _agent;
            }

            private set
            {
                _agent = value;
            }
        }


        /// <summary>
        /// The agent is stored as given and can be set only here.
        /// </summary>
        public RoutedMessageEventArgs(Agent agent)
            : base()
        {
            Agent = agent;
        }
    }
}
