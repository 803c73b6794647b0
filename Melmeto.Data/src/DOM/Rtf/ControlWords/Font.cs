using System.Linq;

namespace Melmeto.Data.DOM.Rtf.ControlWords
{
    /// <summary>
    /// Font switch: records the font number in the formatting and selects the text encoding from
    /// that font's font table entry.
    /// </summary>
    internal class Font : FormatBase
    {
        public Font(string word, int? parms, RtfGroup parentGroup) : base (word, parms, parentGroup)
        {
        }

        internal override void UpdateFormatting(Formatting formatting)
        {
            formatting.Font = Parms.Value;
        }

        /// <summary>
        /// Returns true when this switch can be dropped, false when it must be kept.
        /// </summary>
        internal override bool CanNormalize(Formatting start, Formatting end)
        {
            // special case - ignore font switches in font table entries - these don't need encodings
            if (ParentGroup.OwnerDocument.HasFontTable && ParentGroup.ParentGroup == ParentGroup.OwnerDocument.FontTable.RtfGroup)
                return false;

            // if we are switching to a different font we cant normalize
            if (end.Font != Parms.Value)
                return true;

            // if the existing font is the same as us we can normalize
            if (start.Font == Parms.Value)
                return true;

            return false;
        }

        internal override void Write(UnicodeSkipWriter<Converters.PlainTextWriter> writer)
        {
            // set the encoding that should apply to the text in this font - this is saved as a property in the font table entry
            if (ParentGroup.OwnerDocument.HasFontTable)
            {
                var index = ParentGroup.OwnerDocument.FontTable.IndexFromNumber(Parms.Value);
                var fontEntry = ParentGroup.OwnerDocument.FontTable.RtfGroup.Children.ElementAtOrDefault(index + 1) as RtfGroup;
                // A font entry with no encoding leaves the writer's current encoding in place.
                if (fontEntry != null && fontEntry.Encoding != null)
                    writer.SetEncoding = fontEntry.Encoding;
            }
            
            // pass on to other writers
            base.Write(writer);
        }

        internal void ReplaceFont(int from, int to)
        {
            // uses during sanitize font table RTF
            if (Parms.GetValueOrDefault() == from && Parms!=null)
            {
                Parms = to;
            }
        }
    }
}
