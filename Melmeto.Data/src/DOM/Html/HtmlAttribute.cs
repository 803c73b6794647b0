/*
 * Models one HTML attribute as a name, a value and the quote character written around the value.
 * It can parse itself from a TokenReader or a string and write itself back through OuterHTML.
 * Setting Value strips matching surrounding quotes and picks a quote character: none, double or
 * single. It then tells the weakly held parent that something changed. The + operator merges
 * another attribute into this one: equal values are kept, style values are combined through
 * HtmlStyle, and any other difference throws.
 */
using System;
using System.Text;
using System.IO;
using System.Text.RegularExpressions;
using Melmeto.Data.Converters;

namespace Melmeto.Data.DOM.Html
{
  [Serializable]
  public class HtmlAttribute : IHTMLDOMNode, ICloneable
  {
    private string m_name = string.Empty;
    private string m_value = string.Empty;
    /// <summary>
    /// A weak reference, so the attribute does not keep its parent node alive.
    /// </summary>
    private WeakReference m_parent;
    /// <summary>
    /// '\0' means the value is written without quotes.
    /// </summary>
    private char m_quoteChar;

    private readonly char[] charsRequiringQuotation = { ' ', '\r', '\n', 'Š', '"', '\'', '>', '=' };
    public HtmlAttribute() { }
    public HtmlAttribute(string name, string value)
    {
      Name = name;
      Value = value;
    }
    public HtmlAttribute(TokenReader sr)
    {
      Parse(sr);
    }
    public HtmlAttribute(string s)
    {
      Parse(s);
    }
    /// <summary>
    /// The parent is not copied, so a copy has none until it is added to a collection.
    /// </summary>
    public HtmlAttribute(HtmlAttribute other)
    {
      m_name = other.m_name;
      m_value = other.m_value;
      m_quoteChar = other.m_quoteChar;
    }
    public string Name
    {
      get { return m_name; }
      set { m_name = value; }
    }
		public string Value {
      get { return m_value; }
      set
      {
        m_value = value;
        SetQuoteChar();
        // Name's setter does not notify the parent, but a change of value does.
        if (Parent != null)
        {
          Parent.FireChanged();
        }
      }
    }
    public bool HasValue
    {
      get
      {
				return string.IsNullOrEmpty(Value) == false;

      }
    }
    /// <summary>
    /// Examples: "\"a b\"" gives quote '"' and value a b, "a b" gives '"' because of the space, and
    /// say "hi" gives '\''. A value containing both kinds of quote throws.
    /// </summary>
    private void SetQuoteChar()
    {
      m_quoteChar = '\x0000';
      if (Value.StartsWith("\"") && Value.EndsWith("\"") ||
        Value.StartsWith("'") && Value.EndsWith("'"))
      {
        m_quoteChar = Value[0];
        m_value = m_value.Substring(1, m_value.Length - 2);
        return;
      }

      if (Value.IndexOfAny(charsRequiringQuotation) == -1)
      {
        return;
      }

      m_quoteChar = '"';
      if (Value.IndexOf('"') == -1)
      {
        return;
      }

      m_quoteChar = '\'';
      if (Value.IndexOf('\'') == -1)
      {
        return;
      }

      throw new ArgumentException(String.Format(@"HTML attribute value cannot contain both ' and "" quote chars [{0}]", Value));
    }
    public char QuoteChar
    {
      get { return m_quoteChar; }
      set
      {
        m_quoteChar = value;
      }
    }

    public IHTMLDOMNode Parent
    {
      // Null when no parent was set or the parent has been collected.
      get { return (m_parent == null) ? null : m_parent.Target as IHTMLDOMNode; }
      set
      {
        m_parent = new WeakReference(value);
      }
    }

    public string OuterHTML
    {
      get
      {
        StringBuilder sb = new StringBuilder(Name);
        // The quote character alone is enough to write "=", so an empty quoted value comes out as
        // name="" while a bare attribute comes out as just its name.
        if ( (HasValue) || (QuoteChar != '\x0000'))
        {
          sb.Append('=');
            
          if ( QuoteChar != '\x0000')
          {
            sb.Append(QuoteChar);
          }

          sb.Append(Value);

          if ( QuoteChar != '\x0000')
          {
            sb.Append(QuoteChar);
          }
        }
        return sb.ToString();
      }
      set { Parse(value); }
    }
    public string InnerHTML
    {
      get { return Value; }
      set { Value = value; }
    }
    public string Text
    {
      get { return string.Empty; }
    }

    public void FireChanged()
    {
      // Needs a live parent.
      Parent.FireChanged();
    }

    private bool IsAttributeNameChar(char c)
    {
      if (char.IsLetterOrDigit(c))
      {
        return true;
      }
      if (c == ':')
      {
        return true;
      }
      if (c == '-')
      {
        return true;
      }
      if (c == '_')
      {
        return true;
      }
      if (c == '?')
      {
        return true;
      }

      return false;
    }
    private bool IsQuoteChar(char c)
    {
      return ((c == '\'') || (c == '"'));
    }

