/*
 * Marks its group's text as ignored in HTML and switches HTML output off when written to HTML.
 * Plain-text writing is left to the base class.
 */
namespace Melmeto.Data.DOM.Rtf.ControlWords
{
    internal class PnText : RtfControlWord
    {
        public PnText(string word, int? parms, RtfGroup parentGroup) : base(word, parms, parentGroup)
        {
            parentGroup.IgnoreTextInHTML = true;
        }

        internal override void Write(UnicodeSkipWriter<Converters.HtmlTextWriter> writer)
        {
            writer.OutputInHTML = false;
        }
    }
}
