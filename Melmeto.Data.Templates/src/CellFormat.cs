/*
 * Extends the shared format with table-cell options: row span and column span, both defaulting to
 * 1, and no-wrap. HtmlTag turns everything into a table cell element. The spans become attributes,
 * and the shared style plus any no-wrap rule becomes its inline style.
 */
using System;
using System.Text;
using System.ComponentModel;
using Melmeto.Common;
using Melmeto.Data.DOM.Html;
using System.Xml.Serialization;
using Melmeto.Data.DOM;

namespace Melmeto.Data.Templates
{
	[Serializable]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class CellFormat : SharedFormat, ICloneable
	{
        public CellFormat()
        {
            RowSpan = 1;
            ColSpan = 1;
        }

        public CellFormat(CellFormat other)
            : base(other)
        {
            RowSpan = other.RowSpan;
            ColSpan = other.ColSpan;
            NoWrap = other.NoWrap;
        }

		public override object Clone()
		{
			return new CellFormat(this);
		}

		int _colSpan;
		[DefaultValue(1)]
		public int ColSpan
		{
			get { return _colSpan; }
			set
			{
				if (_colSpan != value)
				{
					_colSpan = value;
					FireChanged();
				}
			}
		}

		int _rowSpan;
		[DefaultValue(1)]
		public int RowSpan
		{
			get { return _rowSpan; }
			set
			{
				if (_rowSpan != value)
				{
					_rowSpan = value;
					FireChanged();
				}
			}
		}

		private bool _noWrap;
		[DefaultValue(false)]
		public bool NoWrap
		{
			get { return _noWrap; }
			set
			{
				if (_noWrap != value)
				{
					_noWrap = value;
					FireChanged();
				}
			}
		}

        [XmlIgnore]
        [Browsable(false)]
        public HtmlTag HtmlTag
        {
            get
            {
                // A new element is built on every read, so the tag always reflects the current
                // settings.
                HtmlTableCellElement column = new HtmlTableCellElement();
                column.ColSpan = this.ColSpan;
                column.RowSpan = this.RowSpan;

                StringBuilder style = new StringBuilder(HtmlStyle);
                // For example, NoWrap with width 50px gives the style "width: 50px; white-space:
                // nowrap; ".
                if (NoWrap)
                    style.Append("white-space: nowrap; ");

                column.Style = style.ToString();
                return column.Tag;
            }
        }

        public override bool HasEffect
        {
            get
            {
                // A span other than 1, or NoWrap, makes the cell differ from a plain cell even
                // when no style is set. Otherwise the shared rules decide.
                if (ColSpan != 1)
                    return true;
                if (RowSpan != 1)
                    return true;
                if (NoWrap)
                    return true;
                return base.HasEffect;
            }
        }
    }
}
