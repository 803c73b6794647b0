/*
 * Holds a horizontal and a vertical alignment, either of which may be left unset, and renders them
 * as CSS text-align and vertical-align. Setters notify only on a real change. The string
 * constructor takes space-separated tokens in any order. ToString gives a readable form built from
 * the EnumConverter descriptions.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Xml.Serialization;
using Melmeto.Data.Templates;
using Melmeto.Common;

namespace Melmeto.Data.Templates
{
	[Serializable]
    [TypeConverter(typeof(GenericTypeConverter<Align>))]
	public class Align : FormatBase, ICloneable
	{
        public Align()
        {
            _horizontal = HorizontalAlignment.NotSet;
            _vertical = VerticalAlignment.NotSet;
        }

        public Align(Align other)
            : base(other)
        {
            _horizontal = other._horizontal;
            _vertical = other._vertical;
        }

        public Align(string align)
        {
            // Each token is tried first as a horizontal value, then as a vertical one. Tokens that
            // match neither are ignored. A later token of the same kind overwrites an earlier one,
            // so "left top right" ends with right and top.
            string[] alignments = align.Split(' ');
            for (int i = 0; i < alignments.Length; i++)
            {
                HorizontalAlignment hAlign;
                if (EnumConverter<HorizontalAlignment>.TryParse(alignments[i], out hAlign))
                {
                    Horizontal = hAlign;
                }
                else
                {
                    VerticalAlignment vAlign;
                    if (EnumConverter<VerticalAlignment>.TryParse(alignments[i], out vAlign))
                    {
                        Vertical = vAlign;
                    }
                }
            }
        }

        [TypeConverter(typeof(EnumConverter<HorizontalAlignment>))]
        public enum HorizontalAlignment
        {
            [Description("Not set")] NotSet,
            [Description("Near")] left,
            [Description("Center")] center,
            [Description("Far")] right
        }
        [TypeConverter(typeof(EnumConverter<VerticalAlignment>))]
        public enum VerticalAlignment
        {
            [Description("Not set")] NotSet,
            [Description("Top")] top,
            [Description("Middle")] middle,
            [Description("Bottom")] bottom
        }

        HorizontalAlignment _horizontal;
        VerticalAlignment _vertical;

        [DefaultValue(HorizontalAlignment.NotSet)]
        public HorizontalAlignment Horizontal
        {
            get { return _horizontal; }
            set
            {
                if (_horizontal != value)
                {
                    _horizontal = value;
                    FireChanged();
                }
            }
        }

        [DefaultValue(VerticalAlignment.NotSet)]
        public VerticalAlignment Vertical
        {
            get { return _vertical; }
            set
            {
                if (_vertical != value)
                {
                    _vertical = value;
                    FireChanged();
                }
            }
        }

		public override object Clone()
		{
			return new Align(this);
		}

		[XmlIgnore]
		[Browsable(false)]
		public override string HtmlStyle
		{
			get
			{
				StringBuilder style = new StringBuilder();

				// For example, center and middle give "text-align: center; vertical-align: middle;
				// ". Each entry ends with a space so styles can be concatenated.
				if (Horizontal != HorizontalAlignment.NotSet)
					style.AppendFormat("text-align: {0}; ", Horizontal);

				if (Vertical != VerticalAlignment.NotSet)
					style.AppendFormat("vertical-align: {0}; ", Vertical);

				return style.ToString();
			}
		}

		[Browsable(false)]
		[XmlIgnore]
		public override bool HasEffect { get { return Horizontal != HorizontalAlignment.NotSet || Vertical != VerticalAlignment.NotSet; } }

		public override string ToString()
		{
			StringBuilder format = new StringBuilder();

			// Vertical comes first, then horizontal, joined by one space. With neither set the
			// result is empty.
			if (Vertical != VerticalAlignment.NotSet)
				format.Append(EnumConverter<VerticalAlignment>.Description(Vertical));

			if (Horizontal != HorizontalAlignment.NotSet)
			{
				if (format.Length > 0)
					format.Append(" ");
				format.Append(EnumConverter<HorizontalAlignment>.Description(Horizontal));
			}

			return format.ToString();
		}
	}
}
