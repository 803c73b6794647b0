namespace Melmeto.Data.DOM.Rtf.ControlWords
{
    internal class NonBreakingHyphen : ControlSymbol
    {
        public NonBreakingHyphen(string word, int? parms, RtfGroup parentGroup) : base (word, parms, parentGroup)
        {
        }

        internal override void Write(UnicodeSkipWriter<Converters.PlainTextWriter> writer)
        {
            if (!writer.OutputInText)
                return;

            TextPos = writer.NumWritten;
            // Written as a plain hyphen, so the span is one character.
            writer.Write('-');
            TextEnd = writer.NumWritten;
        }
    }
}
