namespace Melmeto.Data.DOM.Rtf.ControlWords
{
    internal class NonBreakingSpace : ControlSymbol
    {
        public NonBreakingSpace(string word, int? parms, RtfGroup parentGroup) : base(word, parms, parentGroup)
        {
        }

        internal override void Write(UnicodeSkipWriter<Converters.PlainTextWriter> writer)
        {
            if (!writer.OutputInText)
                return;

            TextPos = writer.NumWritten;
            // Written as U+00A0, so the span is one character.
            writer.Write('\xA0');
            TextEnd = writer.NumWritten;
        }
    }
}
