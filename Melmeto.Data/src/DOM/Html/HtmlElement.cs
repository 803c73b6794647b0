using System;
using System.Text;
using System.IO;
using System.Drawing;
using System.ComponentModel;
using System.Globalization;
using System.Web.UI.WebControls;
using System.Collections.Generic;
using Melmeto.Data.Converters;
using System.Xml.Serialization;

namespace Melmeto.Data.DOM.Html
{
	/// <summary>
	/// Element node that owns one HtmlTag (name and attributes) plus a child node collection. A
	/// null Tag marks a document root, whose attributes cannot be accessed.
	/// </summary>
	[Serializable]
	public class HtmlElement : HtmlDOMNodeParser, IHTMLDOMNodeContainer, System.ICloneable
	{
		/// <summary>
		/// Fires when the contents of this or any of the children is modified.
		/// </summary>
		[NonSerialized, XmlIgnore]
		public EventHandler Changed;

		/// <summary>
		/// Held weakly, so a child does not keep its parent alive; Parent returns null once the
		/// parent has been collected.
		/// </summary>
		private WeakReference	m_parent = null;
		private HtmlTag					m_tag = null;
		private HtmlDomNodeCollection m_colChildren = null;

		#region Constructors

		//This is only called for Xml Serialization. DO NOT USE
		internal HtmlElement()
		{
		}

		//Create an empty intance of an element.
		internal HtmlElement(HtmlTag tag)
		{
			this.Tag = tag;
		}
        
		//Create an instance of an Html element copied from another element
		protected HtmlElement(HtmlElement other)
		{
			if(other != null)
			{
				// Takes over the source's parent without being added to that parent's children, so
				// the clone is not part of the tree.
				this.Parent = other.Parent;
				if(other.Tag != null)
					this.Tag = other.Tag.Clone() as HtmlTag;
				if(other.HasChildren)
					this.Children = other.Children.Clone() as HtmlDomNodeCollection;
			}
		}

		protected HtmlElement(string tagName)
		{
			this.Tag = new HtmlTag(tagName);
		}
		#endregion

		#region Searching methods
		/// <summary>
		/// Finds an element with the id specified.
		/// </summary>
		/// <param name="Id">The Id of the element to find.</param>
		/// <returns></returns>
		public HtmlElement FindID(string Id)
		{
			return (this.HasChildren) ? this.Children.FindID(Id) : null;
		}

		/// <summary>
		/// Finds an element with the tagName specified.
		/// </summary>
		/// <param name="tagName"></param>
		/// <returns></returns>
		public HtmlElement FindTagName(string tagName)
		{
			return (this.HasChildren) ? this.Children.FindTagName(tagName) : null;
		}

		/// <summary>
		/// Reads Children, which creates an empty collection on first access, so an element with no
		/// children returns an empty list, not null.
		/// </summary>
		public List<HtmlElement> FindAllTagName(string tagName)
		{
			List<HtmlElement> listElements = new List<HtmlElement>();
			listElements.AddRange(this.Children.FindAllTagName(tagName));
			return listElements;
		}
	
		#endregion
	
		#region IHTMLDOMNodeParser Members

		[Browsable(false),DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),XmlIgnore,EditorBrowsable(EditorBrowsableState.Never)]
		public HtmlAttributeCollection Attributes
		{
			get
			{
				// ArgumentNullException is used here with the message passed as the parameter
				// name.
				if(this.Tag == null)
					throw new ArgumentNullException("Cannot access the attributes of the root HTML document. Try the HTML element");
			
				// Created lazily with this element as owner, so reading attributes on a tag
				// without any always returns a usable collection.
				if(this.Tag.Attributes == null)
					this.Tag.Attributes = new HtmlAttributeCollection(this);
				
				return this.Tag.Attributes;
			}
			set
			{
				if(this.Tag == null)
					throw new ArgumentNullException("Cannot access the attributes of the root HTML document. Try the HTML element");
				this.Tag.Attributes = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),XmlIgnore,EditorBrowsable(EditorBrowsableState.Never),Browsable(false)]
		public IHTMLDOMNode Parent
		{
			get
			{
				if(m_parent == null)
					return null;
				return m_parent.Target as IHTMLDOMNode;
			}
			set 
			{
				// Setting null still stores a WeakReference whose Target is null, so Parent then
				// reads as null.
				m_parent = new WeakReference(value);
				// Keeps the attribute collection's owner pointing at this element after a reparent
				// or copy.
				if(m_tag != null && m_tag.HasAttributes)
					m_tag.Attributes.Parent = this;
			}
		}
		
