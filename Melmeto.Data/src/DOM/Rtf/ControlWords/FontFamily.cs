/*
 * A control word with no behaviour of its own beyond RtfControlWord.
 */
namespace Melmeto.Data.DOM.Rtf.ControlWords
{
    internal class FontFamily : RtfControlWord
    {
        public FontFamily(string word, int? parms, RtfGroup parentGroup) : base (word, parms, parentGroup)
        {
        }
    }
}
