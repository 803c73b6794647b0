/*
 * Declares one parameterless Scan call that runs an environment scan.
 */
using System.DirectoryServices;

namespace Melmeto.PolicyProcessingEngine
{
    public interface IEnvironmentScan
    {
        void Scan();
    }
}
