/*
 * Emits one character from the numeric parameter into plain-text output, then sets the writer's
 * Skip count to its current UnicodeWidth.
 */
namespace Melmeto.Data.DOM.Rtf.ControlWords
{
    internal class UnicodeChar : RtfControlWord
    {
        public UnicodeChar(string word, int? parms, RtfGroup parentGroup) : base(word, parms, parentGroup)
        {
        }

        internal override void Write(UnicodeSkipWriter<Converters.PlainTextWriter> writer)
        {
            if (!writer.OutputInText)
                return;

            TextPos = writer.NumWritten;

            // A null parameter writes nothing, but Skip is still set. In an unchecked context the
            // cast keeps the low 16 bits, so -4064 becomes U+F020.
            if (Parms != null)
                writer.Write((char)Parms.Value);
            writer.Skip = writer.UnicodeWidth;

            TextEnd = writer.NumWritten;
        }
    }
}
