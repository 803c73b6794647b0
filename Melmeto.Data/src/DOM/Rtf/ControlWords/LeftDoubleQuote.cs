/*
 * Writes U+201C, the left double quotation mark, into plain-text output and records its
 * one-character span. Nothing is written while text output is off.
 */
namespace Melmeto.Data.DOM.Rtf.ControlWords
{
    internal class LeftDoubleQuote : RtfControlWord
    {
        public LeftDoubleQuote(string word, int? parms, RtfGroup parentGroup) : base(word, parms, parentGroup)
        {
        }

        internal override void Write(UnicodeSkipWriter<Converters.PlainTextWriter> writer)
        {
            if (!writer.OutputInText)
                return;

            TextPos = writer.NumWritten;
            writer.Write('\u201C');
            TextEnd = writer.NumWritten;
        }
    }
}
