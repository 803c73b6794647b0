/*
 * Ends a table row in plain-text output with CRLF whatever the compatibility mode, recording a
 * two-character span. Nothing is written while text output is off.
 */
using Melmeto.Data.Converters;

namespace Melmeto.Data.DOM.Rtf.ControlWords
{
    internal class Row : RtfControlWord
    {
        public Row(string word, int? parms, RtfGroup parentGroup) : base(word, parms, parentGroup)
        {
        }

        internal override void Write(UnicodeSkipWriter<Converters.PlainTextWriter> writer)
        {
            if (!writer.OutputInText)
                return;

            TextPos = writer.NumWritten;
            writer.Write("\r\n");
            TextEnd = writer.NumWritten;
        }
    }
}
