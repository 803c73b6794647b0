namespace Melmeto.Data.DOM.Rtf.ControlWords
{
    internal class Highlight : ColorBase
    {
        public Highlight(string word, int? parms, RtfGroup parentGroup) : base(word, parms, parentGroup)
        {
        }

        /// <summary>
        /// Parms must have a value; a word without a number throws.
        /// </summary>
        internal override void UpdateFormatting(Formatting formatting)
        {
            formatting.Highlight = Parms.Value;
        }

        /// <summary>
        /// True means this highlight switch is redundant and may be dropped.
        /// </summary>
        internal override bool CanNormalize(Formatting start, Formatting end)
        {
            // if we are switching to a different color we cant normalize
            if (end.Highlight != Parms.Value)
                return true;

            // if the existing color is the same as us we can normalize
            if (start.Highlight == Parms.Value)
                return true;

            return false;
        }
    }
}
