/*
 * Base for the settings of an anti-spam action. Owner is the action holding them; it is not
 * serialized and is set when the action's owner is set.
 */
using System.Xml.Serialization;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules
{
    [XmlInclude(typeof(ModifyMessageActionSettings))]
    [XmlInclude(typeof(NoActionSettings))]
    [XmlInclude(typeof(QuarantineActionSettings))]
    [XmlInclude(typeof(RejectMessageActionSettings))]
    public abstract class AntiSpamActionSettings : PPEObject
    {
        [XmlIgnore]
        public AntiSpamAction Owner { get; set; }
    }
}
