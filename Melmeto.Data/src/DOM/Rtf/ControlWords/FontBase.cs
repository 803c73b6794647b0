/*
 * Font control words whose numeric parameter is a font number. UpdateFormatting copies that number
 * into the running Formatting, ReplaceFont renumbers it, and CanNormalize compares it with the
 * formatting at the start and at the end.
 */
using Melmeto.Data.DOM.Rtf;

namespace Melmeto.Data.DOM.Rtf.ControlWords
{
    internal abstract class FontBase : FormatBase
    {
        protected FontBase(string word, int? parms, Formatting currentFormat, RtfGroup parentGroup) 
            : base(word, parms, currentFormat, parentGroup)
        {
        }

        /// <summary>
        /// Only a word whose parameter equals from is changed, so a pass over all words renumbers
        /// exactly one font.
        /// </summary>
        internal void ReplaceFont(int from, int to)
        {
            if(Parms == from)
            {
                Parms = to;
            }
        }

        internal override void UpdateFormatting(Formatting formatting)
        {
            if (Parms.HasValue)
                { formatting.Font = Parms.Value; }
        }

        /// <summary>
        /// False for a word in a group whose parent is the document's font table, and for a word
        /// with no parameter. Otherwise it is true when the end font differs from this word's font
        /// or the start font already equals it; e.g. Parms 2, start 1, end 2 gives false.
        /// </summary>
        internal override bool CanNormalize(Formatting start, Formatting end)
        {
            if (ParentGroup.OwnerDocument.HasFontTable 
                && (object)ParentGroup.ParentGroup == (object)ParentGroup.OwnerDocument.FontTable.RtfGroup)
            {
                return false;
            }

            if (!Parms.HasValue)
                { return false; }

            if (end.Font != Parms.Value)
                { return true; }

            if (start.Font == Parms.Value)
                { return true; }

            return false;
        }
    }
}
