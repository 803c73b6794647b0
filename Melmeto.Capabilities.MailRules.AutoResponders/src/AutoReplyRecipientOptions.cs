/*
 * Holds who receives an auto-reply: flags for the original sender and the original recipients,
 * plus To, CC and BCC address strings. All five properties start as false or empty and none has a
 * validator. So any combination, even one that names no recipient, passes validation here. Like
 * the other children, it is owned by an AutoReplyOptions and passes cached-property requests on,
 * typed to AutoResponseTemplate.
 */
using System;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Connectors.MailRules.Transport;
using Melmeto.Connectors.MailRules;

namespace Melmeto.Capabilities.MailRules.AutoResponders
{
    public class AutoReplyRecipientOptions : ChildOption<AutoReplyOptions>, ISupportCachedProperties
    {
        public AutoReplyRecipientOptions()
            : base()
        {
        }

        public AutoReplyRecipientOptions(AutoReplyOptions parent)
            : base(parent)
        {
        }

        protected override void DefineProperties()
        {
            // Defined with typeof(Boolean), which is the same type as the bool the accessors below
            // cast to.
            DefineProperty(
                PropertyNames.SendToOriginalSender, 
                typeof(Boolean), 
                false);

            DefineProperty(
                PropertyNames.SendToOriginalRecipients,
                typeof(Boolean),
                false);

            // Each address field is one plain string that defaults to empty, and this class does
            // no splitting or address checking.
            DefineProperty(
                PropertyNames.AdditionalTo,
                typeof(String),
                string.Empty);

            DefineProperty(
                PropertyNames.AdditionalCC,
                typeof(String),
                string.Empty);

            DefineProperty(
                PropertyNames.AdditionalBCC,
                typeof(String),
                string.Empty);
        }

        public bool SendToOriginalSender
        {
            get { return (bool)Properties[PropertyNames.SendToOriginalSender].Value; }
            set { Properties[PropertyNames.SendToOriginalSender].Value = value; }
        }

        public bool SendToOriginalRecipients
        {
            get { return (bool)Properties[PropertyNames.SendToOriginalRecipients].Value; }
            set { Properties[PropertyNames.SendToOriginalRecipients].Value = value; }
        }

        public String AdditionalTo
        {
            get { return (String)Properties[PropertyNames.AdditionalTo].Value; }
            set { Properties[PropertyNames.AdditionalTo].Value = value; }
        }

        public String AdditionalCC
        {
            get { return (String)Properties[PropertyNames.AdditionalCC].Value; }
            set { Properties[PropertyNames.AdditionalCC].Value = value; }
        }

        public String AdditionalBCC
        {
            get { return (String)Properties[PropertyNames.AdditionalBCC].Value; }
            set { Properties[PropertyNames.AdditionalBCC].Value = value; }
        }

        /// <summary>
        /// Names the template type through the Templates namespace prefix, and otherwise matches
        /// the sibling option classes.
        /// </summary>
        public void RequestCachedProperties(Categorizer categorizer)
        {
            CachedPropertiesHelper.RequestCachedProperties<Templates.AutoResponseTemplate>(categorizer, this);
        }

        #region Nested Type: PropertyNames

        /// <summary>
        /// Each key names one property in the Properties collection. The class-name prefix keeps it
        /// apart from keys with the same ending in other option classes.
        /// </summary>
        public static class PropertyNames
        {
            public const string SendToOriginalSender = "AutoReplyRecipientOptions.SendToOriginalSender";
            public const string SendToOriginalRecipients = "AutoReplyRecipientOptions.SendToOriginalRecipients";
            public const string AdditionalTo = "AutoReplyRecipientOptions.AdditionalTo";
            public const string AdditionalCC = "AutoReplyRecipientOptions.AdditionalCC";
            public const string AdditionalBCC = "AutoReplyRecipientOptions.AdditionalBCC";
        }

        #endregion
    }
}
