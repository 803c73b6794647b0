/*
 * As soon as it is constructed, marks its enclosing group as known and opaque, as taking part in
 * text rendering, and as needing no line before the group.
 */
namespace Melmeto.Data.DOM.Rtf.ControlWords
{
    internal class MarkOpaque : RtfControlWord
    {
        public MarkOpaque(string word, int? parms, RtfGroup parentGroup) : base(word, parms, parentGroup)
        {
            ParentGroup.IsUnknown = false;
            ParentGroup.OutputLineBeforeGroup = false;
            ParentGroup.ContributesToTextRendering = true;
            ParentGroup.IsOpaque = true;
        }
    }
}
