#region

using System;
using System.ComponentModel;
using System.Globalization;
using System.Xml.Serialization;
using Melmeto.Common;

#endregion

namespace Melmeto.Data.Converters
{
	/// <summary>
	/// Size value with a unit, rendered as a CSS length; a null Value means "not set" and renders
	/// as an empty string.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(GenericTypeConverter<SizedFormat>))]
	public class SizedFormat : FormatBase, ICloneable, IEquatable<SizedFormat>
	{
		private float? _value;
		private ValueUnit _valueUnit;

		/// <summary>
		/// Tries the parse.
		/// </summary>
		/// <param name = "htmlStyle">The HTML style.</param>
		protected void TryParse(string htmlStyle)
		{
			// Throws on a null input; an empty or blank string leaves the size unset.
			htmlStyle = htmlStyle.Trim();
			if (string.IsNullOrEmpty(htmlStyle))
			{
				return;
			}
			// "%" and "in" do not match the enum names, so they are removed first; an "in" suffix
			// then goes through the enum loop as well.
			if (htmlStyle.EndsWith("%", StringComparison.Ordinal))
			{
				htmlStyle = htmlStyle.Substring(0, htmlStyle.Length - 1);
				Unit = ValueUnit.percent;
			}
			else if (htmlStyle.EndsWith("in", StringComparison.InvariantCultureIgnoreCase))
			{
				htmlStyle = htmlStyle.Substring(0, htmlStyle.Length - 2);
				Unit = ValueUnit.inch;
			}
			// Enum order matters: the first enum name the text ends with wins, e.g. "12pt" gives
			// 12 pt and "5mm" gives 5 mm.
			foreach (var unit in Enum.GetValues(typeof(ValueUnit)))
			{
				if (htmlStyle.EndsWith(unit.ToString(), StringComparison.InvariantCultureIgnoreCase))
				{
					htmlStyle = htmlStyle.Substring(0, htmlStyle.Length - unit.ToString().Length);
					Unit = (ValueUnit)unit;
					break;
				}
			}
			// Uses the invariant culture; text with no unit keeps the current unit, and text that is
			// not a number throws FormatException.
			Value = (float)Convert.ToDouble(htmlStyle, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref = "SizedFormat" /> class.
		/// </summary>
		public SizedFormat()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref = "SizedFormat" /> class.
		/// </summary>
		/// <param name = "other">The other.</param>
		public SizedFormat(SizedFormat other)
			: base(other)
		{
			Value = other.Value;
			Unit = other.Unit;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref = "SizedFormat" /> class.
		/// </summary>
		/// <param name = "htmlStyle">The HTML style.</param>
		public SizedFormat(string htmlStyle)
		{
			TryParse(htmlStyle);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref = "SizedFormat" /> class.
		/// </summary>
		/// <param name = "value">The value.</param>
		public SizedFormat(float value)
		{
			// A bare number means pixels.
			Value = value;
			Unit = ValueUnit.px;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref = "SizedFormat" /> class.
		/// </summary>
		/// <param name = "value">The value.</param>
		public SizedFormat(int value)
			: this((float)value)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref = "SizedFormat" /> class.
		/// </summary>
		/// <param name = "value">The value.</param>
		/// <param name = "unit">The unit.</param>
		public SizedFormat(float value, ValueUnit unit)
		{
			Value = value;
			Unit = unit;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref = "SizedFormat" /> class.
		/// </summary>
		/// <param name = "value">The value.</param>
		/// <param name = "unit">The unit.</param>
		public SizedFormat(int value, ValueUnit unit)
			: this((float)value, unit)
		{
		}

		/// <summary>
		/// Gets or sets the value.
		/// </summary>
		/// <value>The value.</value>
		[LocalizedDisplayName(typeof(SizedFormat), "SizedFormat_Value_DisplayName")]
		[DefaultValue(null)]
		[RefreshProperties(RefreshProperties.All)]
		public float? Value
		{
			get { return _value; }
			set
			{
				// Nullable comparison, so changing between null and a value also raises the change
				// event.
				if (_value != value)
				{
					_value = value;
					FireChanged();
				}
			}
		}

		/// <summary>
		/// Gets or sets the unit.
		/// </summary>
		/// <value>The unit.</value>
		[LocalizedDisplayName(typeof(SizedFormat), "SizedFormat_Unit_DisplayName")]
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

		#region ICloneable Members

		/// <summary>
		/// Creates a new object that is a copy of the current instance.
		/// </summary>
		/// <returns>
		/// A new object that is a copy of this instance.
		/// </returns>
		public override object Clone()
		{
			return new SizedFormat(this);
		}

		#endregion

		/// <summary>
		/// Gets the HTML style.
		/// </summary>
		/// <value>The HTML style.</value>
		[Browsable(false)]
		[XmlIgnore]
		public override string HtmlStyle
		{
			get
			{
				if (Value.HasValue == false)
				{
					return string.Empty;
				}
				if (Unit == ValueUnit.percent)
				{
					// Percent and inch use their CSS suffixes, e.g. 50 percent renders as "50%"
					// and 2 inch as "2in".
					return string.Format(CultureInfo.InvariantCulture, "{0}%", Value);
				}
				if (Unit == ValueUnit.inch)
				{
					return string.Format(CultureInfo.InvariantCulture, "{0}in", Value);
				}
				// Value is formatted with the invariant culture, so the CSS always uses a decimal
				// point.
				return string.Format(CultureInfo.InvariantCulture, "{0}{1}", Value, Unit.ToString());
			}
		}

		/// <summary>
		/// Determines whether this instance has any value.
		/// </summary>
		/// <value><c>true</c> if this instance has value; otherwise, <c>false</c>.</value>
		[Browsable(false)]
		[XmlIgnore]
		public override bool HasEffect
		{
			get { return Value.HasValue; }
		}

		/// <summary>
		/// Returns a <see cref = "System.String" /> that represents this instance.
		/// </summary>
		/// <returns>
		/// A <see cref = "System.String" /> that represents this instance.
		/// </returns>
		public override string ToString()
		{
			return HtmlStyle;
		}

		/// <summary>
		/// Determines whether the specified <see cref = "System.Object" /> is equal to this instance.
		/// </summary>
		/// <param name = "obj">The <see cref = "System.Object" /> to compare with this instance.</param>
		/// <returns>
		/// <c>true</c> if the specified <see cref = "System.Object" /> is equal to this instance; otherwise, <c>false</c>.
		/// </returns>
		public override bool Equals(object obj)
		{
			return Equals(obj as SizedFormat);
		}

		/// <summary>
		/// Returns a hash code for this instance.
		/// </summary>
		/// <returns>
		/// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.
		/// </returns>
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		#region IEquatable<SizedFormat> Members

		/// <summary>
		/// Determines whether the specified <see cref = "SizedFormat" /> is equal to this instance.
		/// </summary>
		/// <param name = "other">The <see cref = "SizedFormat" /> to compare with this instance.</param>
		/// <returns>
		/// <c>true</c> if the specified <see cref = "SizedFormat" /> is equal to this instance; otherwise, <c>false</c>.
		/// </returns>
		public bool Equals(SizedFormat other)
		{
			if (other == null)
			{
				return false;
			}
			if (Value.Equals(other.Value) == false)
			{
				return false;
			}
			if (Unit != other.Unit)
			{
				return false;
			}
			return base.Equals(other);
		}

		#endregion

		#region Nested type: ValueUnit

		/// <summary>
		/// Unit abbreviation that are used for property values
		/// </summary>
		[TypeConverter(typeof(EnumConverter<ValueUnit>))]
		public enum ValueUnit
		{
			/// <summary>
			/// Pixels
			/// </summary>
			[LocalizedDescription(typeof(ValueUnit), "ValueUnit_px_Description")]
			px,
			/// <summary>
			/// Points
			/// </summary>
			[LocalizedDescription(typeof(ValueUnit), "ValueUnit_pt_Description")]
			pt,
			/// <summary>
			/// Percent
			/// </summary>
			[LocalizedDescription(typeof(ValueUnit), "ValueUnit_percent_Description")]
			percent,
			/// <summary>
			/// inch
			/// </summary>
			[LocalizedDescription(typeof(ValueUnit), "ValueUnit_inch_Description")]
			inch,
			/// <summary>
			/// centimeter
			/// </summary>
			[LocalizedDescription(typeof(ValueUnit), "ValueUnit_cm_Description")]
			cm,
			/// <summary>
			/// millimeter
			/// </summary>
			[LocalizedDescription(typeof(ValueUnit), "ValueUnit_mm_Description")]
			mm,
		}
		#endregion
	}
}
