/*
 * Splits a condition into a source side and a destination side, either from a field and a literal
 * value or by parsing "left = right" text; invalid or null input leaves both sides null.
 */
using Melmeto.Data.Configuration.ReSharper;

namespace Melmeto.Data.Configuration
{
    public class WhereCondition
    {
        [PublicAPI]
        public WhereCondition(string field, string value)
        {
            if (field == null)
                return;
            if (value == null)
                return;

            SourceFieldInfo = new FieldInfo(field);
            // The right side carries only a literal, flagged by HasValue, which
            // CreateWhereCondition then quotes.
            DestinationFieldInfo = new FieldInfo {HasValue = true, Value = value};
        }

        [PublicAPI]
        public WhereCondition(string condition)
        {
            if (condition == null)
                return;

            // Text with no '=' or with several, such as a = b = c, is rejected; each side is
            // trimmed before parsing.
            var sources = condition.Split('=');
            if (sources.Length != 2)
                return;

            SourceFieldInfo = new FieldInfo(sources[0].Trim());
            DestinationFieldInfo = new FieldInfo(sources[1].Trim());
        }

        [PublicAPI]
        public FieldInfo SourceFieldInfo { get; set; }

        [PublicAPI]
        public FieldInfo DestinationFieldInfo { get; set; }
    }
}
