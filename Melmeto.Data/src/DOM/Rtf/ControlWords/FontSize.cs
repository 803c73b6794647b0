namespace Melmeto.Data.DOM.Rtf.ControlWords
{
    internal class FontSize : FormatBase
    {
        public FontSize(string word, int? parms, RtfGroup parentGroup) : base(word, parms, parentGroup) { }

        /// <summary>
        /// Parms must have a value; a size word without a number throws.
        /// </summary>
        internal override void UpdateFormatting(Formatting formatting)
        {
            formatting.FontSize = Parms.Value;
        }

        /// <summary>
        /// True means this size switch is redundant and may be dropped.
        /// </summary>
        internal override bool CanNormalize(Formatting start, Formatting end)
        {
            // if we are switching to a different size we cant normalize
            if (end.FontSize != Parms.Value)
                return true;

            // if the existing size is the same as us we can normalize
            if (start.FontSize == Parms.Value)
                return true;

            return false;
        }
    }
}
