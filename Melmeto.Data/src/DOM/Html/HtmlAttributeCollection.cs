/*
 * Holds a node's attributes keyed by lower-cased name, so lookups are case-insensitive and a later
 * attribute with the same name replaces the earlier one. Every stored attribute gets the
 * collection's Parent. Add, Remove, the indexer setter and Merge then call Parent.FireChanged when
 * a parent is alive. WriteInner writes each attribute as a space followed by its OuterHTML, and
 * the parse overrides do nothing. Merge and + fold another collection into this one, combining
 * same-named attributes with HtmlAttribute's +, which can throw.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using Melmeto.Data.Converters;

namespace Melmeto.Data.DOM.Html
{
  [Serializable]
  public class HtmlAttributeCollection : HtmlDOMNodeParser, ICloneable
  {
    Dictionary<string, HtmlAttribute> m_attributes = new Dictionary<string, HtmlAttribute>();
    WeakReference m_parent;
    
    internal HtmlAttributeCollection(IHTMLDOMNode parent)
    {
      Parent = parent;
    }
    /// <summary>
    /// Clones each attribute; the copy has no parent, so Add does not notify anyone here.
    /// </summary>
    private HtmlAttributeCollection(HtmlAttributeCollection other)
    {
      foreach (HtmlAttribute attribute in other.m_attributes.Values)
      {
        Add(attribute.Clone() as HtmlAttribute);
      }
    }
    public void Add(HtmlAttribute attribute)
    {
      attribute.Parent = Parent;

      string s = attribute.Name.ToLowerInvariant();
      if (m_attributes.ContainsKey(s))
      {
	m_attributes[s] = attribute;
      }
      else
      {
	m_attributes.Add(s, attribute);
      }

      attribute.Parent = Parent;
      FireChange();
    }

    public void Remove(string attributeName)
    {
      // Throws ArgumentNullException for both null and empty names, and InvalidOperationException
      // when the name is absent.
      if (string.IsNullOrEmpty(attributeName))
      {
        throw new ArgumentNullException("attributeName");
      }
      string s = attributeName.ToLowerInvariant();
      if (!ContainsAttribute(s))
      {
        throw new InvalidOperationException(String.Format("Unable to locate attribute '{0}' in the collection", attributeName));
      }
      m_attributes.Remove(s);
      FireChange();
    }

    public int Count
    {
      get { return m_attributes.Count; }
    }
    public IHTMLDOMNode Parent
    {
      get { return (m_parent == null) ? null : m_parent.Target as IHTMLDOMNode; }
      set
      {
        m_parent = new WeakReference(value);
        // Pushes the new parent down to every attribute already held.
        foreach (HtmlAttribute attribute in m_attributes.Values)
        {
          attribute.Parent = Parent;
        }
      }
    }
    public HtmlAttribute this[string name]
    {
      get
      {
        // Throws KeyNotFoundException when the name is absent.
        string s = name.ToLowerInvariant();
        return m_attributes[s];
      }
      set
			{
				// Assigning null is silently ignored.
				if ( value != null)
				{
					string s = name.ToLowerInvariant();
					value.Parent = Parent;
					m_attributes[s] = value;
					FireChange();
				}
      }
    }
    public void Set(string name, string value)
    {
      string s = name.ToLowerInvariant();
      if (m_attributes.ContainsKey(s))
      {
        // Updating an existing attribute's Value notifies the parent through the attribute itself.
        m_attributes[s].Value = value;
      }
      else
      {
        Add(new HtmlAttribute(name, value));
      }

    }
    public bool ContainsAttribute(string name)
    {
      string s = name.ToLowerInvariant();
      return m_attributes.ContainsKey(s);
    }
    internal override void ParseInner(TokenReader reader)
    {
    }
    internal override void ParseOuter(TokenReader reader)
    {
    }
    internal override void WriteInner(TextWriter writer)
    {
      if (m_attributes.Count == 0)
      {
        return;
      }
      // The leading space lets the output follow a tag name directly, as in ' id="a" class=b'.
      foreach (HtmlAttribute attribute in m_attributes.Values)
      {
        writer.Write(' ');
        writer.Write(attribute.OuterHTML);
      }
    }
    internal override void WriteOuter(TextWriter writer)
    {
      WriteInner(writer);
    }
    internal override void WriteText(TextWriter writer)
    {
    }

		public void Merge(HtmlAttributeCollection other)
		{
		  if (other.m_attributes != null)
		  {
			foreach(string key in other.m_attributes.Keys)
			{
			  if ( ContainsAttribute(key))
			  {
				// Merge it
				this[key] += other[key];

			  }
			  else
			  {
				// Stores the other collection's attribute object itself, not a clone, and resets
				// its parent to this collection's parent.
				this[key] = other[key];
			  }
			}
		  }
		  FireChange();
		}

		public static HtmlAttributeCollection operator +(HtmlAttributeCollection a, HtmlAttributeCollection b)
    {
      a.Merge(b);
      return(a);
    }

    #region ICloneable Members
    public object Clone()
    {
      return new HtmlAttributeCollection(this);
    }
    #endregion



    public string RegexPattern
    {
      get
      {
				StringBuilder sb = new StringBuilder();
				// With no attributes, anything up to the rest of the tag is accepted lazily.
				if (m_attributes.Count == 0)
				{
					sb.Append(".*?");
				}
				else
				{
					// One group is emitted per attribute, each listing every attribute as an
					// alternative. For id and class this gives (\s+ID|CLASS)(\s+ID|CLASS), where
					// ID and CLASS stand for each RegexExpression.
					foreach(HtmlAttribute attribute in m_attributes.Values)
					{
						sb.Append(@"(");
						sb.Append(@"\s+");
						foreach (HtmlAttribute attr in m_attributes.Values)
						{
							sb.Append(attr.RegexExpression);
							sb.Append(@"|");
						}
						// Remove the trailing |
						sb.Remove(sb.Length-1, 1);
					  sb.Append(@")");
					}
				}
				return(sb.ToString());
      }
      
    }

    private void FireChange()
    {
      if ( Parent != null)
      {
        Parent.FireChanged();
      }
    }

  }
}
