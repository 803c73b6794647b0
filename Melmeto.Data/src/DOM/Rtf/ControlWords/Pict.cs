/*
 * Keeps MarkUnknown's group flags, lets the group's first word render text and separates text
 * blocks with line breaks. In plain-text output it writes a single space.
 */
namespace Melmeto.Data.DOM.Rtf.ControlWords
{
    internal class Pict : MarkUnknown
    {
        public Pict(string word, int? parms, RtfGroup parentGroup) : base(word, parms, parentGroup)
        {
            parentGroup.FirstWordDoesTextRendering = true;
            parentGroup.SeparateTextBlocksWithLineBreak = true;
        }

        internal override void Write(UnicodeSkipWriter<Converters.PlainTextWriter> writer)
        {
            if (!writer.OutputInText)
                return;

            TextPos = writer.NumWritten;
            writer.Write(' ');
            TextEnd = writer.NumWritten;
        }
    }
}
