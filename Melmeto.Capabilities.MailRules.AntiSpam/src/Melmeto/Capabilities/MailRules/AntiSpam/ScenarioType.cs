/*
 * Flags enum of deployment scenarios. Each value is a distinct bit, so Quarantine | Deployed is
 * 10.
 */
using System;
using Melmeto.PolicyProcessingEngine.Feature;

namespace Melmeto.Capabilities.MailRules.AntiSpam
{
    [Flags]
    public enum ScenarioType
    {
        Evaluation = 1,
        Quarantine = 2,
        ToJunkFolder = 4,
        Deployed = 8,
        Custom = 16,
        PrependSubject = 128
    }
}
