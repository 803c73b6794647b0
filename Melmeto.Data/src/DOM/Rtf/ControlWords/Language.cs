namespace Melmeto.Data.DOM.Rtf.ControlWords
{
    internal class Language : FormatBase
    {
        public Language(string word, int? parms, RtfGroup parentGroup) : base(word, parms, parentGroup)
        {
        }

        /// <summary>
        /// Parms must have a value; a language word without a number throws.
        /// </summary>
        internal override void UpdateFormatting(Formatting formatting)
        {
            formatting.Language = Parms.Value;
        }

        /// <summary>
        /// True means this language switch is redundant and may be dropped.
        /// </summary>
        internal override bool CanNormalize(Formatting start, Formatting end)
        {
            // if we are switching to a different code we cant normalize
            if (end.Language != Parms.Value)
                return true;

            // if the existing code is the same as us we can normalize
            if (start.Language == Parms.Value)
                return true;

            return false;
        }
    }
}
