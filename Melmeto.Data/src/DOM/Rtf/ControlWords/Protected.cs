namespace Melmeto.Data.DOM.Rtf.ControlWords
{
    internal class Protected : FormatBase
    {
        public Protected(string word, int? parms, RtfGroup parentGroup) : base (word, parms, parentGroup)
        {
        }

        internal override void UpdateFormatting(Formatting formatting)
        {
            formatting.Protected = SwitchedOn;
        }

        internal override bool CanNormalize(Formatting start, Formatting end)
        {
            // we need to normalize if formatting of us is different in end vs start
            if (end.Protected != SwitchedOn)
                return true;

            // if formatting in start is the same as us we can also ignore
            if (start.Protected == SwitchedOn)
                return true;

            return false;
        }
    }
}
