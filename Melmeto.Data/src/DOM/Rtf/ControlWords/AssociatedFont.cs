using Melmeto.Data.Converters;
using Melmeto.Data.DOM.Rtf;

namespace Melmeto.Data.DOM.Rtf.ControlWords
{
    /// <summary>
    /// Marks an associated font; seeing it alone leaves the current font unchanged, unlike the base
    /// class, which applies the parameter at once.
    /// </summary>
    internal sealed class AssociatedFont : FontBase
    {
        public AssociatedFont(string word, int? parms, Formatting currentFormat, RtfGroup parentGroup)
            : base(word, parms, currentFormat, parentGroup)
        {
        }

        /// <summary>
        /// There is no alteration to formatting when just seeing the tag.
        /// only in association with the css tag \fs may the formatting alter
        /// </summary>
        /// <param name="formatting"></param>
        internal override void UpdateFormatting(Formatting formatting)
        {
            //No implementation since we have to wait until we see the next css tag
        }
    }
}
