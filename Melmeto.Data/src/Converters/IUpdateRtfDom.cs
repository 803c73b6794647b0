/*
 * Contract for objects that apply changes to a given RTF document.
 */
using Melmeto.Data.DOM.Rtf;

namespace Melmeto.Data.Converters
{
    public interface IUpdateRtfDom
    {
        void UpdateDom(RtfDocument doc);
    }
}
