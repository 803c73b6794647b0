namespace Melmeto.Data.DOM.Rtf.ControlWords
{
    internal class FontColor : ColorBase
    {
        public FontColor(string word, int? parms, RtfGroup parentGroup) : base(word, parms, parentGroup)
        {   
        }

        /// <summary>
        /// Parms must have a value here; a colour word without a number throws.
        /// </summary>
        internal override void UpdateFormatting(Formatting formatting)
        {
            formatting.FontColor = Parms.Value;
        }

        /// <summary>
        /// True means this colour switch is redundant and may be dropped.
        /// </summary>
        internal override bool CanNormalize(Formatting start, Formatting end)
        {
            // if we are switching to a different color we cant normalize
            if (end.FontColor != Parms.Value)
                return true;

            // if the existing color is the same as us we can normalize
            if (start.FontColor == Parms.Value)
                return true;

            return false;
        }
    }
}
