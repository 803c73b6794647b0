/*
 * Wraps a property-to-result dictionary and decides which results count as failures for a chosen
 * level. IsValid and ToString both go through IsInvalid: ErrorsOnly flags Invalid, Warnings flags
 * only Warn, and Both flags either. ToString lists each flagged property with its description.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Melmeto.Common.Collections;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.MailRules.Features.TestPolicy.UI.Actions
{
    public class ValidateFeatureActionResults
    {
        #region Fields

        private bool? m_IsValid;
        private readonly ValidateFeatureActionLevel m_ValidationLevel;

        #endregion

        #region Constructors

        public ValidateFeatureActionResults(IDictionary<PPEProperty, ValidationResult> results)
            : this(results, ValidateFeatureActionLevel.ErrorsOnly)
        {
        }

        public ValidateFeatureActionResults(IDictionary<PPEProperty, ValidationResult> results, ValidateFeatureActionLevel level)
        {
            // The dictionary is kept by reference, not copied.
            if (results == null)
                throw new ArgumentNullException("results");

            Results = results;
            m_ValidationLevel = level;
        }

        #endregion

        #region Methods

        private bool IsInvalid(ValidationResult result)
        {
            bool invalid;

            switch (ValidationLevel)
            {
                case ValidateFeatureActionLevel.ErrorsOnly:
                    invalid = (result.Validity == Validity.Invalid);
                    break;
                case ValidateFeatureActionLevel.Warnings:
                    // Under this level an Invalid result does not count, so a set containing only
                    // errors still reads as valid.
                    invalid = (result.Validity == Validity.Warn);
                    break;
                case ValidateFeatureActionLevel.Both:
                    invalid = (result.Validity == Validity.Invalid || result.Validity == Validity.Warn);
                    break;
                default:
                    // Reached only for a level value outside the three handled cases.
                    throw new InvalidOperationException("Invalid validation level");
            }

            return invalid;
        }
        #endregion

        #region Properties

        public IDictionary<PPEProperty, ValidationResult> Results { get; private set; }

        public bool IsValid
        {
            // Computed on first read and cached in m_IsValid, so it reflects the dictionary as it
            // was then. For example, one Warn result under ErrorsOnly gives a count of 0, so the
            // set is valid.
            get { return (m_IsValid ?? (m_IsValid = (this.Results.Values.Count((result) => IsInvalid(result)) == 0))).Value; }
        }

        public ValidateFeatureActionLevel ValidationLevel
        {
            get { return m_ValidationLevel; }
        }
        #endregion

        #region Overrides

        public override string ToString()
        {
            // The initial capacity assumes about 32 characters per result; it is only a sizing
            // guess.
            StringBuilder description =
                new StringBuilder(32 * this.Results.Count);

            foreach (PPEProperty key in Results.Keys.Where((property) => IsInvalid(this.Results[property])))
            {
                // Each flagged entry is written as "Name : Description" and followed by two line
                // breaks, which leaves a blank line between entries.
                description.AppendFormat("{0} : {1}", key.UserFriendlyName, Results[key].Description);
                description.AppendLine();
                description.AppendLine();
            }

            return description.ToString();
        }

        #endregion
    }
}
