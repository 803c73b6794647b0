namespace Melmeto.Data.DOM.Rtf.ControlWords
{
    internal class Strike : FormatBase
    {
        public Strike(string word, int? parms, RtfGroup parentGroup) : base(word, parms, parentGroup)
        {
        }

        /// <summary>
        /// SwitchedOn carries the on or off state of the word.
        /// </summary>
        internal override void UpdateFormatting(Formatting formatting)
        {
            formatting.Strikeout = SwitchedOn;
        }

        /// <summary>
        /// True means the switch is redundant: either the end state differs anyway, or start
        /// already matches.
        /// </summary>
        internal override bool CanNormalize(Formatting start, Formatting end)
        {
            // we need to normalize if formatting of us is different in end vs start
            if (end.Strikeout != SwitchedOn)
                return true;

            // if formatting in start is the same as us we can also ignore
            if (start.Strikeout == SwitchedOn)
                return true;

            return false;
        }
    }
}
