using System.Security.Cryptography;

namespace Melmeto.PolicyProcessingEngine.Export
{
    /// <summary>
    /// An interface that types can implement to provide custom payload handling
    /// logic.
    /// </summary>
    public interface IPayloadHandlerFactory
    {
        /// <summary>
        /// Each call supplies a payload handler for one export or import.
        /// </summary>
        IPayloadHandler Create();
    }
}
