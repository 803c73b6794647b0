/*
 * Declares one read-only flag, ExpandByDefault, for implementers to report.
 */
namespace Melmeto.PolicyProcessingEngine.Feature
{
    public interface ICareAboutDefaultExpansion
    {
        bool ExpandByDefault { get; }
    }
    
}
