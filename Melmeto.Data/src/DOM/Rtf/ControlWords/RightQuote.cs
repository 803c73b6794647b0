/*
 * Writes U+2019, the right single quotation mark, into plain-text output and records its
 * one-character span. Nothing is written while text output is off.
 */
namespace Melmeto.Data.DOM.Rtf.ControlWords
{
    internal class RightQuote : RtfControlWord
    {
        public RightQuote(string word, int? parms, RtfGroup parentGroup) : base(word, parms, parentGroup)
        {
        }

        internal override void Write(UnicodeSkipWriter<Converters.PlainTextWriter> writer)
        {
            if (!writer.OutputInText)
                return;

            TextPos = writer.NumWritten;
            writer.Write('\u2019');
            TextEnd = writer.NumWritten;
        }
    }
}
