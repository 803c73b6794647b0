/*
 * Resets character formatting through Formatting.Plain and never reports that it can be
 * normalized. On plain-text writing it turns text output back on before the base write.
 */
namespace Melmeto.Data.DOM.Rtf.ControlWords
{
    internal class Plain : FormatBase
    {
        public Plain(string word, int? parms, RtfGroup parentGroup) : base(word, parms, parentGroup)
        {
        }

        internal override void UpdateFormatting(Formatting formatting)
        {
            formatting.Plain();
        }

        internal override bool CanNormalize(Formatting start, Formatting end)
        {
            return false;
        }

        internal override void Write(UnicodeSkipWriter<Converters.PlainTextWriter> writer)
        {
            // This runs before the base Write, so text output resumes even if earlier content had
            // switched it off.
            writer.OutputInText = true;
            base.Write(writer);
        }
    }
}
