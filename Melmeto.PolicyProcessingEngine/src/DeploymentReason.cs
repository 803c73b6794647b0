namespace Melmeto.PolicyProcessingEngine
{
    /// <summary>
    /// Reports the context in which a <see cref="PolicyProcessor"/> that is calling
    /// <see cref="IRequireDeployment.Deploy(Melmeto.PolicyProcessingEngine.DeploymentReason)"/>
    /// on a <see cref="PolicyImplementation"/>.
    /// </summary>
    public enum DeploymentReason
    {
        /// <summary>Undeclared</summary>
        Unknown = 0x00,
        /// <summary>The <see cref="PolicyProcessor"/> is starting.</summary>
        Startup = 0x01,
        /// <summary>The <see cref="PolicyProcessor"/> is checking to see if the <see cref="Policy"/> needs redeployment.</summary>
        BeforeConfigurationChanged = 0x02,
        /// <summary>
        /// The <see cref="PolicyProcessor"/> is analyzing wether it used the most recent
        /// configuration for the <see cref="Policy"/> in the most recent round of processing.
        /// </summary>
        AfterConfigurationChanged = 0x3,
    }
}
