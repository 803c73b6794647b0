using Melmeto.Data.Converters;

namespace Melmeto.Data.DOM.Rtf.ControlWords
{
    internal class UnicodeWidth : FormatBase
    {
        public UnicodeWidth(string word, int? parms, RtfGroup parentGroup) : base(word, parms, parentGroup)
        {
        }

        /// <summary>
        /// No text is written, so TextPos and TextEnd are always equal.
        /// </summary>
        internal override void Write(UnicodeSkipWriter<Converters.PlainTextWriter> writer)
        {
            TextPos = writer.NumWritten;
            // Sets the number of fallback characters the following Unicode characters will skip.
            writer.UnicodeWidth = Parms.Value;
            TextEnd = writer.NumWritten;
        }

        internal override void Write(UnicodeSkipWriter<Converters.HtmlTextWriter> writer)
        {
            writer.UnicodeWidth = Parms.Value;
        }

        internal override void UpdateFormatting(Formatting formatting)
        {
            formatting.UnicodeWidth = Parms.Value;
        }

        /// <summary>
        /// True means this width switch is redundant and may be dropped.
        /// </summary>
        internal override bool CanNormalize(Formatting start, Formatting end)
        {
            // if we are switching to a different width we cant normalize
            if (end.UnicodeWidth != Parms.Value)
                return true;

            // if the existing width is the same as us we can normalize
            if (start.UnicodeWidth == Parms.Value)
                return true;
           
            return false;
        }
    }
}
