namespace Melmeto.Data.DOM.Rtf.ControlWords
{
    internal class FontTable : RtfControlWord
    {
        /// <summary>
        /// The font table group is excluded from text output and registered on the document, which
        /// overwrites any earlier table.
        /// </summary>
        public FontTable(string word, int? parms, RtfGroup parentGroup) : base (word, parms, parentGroup)
        {
            ParentGroup.OutputLineBeforeGroup = true;
            ParentGroup.ContributesToTextRendering = false;
            var fontTable = new RtfFontTable(parentGroup);
            ParentGroup.OwnerDocument.FontTable = fontTable;

            // so that the font table can tell when it is done
            ParentGroup.OnGroupParseComplete += fontTable.OnGroupParseComplete;
        }
    }
}
