/*
 * Extends a sized format with a line style and a colour to describe one CSS border: the width,
 * then a style such as "Solid", then a colour. The colour is stored as a ColorInfo, and that is
 * what gets cloned and stored. The Color property is a designer-facing view over it. The string
 * constructor reads three space-separated parts: width, style and colour.
 */
using System;
using System.ComponentModel;
using System.Web.UI.WebControls;
using Melmeto.Common;
using System.Drawing.Design;
using Melmeto.Common.UI.TypeEditors;
using Melmeto.Data.DOM;
using System.Xml.Serialization;
using System.Text;

namespace Melmeto.Data.Templates
{
	[Serializable]
    [TypeConverter(typeof(GenericTypeConverter<BorderFormat>))]
	public class BorderFormat : SizedFormat, ICloneable
	{
        public enum BorderStyle { Solid, Dotted }

        public BorderFormat()
        {
            Style = BorderStyle.Solid;
            ColorInfo = new ColorInfo();
        }
        
        public BorderFormat(BorderFormat other)
            : base(other)
        {
            Style = other.Style;
            // The copy takes the result of ColorInfo.Clone() on the source instead of the same
            // reference.
            ColorInfo = other.ColorInfo.Clone() as ColorInfo;
        }

        public BorderFormat(string htmlStyle)
        {
            // Expects width, style and colour in that order. The style is matched
            // case-insensitively, so "dotted" gives Dotted. The colour text goes to the ColorInfo
            // constructor.
            string[] parts = htmlStyle.Split(' ');
            TryParse(parts[0]);
            Style = (BorderStyle)Enum.Parse(typeof(BorderStyle), parts[1], true);
            ColorInfo = new ColorInfo(parts[2]);
        }

        public BorderFormat(float value, BorderStyle style, System.Drawing.Color colour)
            : base(value)
        {
            Style = style;
            Color = colour;
        }
        public BorderFormat(int value, BorderStyle style, System.Drawing.Color colour)
            : this((float)value, style, colour)
        { }

        public BorderFormat(float value, ValueUnit unit, BorderStyle style, System.Drawing.Color colour)
            : base(value, unit)
        {
            Style = style;
            Color = colour;
        }
        public BorderFormat(int value, ValueUnit unit, BorderStyle style, System.Drawing.Color colour)
            : this((float)value, unit, style, colour)
        { }

        BorderStyle _style;
        public BorderStyle Style
        {
            get { return _style; }
            set
            {
                if (_style != value)
                {
                    _style = value;
                    FireChanged();
                }
            }
        }

		ColorInfo _colorInfo;
		[Browsable(false)]
		public ColorInfo ColorInfo
		{
			get { return _colorInfo; }
			set
			{
				if (_colorInfo != value)
				{
					_colorInfo = value;
					FireChanged();
				}
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Category("Appearance")]
        [DefaultValue(null)]
        [XmlIgnore]
        [TypeConverter(typeof(WebColorConverter))]
        [Editor(typeof(UITypeEditorColor), typeof(UITypeEditor))]
        [DisplayName("Color")]
		public System.Drawing.Color Color
		{
			// Not written to XML. Reads and writes go through ColorInfo, so setting this replaces
			// ColorInfo and raises FormatChanged.
			get { return ColorInfo.ToColor(); }
			set { ColorInfo = ColorInfo.FromColor(value); }
		}

		public override object Clone()
		{
			return new BorderFormat(this);
		}

		public override string HtmlStyle
		{
			get
			{
				// Whether the border has an effect depends only on the width value. With no Value
				// it renders nothing, even if a style and colour are set.
				if (!HasEffect)
					return string.Empty;

				StringBuilder format = new StringBuilder(base.HtmlStyle);
				// For example, 1 px with Solid gives "1px Solid " followed by the ColorInfo colour
				// text. The enum name is written as is.
				format.AppendFormat(" {0} {1}", Style.ToString(), ColorInfo.Color);
				return format.ToString();
			}
		}

        public override string ToString()
        {
            return HtmlStyle;
        }
    }
}
