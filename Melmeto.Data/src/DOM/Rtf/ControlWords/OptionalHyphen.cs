/*
 * A control symbol that defines nothing beyond ControlSymbol's behaviour.
 */
namespace Melmeto.Data.DOM.Rtf.ControlWords
{
    internal class OptionalHyphen : ControlSymbol
    {
        public OptionalHyphen(string word, int? parms, RtfGroup parentGroup) : base (word, parms, parentGroup)
        {
        }
    }
}
