namespace Melmeto.Data.DOM.Rtf.ControlWords
{
    internal class ForegroundPatternColor : ColorBase
    {
        public ForegroundPatternColor(string word, int? parms, RtfGroup parentGroup) : base(word, parms, parentGroup)
        {
        }

        /// <summary>
        /// Parms must have a value; a word without a number throws.
        /// </summary>
        internal override void UpdateFormatting(Formatting formatting)
        {
            formatting.ForegroundPatternColor = Parms.Value;
        }

        /// <summary>
        /// True means this pattern colour switch is redundant and may be dropped.
        /// </summary>
        internal override bool CanNormalize(Formatting start, Formatting end)
        {
            // if we are switching to a different color we cant normalize
            if (end.ForegroundPatternColor != Parms.Value)
                return true;

            // if the existing color is the same as us we can normalize
            if (start.ForegroundPatternColor == Parms.Value)
                return true;

            return false;
        }
    }
}
