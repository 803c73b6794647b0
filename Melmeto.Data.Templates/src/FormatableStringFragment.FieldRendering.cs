using Melmeto.Data.Converters;

namespace Melmeto.Data.Templates
{
    public partial class FormatableStringFragment
    {
        /// <summary>
        /// Draws a field component that is not itself a FormatableStringFragment (an AD field) as
        /// the designer draws fields: its name in braces. Format, line-break replacement, trim and
        /// case apply to values, which the designer does not show.
        /// </summary>
        public static void Render(IMelmetoTextWriter writer, ReplaceableFragment field, string format, string lineBreakReplacement, enumTrim trim, enumChangeCase changeCase)
        {
            field.RenderDisplayNameForEditor(writer);
        }
    }
}
