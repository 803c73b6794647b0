/*
 * Holds a run of text as a leaf node in an HTML tree. Setting InnerHTML or OuterHTML replaces the
 * text, turning null into empty, and calls FireChanged, which passes the change on to the parent
 * node.
 */
using System;

namespace Melmeto.Data.DOM.Html
{
    /// <summary>
    /// A run of text between tags, kept as it was written.
    /// </summary>
    [Serializable]
    public class HtmlTextNode : IHTMLDOMNode, ICloneable
    {
        /// <summary>
        /// Held weakly, so a child does not keep its parent alive; Parent returns null once the
        /// parent has been collected.
        /// </summary>
        private WeakReference m_parent;
        private string m_text = string.Empty;

        public HtmlTextNode(string text)
        {
            m_text = text ?? string.Empty;
        }

        public HtmlTextNode(HtmlTextNode other)
        {
            // Only the text is copied, so the copy, and so each Clone, starts with no parent.
            m_text = other.m_text;
        }

        public IHTMLDOMNode Parent
        {
            get { return (m_parent == null) ? null : m_parent.Target as IHTMLDOMNode; }
            set { m_parent = new WeakReference(value); }
        }

        public string OuterHTML
        {
            get { return InnerHTML; }
            set { InnerHTML = value; }
        }

        public string InnerHTML
        {
            get { return m_text; }
            set
            {
                m_text = value ?? string.Empty;
                FireChanged();
            }
        }

        public string Text
        {
            get { return m_text; }
        }

        public void FireChanged()
        {
            if (Parent != null)
            {
                Parent.FireChanged();
            }
        }

        public object Clone()
        {
            return new HtmlTextNode(this);
        }
    }
}
