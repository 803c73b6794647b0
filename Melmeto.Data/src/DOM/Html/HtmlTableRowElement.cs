using System;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using System.Xml.Serialization;
using Melmeto.Common.UI.TypeEditors;

namespace Melmeto.Data.DOM.Html
{
	/// <summary>
	/// An HTML element of type tr.
	/// </summary>
	[Serializable]
	public class HtmlTableRowElement : HtmlStyledElement, ICloneable
	{
		///<summary>
		/// Initializes a new instance of HtmlTableRowElement.
		///</summary>
		public HtmlTableRowElement() : base("<tr>")
		{
		}

		///<summary>
		/// Copy constructor
		///</summary>
		public HtmlTableRowElement(string markup) : base(markup)
		{
		}

		public HtmlTableRowElement(HtmlTableRowElement other) : base(other)
		{
		}

		///<summary>
		/// This attributes specifies background color of the table row
		///</summary>
		[Category("Element Layout"),
		 Description("This attributes specifies background color of the row"),
		 DefaultValue(typeof(Color), ""),
		 TypeConverter(typeof(System.Web.UI.WebControls.WebColorConverter)),
 	     Editor( typeof( UITypeEditorColor ), typeof( UITypeEditor ) ),
		 XmlIgnore,
		 DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public Color BgColor
		{
			get
			{
				// The attribute name is spelt "bgColor" here and in the setter; both must match or
				// a value written would never be read back.
				return GetColorAttribute("bgColor");
			}
			set
			{
				SetColorAttribute("bgColor", value);
			}
		}

		///<summary>
		/// This attributes specifies border color of the table row
		///</summary>
		[Category("Element Layout"),
		 Description("This attributes specifies border color of the row"),
		 DefaultValue(typeof(Color), ""),
		 TypeConverter(typeof(System.Web.UI.WebControls.WebColorConverter)),
		 Editor( typeof( UITypeEditorColor ), typeof( UITypeEditor ) ),
		 XmlIgnore,
		 DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public Color BorderColor
		{
			get
			{
				// Reads and writes share the key "borderColor", so renaming one side breaks
				// round-tripping of the row's border color.
				return GetColorAttribute("borderColor");
			}
			set
			{
				SetColorAttribute("borderColor", value);
			}
		}

		///<summary>
		/// This attributes specifies height of the table row
		///</summary>
		[Category("Element Layout"),
		 Description("This attributes specifies height of the row"),
		 DefaultValue(-1),
		 XmlIgnore,
		 DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public int Height
		{
			get
			{
				// Defaults to *
				return GetIntegerAttribute("height", -1);
			}
			set
			{
				// Passing -1 as the default lets a row with no height attribute read back as -1
				// rather than a pixel value; the getter uses the same -1, so the two must change
				// together.
				SetIntegerAttribute("height", value, -1);
			}
		}
		
		///<summary>
		/// Implements IClonable interface by returning deep copy of the element.
		///</summary>
		public override object Clone()
		{
			// Cloning goes through the copy constructor, so whatever state HtmlStyledElement
			// copies is all a clone carries.
			return new HtmlTableRowElement(this);
		}

		
		///<summary>
		/// Returns a string that represents current object.
		///</summary>
		public override string ToString()
		{
			// The designer shows this fixed text in place of the row's markup, so the property
			// grid offers it as an expandable node.
			return "Expand for row properties";
		}
	}
}
