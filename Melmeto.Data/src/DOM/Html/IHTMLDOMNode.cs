/*
 * A cloneable HTML node exposing its parent, outer and inner HTML, and text.
 */
using System;

namespace Melmeto.Data.DOM.Html
{
    public interface IHTMLDOMNode : ICloneable
    {
        IHTMLDOMNode Parent { get; set; }
        string OuterHTML { get; set; }
        string InnerHTML { get; set; }
        string Text { get; }

        void FireChanged();
    }
}
