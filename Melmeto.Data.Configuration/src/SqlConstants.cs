/*
 * Builds fragments of SQL statement text from configuration values and maps CLR types to column
 * and parameter types. Identifiers are bracket-quoted by EscapeSqlColumnName and literals are
 * single-quoted with doubled quotes by EscapeSqlLiteral. The condition helpers parse a source's
 * "left = right" condition through WhereCondition, and UpdateQuery relies on the type mappings and
 * identifier escaping when it prepares commands.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using Melmeto.Data.Configuration.ReSharper;

namespace Melmeto.Data.Configuration
{
    public static class SqlConstants
    {
        [PublicAPI]
        public const string CreateTable = "CREATE TABLE";

        [PublicAPI]
        public static string ExtractSourceField(Source source)
        {
            var where = new WhereCondition(source.Condition);

            // A missing or unparsable condition leaves SourceFieldInfo null, which is reported as
            // an empty string rather than null.
            if (where.SourceFieldInfo == null)
            {
                return string.Empty;
            }

            return where.SourceFieldInfo.Column;
        }

        [PublicAPI]
        public static FieldInfo ExtractDestination(Source source)
        {
            var where = new WhereCondition(source.Condition);
            // Null when the condition is missing or does not contain exactly one '='.
            return where.DestinationFieldInfo;
        }

        [PublicAPI]
        public static string ExpandColumns(Source source)
        {
            // Unlike the overload below, the names are joined as they are, without bracket
            // escaping.
            return string.Join(",", source.Columns);
        }

        [PublicAPI]
        public static string ExpandColumns(IEnumerable<string> columns)
        {
            return string.Join(",", columns.Select(EscapeSqlColumnName).ToArray());
        }

        [PublicAPI]
        public static string CreateOutputTableName(string source, string field)
        {
            return string.Format("{0}_{1}", source, field);
        }

        [PublicAPI]
        public static string CreateWhereCondition(WhereCondition condition)
        {
            // A destination without a literal value means the condition compared two fields, so
            // both sides are emitted as bracketed identifiers; otherwise the right side is a
            // quoted literal, e.g. a left Field of Status and the value O'Hara give WHERE [Status]
            // = 'O''Hara'.
            if (!condition.DestinationFieldInfo.HasValue)
            {
                return string.Format("WHERE {0} = {1}", EscapeSqlColumnName(condition.SourceFieldInfo.Field),
                    EscapeSqlColumnName(condition.DestinationFieldInfo.Field));
            }
            return string.Format("WHERE {0} = '{1}'",
                EscapeSqlColumnName(condition.SourceFieldInfo.Field), EscapeSqlLiteral(condition.DestinationFieldInfo.Value));
        }

        [PublicAPI]
        public static string ExpandKeys(IEnumerable<string> keys)
        {
            var builder = new StringBuilder();
            foreach (var key in keys)
            {
                builder.Append("'");
                builder.Append(EscapeSqlLiteral(key));
                builder.Append("'");
                builder.Append(",");
            }
            // Drops the trailing comma, and with no keys the result is an empty string; for
            // example, a and O'Neil give 'a','O''Neil'.
            if (builder.Length > 0)
                builder.Remove(builder.Length - 1, 1);
            return builder.ToString();
        }

        [PublicAPI]
        public static string EscapeSqlColumnName(string value)
        {
            // Closing brackets are doubled so a name cannot close the quoted identifier early,
            // e.g. a]b becomes [a]]b]; a null name formats as [].
            return string.Format("[{0}]", value == null ? null : value.Replace("]", "]]"));
        }

        [PublicAPI]
        public static string GetFieldName(string value)
        {
            // Returns the second dot-separated segment, so orders.id gives id and a.b.c gives b,
            // while a name without dots is returned whole.
            var v = value.Split('.');
            if (v.Length == 0)
                return string.Empty;
            return v.Length == 1 ? value : v[1];
        }

        [PublicAPI]
        public static string EscapeAndExpandColumns(IEnumerable<string> columns)
        {
            // The names are escaped here, then joined with commas.
            var escaped = columns.Select(EscapeSqlColumnName).ToList();
            return string.Join(",", escaped.ToArray());
        }

        [PublicAPI]
        public static string ExpandConditions(Conditions conditions, ConjunctionEnum conjunction)
        {
            var conditionList = new StringBuilder();
            conditionList.Append("WHERE");
            // Each condition is wrapped and followed by the conjunction unless it is the last; two
            // conditions joined by And give WHERE ([a] = 'x')  And  ([b] > '1') with doubled
            // spaces around the conjunction. An empty list returns just WHERE.
            for (int i = 0; i < conditions.Count; i++)
            {
                Condition condition = conditions[i];
                // UDF conditions are written as a function call, Operator(source, value), instead
                // of an infix comparison.
                conditionList.Append(condition.IsUdf
                                       ? string.Format(" {0}({1}, {2}) ", condition.Operator,
                                                       EscapeSqlColumnName(condition.Source),
                                                       EscapeConditionValue(condition.Value))
                                       : string.Format(" ({0} {1} {2}) ", EscapeSqlColumnName(condition.Source),
                                                       condition.Operator, EscapeConditionValue(condition.Value)));

                if (1 + i < conditions.Count)
                {
                    conditionList.Append(string.Format(" {0} ", conjunction));
                }
            }
            return conditionList.ToString();
        }

        private static string EscapeConditionValue(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }
            // A value already in parentheses, such as (1,2,3), is emitted raw so it can serve as a
            // list or subquery; anything else becomes a quoted, escaped literal, and a null or
            // empty value yields empty text.
            if (value.StartsWith("(", StringComparison.Ordinal) && value.EndsWith(")", StringComparison.Ordinal))
            {
                return value;
            }
            return string.Format("'{0}'", EscapeSqlLiteral(value));
        }

        private static string EscapeSqlLiteral(string value)
        {
            // Doubles single quotes, the standard SQL escape inside a quoted literal.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Column type text for table creation; any type not listed falls back to
        /// varbinary(1048576).
        /// </summary>
        public static string ToSqlDbTypeString(Type value) 
        {
            if (value == typeof (string))
                return "nvarchar(4000)";

            if (value == typeof(int))
                return "int";

            if (value == typeof (long))
                return "bigint";

            if (value == typeof (DateTime))
                return "datetime";

            if (value == typeof (byte[]))
                return "image";

            if (value == typeof (bool))
                return "boolean";

            return "varbinary(1048576)";
        }

        /// <summary>
        /// Parameter type for a CLR type; byte[] and any other unlisted type fall through to
        /// Binary.
        /// </summary>
        public static DbType ToSqlDbType(Type value)
        {
            if (value == typeof(string))
                return DbType.String;

            if (value == typeof(int))
                return DbType.Int32;

            if (value == typeof(long))
                return DbType.Int64;

            if (value == typeof(DateTime))
                return DbType.DateTime;

            if (value == typeof(Image))
                return DbType.Binary;

            if (value == typeof(bool))
                return DbType.Boolean;

            if (value == typeof (Guid))
                return DbType.Guid;

            return DbType.Binary;
        }
    }
}
