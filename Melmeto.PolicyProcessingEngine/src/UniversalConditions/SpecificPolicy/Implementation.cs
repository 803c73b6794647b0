/*
 * Declares an internal class with no members.
 */
namespace Melmeto.PolicyProcessingEngine.UniversalConditions.SpecificPolicy
{
    internal class Implementation
    {
    }
}
