/*
 * Writes U+2018, the left single quotation mark, into plain-text output and records its
 * one-character span. Nothing is written while text output is off.
 */
namespace Melmeto.Data.DOM.Rtf.ControlWords
{
    internal class LeftQuote : RtfControlWord
    {
        public LeftQuote(string word, int? parms, RtfGroup parentGroup) : base(word, parms, parentGroup)
        {
        }

        internal override void Write(UnicodeSkipWriter<Converters.PlainTextWriter> writer)
        {
            if (!writer.OutputInText)
                return;

            TextPos = writer.NumWritten;
            writer.Write('\u2018');
            TextEnd = writer.NumWritten;
        }
    }
}
