/*
 * Reuses the universal no-policy condition configuration unchanged under this connector's
 * namespace.
 */
using Melmeto.PolicyProcessingEngine.UniversalConditions.NoPolicy;

namespace Melmeto.Connectors.MailRules.Conditions.NoPreviousPolicy
{
    public class Configuration : PolicyProcessingEngine.UniversalConditions.NoPolicy.Configuration
    {
    }
}