		[Browsable(false),XmlIgnore,DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),EditorBrowsable(EditorBrowsableState.Never)]
		public bool HasAttributes
		{
			get
			{
				return this.Tag != null && this.Tag.HasAttributes;
			}
		}
		#endregion
		#region IHTMLDOMNodeContainer Members

		/// <summary>
		/// Children of this element. It ensures that if you try to access HTML when it doesn't exist it creates it.
		/// This allows you to easily use the object model (e.g Element.Children.Add(nextElement);
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),XmlIgnore,EditorBrowsable(EditorBrowsableState.Never),Browsable(false)]
		public HtmlDomNodeCollection Children
		{
			get
			{
				// Created on first read so callers can add children without a null check; use
				// HasChildren to test for children without creating one.
				if(m_colChildren == null)
					m_colChildren = new HtmlDomNodeCollection(this);
				return m_colChildren;
			}
			set
			{
				m_colChildren = value;
				if(m_colChildren != null)
					m_colChildren.Parent = this;
			}
		}
		
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),XmlIgnore,EditorBrowsable(EditorBrowsableState.Never),Browsable(false)]
		public bool HasChildren
		{
			get
			{
				// Reads the field, not the property, so asking whether children exist never
				// creates an empty collection.
				return m_colChildren != null && m_colChildren.Count > 0;
			}
		}

		#endregion

		#region Public properties

		[Browsable(false),XmlIgnore,DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),EditorBrowsable(EditorBrowsableState.Never)]
		public string TagName
		{
			// A root with no tag reports an empty name; the setter throws when Tag is null.
			get { return (this.Tag== null) ? String.Empty : m_tag.Name; }
			set { this.Tag.Name = value; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),Browsable(false),XmlIgnore,EditorBrowsable(EditorBrowsableState.Never)]
		public HtmlTag Tag
		{
			get { return m_tag; }
			set
			{
				// Unhooks the old tag first so a replaced tag no longer raises this element's
				// Changed.
				if(m_tag != null)
					m_tag.Changed -= new EventHandler(this.OnTagChange);
				m_tag = value;
				if(m_tag != null)
				{
					m_tag.Parent = this;
					m_tag.Changed += new EventHandler(this.OnTagChange);
				}
			}
		}

		//Signals that one of the attributes of the Tag has changed. This could affect ChildNodes.
		void OnTagChange(object sender, EventArgs e)
		{
			FireChanged();
		}

		#endregion

		#region Parse
		public static HtmlElement Parse(string markup)
		{
			HtmlDocument div = new HtmlDocument();
			// Parses into a temporary document; only the first top-level node is returned, and
			// null when it is not an element or nothing was parsed.
			div.OuterHTML = markup;
			HtmlElement result = null;
			if(div.HasChildren && div.Children.Count > 0)
				result = div.Children[0] as HtmlElement;
			return result;
		}
		#endregion

		#region IHTMLDOMNodeParser Members

		[Browsable(false),XmlIgnore,DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),EditorBrowsable(EditorBrowsableState.Never)]
		public virtual string InnerHTML
		{
			get
			{
				StringBuilder sb = new StringBuilder();
				using(StringWriter writer = new StringWriter(sb))
				{
					this.WriteInner(writer);
				}
				return sb.ToString();
			}
			set
			{
				using(StringReader reader = new StringReader(value))
				{
					this.ParseInner(new TokenReader(reader));
				}
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),Browsable(false),EditorBrowsable(EditorBrowsableState.Never)]
		public virtual string OuterHTML
		{
			get
			{
				StringBuilder sb = new StringBuilder();
				using(StringWriter writer = new StringWriter(sb))
				{
					this.WriteOuter(writer);
				}
				return sb.ToString();
			}
			set
			{
				using(StringReader reader = new StringReader(value))
				{
					this.ParseOuter(new TokenReader(reader));
				}
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never),Browsable(false),XmlIgnore,DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual string Text
		{
			get
			{
				StringBuilder sb = new StringBuilder();
				using(TextWriter writer = new StringWriter(sb))
				{
					this.WriteText(writer);
				}
				return sb.ToString();
			}
		}
		#endregion

		public void FireChanged()
		{
			// A change bubbles to the topmost ancestor, and only that node raises Changed; a
			// child's own handlers are not called while it has a live parent.
			if(this.Parent != null)
				this.Parent.FireChanged();
			else if(Changed != null)
				Changed(this,new System.EventArgs());
		}

		public void Clear()
		{
			this.Tag = null;
			this.Children = null;
		}

		internal override void ParseInner(TokenReader reader)
		{
			// Discards existing children before parsing so the markup replaces the content instead
			// of appending to it.
			this.Children = null;
			HtmlTokenParser parser = new HtmlTokenParser(reader);
			parser.CurrentElement = this;
			parser.Process();
		}

		/// <summary>
		/// Same as ParseInner, but also reports the tags the parser had to close itself.
		/// </summary>
		internal void ParseInner(TokenReader reader, out string autoClosedTags)
		{
			this.Children = null;
			HtmlTokenParser parser = new HtmlTokenParser(reader);
			parser.CurrentElement = this;
			parser.Process(out autoClosedTags);
		}

		internal override void ParseOuter(TokenReader reader)
		{
			// Clears the tag and children before parsing into a throwaway root.
			this.Clear();
			HtmlTokenParser parser = new HtmlTokenParser(reader);
			parser.CurrentElement = new HtmlElement();
			parser.Process();
			//the only time this can happen is if we are HtmlDocument
			if(this.Parent == null)
			{
				HtmlElement first = parser.CurrentElement.HasChildren ? parser.CurrentElement.Children[0] as HtmlElement : null;
				if(first != null)
				{
					this.Tag = first.Tag;
					this.Children = first.Children;
				}
			}

			else //we are a sub element
			{
				HtmlElement parent = this.Parent as HtmlElement;
				// A child is swapped in its parent for every parsed top-level node, so this
				// instance leaves the tree.
				parent.Children.Replace(this,parser.CurrentElement.Children);
			}
		}
	
		internal override void WriteInner(TextWriter writer)
		{
			this.Children.WriteOuter(writer);
		}

		internal override void WriteOuter(TextWriter writer)
		{
			this.Tag.WriteOuterOpening(writer);
			// A Single tag is written without content or closing tag.
			if(this.Tag.TagType != HtmlTag.enumTagType.Single)
			{
				this.WriteInner(writer);
				this.Tag.WriteOuterClosing(writer);
			}
		}

		internal override void WriteText(TextWriter writer)
		{
			//Some element don't really have text
			switch(this.TagName.ToUpperInvariant())
			{
				case "STYLE":
				case "SCRIPT":
					break;
				default:
					this.Children.WriteText(writer);
					break;
			}
			//Some elements create new lines.
			switch(this.TagName.ToUpperInvariant())
			{
				case "P":
				case "DIV":
				case "BR":
				case "TR":
					writer.Write(Environment.NewLine);
					break;
				default:
					break;
			}
		}

		#region Cloning
		public virtual object Clone()
		{
			return new HtmlElement(this);
		}
		#endregion

		/// <summary>
		/// This method access attribute in this instance of the object.
		/// </summary>
		/// <param name="attribute">the attribute to get.</param>
		/// <returns></returns>
		private string GetAttribute(string attribute)
		{
			if(!Attributes.ContainsAttribute(attribute))
				return String.Empty;
			return Attributes[attribute].Value;
		}
	
		/// <summary>
		/// This method sets attributes in this instance of the element.
		/// </summary>
		/// <param name="attribute"></param>
		/// <param name="value"></param>
		private void SetAttribute(string attribute, string value)
		{
			Attributes.Set(attribute, value);
		}

		#region Protected Inline Method

		//Methods to get attributes of the elements. These are used by child classes to provide strongly typed attribute
		// for each element.

		protected internal virtual bool GetBooleanAttribute(string attribute)
		{
			// Stored as "1" when true and as an empty value when false.
			string value = GetAttribute(attribute);
			if(value == null)
				return false;
			return value.Length > 0;
		}

		protected internal virtual Color GetColorAttribute(string attribute)
		{
			string colorValue = GetStringAttribute(attribute);
			if(colorValue.Length == 0)
				return Color.Empty;
			try
			{
				return System.Drawing.ColorTranslator.FromHtml(colorValue);
			}
			catch
			{
				return Color.Empty;
			}
		}

		protected internal virtual Enum GetEnumAttribute(string attribute, Enum defaultValue)
		{
			// The default value fixes the enum type, so it must not be null.
			Type enumType = defaultValue.GetType();
			object value = GetAttribute(attribute);
			if(value == null)
				return defaultValue;

			string text = value as string;
			if(text == null || text.Length == 0)
				return defaultValue;
			try
			{
				// Case-insensitive, so "center" matches Center; unknown text falls back to the
				// default.
				return (Enum)Enum.Parse(enumType, text, true);
			}
			catch
			{
				return defaultValue;
			}
		}

		protected internal virtual int GetIntegerAttribute(string attribute, int defaultValue)
		{
			object value = GetAttribute(attribute);
			if(value == null)
				return defaultValue;

			if(value is int)
				return (int)value;

			if(value is short)
                return (short)value;

			if(value is string)
			{
				string text = (string)value;
				// Only text that starts with a digit is parsed, so "-5" gives the default and
				// "12px" fails parsing and also gives the default.
				if(text.Length > 0 && Char.IsDigit(text[0]))
				{
					try
					{
						return Int32.Parse((string)value);
					}
					catch
					{
						return defaultValue;
					}
				}
			}

			return defaultValue;
		}

		protected internal virtual string GetStringAttribute(string attribute)
		{
			return GetStringAttribute(attribute, string.Empty);
		}

		protected internal virtual string GetStringAttribute(string attribute, string defaultValue)
		{
			object value = GetAttribute(attribute);
			if(value == null)
				return defaultValue;

			if(value is string)
				return (string)value;

			return defaultValue;
		}

		protected internal virtual Unit GetUnitAttribute(string attribute)
		{
			object value = GetAttribute(attribute);
			if(value == null)
				return Unit.Empty;

			if(value is int)
				return new Unit((int)value);

			// Parses the string with invariant culture, for example "50%" or "10px"; unreadable
			// text gives Unit.Empty.
			try
			{
				return new Unit((string)value, CultureInfo.InvariantCulture);
			}
			catch
			{
				return Unit.Empty;
			}
		}

		/// <summary>
		/// Removes the specified attribute
		/// </summary>
		/// <param name="attribute">The name of the attribute to remove</param>
		public virtual void RemoveAttribute(string attribute)
		{
			// Failures while removing are ignored, for example when the attribute is absent.
			try
			{
				Attributes.Remove(attribute);
			}
			catch
			{

			}
		}


/// <summary>
		/// Stores an attribute value that is a boolean in the attribute collection.
		/// </summary>
		/// <param name="attribute">The name of the attribute to store.</param>
		/// <param name="value">true if present; otherwise, false</param>
		/// <remarks>
		/// Boolean attributes are stored as "1" when true, and as an empty value when false.
		/// </remarks>
		protected internal void SetBooleanAttribute(string attribute, bool value)
		{
			if(value)
			{
				SetAttribute(attribute, "1");
				return;
			}
			// False leaves the attribute present with an empty value rather than removing it.
			RemoveAttribute(attribute);
			SetAttribute(attribute, String.Empty);
		}

		protected internal void SetColorAttribute(string attribute, Color value)
		{
			if(value.IsEmpty)
			{
				RemoveAttribute(attribute);
				return;
			}
			// ColorTranslator writes known colours by name and others as #RRGGBB, for example
			// Color.FromArgb(255,0,0) becomes "#FF0000".
			SetAttribute(attribute, ColorTranslator.ToHtml(value));
		}

		protected internal void SetEnumAttribute(string attribute, Enum value, Enum defaultValue)
		{
			// A value equal to the default is stored as no attribute, so the next read returns the
			// default.
			if(value.Equals(defaultValue))
			{
				RemoveAttribute(attribute);
				return;
			}
			SetAttribute(attribute, value.ToString());
		}

		protected internal void SetIntegerAttribute(string attribute, int value, int defaultValue)
		{
			if(value == defaultValue)
			{
				RemoveAttribute(attribute);
				return;
			}
			SetAttribute(attribute, value.ToString());
		}

		protected internal void SetStringAttribute(string attribute, string value)
		{
			SetStringAttribute(attribute, value, string.Empty);
		}

		protected internal void SetStringAttribute(string attribute, string value, string defaultValue)
		{
			// Null and the default both remove the attribute, so an empty string is never stored
			// through the overload without a default.
			if(value == null || value.Equals(defaultValue))
			{
				RemoveAttribute(attribute);
				return;
			}
			SetAttribute(attribute, value);
		}

		protected internal void SetUnitAttribute(string attribute, Unit value)
		{
			if(value.IsEmpty)
			{
				RemoveAttribute(attribute);
				return;
			}
			// Only pixel and percentage units are written; other unit types throw without changing
			// the attribute.
			switch(value.Type)
			{
				case UnitType.Pixel:
				case UnitType.Percentage:
					// We always assume that pixel and percentage units will 
					// be invariant (for now -- waiting on the browsers to get 
					// better at localization).
					SetAttribute(attribute, value.ToString(CultureInfo.InvariantCulture));
					break;
				default:
					// All other non-pixel, non-percentage values are not
					// widely supported by browsers.
					throw new ArgumentException("Only pixel and percent values are allowed here.");
			}
		}

		#endregion

		#region Difference

		/// <summary>Why an element is reported as different from the other document's.</summary>
		public enum enumDeltaReason
		{
			/// <summary>The other document has no element at this place.</summary>
			Added,
			/// <summary>The element's tag, attributes or text differ.</summary>
			Changed
		}

		/// <summary>What the comparison does after reporting an element.</summary>
		public enum enumActionAfterDifference
		{
			/// <summary>Go on comparing the element's children.</summary>
			DoNothing,
			/// <summary>Skip the element's children (the report covers them).</summary>
			AdvanceThisElementAndBelow
		}

		public delegate enumActionAfterDifference DifferenceHandler(HtmlElement element, enumDeltaReason reason);

		/// <summary>
		/// Compares the child elements of this element with those of the other, place by place,
		/// and reports each element of this tree that the other lacks or that differs from its
		/// counterpart (its opening tag or its own text); equal elements are passed over.
		/// </summary>
		public void Difference(HtmlElement other, DifferenceHandler handler)
		{
			List<HtmlElement> mine = ChildElements(this);
			List<HtmlElement> theirs = ChildElements(other);
			for (int i = 0; i < mine.Count; i++)
			{
				HtmlElement element = mine[i];
				HtmlElement counterpart = i < theirs.Count ? theirs[i] : null;
				if (counterpart == null)
				{
					handler(element, enumDeltaReason.Added);
					continue;
				}
				if (element.OuterHTML == counterpart.OuterHTML)
					continue;
				string openingTag = element.Tag == null ? string.Empty : element.Tag.OpeningHTML;
				string otherOpeningTag = counterpart.Tag == null ? string.Empty : counterpart.Tag.OpeningHTML;
				if ((openingTag != otherOpeningTag || OwnText(element) != OwnText(counterpart))
					&& handler(element, enumDeltaReason.Changed) == enumActionAfterDifference.AdvanceThisElementAndBelow)
					continue;
				element.Difference(counterpart, handler);
			}
		}

		/// <summary>The markup of the element's own text (its children that are not elements).</summary>
		private static string OwnText(HtmlElement element)
		{
			StringBuilder text = new StringBuilder();
			if (element.HasChildren)
			{
				foreach (IHTMLDOMNode node in element.Children)
				{
					if (!(node is HtmlElement))
						text.Append(node.OuterHTML);
				}
			}
			return text.ToString();
		}

		private static List<HtmlElement> ChildElements(HtmlElement element)
		{
			List<HtmlElement> elements = new List<HtmlElement>();
			if (element != null && element.HasChildren)
			{
				foreach (IHTMLDOMNode node in element.Children)
				{
					HtmlElement child = node as HtmlElement;
					if (child != null)
						elements.Add(child);
				}
			}
			return elements;
		}

		#endregion
	}
}
