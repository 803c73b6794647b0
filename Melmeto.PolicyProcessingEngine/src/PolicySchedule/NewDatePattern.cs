/*
 * Decides whether a policy applies at a given moment under one of four styles and describes the
 * outcome in localized text. Style, range bounds and the weekly schedule list live in the
 * inherited Properties store under the PropertyNames keys, registered with defaults and validators
 * in DefineProperties. Continuous always applies, DateRange tests a half-open interval, and
 * Advanced applies when any weekly schedule does. Legacy, or any other style value, never applies.
 */
using System;
using System.Linq;
using Melmeto.PolicyProcessingEngine.Resources;

namespace Melmeto.PolicyProcessingEngine.PolicySchedule
{
    public class NewDatePattern : PPEObject
    {
        #region Property Enumerators
        [Serializable]
        public enum DatePatternStyle { Legacy, Continuous, DateRange, Advanced }

        public struct PropertyNames
        {
            public static readonly string AdvancedSchedule = "Policy.DateApplicability.Advanced";
            public static readonly string PatternStyle = "Policy.DateApplicability.PatternStyle";
            public static readonly string RangeFrom = "Policy.DateApplicability.Range.From";
            public static readonly string RangeTo = "Policy.DateApplicability.Range.To";
        }
        #endregion // Property Enumerators

        #region Ctor
        public NewDatePattern()
        {
        }

        public NewDatePattern(DateApplicability da)
        {
            // Legacy makes isApplicable return false and ApplicabilityStatement report a legacy
            // schedule.
            PatternStyle = DatePatternStyle.Legacy;
        }
        #endregion

        #region Public Properties
        public PPEObjectCollection<WeeklySchedule> AdvancedSchedules
        {
            get
            {
                // The cast expects the stored value to be the collection type registered in
                // DefineProperties; any other type throws InvalidCastException.
                return (PPEObjectCollection<WeeklySchedule>)Properties[PropertyNames.AdvancedSchedule].Value;
            }
        }

        public DatePatternStyle PatternStyle
        {
            get
            {
                return (DatePatternStyle)Properties[PropertyNames.PatternStyle].Value;
            }
            set
            {
                Properties[PropertyNames.PatternStyle].Value = value;
            }
        }

        public DateTime RangeFrom
        {
            get
            {
                return (DateTime)Properties[PropertyNames.RangeFrom].Value;
            }
            set
            {
                Properties[PropertyNames.RangeFrom].Value = value;
            }
        }

        public DateTime RangeTo
        {
            get
            {
                return (DateTime)Properties[PropertyNames.RangeTo].Value;
            }
            set
            {
                Properties[PropertyNames.RangeTo].Value = value;
            }
        }
        #endregion // Public Properties

        #region Public Methods
        public string ApplicabilityStatement(DateTime dtTest)
        {
            switch (PatternStyle)
            {
                case DatePatternStyle.Continuous:
                    return Localize.NewDatePattern_ApplicabilityStatement_Always_active;
                case DatePatternStyle.DateRange:
                    // The chosen resource is a format string receiving RangeFrom as {0} and
                    // RangeTo as {1}; the choice uses the same half-open test as isApplicable.
                    return String.Format(isApplicable(dtTest) ? Localize.NewDatePattern_ApplicabilityStatement_Is_in_the_range__0_dd_MMM_yyyy_HH_mm__to__1_dd_MMM_yyyy_HH_mm_
                                                              : Localize.NewDatePattern_ApplicabilityStatement_Is_not_in_the_range__0_dd_MMM_yyyy_HH_mm__to__1_dd_MMM_yyyy_HH_mm_, RangeFrom, RangeTo);
                case DatePatternStyle.Advanced:
                    // Reports the first matching schedule in collection order; the foreach returns
                    // on its first iteration, so later matches are not named.
                    foreach (WeeklySchedule weeklySchedule in AdvancedSchedules.Where(weeklySchedule => weeklySchedule.isApplicable(dtTest)))
                    {
                        return String.Format(Localize.NewDatePattern_ApplicabilityStatement_Matches_the_schedule___0__, weeklySchedule.Name);
                    }
                    return Localize.NewDatePattern_ApplicabilityStatement_Does_not_match_any_of_the_schedules;
            }
            // Legacy, and any value outside the enum, falls through to here.
            return Localize.NewDatePattern_ApplicabilityStatement_Is_a_legacy_schedule;
        }

        public bool isApplicable(DateTime dtTest)
        {
            switch (PatternStyle)
            {
                case DatePatternStyle.Continuous:
                    return true;
                case DatePatternStyle.DateRange:
                    // From is inclusive and To exclusive: with the default bounds of today
                    // 00:00:00 to 23:59:59, a time of 23:59:59.5 falls outside the range.
                    return dtTest >= RangeFrom && dtTest < RangeTo;
                case DatePatternStyle.Advanced:
                    // An empty collection yields false, a combination that validateAdvanced marks
                    // invalid.
                    return AdvancedSchedules.Any(weeklySchedule => weeklySchedule.isApplicable(dtTest));
            }

            return false;
        }
        #endregion // Public Methods

        #region Public Overrides
        protected override void DefineProperties()
        {
            // Defaults are Continuous style, a range from today's midnight to 23:59:59 (86399
            // seconds), read from the clock when the properties are defined, and an empty schedule
            // collection.
            DefineProperty(PropertyNames.PatternStyle, typeof(DatePatternStyle), DatePatternStyle.Continuous);
            DefineProperty(PropertyNames.RangeFrom, typeof(DateTime), DateTime.Now.Date, validateRange);
            DefineProperty(PropertyNames.RangeTo, typeof(DateTime), DateTime.Now.Date.AddSeconds(86399));
            DefineProperty(PropertyNames.AdvancedSchedule, typeof(PPEObjectCollection<WeeklySchedule>), new PPEObjectCollection<WeeklySchedule>(), validateAdvanced);
        }
        #endregion // Public Overrides

        #region Private Methods

        /// <summary>
        /// Only the Advanced style needs at least one weekly schedule; other styles accept an empty
        /// collection.
        /// </summary>
        private ValidationResult validateAdvanced(PPEProperty prop)
        {
            // if this is an advanced setting but we don't have any WeeklySchedule objects
            if (PatternStyle == DatePatternStyle.Advanced && AdvancedSchedules.Count == 0)
                return prop.CreateValidationResult(Validity.Invalid);

            return prop.CreateValidationResult(Validity.Valid);
        }



        /// <summary>
        /// Equal bounds are invalid because the half-open range would then contain nothing. The
        /// check applies only in DateRange style and is registered on RangeFrom alone.
        /// </summary>
        private ValidationResult validateRange(PPEProperty prop)
        {
            // if we are a range setting, but our "from" is after our "to"
            if(PatternStyle == DatePatternStyle.DateRange && RangeFrom >= RangeTo)
                return prop.CreateValidationResult(Validity.Invalid);

            return prop.CreateValidationResult(Validity.Valid);
        }
        #endregion // Private Methods
    }
}
