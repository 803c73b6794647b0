/*
 * Base for the actions a rule applies to a message at end of data (deliver, junk, modify,
 * quarantine, reject, none). Each action keeps its settings object in the property bag; Owner is
 * the rules provider holding it and is not serialized.
 */
using System;
using System.Xml.Serialization;
using Melmeto.PolicyProcessingEngine;
using Microsoft.Exchange.Data.Transport.Smtp;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules
{
    public abstract class AntiSpamAction : PPEObject
    {
        private RulesProvider owner;

        [XmlIgnore]
        public RulesProvider Owner
        {
            get { return owner; }
            set
            {
                owner = value;
                if (Settings != null)
                {
                    Settings.Owner = this;
                }
            }
        }

        public abstract AntiSpamActionSettings Settings { get; set; }

        public abstract AntiSpamActionType ActionType { get; }

        public abstract void ApplyAction(ReceiveMessageEventSource source, EndOfDataEventArgs e);

        public virtual void ApplyAction(ReceiveMessageEventSource source, EndOfDataEventArgs e, Object parameter)
        {
            ApplyAction(source, e);
        }
    }
}
