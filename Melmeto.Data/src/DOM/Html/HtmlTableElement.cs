/*
 * Gives a table element typed access to its layout attributes, on top of the styled element's
 * shared ones. Each property reads or writes one named attribute through the base helpers, with
 * the same default passed to the getter and the setter. TableFormat builds one of these from
 * "<table ...>" markup, sets CellPadding and CellSpacing on it and takes its tag. Integer
 * attributes here default to -1, while TableFormat's own cell spacing and padding default to 1.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Web.UI.WebControls;
using System.Xml.Serialization;
using Melmeto.Common;

namespace Melmeto.Data.DOM.Html
{
	/// <summary>
	/// A table element with its layout attributes.
	/// </summary>
	[Serializable]
	public class HtmlTableElement : HtmlStyledElement, ICloneable
	{
		/// <summary>
		/// Starts from a bare "&lt;table&gt;" with no attributes.
		/// </summary>
		public HtmlTableElement() : base("<table>")
		{
		}

		/// <summary>
		/// TableFormat uses this constructor with its extra table text placed inside the opening
		/// tag.
		/// </summary>
		public HtmlTableElement(string markup) : base(markup)
		{
		}

		public HtmlTableElement(HtmlTableElement other) : base(other)
		{
		}

		[LocalizedCategory(typeof(HtmlTableElement), "HtmlTableElement_Align_Category"), LocalizedDescription(typeof(HtmlTableElement), "HtmlTableElement_Align_Description"), XmlIgnore]
		public HorizontalAlign Align
		{
			// Uses the full web controls HorizontalAlign, which unlike the cell's alignment type
			// includes Justify; NotSet stands for an absent attribute.
			get { return (HorizontalAlign)GetEnumAttribute("align", HorizontalAlign.NotSet); }
			set { SetEnumAttribute("align", value, HorizontalAlign.NotSet); }
		}

		[LocalizedCategory(typeof(HtmlTableElement), "HtmlTableElement_Background_Category"), LocalizedDescription(typeof(HtmlTableElement), "HtmlTableElement_Background_Description"), XmlIgnore]
		public string Background
		{
			get { return GetStringAttribute("background"); }
			set { SetStringAttribute("background", value); }
		}

		[LocalizedCategory(typeof(HtmlTableElement), "HtmlTableElement_BgColor_Category"), LocalizedDescription(typeof(HtmlTableElement), "HtmlTableElement_BgColor_Description"), XmlIgnore]
		public Color BgColor
		{
			// Shares the bgcolor attribute with the inherited BackColor.
			get { return GetColorAttribute("bgcolor"); }
			set { SetColorAttribute("bgcolor", value); }
		}

		[LocalizedCategory(typeof(HtmlTableElement), "HtmlTableElement_Border_Category"), LocalizedDescription(typeof(HtmlTableElement), "HtmlTableElement_Border_Description"), XmlIgnore]
		public int Border
		{
			// -1 is the default for an absent border, so 0 stays a real value meaning no border.
			get { return GetIntegerAttribute("border", -1); }
			set { SetIntegerAttribute("border", value, -1); }
		}

		[LocalizedCategory(typeof(HtmlTableElement), "HtmlTableElement_BorderColor_Category"), LocalizedDescription(typeof(HtmlTableElement), "HtmlTableElement_BorderColor_Description"), XmlIgnore]
		public Color BorderColor
		{
			get { return GetColorAttribute("bordercolor"); }
			set { SetColorAttribute("bordercolor", value); }
		}

		[LocalizedCategory(typeof(HtmlTableElement), "HtmlTableElement_CellPadding_Category"), LocalizedDescription(typeof(HtmlTableElement), "HtmlTableElement_CellPadding_Description"), XmlIgnore]
		public int CellPadding
		{
			// With -1 as the default, the value 1 that TableFormat assigns by default is not this
			// element's default.
			get { return GetIntegerAttribute("cellpadding", -1); }
			set { SetIntegerAttribute("cellpadding", value, -1); }
		}

		[LocalizedCategory(typeof(HtmlTableElement), "HtmlTableElement_CellSpacing_Category"), LocalizedDescription(typeof(HtmlTableElement), "HtmlTableElement_CellSpacing_Description"), XmlIgnore]
		public int CellSpacing
		{
			// Same -1 convention as CellPadding, so a spacing of 0 can still be set and read back.
			get { return GetIntegerAttribute("cellspacing", -1); }
			set { SetIntegerAttribute("cellspacing", value, -1); }
		}

		[LocalizedCategory(typeof(HtmlTableElement), "HtmlTableElement_Height_Category"), LocalizedDescription(typeof(HtmlTableElement), "HtmlTableElement_Height_Description"), XmlIgnore]
		public Unit Height
		{
			get { return GetUnitAttribute("height"); }
			set { SetUnitAttribute("height", value); }
		}

		[LocalizedCategory(typeof(HtmlTableElement), "HtmlTableElement_Width_Category"), LocalizedDescription(typeof(HtmlTableElement), "HtmlTableElement_Width_Description"), XmlIgnore]
		public Unit Width
		{
			get { return GetUnitAttribute("width"); }
			set { SetUnitAttribute("width", value); }
		}

		public override object Clone()
		{
			// The copy keeps the TableElement type through the copy constructor chain.
			return new HtmlTableElement(this);
		}

		/// <summary>
		/// Returns a fixed localized text rather than the table markup.
		/// </summary>
		public override string ToString()
		{
			return Melmeto.Data.Converters.Resources.Localize.HtmlTableElement_ToString_Expand_for_table_properties;
		}
	}
}
