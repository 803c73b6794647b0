/*
 * Describes one CSS border as a width from SizedFormat plus a BorderStyle and a color, and writes
 * it as a space-separated value. It parses the same "width style color" shape from a string, which
 * lets AllOrSpecific's string constructor build borders through Activator. Changes to Style or
 * ColorInfo, and through ColorInfo to Color, raise FormatChanged. Equality compares the style and
 * the resolved System.Drawing.Color, then defers to SizedFormat.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Xml.Serialization;
using Melmeto.Common;

namespace Melmeto.Data.Converters
{
    [Serializable]
    [TypeConverter(typeof(GenericTypeConverter<BorderFormat>))]
    public class BorderFormat : SizedFormat, ICloneable, IEquatable<BorderFormat>
    {
        /// <summary>
        /// HtmlStyle writes each member name as it stands, for example Solid. CSS keywords are
        /// case-insensitive, so these names read as the matching border-style values.
        /// </summary>
        public enum BorderStyle
        {
            [LocalizedDescription(typeof(BorderStyle), "BorderStyle_Solid_Description")] Solid,
            [LocalizedDescription(typeof(BorderStyle), "BorderStyle_Dotted_Description")] Dotted,
            [LocalizedDescription(typeof(BorderStyle), "BorderStyle_Dashed_Description")] Dashed,
            [LocalizedDescription(typeof(BorderStyle), "BorderStyle_Double_Description")] Double,
            [LocalizedDescription(typeof(BorderStyle), "BorderStyle_Groove_Description")] Groove,
            [LocalizedDescription(typeof(BorderStyle), "BorderStyle_Inset_Description")] Inset,
            [LocalizedDescription(typeof(BorderStyle), "BorderStyle_Outset_Description")] Outset,
            [LocalizedDescription(typeof(BorderStyle), "BorderStyle_Ridged_Description")] Ridge
        }

        private BorderStyle _style;

        /// <summary>
        /// Holds the color. Color is a view over this field, and Color itself carries XmlIgnore.
        /// </summary>
        private ColorInfo _colorInfo;

        /// <summary>
        /// Defaults to a solid border with a default ColorInfo; the width comes from SizedFormat's
        /// own constructor.
        /// </summary>
        public BorderFormat()
        {
            Style = BorderStyle.Solid;
            ColorInfo = new ColorInfo();
        }

        public BorderFormat(BorderFormat other)
            : base(other)
        {
            Style = other.Style;
            ColorInfo = other.ColorInfo.Clone() as ColorInfo;
        }

        /// <summary>
        /// Parses strings such as "1px dashed red". parts[0] goes to the inherited TryParse,
        /// parts[1] to Enum.Parse ignoring case, and parts[2] to a new ColorInfo. Missing trailing
        /// parts keep the defaults set by this(), and parts after the third are ignored. The split
        /// is on single spaces, so a doubled space gives an empty part. An empty or unknown style
        /// name makes Enum.Parse throw ArgumentException.
        /// </summary>
        public BorderFormat(string htmlStyle)
            : this()
        {
            string[] parts = htmlStyle.Split(' ');
            TryParse(parts[0]);
            if (parts.Length > 1)
            {
                Style = (BorderStyle)Enum.Parse(typeof(BorderStyle), parts[1], true);
            }

            if (parts.Length > 2)
            {
                ColorInfo = new ColorInfo(parts[2]);
            }
        }

        /// <summary>
        /// Takes the width from value and sets style and color from the arguments. The int
        /// overloads widen to float and forward here.
        /// </summary>
        public BorderFormat(float value, BorderStyle style, System.Drawing.Color colour)
            : base(value)
        {
            Style = style;
            Color = colour;
        }

        public BorderFormat(int value, BorderStyle style, System.Drawing.Color colour)
            : this((float)value, style, colour)
        {
        }

        public BorderFormat(float value, ValueUnit unit, BorderStyle style, System.Drawing.Color colour)
            : base(value, unit)
        {
            Style = style;
            Color = colour;
        }

        public BorderFormat(int value, ValueUnit unit, BorderStyle style, System.Drawing.Color colour)
            : this((float)value, unit, style, colour)
        {
        }

        #region Setup Dialog Properties

        [LocalizedDisplayName(typeof(BorderFormat), "BorderFormat_Style_DisplayName")]
        [TypeConverter(typeof(EnumConverter<BorderStyle>))]
        public BorderStyle Style
        {
            get
            {
                return _style;
            }
            set
            {
                // Fires only when the value actually changes.
                if (_style != value)
                {
                    _style = value;
                    FireChanged();
                }
            }
        }

        [Browsable(false)]
        public ColorInfo ColorInfo
        {
            get
            {
                return _colorInfo;
            }
            set
            {
                // Compares references, so assigning a different ColorInfo instance that holds the
                // same color still fires.
                if (!ReferenceEquals(_colorInfo, value))
                {
                    _colorInfo = value;
                    FireChanged();
                }
            }
        }

        /// <summary>
        /// Designer-facing proxy over ColorInfo. Reading converts through ToColor; writing replaces
        /// ColorInfo and so fires through its setter.
        /// </summary>
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [TypeConverter(typeof(System.Web.UI.WebControls.WebColorConverter))]
        [Editor(typeof(Melmeto.Common.UI.TypeEditors.UITypeEditorColor), typeof(System.Drawing.Design.UITypeEditor))]
        [LocalizedDisplayName(typeof(BorderFormat), "BorderFormat_Color_DisplayName")]
        [LocalizedCategory(typeof(BorderFormat), "BorderFormat_Color_Category")]
        [DefaultValue(null)]
        public System.Drawing.Color Color
        {
            get
            {
                return ColorInfo.ToColor();
            }

            set
            {
                ColorInfo = ColorInfo.FromColor(value);
            }
        }

        #endregion


        public override object Clone()
        {
            return new BorderFormat(this);
        }

        public override string HtmlStyle
        {
            get
            {
                // Returns empty when there is no effect. Otherwise it appends " Style Color" to
                // the width, for example "<width> Solid <color>". A null ColorInfo leaves a
                // trailing space.
                if (!HasEffect)
                {
                    return string.Empty;
                }

                StringBuilder result = new StringBuilder(base.HtmlStyle);
                result.AppendFormat(" {0} {1}", Style, ColorInfo == null ? string.Empty : ColorInfo.Color);
                return result.ToString();
            }
        }

      //
      // Summary:
      //     Returns a System.String that represents the current System.Object.
      //
      // Returns:
      //     A System.String that represents the current System.Object.
      public override string ToString()
        {
            // Returns the same text as HtmlStyle, so Borders.ToString joins these values with ",
            // ".
            return HtmlStyle;
        }

      //
      // Summary:
      //     Determines whether the specified object is equal to the current object.
      //
      // Parameters:
      //   obj:
      //     Object to compare with the current object.
      //
      // Returns:
      //     true if the specified object is equal to the current object; otherwise, false.
      public override bool Equals(object obj)
        {
            return Equals(obj as BorderFormat);
        }

      //
      // Summary:
      //     Serves as a hash function for a particular type.
      //
      // Returns:
      //     A hash code for the current System.Object.
      public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #region IEquatable<BorderFormat> Members

        public bool Equals(BorderFormat other)
        {
            if (other == null)
            {
                return false;
            }

            if (Style != other.Style)
            {
                return false;
            }

            // Compares the converted System.Drawing.Color values, so different ColorInfo objects
            // that give the same Color are equal.
            if (Color != other.Color)
            {
                return false;
            }

            return base.Equals(other);
        }

        #endregion
    }
}
