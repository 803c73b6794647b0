/*
 * Base for option objects that keep a typed link back to the object that owns them. The link is
 * left out of XML serialization, and Clone copies it onto the clone.
 */
using System.Xml.Serialization;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Capabilities.MailRules.AutoResponders
{
    public abstract class ChildOption<T> : PPEObject where T : PPEObject
    {
        private T m_Parent;

        protected ChildOption()
            : base()
        {
        }

        protected ChildOption(T parent)
        {
            Parent = parent;
        }

        [XmlIgnore]
        public T Parent
        {
            get { return m_Parent; }
            set { m_Parent = value; }
        }

        public override object Clone()
        {
            ChildOption<T> clone = (ChildOption<T>)base.Clone();
            // The clone keeps pointing at the same parent as the source until someone assigns a
            // new one.
            clone.Parent = Parent;
            return clone;
        }
    }
}
