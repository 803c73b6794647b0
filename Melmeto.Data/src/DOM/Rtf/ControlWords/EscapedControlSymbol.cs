/*
 * Writes the control symbol's ControlWord text into plain-text output and records the span it
 * covers between TextPos and TextEnd. Nothing is written while the writer's text output is off.
 */
namespace Melmeto.Data.DOM.Rtf.ControlWords
{
    internal class EscapedControlSymbol : ControlSymbol
    {
        public EscapedControlSymbol(string word, int? parms, RtfGroup parentGroup) : base(word, parms, parentGroup)
        {
        }

        internal override void Write(UnicodeSkipWriter<Converters.PlainTextWriter> writer)
        {
            if (!writer.OutputInText)
                return;

            TextPos = writer.NumWritten;
            writer.Write(ControlWord);
            TextEnd = writer.NumWritten;
        }
    }
}
