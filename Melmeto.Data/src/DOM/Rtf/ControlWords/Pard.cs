/*
 * Resets paragraph formatting through Formatting.Pard when applied, and always reports that it
 * cannot be normalized.
 */
namespace Melmeto.Data.DOM.Rtf.ControlWords
{
    internal class Pard : FormatBase
    {
        public Pard (string word, int? parms, RtfGroup parentGroup) : base(word, parms, parentGroup){}

        internal override void UpdateFormatting(Formatting formatting)
        {
            formatting.Pard();
        }

        internal override bool CanNormalize(Formatting start, Formatting end)
        {
            return false;
        }
    }
}
