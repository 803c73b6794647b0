namespace Melmeto.PolicyProcessingEngine
{
    /// <summary>
    /// Implemented by objects that need deploying before the Policy Processing Engine
    /// can use them.
    /// </summary>
    public interface IRequireDeployment
    {
        void Deploy(DeploymentReason reason);
        /// <summary>
        /// The originalVersion argument carries the object as it was before the change being
        /// deployed.
        /// </summary>
        void Deploy(DeploymentReason reason, PPEObject originalVersion);
    }
}
