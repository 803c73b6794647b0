/*
 * Formats a table row. It adds raw extra attribute text for the tr tag to the shared format and
 * builds an HtmlTableRowElement whose style is the inherited HtmlStyle. HasEffect is true whenever
 * ExtraRow is non-empty and otherwise defers to SharedFormat.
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
    public class RowFormat : SharedFormat, ICloneable
    {
        /// <summary>
        /// Raw attribute text inserted verbatim into "&lt;tr {0}&gt;"; a null value gives "&lt;tr
        /// &gt;".
        /// </summary>
        private string _extraRow;

        public RowFormat()
        {
        }

        public RowFormat(RowFormat other): base(other)
        {
            ExtraRow = other.ExtraRow;
        }

        public override object Clone()
        {
            return new RowFormat(this);
        }

        [AdvancedProperty(true)]
        [LocalizedDisplayName(typeof(RowFormat), "RowFormat_ExtraRow_DisplayName")]
        [LocalizedCategory(typeof(RowFormat), "RowFormat_ExtraRow_Category")]
        [LocalizedDescription(typeof(RowFormat), "RowFormat_ExtraRow_Description")]

        public string ExtraRow
        {
            get
            {
                return _extraRow;
            }
            set
            {
                // Fires only when the value actually changes.
                if (_extraRow != value)
                {
                    _extraRow = value;
                    FireChanged();
                }
            }
        }

        #region Designer Only Properties

        [XmlIgnore]
        [Browsable(false)]
        public Data.DOM.Html.HtmlTag HtmlTag
        {
            get
            {
                // The row tag carries only the extra attribute text and the style. Unlike a cell,
                // no alignment or span attributes are set.
                Melmeto.Data.DOM.Html.HtmlTableRowElement row = new Melmeto.Data.DOM.Html.HtmlTableRowElement(String.Format("<tr {0}>", ExtraRow));
                StringBuilder sb = new StringBuilder(HtmlStyle);
                row.Style = sb.ToString();
                return row.Tag;
            }
        }

        [XmlIgnore]
        [Browsable(false)]
        public override bool HasEffect
        {
            get
            {
                if (!String.IsNullOrEmpty(ExtraRow))
                {
                    return true;
                }

                return base.HasEffect;
            }
        }
        #endregion
    }
}
