/*
 * Writes a tab character into plain-text output and records its one-character span. Nothing is
 * written while the writer's text output is off.
 */
namespace Melmeto.Data.DOM.Rtf.ControlWords
{
    internal class Tab : RtfControlWord
    {
        public Tab(string word, int? parms, RtfGroup parentGroup) : base(word, parms, parentGroup)
        {
        }

        internal override void Write(UnicodeSkipWriter<Converters.PlainTextWriter> writer)
        {
            if (!writer.OutputInText)
                return;

            TextPos = writer.NumWritten;
            writer.Write('\t');
            TextEnd = writer.NumWritten;
        }
    }
}
