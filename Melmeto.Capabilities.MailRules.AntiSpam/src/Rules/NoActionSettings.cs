/*
 * Settings for the do-nothing action; it defines no properties, so nothing is validated.
 */
using System.Xml.Serialization;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules
{
    public class NoActionSettings : AntiSpamActionSettings
    {
        protected override void DefineProperties()
        {
        }
    }
}
