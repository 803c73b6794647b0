using System.ComponentModel.Design;
using Melmeto.DirectoryServices;
using Melmeto.Compression.FileSystem;
using Melmeto.PolicyProcessingEngine.Export;

namespace Melmeto.PolicyProcessingEngine
{
    /// <summary>
    /// Implemented by services that are initialized from the engine declaration.
    /// </summary>
    public interface IPPEServiceProvider
    {
        /// <summary>
        /// This initializes the service from the engine declaration.
        /// </summary>
        void Initialize(MelmetoDeclaration melmetoDeclaration);
    }
}
