/*
 * Setup step for the campaign capability, whose Initialize override takes the three declarations
 * and does nothing with them.
 */
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.OutlookSettings.Campaigns
{
    public class Setup : CapabilitySetup
    {
        public override void Initialize(MelmetoDeclaration declaration, ConnectorDeclaration connectorDeclaration, CapabilityDeclaration capabilityDeclaration)
        {
        }
    }
}
