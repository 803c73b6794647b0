/*
 * Keeps a processing instruction's markup as one opaque string in the DOM tree. Inner and outer
 * HTML both read and write that string, and the parent is held through a weak reference.
 */
namespace Melmeto.Data.DOM.Html
{
    using System;

    [Serializable]
    public class HtmlProcessingInstruction : IHTMLDOMNode, ICloneable
    {
        /// <summary>
        /// Starts empty, but the constructors overwrite it, so it holds null if null is passed in.
        /// </summary>
        private string _instruction = String.Empty;
        private WeakReference m_parent = null;

        public HtmlProcessingInstruction(string instruction)
        {
            this.Instruction = instruction;
        }

        /// <summary>
        /// Copies only the instruction text, so the copy has no parent until one is set.
        /// </summary>
        public HtmlProcessingInstruction(HtmlProcessingInstruction other)
        {
            this.Instruction = other.Instruction;
        }

        public string Instruction
        {
            get
            {
                return _instruction;
            }
            set
            {
                _instruction = value;
            }
        }

        public IHTMLDOMNode Parent
        {
            get
            {
                if (m_parent == null)
                {
                    return null;
                }
                return m_parent.Target as IHTMLDOMNode;
            }
            set
            {
                m_parent = new WeakReference(value);
            }
        }

        public string OuterHTML
        {
            get
            {
                return InnerHTML;
            }
            set
            {
                InnerHTML = value;
            }
        }

        public string InnerHTML
        {
            get
            {
                return Instruction;
            }
            set
            {
                Instruction = value;
            }
        }

        /// <summary>
        /// Always empty, so when a node collection writes text output this node adds nothing.
        /// </summary>
        public string Text
        {
            get
            {
                return String.Empty;
            }
        }

        public void FireChanged()
        {
            throw new NotImplementedException();
        }

        public Object Clone()
        {
            return new HtmlProcessingInstruction(this);
        }
    }
}
