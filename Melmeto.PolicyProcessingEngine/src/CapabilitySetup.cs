namespace Melmeto.PolicyProcessingEngine
{
    /// <summary>
    /// Each capability has one setup per instance of MelmetoDeclaration, i.e. if there are two instances of a capability then
    ///  there are two instances of its setup. Each setup instance has its own instance of MelmetoDeclaration.
    /// </summary>
    public abstract class CapabilitySetup
    {
        public abstract void Initialize(MelmetoDeclaration declaration, ConnectorDeclaration connectorDeclaration, CapabilityDeclaration capabilityDeclaration);
    }
}
