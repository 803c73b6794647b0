/*
 * Declares an executable feature implementation that is initialized from a FeatureDeclaration and
 * bound to a settable Feature.
 */
using System.Windows.Forms;

using Melmeto.DirectoryServices;
using Melmeto.Diagnostics;

namespace Melmeto.PolicyProcessingEngine.Feature
{
    public interface IPPEFeatureImplementation : IPPEInitialize<FeatureDeclaration>
    {
        Feature Feature { get; set; }
        void Execute();
    }
}
