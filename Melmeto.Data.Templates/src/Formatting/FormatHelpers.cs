/*
 * Static formatting helpers for template values. One turns a DateTime into text by a chosen
 * format. One substitutes a default for a null or empty string. One runs a string through
 * trimming, line-break replacement, case change and an optional composite format, always in that
 * order. The case step and the format step share a private helper that calls String.Format only
 * when a format is given.
 */
using System;
using System.Threading;

namespace Melmeto.Data.Templates.Formatting
{
    public static class FormatHelpers
    {
        /// <summary>
        /// Uses the current culture's patterns. For Custom, an empty customFormat acts like the
        /// general "G" format. A format value outside the listed cases returns null.
        /// </summary>
        public static string FormatDateString(DateTime now, DateTimeFormat format, string customFormat = "")
        {
            switch (format)
            {
                case DateTimeFormat.Default:
                    return now.ToString(System.Globalization.CultureInfo.CurrentCulture);
                case DateTimeFormat.LongDate:
                    return now.ToLongDateString();
                case DateTimeFormat.ShortDate:
                    return now.ToShortDateString();
                case DateTimeFormat.LongTime:
                    return now.ToLongTimeString();
                case DateTimeFormat.ShortTime:
                    return now.ToShortTimeString();
                case DateTimeFormat.Custom:
                    return now.ToString(customFormat);
            }
            return null;
        }

        /// <summary>
        /// Only null and empty count as blank, so whitespace such as " " is returned unchanged.
        /// </summary>
        public static string ReplaceWithDefaultIfBlank(string propertyValue, string defaultValue)
        {
            if (String.IsNullOrEmpty(propertyValue))
                return defaultValue;

            return propertyValue;
        }

        /// <summary>
        /// Example: "  nasa\r\n" with Both, ForceProper and format "[{0}]" is trimmed to "nasa",
        /// title-cased to "Nasa" and formatted to "[Nasa]".
        /// </summary>
        public static string FormatString(string propertyValue, string lineBreakReplacement, FormatableStringFragment.EnumTrim trim, FormatableStringFragment.EnumChangeCase changeCase, string format)
        {
            // Null or empty input is returned as it is, so neither the line-break replacement nor
            // the format is applied to it.
            if (string.IsNullOrEmpty(propertyValue))
                return propertyValue;

            string output = propertyValue;
            switch (trim)
            {
                case FormatableStringFragment.EnumTrim.Start:
                    output = output.TrimStart();
                    break;
                case FormatableStringFragment.EnumTrim.End:
                    output = output.TrimEnd();
                    break;
                case FormatableStringFragment.EnumTrim.Both:
                    output = output.Trim();
                    break;
                case FormatableStringFragment.EnumTrim.None:
                    break;
            }

            // This runs after trimming, so with trimming on, a leading or trailing line break is
            // removed rather than replaced. Only the platform's Environment.NewLine sequence is
            // matched.
            if (!string.IsNullOrEmpty(lineBreakReplacement))
            {
                output = output.Replace(Environment.NewLine, lineBreakReplacement);
            }

            // A changeCase value not listed here leaves the output without the format, because
            // each listed case is what applies it.
            switch (changeCase)
            {
                case FormatableStringFragment.EnumChangeCase.MakeLower:
                    output = FormatStringWithNullCheck(format, output.ToLower());
                    break;
                case FormatableStringFragment.EnumChangeCase.MakeUpper:
                    output = FormatStringWithNullCheck(format, output.ToUpper());
                    break;
                case FormatableStringFragment.EnumChangeCase.MakeProper:
                    output = FormatStringWithNullCheck(format, Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(output));
                    break;
                case FormatableStringFragment.EnumChangeCase.ForceProper:
                    // ToTitleCase leaves all-uppercase words alone. MakeProper therefore keeps
                    // "NASA", while this case lowercases first and yields "Nasa".
                    output = FormatStringWithNullCheck(format, Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(output.ToLower()));
                    break;
                case FormatableStringFragment.EnumChangeCase.Leave:
                    output = FormatStringWithNullCheck(format, output);
                    break;
            }
            return output;
        }

        private static string FormatStringWithNullCheck(string format, string value)
        {
            if (!string.IsNullOrEmpty(format))
            {
                // The value fills placeholder {0}, so "Tel: {0}" with "123" gives "Tel: 123".
                // Braces that are not valid placeholders make String.Format throw FormatException.
                return String.Format(format, value);
            }
            else
            {
                return value;
            }
        }
    }
}
