/*
 * Holds the ordered child nodes of one DOM node and keeps each child's Parent pointing at that
 * owning node, not at the collection itself. Add, Insert, Replace and the Parent setter each pass
 * the owner on to the children, and the owner itself is held only through a weak reference.
 * Lookups walk the tree depth-first in document order through each element's Children. Writing
 * serializes the children in sequence, delegating to nodes that can write themselves.
 */
namespace Melmeto.Data.DOM.Html
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;

    [Serializable]
    public class HtmlDomNodeCollection : HtmlDOMNodeParser, IEnumerable<IHTMLDOMNode>, IEnumerable, ICloneable
    {
        private List<IHTMLDOMNode> m_nodes = new List<IHTMLDOMNode>();
        /// <summary>
        /// Weak link to the owning node. It is null on copies made by the copy constructor until
        /// Parent is assigned.
        /// </summary>
        private WeakReference m_parent = null;

        public HtmlDomNodeCollection(IHTMLDOMNode parent)
        {
            this.Parent = parent;
        }

        /// <summary>
        /// Each child is cloned, but this copy has no owner yet, so the clones get a null parent.
        /// Assigning Parent afterwards reparents them all.
        /// </summary>
        public HtmlDomNodeCollection(HtmlDomNodeCollection other) //copy constructor to perform deep copy
        {
            foreach (IHTMLDOMNode node in other)
            {
                Add(node.Clone() as IHTMLDOMNode);
            }
        }

        public void Add(IHTMLDOMNode node)
        {
            node.Parent = this.Parent;
            m_nodes.Add(node);
        }

        public void Insert(int index, IHTMLDOMNode node)
        {
            node.Parent = this.Parent;
            m_nodes.Insert(index, node);
        }

        public int Count
        {
            get
            {
                return m_nodes.Count;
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
                // Children are reparented whenever the owner changes, so setting this after
                // filling the collection still links every child.
                foreach (IHTMLDOMNode node in this)
                {
                    node.Parent = this.Parent;
                }
            }
        }

        /// <summary>
        /// Throws if the node is absent, and a null col simply removes the node. Otherwise col's
        /// nodes are inserted by reference at the old position, so col still holds them too. Every
        /// node in this list is then reparented to this collection's owner.
        /// </summary>
        public void Replace(IHTMLDOMNode node, HtmlDomNodeCollection col)
        {
            int index = m_nodes.IndexOf(node);
            if (index == -1)
            {
                throw new ArgumentException("Can't find replacement node in the original collection");
            }
            m_nodes.RemoveAt(index);
            if (col != null)
            {
                m_nodes.InsertRange(index, col.m_nodes);
            }
            m_nodes.ForEach(delegate(IHTMLDOMNode obj) { obj.Parent = this.Parent; });
        }

        public void SetParent(IHTMLDOMNode obj)
        {
            obj.Parent = this.Parent;
        }

        public IHTMLDOMNode this[int index]
        {
            get
            {
                return m_nodes[index];
            }
            // Unlike Add and Insert, assigning here leaves the new node's Parent as it was.
            set
            {
                m_nodes[index] = value;
            }
        }

        /// <summary>
        /// Pre-order search that returns the first element, in document order, whose id attribute
        /// equals Id under String.CompareTo. Nodes that are not elements are passed over and not
        /// descended into.
        /// </summary>
        public HtmlElement FindID(string Id)
        {
            foreach (IHTMLDOMNode node in m_nodes)
            {
                HtmlElement el = node as HtmlElement;
                if (el != null)
                {
                    if (el.HasAttributes && el.Attributes.ContainsAttribute("id") && el.Attributes["id"].Value.CompareTo(Id) == 0)
                    {
                        return el;
                    }

                    el = el.Children.FindID(Id);
                    if (el != null)
                    {
                        return el;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Same pre-order walk as FindID, but tag names are compared ignoring case.
        /// </summary>
        public HtmlElement FindTagName(string tagName)
        {
            foreach (IHTMLDOMNode node in m_nodes)
            {
                HtmlElement el = node as HtmlElement;
                if (el != null)
                {
                    if (String.Compare(el.TagName, tagName, true) == 0)
                    {
                        return el;
                    }

                    el = el.Children.FindTagName(tagName);
                    if (el != null)
                    {
                        return el;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Collects every match in document order, so a parent element comes before its matching
        /// descendants.
        /// </summary>
        public List<HtmlElement> FindAllTagName(string tagName)
        {
            List<HtmlElement> ResultSet = new List<HtmlElement>();
            foreach (IHTMLDOMNode node in m_nodes)
            {
                HtmlElement el = node as HtmlElement;
                if (el != null)
                {
                    if (String.Compare(el.TagName, tagName, true) == 0)
                    {
                        ResultSet.Add(el);
                    }
                    ResultSet.AddRange(el.Children.FindAllTagName(tagName));
                }
            }
            return ResultSet;
        }

        internal override void ParseInner(Melmeto.Data.Converters.TokenReader reader)
        {
            throw new NotImplementedException();
        }

        internal override void ParseOuter(Melmeto.Data.Converters.TokenReader reader)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Nodes deriving from HtmlDOMNodeParser write straight to the writer; all others fall back
        /// to their OuterHTML string.
        /// </summary>
        internal override void WriteInner(System.IO.TextWriter writer)
        {
            foreach (IHTMLDOMNode child in m_nodes)
            {
                HtmlDOMNodeParser childNode = child as HtmlDOMNodeParser;
                if (childNode != null)
                {
                    childNode.WriteOuter(writer);
                }
                else
                {
                    writer.Write(child.OuterHTML);
                }
            }
        }

        /// <summary>
        /// A collection has no markup of its own, so its outer form is just its children.
        /// </summary>
        internal override void WriteOuter(TextWriter writer)
        {
            this.WriteInner(writer);
        }

        /// <summary>
        /// Produces plain-text output, using each child's Text for nodes that cannot write
        /// themselves.
        /// </summary>
        internal override void WriteText(System.IO.TextWriter writer)
        {
            foreach (IHTMLDOMNode child in m_nodes)
            {
                HtmlDOMNodeParser childNode = child as HtmlDOMNodeParser;
                if (childNode != null)
                {
                    childNode.WriteText(writer);
                }
                else
                {
                    writer.Write(child.Text);
                }
            }

        }

        public IEnumerator<IHTMLDOMNode> GetEnumerator()
        {
            return m_nodes.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return m_nodes.GetEnumerator();
        }

        public object Clone()
        {
            return new HtmlDomNodeCollection(this);
        }
    }
}
