namespace Melmeto.Connectors.MailRules.Features.TestPolicy.UI.Actions
{
    /// <summary>
    /// Which validation results count as a failure of a feature action's check.
    /// </summary>
    public enum ValidateFeatureActionLevel
    {
        /// <summary>Only invalid values fail.</summary>
        ErrorsOnly,
        /// <summary>Only warnings fail.</summary>
        Warnings,
        /// <summary>Invalid values and warnings fail.</summary>
        Both
    }
}
