/*
 * Setup for the Outlook Disclaimer capability; Initialize has an empty body and so changes none of
 * the declarations passed to it.
 */
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.OutlookSettings.Disclaimers
{
    public class Setup : CapabilitySetup
    {
        public override void Initialize(MelmetoDeclaration declaration, ConnectorDeclaration connectorDeclaration, CapabilityDeclaration capabilityDeclaration)
        {
        }
    }
}
