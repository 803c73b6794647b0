/*
 * Keeps MarkUnknown's group flags, lets the first word render text and separates text blocks with
 * line breaks. In plain-text output it writes one space.
 */
namespace Melmeto.Data.DOM.Rtf.ControlWords
{
    internal class ObjectPlaceholder : MarkUnknown
    {
        public ObjectPlaceholder(string word, int? parms, RtfGroup parentGroup) : base(word, parms, parentGroup)
        {
            parentGroup.FirstWordDoesTextRendering = true;
            parentGroup.SeparateTextBlocksWithLineBreak = true;
            // Base constructors run first, so this reverses the false value MarkUnknown set.
            parentGroup.ContributesToTextRendering = true;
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
