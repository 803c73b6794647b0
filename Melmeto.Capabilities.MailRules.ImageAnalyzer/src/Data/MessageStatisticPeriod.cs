/*
 * Reporting periods for per-sender statistics, used with a MessageStatisticType to index
 * IMessageStatistics. Each member carries a display text through EnumDescription and a FieldName
 * string. Members are ordered as a current and a previous period for day, week, month, quarter and
 * year.
 */
using Melmeto.Common;

namespace Melmeto.Capabilities.MailRules.ImageAnalyzer.Data
{
    public enum MessageStatisticPeriod
    {
        /// <summary>
        /// Attribute order varies between members; only which attributes are attached matters when
        /// they are read by reflection.
        /// </summary>
        [FieldName("Today")]
        [EnumDescription("Today")]
        Today,
        [FieldName("Yesterday")]
        [EnumDescription("Yesterday")]
        Yesterday,
        [FieldName("ThisWeek")]
        [EnumDescription("This Week")]
        ThisWeek,
        [EnumDescription("Last Week")]
        [FieldName("LastWeek")]
        LastWeek,
        [EnumDescription("This Month")]
        [FieldName("ThisMonth")]
        ThisMonth,
        [FieldName("LastMonth")]
        [EnumDescription("Last Month")]
        LastMonth,
        [FieldName("ThisQuarter")]
        [EnumDescription("This Quarter")]
        ThisQuarter,
        [FieldName("LastQuarter")]
        [EnumDescription("Last Quarter")]
        LastQuarter,
        [EnumDescription("This Year")]
        [FieldName("ThisYear")]
        ThisYear,
        [FieldName("LastYear")]
        [EnumDescription("Last Year")]
        LastYear
    }
}
