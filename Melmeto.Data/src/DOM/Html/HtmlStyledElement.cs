/*
 * Maps the attributes shared by styled elements onto typed properties, each of which reads or
 * writes one named attribute through the base element's attribute helpers. The class keeps no
 * fields of its own, so the element's attributes hold every value. XmlIgnore on each property
 * keeps XmlSerializer from writing them as separate members, and DefaultValue gives designers the
 * value to reset to.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Xml.Serialization;
using Melmeto.Common;

namespace Melmeto.Data.DOM.Html
{
	/// <summary>
	/// An element with the attributes every styled element shares: id, class, title, style and
	/// its colours.
	/// </summary>
	[Serializable]
	public class HtmlStyledElement : HtmlElement, ICloneable
	{
		/// <summary>
		/// The markup is passed unchanged to the base element; subclasses supply their own default
		/// tag text, such as "&lt;td&gt;" or "&lt;table&gt;".
		/// </summary>
		public HtmlStyledElement(string markup) : base(markup)
		{
		}

		/// <summary>
		/// Copying is left entirely to the base copy constructor, because this class adds no state.
		/// </summary>
		public HtmlStyledElement(HtmlStyledElement other) : base(other)
		{
		}

		[LocalizedCategory(typeof(HtmlStyledElement), "HtmlStyledElement_Id_Category"),
		 LocalizedDescription(typeof(HtmlStyledElement), "HtmlStyledElement_Id_Description"),
		 DefaultValue(""), XmlIgnore]
		public string Id
		{
			get { return GetStringAttribute("id"); }
			set { SetStringAttribute("id", value); }
		}

		[LocalizedCategory(typeof(HtmlStyledElement), "HtmlStyledElement_Class_Category"),
		 LocalizedDescription(typeof(HtmlStyledElement), "HtmlStyledElement_Class_Description"),
		 DefaultValue(""), XmlIgnore]
		public string Class
		{
			get { return GetStringAttribute("class"); }
			set { SetStringAttribute("class", value); }
		}

		[LocalizedCategory(typeof(HtmlStyledElement), "HtmlStyledElement_Title_Category"),
		 LocalizedDescription(typeof(HtmlStyledElement), "HtmlStyledElement_Title_Description"),
		 DefaultValue(""), XmlIgnore]
		public string Title
		{
			get { return GetStringAttribute("title"); }
			set { SetStringAttribute("title", value); }
		}

		[LocalizedCategory(typeof(HtmlStyledElement), "HtmlStyledElement_Style_Category"),
		 LocalizedDisplayName(typeof(HtmlStyledElement), "HtmlStyledElement_Style_DisplayName"),
		 LocalizedDescription(typeof(HtmlStyledElement), "HtmlStyledElement_Style_Description"),
		 DefaultValue(""), XmlIgnore]
		public string Style
		{
			get { return GetStringAttribute("style"); }
			set { SetStringAttribute("style", value); }
		}

		[LocalizedCategory(typeof(HtmlStyledElement), "HtmlStyledElement_BackColor_Category"),
		 LocalizedDisplayName(typeof(HtmlStyledElement), "HtmlStyledElement_BackColor_DisplayName"),
		 LocalizedDescription(typeof(HtmlStyledElement), "HtmlStyledElement_BackColor_Description"),
		 DefaultValue(typeof(Color), ""), XmlIgnore]
		public Color BackColor
		{
			// Uses the bgcolor attribute, the same one the BgColor properties of the table and
			// cell subclasses use, so setting either property changes both.
			get { return GetColorAttribute("bgcolor"); }
			set { SetColorAttribute("bgcolor", value); }
		}

		[LocalizedCategory(typeof(HtmlStyledElement), "HtmlStyledElement_TextColor_Category"),
		 LocalizedDisplayName(typeof(HtmlStyledElement), "HtmlStyledElement_TextColor_DisplayName"),
		 LocalizedDescription(typeof(HtmlStyledElement), "HtmlStyledElement_TextColor_Description"),
		 DefaultValue(typeof(Color), ""), XmlIgnore]
		public Color TextColor
		{
			// Kept in the color attribute, apart from whatever the Style string holds.
			get { return GetColorAttribute("color"); }
			set { SetColorAttribute("color", value); }
		}

		/// <summary>
		/// Each subclass overrides Clone with its own copy constructor, so a clone keeps the
		/// runtime type of the element it was made from.
		/// </summary>
		public override object Clone()
		{
			return new HtmlStyledElement(this);
		}
	}
}
