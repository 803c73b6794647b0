/*
 * Represents an HTML comment as a DOM node whose OuterHTML and InnerHTML both read and write the
 * stored comment text unchanged. Its Text is empty, its parent is held weakly, and FireChanged
 * does nothing, so editing a comment never notifies the parent.
 */
using System;

namespace Melmeto.Data.DOM.Html
{
  [Serializable]
  public class HtmlComment : IHTMLDOMNode, ICloneable
  {
    private System.WeakReference m_parent;
    private string m_comment = string.Empty;

    public HtmlComment(HtmlComment other)
    {
      // Copies only the text; the parent is not copied.
      Comment = other.Comment;
    }
    public HtmlComment(string commentText)
    {
      Comment = commentText;
    }
    public string Comment
    {
      get { return m_comment; }
      set { m_comment = value; }
    }
    public IHTMLDOMNode Parent
    {
      get { return (m_parent == null) ? null : m_parent.Target as IHTMLDOMNode; }
      set
      {
        m_parent = new WeakReference(value);
      }
    }
    public string OuterHTML
    {
      get { return InnerHTML; }
      set { InnerHTML = value; }
    }
    public string InnerHTML
    {
      get { return this.Comment; }
      set { this.Comment = value; }
    }
    public string Text
    {
      get { return string.Empty; }
    }

    public void FireChanged()
    {
    }

    #region ICloneable Members
    public object Clone()
    {
      return new HtmlComment(this);
    }
    #endregion
  }
}