    /// <summary>
    /// Skips trailing whitespace so the reader rests on '=' or on the next token.
    /// </summary>
    private void ParseName(TokenReader sr)
    {
      StringBuilder sb = new StringBuilder();
      while (IsAttributeNameChar(sr.FirstChar))
      {
        sb.Append(sr.FirstChar);
        sr.Advance();



      }
      while (sr.DataRemains && char.IsWhiteSpace(sr.FirstChar))
      {
        sr.Advance();
      }
      Name = sb.ToString();
    }
    /// <summary>
    /// Sets QuoteChar and m_value directly, so SetQuoteChar does not run and the parent is not
    /// notified. Throws if the closing quote is never reached.
    /// </summary>
    private void ParseQuotedValue(TokenReader sr)
    {
      StringBuilder sb = new StringBuilder();
      QuoteChar = sr.FirstChar;
      sr.Advance();

      while (sr.DataRemains && QuoteChar != sr.FirstChar)
      {
        sb.Append(sr.FirstChar);
        sr.Advance();
      }
      if ( QuoteChar != sr.FirstChar)
      {
        throw new ArgumentException(String.Format("QuotedAttributeParser expected [{0}], but ran out of data", QuoteChar));
      }
      // We should be on the final quote char. Step past it. 
      sr.Advance();

      m_value = sb.ToString();
    }
    /// <summary>
    /// Stops at whitespace, '&gt;' or "/&gt;", so b/&gt; yields the value b.
    /// </summary>
    private void ParseUnquotedValue(TokenReader sr)
    {
      StringBuilder sb = new StringBuilder();
      while (sr.DataRemains && (!char.IsWhiteSpace(sr.FirstChar) && sr.FirstChar != '>'))
      {
        if ( sr.CompareTo("/>"))
        {
          break;
        }
        sb.Append(sr.FirstChar);
        sr.Advance();
      }
      m_value = sb.ToString();
    }
    private void ParseValue(TokenReader sr)
    {
      if (IsQuoteChar(sr.FirstChar))
      {
        ParseQuotedValue(sr);
        return;
      }

      ParseUnquotedValue(sr);
    }

    internal void Parse(TokenReader sr)
    {
      // Without '=' after the name, the attribute keeps an empty value.
      if ( ! char.IsLetterOrDigit(sr.FirstChar))
      {
        throw new ArgumentException(String.Format("Attributes must start with a letter or a digit, but parser found '{0}'", sr.FirstChar));
      }

      ParseName(sr);
      if (sr.DataRemains && sr.FirstChar == '=')
      {
        sr.Advance();
      }
      else
      {
        return;
      }

      while (char.IsWhiteSpace(sr.FirstChar))
      {
        sr.Advance();
      }

      ParseValue(sr);
    }

    internal void Parse(string s)
    {
      using (StringReader sr = new StringReader(s))
      {
        Parse(new TokenReader(sr));
      }
    }
	protected virtual void Merge(HtmlAttribute other)
	{
	  // Compares values only; names are assumed to match.
	  if ( InnerHTML == other.InnerHTML)
	  {
		return;
	  }

	  // The name is compared case-insensitively.
	  if (String.Compare(Name, "style", true) == 0)
	  {
		MergeStyle(other);
		return;
	  }
	  
	  throw new InvalidOperationException
		  (String.Format("HtmlAttribute merge clash. Cannot decide if [{0}] is more important than [{1}]. Please check your HTML markup to resolve this", OuterHTML, other.OuterHTML));
	}
	void MergeStyle(HtmlAttribute other)
	{
	  HtmlStyle merged = new HtmlStyle(this);
	  HtmlStyle otherStyle = new HtmlStyle(other);

	  merged.Merge(otherStyle);
	  // Set through Value, so the quote character is recomputed and the parent is notified.
	  Value = merged.InnerHTML;
	}

    public static HtmlAttribute operator +(HtmlAttribute a, HtmlAttribute b)
    {
      // Changes and returns the left operand, so a += b updates a in place.
      a.Merge(b);
      return (a);
    }

    /// <summary>
    /// Name and value are escaped, so they match literally, and matched case-insensitively, with
    /// optional quotes around the value.
    /// </summary>
    public string RegexExpression
    {
      get
      {
	// Example: class="x" gives (?i:class)\s*=\s*['"]?(?i:x)['"]?
	StringBuilder sb = new StringBuilder();
	sb.Append("(?i:");
	sb.Append(Regex.Escape(Name));
	sb.Append(")");
	if ( HasValue)
	{
	  sb.Append(@"\s*");
	  sb.Append(@"=");
	  sb.Append(@"\s*");
	  sb.Append(@"['""]?");
	  sb.Append("(?i:");
	  sb.Append(Regex.Escape(Value));
	  sb.Append(")");
	  sb.Append(@"['""]?");
	}
	return (sb.ToString());
      }
      
    }

    #region ICloneable Members
    public object Clone()
    {
      // The clone has no parent.
      return new HtmlAttribute(this);
    }
    #endregion
  }
}
