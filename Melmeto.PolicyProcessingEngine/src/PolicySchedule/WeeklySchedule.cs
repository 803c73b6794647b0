using System;

namespace Melmeto.PolicyProcessingEngine.PolicySchedule
{
    /// <summary>
    /// weekly schedule
    /// </summary>
    public class WeeklySchedule : PPEObject
    {
        /// <summary>
        /// Gets or sets the grid.
        /// </summary>
        /// <value>The grid.</value>
        public ScheduleGrid Grid
        {
            // The cast fails with InvalidCastException if something other than a ScheduleGrid was
            // stored under this name.
            get { return (ScheduleGrid)Properties[PropertyNames.ScheduleGrid].Value; }
            set { Properties[PropertyNames.ScheduleGrid].Value = value; }
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name
        {
            get { return (string)Properties[PropertyNames.ScheduleName].Value; }
            set { Properties[PropertyNames.ScheduleName].Value = value; }
        }

        /// <summary>
        /// Gets or sets the range from.
        /// </summary>
        /// <value>The range start.</value>
        public DateTime RangeFrom
        {
            // Unboxing needs a boxed DateTime to be stored under this name; any other type throws
            // InvalidCastException.
            get { return (DateTime)Properties[PropertyNames.RangeFrom].Value; }
            set { Properties[PropertyNames.RangeFrom].Value = value; }
        }

        
        /// <summary>
        /// Gets or sets the range to.
        /// </summary>
        /// <value>The finish.</value>
        public DateTime RangeTo
        {
            get { return (DateTime)Properties[PropertyNames.RangeTo].Value; }
            set { Properties[PropertyNames.RangeTo].Value = value; }
        }

        #region Property Name Definitions

        /// <summary>
        /// holds the name of each property.
        /// </summary>
        public struct PropertyNames
        {
            
            /// <summary>
            /// Holds the name of the range start in the schedule.
            /// </summary>
            public static readonly string RangeFrom = "Policy.DateApplicability.WeeklySchedule.Range.From";
            /// <summary>
            /// Holds the name of the range end in the schedule.
            /// </summary>
            public static readonly string RangeTo = "Policy.DateApplicability.WeeklySchedule.Range.To";
            /// <summary>
            /// Holds the grid in the schedule
            /// </summary>
            public static readonly string ScheduleGrid = "Policy.DateApplicability.WeeklySchedule.Grid";
            /// <summary>
            /// Holds the name of the schedule.
            /// </summary>
            public static readonly string ScheduleName = "Policy.DateApplicability.WeeklySchedule.Name";
        }
        #endregion

        /// <summary>
        /// Determines whether the specified day is applicable based upon the schedule
        /// </summary>
        /// <param name="dtTest">The DT test.</param>
        /// <returns><c>true</c> if the specified day is applicable; otherwise, <c>false</c>.</returns>
        public bool isApplicable(DateTime dtTest)
        {
            // Both ends are inclusive and compared with their time of day. With the default end at
            // midnight, a test time later that same day is outside the range.
            if ((dtTest < RangeFrom)||(dtTest > RangeTo))
                return false;       // quick out, no applicable range for date!
            // Only dates inside the range reach the grid, so the grid never has to check the range
            // itself.
            return Grid.isApplicable(dtTest); 
        }

        /// <summary>
        /// Converts to string.
        /// </summary>
        /// <returns>The name property of the schedule</returns>
        public override string ToString()
        {
            // A new schedule's name defaults to string.Empty, so it shows blank until it is named.
            return Name;
        }

        /// <summary>
        /// this defines which access properties that this object has
        /// </summary>
        protected override void DefineProperties()
        {
            // The empty default fails validateName, so a new schedule is invalid until it is given
            // a name.
            DefineProperty(PropertyNames.ScheduleName, typeof(string), string.Empty, validateName);
            // Evaluated when the properties are defined, so the start is local midnight of the day
            // the object is created.
            DefineProperty(PropertyNames.RangeFrom, typeof(DateTime), DateTime.Now.Date, validateRange);
            DefineProperty(PropertyNames.RangeTo, typeof(DateTime), new DateTime(2100, 1, 1, 0, 0, 0), validateRange);
            // The grid has no validator; only the name and the range are checked.
            DefineProperty(PropertyNames.ScheduleGrid, typeof(ScheduleGrid), new ScheduleGrid());
        }
        /// <summary>
        /// this routine is called by the framework whenever the properties are being validated
        /// </summary>
        /// <param name="prop">The prop.</param>
        /// <returns></returns>
        private ValidationResult validateName(PPEProperty prop)
        {
            return prop.CreateValidationResult
                (string.IsNullOrEmpty(Name) ? Validity.Invalid : Validity.Valid);
        }
        /// <summary>
        /// Validates the range.
        /// </summary>
        /// <param name="prop">The prop.</param>
        /// <returns></returns>
        private ValidationResult validateRange(PPEProperty prop)
        {
            // The same check is attached to both range properties and reads both, so a change to
            // either end re-tests the pair. An equal start and end is invalid.
            return prop.CreateValidationResult
                (RangeFrom >= RangeTo ? Validity.Invalid : Validity.Valid);
        }
        #region Nested type: GranularityValue

        /// <summary>
        /// Granularity value
        /// </summary>
        public enum GranularityValue
        {
            /// <summary>
            /// five minutes
            /// </summary>
            FiveMinutes = 5,
            /// <summary>
            /// ten minutes
            /// </summary>
            TenMinutes = 10,
            /// <summary>
            /// fifteen minutes
            /// </summary>
            FifteenMinutes = 15,
            /// <summary>
            /// twenty minutes
            /// </summary>
            TwentyMinutes = 20,
            /// <summary>
            /// thirty minutes
            /// </summary>
            ThirtyMinutes = 30,
            /// <summary>
            /// sixty minutes
            /// </summary>
            SixtyMinutes = 60
        }

        #endregion
    }
}
