/*
 * Writes U+201D, the right double quotation mark, into plain-text output and records its
 * one-character span. Nothing is written while text output is off.
 */
namespace Melmeto.Data.DOM.Rtf.ControlWords
{
    internal class RightDoubleQuote : RtfControlWord
    {
        public RightDoubleQuote(string word, int? parms, RtfGroup parentGroup) : base(word, parms, parentGroup)
        {
        }

        internal override void Write(UnicodeSkipWriter<Converters.PlainTextWriter> writer)
        {
            if (!writer.OutputInText)
                return;

            TextPos = writer.NumWritten;
            writer.Write('\u201D');
            TextEnd = writer.NumWritten;
        }
    }
}
