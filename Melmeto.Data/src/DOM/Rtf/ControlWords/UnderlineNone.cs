namespace Melmeto.Data.DOM.Rtf.ControlWords
{
    internal class UnderlineNone : FormatBase
    {
        public UnderlineNone(string word, int? parms, RtfGroup parentGroup) : base(word, parms, parentGroup)
        {
        }

        internal override void UpdateFormatting(Formatting formatting)
        {
            formatting.Underline = false;
        }

        /// <summary>
        /// Redundant when the end state is underlined anyway or the start is already not
        /// underlined.
        /// </summary>
        internal override bool CanNormalize(Formatting start, Formatting end)
        {
            // we need to normalize if formatting of us is different in end vs start
            if (end.Underline)
                return true;

            // if formatting in start is the same as us we can also ignore
            if (!start.Underline)
                return true;

            return false;
        }
    }
}
