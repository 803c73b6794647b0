/*
 * On construction, flags the enclosing group as unknown and non-HTML, as excluded from text
 * rendering, and as preceded by a line. When written to HTML it switches HTML output off.
 */
namespace Melmeto.Data.DOM.Rtf.ControlWords
{
    internal class MarkUnknown : RtfControlWord
    {
        public MarkUnknown(string word, int? parms, RtfGroup parentGroup) : base(word, parms, parentGroup)
        {
            ParentGroup.IsUnknown = true;
            ParentGroup.IsHTML = false;
            ParentGroup.OutputLineBeforeGroup = true;
            ParentGroup.ContributesToTextRendering = false;
        }
        
        internal override void Write(UnicodeSkipWriter<Converters.HtmlTextWriter> writer)
        {
            writer.OutputInHTML = false;
        }
    }
}
