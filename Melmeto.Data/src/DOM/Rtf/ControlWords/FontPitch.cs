/*
 * A control word that adds nothing to RtfControlWord.
 */
namespace Melmeto.Data.DOM.Rtf.ControlWords
{
    internal class FontPitch : RtfControlWord
    {
        public FontPitch(string word, int? parms, RtfGroup parentGroup) : base (word, parms, parentGroup)
        {
        }
    }
}
