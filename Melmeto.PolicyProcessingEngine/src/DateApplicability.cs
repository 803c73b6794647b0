/*
 * Registers four named entries in the inherited Properties table: the applicability type, the date
 * pattern, and two bool placeholders whose validators check the pattern's algorithm range and
 * duration. The typed getters read these entries by key and cast them back. The pattern and range
 * checks share one approach. Each attaches Pattern_ValidityCheck to the object's ValidityCheck
 * event for the length of the call, hands a fresh StringBuilder to IsValid and maps the returned
 * ValidityState to a Validity. Message text is carried only for Invalid or Warning results. The
 * duration check reads the pattern's schedule directly and raises no event.
 */
namespace Melmeto.PolicyProcessingEngine
{
    using System;
    using System.Text;
    using Melmeto.Common.DatePatterns;

    /// <summary>
    /// Decides whether a policy applies on dates matching a pattern; each property carries a
    /// validator.
    /// </summary>
    public class DateApplicability : PPEObject
    {
        /// <summary>
        /// Each key is used both by DefineProperties and by the getters below, so the two stay in
        /// step through these constants.
        /// </summary>
        public struct PropertyNames
        {
            public static readonly string Type = "Policy.DateApplicability.ApplicabilityType";
            public static readonly string Pattern = "Policy.DateApplicability.Pattern";
            public static readonly string RangeValidator = "Policy.DateApplicability.RangeValidator";
            public static readonly string DurationValidator = "Policy.DateApplicability.DurationValidator";
        }

        protected override void DefineProperties()
        {
            DefineProperty(DateApplicability.PropertyNames.Type, typeof(ApplicabilityType), ApplicabilityType.DatePattern);
            // The two bool properties exist only to host the range and duration validators on the
            // pattern.
            DefineProperty(DateApplicability.PropertyNames.RangeValidator, typeof(bool), true, new Validator(this.ApplicabilityDatePattern_ValidateRange));
            DefineProperty(DateApplicability.PropertyNames.DurationValidator, typeof(bool), true, new Validator(this.ApplicabilityDatePattern_ValidateDuration));
            // The three validators all dereference Pattern, so a null value stored here would make
            // them throw instead of returning a result.
            DefineProperty(DateApplicability.PropertyNames.Pattern, typeof(DatePattern), new DatePattern(), new Validator(this.ApplicabilityDatePattern_Validate));
        }

        public ApplicabilityType ApplicabilityType
        {
            get
            {
                // An explicit cast, so an InvalidCastException is thrown if the stored value is of
                // another type.
                return (ApplicabilityType)Properties[DateApplicability.PropertyNames.Type].Value;
            }
            set
            {
                Properties[DateApplicability.PropertyNames.Type].Value = value;
            }
        }

        public DatePattern Pattern
        {
            get
            {
                return (DatePattern)Properties[DateApplicability.PropertyNames.Pattern].Value;
            }
            set
            {
                Properties[DateApplicability.PropertyNames.Pattern].Value = value;
            }
        }

        public bool RangeValidator
        {
            get
            {
                // Convert.ToBoolean rather than a cast: a null value reads as false instead of
                // throwing.
                return Convert.ToBoolean(Properties[DateApplicability.PropertyNames.RangeValidator].Value);
            }
        }

        public bool DurationValidator
        {
            get
            {
                return Convert.ToBoolean(Properties[DateApplicability.PropertyNames.DurationValidator].Value);
            }
        }

        #region Rules

        public ValidationResult ApplicabilityDatePattern_Validate(PPEProperty property)
        {
            // The handler is attached only while IsValid runs, so messages reach this call's
            // builder; finally detaches it even on return.
            this.Pattern.ValidityCheck += Pattern_ValidityCheck;

            try
            {
                StringBuilder messages = new StringBuilder();
                // Only the three listed states are mapped; any other value falls to default and
                // counts as Valid.
                switch (this.Pattern.IsValid(messages))
                {
                    case ValidityState.Invalid:
                        // If IsValid returns Invalid without raising the event, the builder is
                        // empty and the message is an empty string.
                        return property.CreateValidationResult(Validity.Invalid, messages.ToString());
                    case ValidityState.Warning:
                        return property.CreateValidationResult(Validity.Warn, messages.ToString());
                    case ValidityState.Valid:
                    default:
                        return property.CreateValidationResult(Validity.Valid);
                }
            }
            finally
            {
                this.Pattern.ValidityCheck -= Pattern_ValidityCheck;
            }
        }

        /// <summary>
        /// Joins messages with newlines, e.g. "a" then "b" gives "a\r\nb" on Windows. Expects
        /// CallbackValue to be the StringBuilder passed to IsValid.
        /// </summary>
        private void Pattern_ValidityCheck(object sender, ValidityCheckEventArgs e)
        {
            StringBuilder sb = e.CallbackValue as StringBuilder;
            // Skipping the separator for the first message keeps the text from starting with a
            // newline.
            if (sb.Length > 0)
            {
                sb.Append(Environment.NewLine);
            }

            sb.Append(e.Message);
        }

        public ValidationResult ApplicabilityDatePattern_ValidateRange(PPEProperty property)
        {
            // Same pattern as the whole-pattern check, applied to the schedule's algorithm range
            // only.
            this.Pattern.DateSchedule.AlgorithmRange.ValidityCheck += Pattern_ValidityCheck;

            try
            {
                StringBuilder messages = new StringBuilder();
                // For example, a range that reports "x" and then "y" and returns Invalid gives an
                // Invalid result with the text "x\r\ny" on Windows.
                switch (this.Pattern.DateSchedule.AlgorithmRange.IsValid(messages))
                {
                    case ValidityState.Invalid:
                        return property.CreateValidationResult(Validity.Invalid, messages.ToString());
                    case ValidityState.Warning:
                        return property.CreateValidationResult(Validity.Warn, messages.ToString());
                    case ValidityState.Valid:
                    default:
                        return property.CreateValidationResult(Validity.Valid);
                }
            }
            finally
            {
                // Detaching from the same range object stops handlers from piling up across
                // repeated validations. Without it, each message would be appended once per
                // earlier call.
                this.Pattern.DateSchedule.AlgorithmRange.ValidityCheck -= Pattern_ValidityCheck;
            }
        }

        public ValidationResult ApplicabilityDatePattern_ValidateDuration(PPEProperty property)
        {
            // A zero-length duration can never match a date, so it is rejected outright.
            if (this.Pattern.DateSchedule.AlgorithmDuration.Ticks == 0)
            {
                return property.CreateValidationResult(Validity.Invalid, "This pattern has no effective duration");
            }
            else
            {
                // Any nonzero tick count passes; for example, a duration of one tick is Valid.
                return property.CreateValidationResult(Validity.Valid);
            }
        }

        #endregion
    }
}
