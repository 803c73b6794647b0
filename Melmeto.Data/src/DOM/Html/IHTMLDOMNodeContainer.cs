namespace Melmeto.Data.DOM.Html
{
    /// <summary>
    /// A node that holds child nodes.
    /// </summary>
    public interface IHTMLDOMNodeContainer : IHTMLDOMNode
    {
        HtmlDomNodeCollection Children { get; set; }
        bool HasChildren { get; }
    }
}
