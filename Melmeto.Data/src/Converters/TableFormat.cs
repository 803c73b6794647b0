#region

using System;
using System.ComponentModel;
using System.Text;
using System.Xml.Serialization;
using Melmeto.Common;
using Melmeto.Data.DOM.Html;

#endregion

namespace Melmeto.Data.Converters
{
	/// <summary>
	/// Table style; cell spacing and padding count as defaults at 1, matching their DefaultValue
	/// attributes.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class TableFormat : SharedFormat, ICloneable
	{
		private int _cellSpacing = 1;
		private int _cellPadding = 1;
		private string _extraTable;

		/// <summary>
		/// Initializes a new instance of the <see cref = "TableFormat" /> class.
		/// </summary>
		public TableFormat()
		{
			// A table starts aligned left and top instead of the base default alignment.
			Alignment = new Align()
			{
				Horizontal = Align.HorizontalAlignment.left,
				Vertical = Align.VerticalAlignment.top
			};
		}

		/// <summary>
		/// Initializes a new instance of the <see cref = "TableFormat" /> class.
		/// </summary>
		/// <param name = "other">The other.</param>
		public TableFormat(TableFormat other)
			: base(other)
		{
			CellSpacing = other.CellSpacing;
			CellPadding = other.CellPadding;
			ExtraTable = other.ExtraTable;
		}

		/// <summary>
		/// Gets or sets a value indicating the additional content the <c>table</c> element.
		/// </summary>
		/// <value>The extra table.</value>
		[AdvancedProperty(true)]
		[LocalizedDisplayName(typeof(TableFormat), "TableFormat_ExtraTable_DisplayName")]
		[LocalizedCategory(typeof(TableFormat), "TableFormat_ExtraTable_Category")]
		[LocalizedDescription(typeof(TableFormat), "TableFormat_ExtraTable_Description")]
		public string ExtraTable
		{
			get { return _extraTable; }
			set
			{
				if (_extraTable != value)
				{
					_extraTable = value;
					FireChanged();
				}
			}
		}

		/// <summary>
		/// Gets or sets the cell spacing.
		/// </summary>
		/// <value>The cell spacing.</value>
		[LocalizedDisplayName(typeof(TableFormat), "TableFormat_CellSpacing_DisplayName")]
		[LocalizedCategory(typeof(TableFormat), "TableFormat_CellSpacing_Category")]
		[LocalizedDescription(typeof(TableFormat), "TableFormat_CellSpacing_Description")]
		[DefaultValue(1)]
		[FormatSpecificProperty(FormatSpecificPropertyAttribute.FormatFlags.Html)]
		public int CellSpacing
		{
			get { return _cellSpacing; }
			set
			{
				if (_cellSpacing != value)
				{
					_cellSpacing = value;
					FireChanged();
				}
			}
		}

		/// <summary>
		/// Gets or sets the cell padding.
		/// </summary>
		/// <value>The cell padding.</value>
		[LocalizedDisplayName(typeof(TableFormat), "TableFormat_CellPadding_DisplayName")]
		[LocalizedCategory(typeof(TableFormat), "TableFormat_CellPadding_Category")]
		[LocalizedDescription(typeof(TableFormat), "TableFormat_CellPadding_Description")]
		[FormatSpecificProperty(FormatSpecificPropertyAttribute.FormatFlags.Html)]
		[DefaultValue(1)]
		public int CellPadding
		{
			get { return _cellPadding; }
			set
			{
				if (_cellPadding != value)
				{
					_cellPadding = value;
					FireChanged();
				}
			}
		}

		/// <summary>
		/// Gets the <c>table</c> tag built from this format.
		/// </summary>
		/// <value>The table tag.</value>
		[Browsable(false)]
		[XmlIgnore]
		public HtmlTag HtmlTag
		{
			get
			{
				// ExtraTable goes straight inside the opening tag; when it is null the tag reads
				// "<table >".
				var table = new HtmlTableElement(string.Format("<table {0}>", ExtraTable))
				{
					CellPadding = CellPadding,
					CellSpacing = CellSpacing
				};
				var style = new StringBuilder(HtmlStyle);
				// Alignment is added here because the base HtmlStyle leaves it out.
				style.AppendFormat(" {0}", Alignment.HtmlStyle);
				table.Style = style.ToString();
				return table.Tag;
			}
		}

		/// <summary>
		/// Determines whether this instance has any effect (differs from defaults) and therefore should be serialized to HTML.
		/// </summary>
		/// <value><c>true</c> if this instance has effect; otherwise, <c>false</c>.</value>
		public override bool HasEffect
		{
			get
			{
				// The fields start at the default 1, so a new table has effect only once either
				// differs from 1.
				if (CellPadding != 1)
					return true;
				if (CellSpacing != 1)
					return true;
				if (string.IsNullOrEmpty(ExtraTable) == false)
					return true;
				return base.HasEffect;
			}
		}

		/// <summary>
		/// Creates a new object that is a copy of the current instance.
		/// </summary>
		/// <returns>
		/// A new object that is a copy of this instance.
		/// </returns>
		public override object Clone()
		{
			return new TableFormat(this);
		}
	}
}
