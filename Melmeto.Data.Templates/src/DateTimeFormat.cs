/*
 * Lists the styles a date field can be written in, and gives each one a LocalizedEnumDescription
 * whose resource key is looked up against FormatableDateFragment.
 */
using Melmeto.Common;

namespace Melmeto.Data.Templates
{
    /// <summary>How a date field is written (FormatHelpers.FormatDateString).</summary>
    public enum DateTimeFormat
    {
        /// <summary>
        /// Default is declared first, so its value is zero, and any field of this enum that was
        /// never assigned reads as Default.
        /// </summary>
        [LocalizedEnumDescription(typeof(FormatableDateFragment), "DateTimeFormat_Default_Description")]
        Default,
        [LocalizedEnumDescription(typeof(FormatableDateFragment), "DateTimeFormat_LongDate_Description")]
        LongDate,
        [LocalizedEnumDescription(typeof(FormatableDateFragment), "DateTimeFormat_ShortDate_Description")]
        ShortDate,
        [LocalizedEnumDescription(typeof(FormatableDateFragment), "DateTimeFormat_LongTime_Description")]
        LongTime,
        [LocalizedEnumDescription(typeof(FormatableDateFragment), "DateTimeFormat_ShortTime_Description")]
        ShortTime,
        [LocalizedEnumDescription(typeof(FormatableDateFragment), "DateTimeFormat_Custom_Description")]
        Custom
    }
}
