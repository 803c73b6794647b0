/*
 * Holds an optional number and a CSS length unit and renders them as a length such as "10px" or
 * "50%". A null Value means the size is not set: HtmlStyle is then empty and HasEffect is false.
 * An instance can be built from numbers, with pixels as the default unit, or parsed from a CSS
 * length string.
 */
using System;
using System.ComponentModel;
using Melmeto.Common;
using Melmeto.Data.DOM;
using System.Xml.Serialization;

namespace Melmeto.Data.Templates
{
    [TypeConverter(typeof(GenericTypeConverter<SizedFormat>))]
    public class SizedFormat : FormatBase, ICloneable
	{
        [TypeConverter(typeof(EnumConverter<ValueUnit>))]
        public enum ValueUnit
        {
            [Description("Pixels")]
            px,
            [Description("Points")]
            pt,
            [Description("Percent")]
            percent,
            [Description("Inches")]
            inch,
            [Description("Centimeters")]
            cm,
            [Description("Millimetres")]
            mm
        }

        protected void TryParse(string htmlStyle)
        {
            if (htmlStyle.EndsWith("%"))
            {
                htmlStyle = htmlStyle.Substring(0, htmlStyle.Length - 1);
                Unit = ValueUnit.percent;
            }
            else if (htmlStyle.EndsWith("in", StringComparison.InvariantCultureIgnoreCase))
            {
                htmlStyle = htmlStyle.Substring(0, htmlStyle.Length - 2);
                Unit = ValueUnit.inch;
            }
            foreach (object unit in Enum.GetValues(typeof(ValueUnit)))
            {
                if (htmlStyle.EndsWith(unit.ToString(), StringComparison.InvariantCultureIgnoreCase))
                {
                    htmlStyle = htmlStyle.Substring(0, htmlStyle.Length - unit.ToString().Length);
                    Unit = (ValueUnit)unit;
                    break;
                }
            }
            Value = (float)Convert.ToDouble(htmlStyle);
        }

        public SizedFormat()
        { }

        public SizedFormat(SizedFormat other)
            : base(other)
        {
            Value = other.Value;
            Unit = other.Unit;
        }

        public SizedFormat(string htmlStyle)
        {
            TryParse(htmlStyle);
        }

        /// <summary>
        /// The integer and float constructors without a unit use pixels.
        /// </summary>
        public SizedFormat(float value)
        {
            Value = value;
            Unit = ValueUnit.px;
        }
        public SizedFormat(int value)
            : this((float)value)
        { }

        public SizedFormat(float value, ValueUnit unit)
        {
            Value = value;
            Unit = unit;
        }
        public SizedFormat(int value, ValueUnit unit)
            : this((float)value, unit)
        { }

        float? _value;
        /// <summary>
        /// Nullable so that an absent size can be told apart from zero.
        /// </summary>
        [DefaultValue(null)]
        public float? Value
        {
            get { return _value; }
            set
            {
                if (_value != value)
                {
                    _value = value;
                    FireChanged();
                }
            }
        }

        ValueUnit _valueUnit;
        [DefaultValue(ValueUnit.px)]
        public ValueUnit Unit
        {
            get { return _valueUnit; }
            set
            {
                if (_valueUnit != value)
                {
                    _valueUnit = value;
                    FireChanged();
                }
            }
        }

		public override object Clone()
		{
			return new SizedFormat(this);
		}

		[Browsable(false)]
		[XmlIgnore]
		public override string HtmlStyle
		{
			get
			{
                // 50 percent gives "50%", 2 inch gives "2in", and 10 px gives "10px"; with no
                // Value the result is empty.
                return
                    !Value.HasValue ?
                        string.Empty :
                    Unit == ValueUnit.percent ?
                        string.Format("{0}%", Value) :
                    Unit == ValueUnit.inch ?
                        string.Format("{0}in", Value) :
                        string.Format("{0}{1}", Value, Unit);
            }
        }

        [Browsable(false)]
		[XmlIgnore]
		public override bool HasEffect { get { return Value.HasValue; } }

        public override string ToString()
        {
            return HtmlStyle;
        }
	}
}
