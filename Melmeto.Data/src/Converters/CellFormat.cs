/*
 * Extends block formatting with table-cell settings: column and row span, no-wrap, and raw extra
 * attribute text. HtmlTag turns these into an HTML td tag. It combines the inherited CSS from
 * HtmlStyle with nowrap and justify rules, and sets span and alignment attributes on an
 * HtmlTableCellElement. HasEffect is true when any of these settings differs from its default
 * (span 1, wrapping on, no extra text). Each setter fires FormatChanged only when the value
 * actually changes.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Xml.Serialization;
using Melmeto.Common;

namespace Melmeto.Data.Converters
{
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class CellFormat : BlockFormat, ICloneable, IEquatable<CellFormat>
    {
        private int _colSpan;

        private int _rowSpan;

        private bool _noWrap;

        /// <summary>
        /// Raw attribute text that HtmlTag places verbatim inside the opening td tag.
        /// </summary>
        private string _extraCell;

        /// <summary>
        /// Spans start at 1, which matches their DefaultValue and the baseline that HasEffect tests
        /// against.
        /// </summary>
        public CellFormat()
        {
            RowSpan = 1;
            ColSpan = 1;
        }

        public CellFormat(CellFormat other) : base(other)
        {
            RowSpan = other.RowSpan;
            ColSpan = other.ColSpan;
            NoWrap = other.NoWrap;
            ExtraCell = other.ExtraCell;
        }

        public override object Clone()
        {
            return new CellFormat(this);
        }

        [AdvancedProperty(true)]
        [LocalizedDisplayName(typeof(CellFormat), "CellFormat_ExtraCell_DisplayName")]
        [LocalizedCategory(typeof(CellFormat), "CellFormat_ExtraCell_Category")]
        [LocalizedDescription(typeof(CellFormat), "CellFormat_ExtraCell_Description")]
        [FormatSpecificProperty(FormatSpecificPropertyAttribute.FormatFlags.Html)]
        [Browsable(false)]
        public string ExtraCell
        {
            get
            {
                return _extraCell;
            }
            set
            {
                if (_extraCell != value)
                {
                    _extraCell = value;
                    FireChanged();
                }
            }
        }

        #region Designer Only Properties

        [Browsable(false)]
        [DefaultValue(1)]
        public int ColSpan
        {
            get
            {
                return _colSpan;
            }
            set
            {
                if (_colSpan != value)
                {
                    _colSpan = value;
                    FireChanged();
                }
            }
        }

        [Browsable(false)]
        [DefaultValue(1)]
        public int RowSpan
        {
            get
            {
                return _rowSpan;
            }
            set
            {
                if (_rowSpan != value)
                {
                    _rowSpan = value;
                    FireChanged();
                }
            }
        }

        [Browsable(false)]
        [DefaultValue(false)]
        public bool NoWrap
        {
            get
            {
                return _noWrap;
            }
            set
            {
                if (_noWrap != value)
                {
                    _noWrap = value;
                    FireChanged();
                }
            }
        }

        /// <summary>
        /// WordWrap is the designer-visible inverse of the hidden NoWrap. Its DefaultValue of true
        /// corresponds to NoWrap's false.
        /// </summary>
        [DefaultValue(true)]
        [LocalizedDisplayName(typeof(CellFormat), "CellFormat_WordWrap_DisplayName")]
        [LocalizedCategory(typeof(CellFormat), "CellFormat_WordWrap_Category")]
        [LocalizedDescription(typeof(CellFormat), "CellFormat_WordWrap_Description")]
        [TypeConverter("Melmeto.Data.Templates.BoolTypeConverter, Melmeto.Data.Templates, Culture=neutral, PublicKeyToken=1123eb20e0421193")]
        public bool WordWrap
        {
            get { return !NoWrap; }
            set { NoWrap = !value; }
        }

        [XmlIgnore]
        [Browsable(false)]
        public Data.DOM.Html.HtmlTag HtmlTag
        {
            get
            {
                // ExtraCell is formatted straight into the tag text, so id="c1" gives <td
                // id="c1">, and a null ExtraCell gives "<td >".
                Data.DOM.Html.HtmlTableCellElement cell = new Data.DOM.Html.HtmlTableCellElement(String.Format("<td {0}>", ExtraCell));
                cell.ColSpan = ColSpan;
                cell.RowSpan = RowSpan;

                // Starts from the inherited CSS, meaning the shared format plus padding, and then
                // appends the cell-only rules.
                StringBuilder sb = new StringBuilder(HtmlStyle);
                if (this.NoWrap)
                {
                    sb.Append("white-space: nowrap; ");
                }

                // The type of the td align attribute has no justify member, so justify is written
                // as CSS text-align. Every other horizontal alignment goes into the attribute
                // through the cast.
                if (Alignment.Horizontal == Align.HorizontalAlignment.justify)
                {
                    sb.Append("text-align: justify; ");
                }
                else
                {
                    cell.Align = (Formatting.HorizontalAlignNoJustify)Alignment.HtmlHorizontal;
                }

                // Vertical alignment is always set, as an attribute rather than as CSS.
                cell.Valign = Alignment.HtmlVertical;
                cell.Style = sb.ToString();
                return cell.Tag;
            }
        }

        #endregion

        [XmlIgnore]
        [Browsable(false)]
        public override bool HasEffect
        {
            get
            {
                // Any non-default cell setting counts as an effect before the inherited padding
                // and shared checks run.
                if (ColSpan != 1)
                {
                    return true;
                }

                if (RowSpan != 1)
                {
                    return true;
                }

                if (NoWrap)
                {
                    return true;
                }

                if (!String.IsNullOrEmpty(ExtraCell))
                {
                    return true;
                }

                return base.HasEffect;
            }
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
            return Equals(obj as CellFormat);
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

        #region IEquatable<CellFormat> Members

        /// <summary>
        /// ExtraCell is compared as a string. The cast skips BlockFormat.Equals, so Padding is not
        /// compared.
        /// </summary>
        public bool Equals(CellFormat other)
        {
            if (other == null)
            {
                return false;
            }

            if (ColSpan != other.ColSpan)
            {
                return false;
            }

            if (RowSpan != other.RowSpan)
            {
                return false;
            }

            if (NoWrap != other.NoWrap)
            {
                return false;
            }

            // A plain string comparison, so a null ExtraCell and an empty one are unequal here,
            // even though neither has an effect.
            if (ExtraCell != other.ExtraCell)
            {
                return false;
            }

            return base.Equals((SharedFormat)other);
        }

        #endregion
    }
}
