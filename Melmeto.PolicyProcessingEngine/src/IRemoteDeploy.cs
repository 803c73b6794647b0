using System.Collections.Generic;

namespace Melmeto.PolicyProcessingEngine
{
    /// <summary>
    /// Defines an interface used to move configuration file data around the PPE.
    /// Used to remote the execution of the PPE - there is no file system.
    /// </summary>
    public interface IRemoteDeploy
    {
        /// <summary>
        /// This moves configuration as in-memory data instead of files. Import takes a dictionary
        /// keyed by string.
        /// </summary>
        void Export(DeploymentInfo info);
        void Import(Dictionary<string, object> data);
    }
}
