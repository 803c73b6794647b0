/*
 * Gives a table cell typed access to its layout attributes, building on the styled element's id,
 * class, title, style and colours. Each property reads or writes one named attribute through the
 * base helpers, passing the same default to the getter and the setter so the pair agree on what an
 * absent value means. Alignment uses HorizontalAlignNoJustify while the vertical alignment and
 * sizes use the System.Web.UI.WebControls types VerticalAlign and Unit.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Web.UI.WebControls;
using System.Xml.Serialization;
using Melmeto.Common;
using Melmeto.Data.Converters.Formatting;

namespace Melmeto.Data.DOM.Html
{
	/// <summary>
	/// A table cell element with its layout attributes.
	/// </summary>
	[Serializable]
	public class HtmlTableCellElement : HtmlStyledElement, ICloneable
	{
		/// <summary>
		/// Starts from a bare "&lt;td&gt;" with no attributes.
		/// </summary>
		public HtmlTableCellElement() : base("<td>")
		{
		}

		/// <summary>
		/// Used when the cell's markup already exists, for example with attributes in it.
		/// </summary>
		public HtmlTableCellElement(string markup) : base(markup)
		{
		}

		public HtmlTableCellElement(HtmlTableCellElement other) : base(other)
		{
		}

		[LocalizedCategory(typeof(HtmlTableCellElement), "HtmlTableCellElement_Align_Category"), LocalizedDescription(typeof(HtmlTableCellElement), "HtmlTableCellElement_Align_Description"), XmlIgnore]
		public HorizontalAlignNoJustify Align
		{
			// NotSet is given as the default both here and in the setter, so an absent align
			// attribute reads back as NotSet.
			get { return (HorizontalAlignNoJustify)GetEnumAttribute("align", HorizontalAlignNoJustify.NotSet); }
			set { SetEnumAttribute("align", value, HorizontalAlignNoJustify.NotSet); }
		}

		[LocalizedCategory(typeof(HtmlTableCellElement), "HtmlTableCellElement_Valign_Category"), LocalizedDescription(typeof(HtmlTableCellElement), "HtmlTableCellElement_Valign_Description"), XmlIgnore]
		public VerticalAlign Valign
		{
			// Same NotSet convention as Align, with the web controls VerticalAlign enumeration.
			get { return (VerticalAlign)GetEnumAttribute("valign", VerticalAlign.NotSet); }
			set { SetEnumAttribute("valign", value, VerticalAlign.NotSet); }
		}

		[LocalizedCategory(typeof(HtmlTableCellElement), "HtmlTableCellElement_Background_Category"), LocalizedDescription(typeof(HtmlTableCellElement), "HtmlTableCellElement_Background_Description"), XmlIgnore]
		public string Background
		{
			get { return GetStringAttribute("background"); }
			set { SetStringAttribute("background", value); }
		}

		[LocalizedCategory(typeof(HtmlTableCellElement), "HtmlTableCellElement_BgColor_Category"), LocalizedDescription(typeof(HtmlTableCellElement), "HtmlTableCellElement_BgColor_Description"), XmlIgnore]
		public Color BgColor
		{
			// Shares the bgcolor attribute with the inherited BackColor, so the two properties
			// always show the same colour.
			get { return GetColorAttribute("bgcolor"); }
			set { SetColorAttribute("bgcolor", value); }
		}

		[LocalizedCategory(typeof(HtmlTableCellElement), "HtmlTableCellElement_BorderColor_Category"), LocalizedDescription(typeof(HtmlTableCellElement), "HtmlTableCellElement_BorderColor_Description"), XmlIgnore]
		public Color BorderColor
		{
			get { return GetColorAttribute("bordercolor"); }
			set { SetColorAttribute("bordercolor", value); }
		}

		[LocalizedCategory(typeof(HtmlTableCellElement), "HtmlTableCellElement_ColSpan_Category"), LocalizedDescription(typeof(HtmlTableCellElement), "HtmlTableCellElement_ColSpan_Description"), XmlIgnore]
		public int ColSpan
		{
			// The default 1 matches the HTML default of a cell spanning one column; the setter is
			// given the same default.
			get { return GetIntegerAttribute("colspan", 1); }
			set { SetIntegerAttribute("colspan", value, 1); }
		}

		[LocalizedCategory(typeof(HtmlTableCellElement), "HtmlTableCellElement_RowSpan_Category"), LocalizedDescription(typeof(HtmlTableCellElement), "HtmlTableCellElement_RowSpan_Description"), XmlIgnore]
		public int RowSpan
		{
			// Like ColSpan, the default of 1 stands for a cell spanning a single row.
			get { return GetIntegerAttribute("rowspan", 1); }
			set { SetIntegerAttribute("rowspan", value, 1); }
		}

		[LocalizedCategory(typeof(HtmlTableCellElement), "HtmlTableCellElement_NoWrap_Category"), LocalizedDescription(typeof(HtmlTableCellElement), "HtmlTableCellElement_NoWrap_Description"), XmlIgnore]
		public bool NoWrap
		{
			// A boolean attribute such as nowrap carries no value, so it is read as present or
			// absent.
			get { return GetBooleanAttribute("nowrap"); }
			set { SetBooleanAttribute("nowrap", value); }
		}

		[LocalizedCategory(typeof(HtmlTableCellElement), "HtmlTableCellElement_Height_Category"), LocalizedDescription(typeof(HtmlTableCellElement), "HtmlTableCellElement_Height_Description"), XmlIgnore]
		public Unit Height
		{
			// The value is a web controls Unit, so it carries its unit type, such as pixels or
			// percent, along with the number.
			get { return GetUnitAttribute("height"); }
			set { SetUnitAttribute("height", value); }
		}

		[LocalizedCategory(typeof(HtmlTableCellElement), "HtmlTableCellElement_Width_Category"), LocalizedDescription(typeof(HtmlTableCellElement), "HtmlTableCellElement_Width_Description"), XmlIgnore]
		public Unit Width
		{
			get { return GetUnitAttribute("width"); }
			set { SetUnitAttribute("width", value); }
		}

		/// <summary>
		/// Returns a TableCell-typed copy through the copy constructor chain down to the base
		/// element.
		/// </summary>
		public override object Clone()
		{
			return new HtmlTableCellElement(this);
		}

		/// <summary>
		/// Returns a fixed localized text rather than the markup, so the string never reflects the
		/// cell's attribute values.
		/// </summary>
		public override string ToString()
		{
			return Melmeto.Data.Converters.Resources.Localize.HtmlTableCellElement_ToString_Expand_for_cell_properties;
		}
	}
}
