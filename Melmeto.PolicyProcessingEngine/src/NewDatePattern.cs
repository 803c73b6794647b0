/*
 * Decides whether a policy applies at a given time under one of four styles: always (Continuous),
 * inside a half-open date range (DateRange), when any weekly schedule matches (Advanced), or never
 * (Legacy). All settings live in the PPEObject property table. Validators mark an inverted or
 * empty range, and an Advanced pattern without schedules, as invalid. ApplicabilityStatement
 * follows the same branches as isApplicable to produce a readable reason.
 */
using System;
using System.Xml.Serialization;
using Melmeto.Common;

namespace Melmeto.PolicyProcessingEngine
{
    public class NewDatePattern : PPEObject
    {        
        [Serializable]
        public enum DatePatternStyle
        {
            /// <summary>
            /// Members take the values 0 to 3 in declaration order, so reordering them changes
            /// their numeric values.
            /// </summary>
            Legacy  = 0,
            Continuous,
            DateRange,
            Advanced
        }

        public struct PropertyNames
        {
            public static readonly string PatternStyle = "Policy.DateApplicability.PatternStyle";
            public static readonly string RangeFrom    = "Policy.DateApplicability.Range.From";
            public static readonly string RangeTo      = "Policy.DateApplicability.Range.To";
            public static readonly string AdvancedSchedule = "Policy.DateApplicability.Advanced";
        }

        public NewDatePattern()
            : base()
        {
        }

        /// <summary>
        /// Sets the style to Legacy, so isApplicable returns false for every time until the style
        /// is changed.
        /// </summary>
        public NewDatePattern(DateApplicability da)
            : base()
        {
            // Establish defaults if coming from a legacy pattern.

            PatternStyle = DatePatternStyle.Legacy;
        }

        protected override void DefineProperties()
        {
            DefineProperty(PropertyNames.PatternStyle, 
                        typeof(DatePatternStyle), 
                        DatePatternStyle.Continuous);

            // Defaults are taken from the clock when properties are defined: RangeFrom is midnight
            // of the current day.
            DefineProperty(PropertyNames.RangeFrom,
                        typeof(DateTime),
                        DateTime.Now.Date,
                        new Validator(validateRange));

            // 86399 seconds is 23:59:59, so the default range spans the current day; because
            // RangeTo is exclusive, 23:59:59 itself falls outside.
            DefineProperty(PropertyNames.RangeTo,
                        typeof(DateTime),
                        DateTime.Now.Date.AddSeconds(86399));

            // Each call builds its own empty collection as the default.
            DefineProperty(PropertyNames.AdvancedSchedule,
                        typeof(PPEObjectCollection<WeeklySchedule>),
                        new PPEObjectCollection<WeeklySchedule>(),
                        new Validator(validateAdvanced));
        }

        public DatePatternStyle PatternStyle
        {
            get { return (DatePatternStyle)Properties[PropertyNames.PatternStyle].Value; }
            set { Properties[PropertyNames.PatternStyle].Value = value; }
        }

        public DateTime RangeFrom
        {
            get { return (DateTime)Properties[PropertyNames.RangeFrom].Value; }
            set { Properties[PropertyNames.RangeFrom].Value = value; }
        }

        public DateTime RangeTo
        {
            get { return (DateTime)Properties[PropertyNames.RangeTo].Value; }
            set { Properties[PropertyNames.RangeTo].Value = value; }
        }

        /// <summary>
        /// Has no setter: callers change the schedules through the returned collection rather than
        /// replacing it.
        /// </summary>
        public PPEObjectCollection<WeeklySchedule> AdvancedSchedules
        {
            get { return (PPEObjectCollection<WeeklySchedule>)Properties[PropertyNames.AdvancedSchedule].Value; }
        }        
        
        public bool isApplicable(DateTime dtTest)
        {
            switch(PatternStyle)
            {
                case DatePatternStyle.Continuous:
                    return true;
                case DatePatternStyle.DateRange:
                    // Half-open range: with the default bounds, 00:00 of that day matches and
                    // 23:59:59 does not.
                    return (dtTest >= RangeFrom) && (dtTest < RangeTo);
                case DatePatternStyle.Advanced:
                    // The first matching schedule settles the result; order does not change true
                    // or false, but it does pick the schedule named in ApplicabilityStatement.
                    foreach (WeeklySchedule w in AdvancedSchedules)
                    {
                        if (w.isApplicable(dtTest))
				            return true;
                    }
                    return false;
                // Legacy, and any numeric value outside the named members, is never applicable.
                case DatePatternStyle.Legacy:
                default:
                    return false;
            }
        }

        public string ApplicabilityStatement(DateTime dtTest)
        {
            switch (PatternStyle)
            {
                case DatePatternStyle.Continuous:
                    return "Always active";
                case DatePatternStyle.DateRange:
                    // The text uses minute precision, so a RangeTo of 23:59:59 is shown as 23:59.
                    if (isApplicable(dtTest))
                        return string.Format("Is in the range {0:dd MMM yyyy HH:mm} to {1:dd MMM yyyy HH:mm}", RangeFrom, RangeTo);
                    else
                        return string.Format("Is not in the range {0:dd MMM yyyy HH:mm} to {1:dd MMM yyyy HH:mm}", RangeFrom, RangeTo);
                case DatePatternStyle.Advanced:
                    foreach (WeeklySchedule w in AdvancedSchedules)
                    {
                        if (w.isApplicable(dtTest))
                            return string.Format("Matches the schedule \"{0}\"", w.Name);
                    }
                    return "Does not match any of the schedules";
                case DatePatternStyle.Legacy:
                default:
                    return "Is a legacy schedule";
            }
        }        

        private ValidationResult validateRange(PPEProperty prop)
        {
            // Reads both bounds even though it is attached only to RangeFrom; under any style
            // other than DateRange, every range passes.
            if (PatternStyle == DatePatternStyle.DateRange && RangeFrom >= RangeTo)
                return prop.CreateValidationResult(Validity.Invalid);

            return prop.CreateValidationResult(Validity.Valid);
        }

        private ValidationResult validateAdvanced(PPEProperty prop)
        {
            // Only the Advanced style needs schedules; an empty collection is valid under every
            // other style.
            if (PatternStyle == DatePatternStyle.Advanced && AdvancedSchedules.Count == 0)
                return prop.CreateValidationResult(Validity.Invalid);

            return prop.CreateValidationResult(Validity.Valid);
        }
    }
}     
