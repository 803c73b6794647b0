/*
 * Holds table-level cell spacing and cell padding on top of the shared formatting inherited from
 * SharedFormat. It reports whether any setting changes the rendered table and turns the settings
 * into an HTML table tag. Each setter raises FireChanged only when the value actually differs, so
 * assigning the same number twice produces one notification. The copy constructor and Clone
 * duplicate both the shared formatting and these two values.
 */
using System;
using System.ComponentModel;
using Melmeto.Common.UI.TypeEditors;
using Melmeto.Data.DOM.Css;
using Melmeto.Data.DOM.Html;

namespace Melmeto.Data.Templates
{
    /// <summary>
    /// Provides a holder for formatting styles that can be applied to a table
    /// and its contents
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class TableFormat : SharedFormat, ICloneable
    {
        /// <summary>
        /// Both fields start at one, the value HasEffect treats as neutral for each of
        /// them.
        /// </summary>
        int _cellSpacing = 1;
        int _cellPadding = 1;

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="TableFormat"/> class.
        /// </summary>
        public TableFormat()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TableFormat"/> class
        /// as a clone of another TableFormat
        /// </summary>
        /// <param name="other">The other TableFormat</param>
        public TableFormat(TableFormat other) : base(other)
        {
            // Goes through the setters, so FireChanged is raised for each copied value that
            // differs from the one a new instance starts with.
            this.CellSpacing = other.CellSpacing;
            this.CellPadding = other.CellPadding;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the cell spacing.
        /// </summary>
        /// <value>The cell spacing.</value>
        [Category("Layout"), DefaultValue(1)]
        [DisplayName("Cell spacing")]
        [Description("The gap in pixels between each cell of the table")]
        public int CellSpacing
        {
            get 
            { 
                return _cellSpacing; 
            }
            set
            {
                // The equality check means writing back an unchanged value, as a property grid may
                // do, raises no change notification.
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
        [Category("Layout"), DefaultValue(1)]
        [DisplayName("Cell padding")]
        [Description("The default padding in pixels between the edge of the cell and the content of the cell")]
        public int CellPadding
        {
            get 
            { 
                return _cellPadding; 
            }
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
        /// Gets the HTML tag that prototypes this table format.
        /// </summary>
        /// <value>The HTML tag.</value>
        [Browsable(false), System.Xml.Serialization.XmlIgnore]
        public HtmlTag HtmlTag
        {
            get
            {
                // A new element is built on every read, so the returned tag always reflects the
                // current padding, spacing and HtmlStyle.
                HtmlTableElement table = new HtmlTableElement();
                table.CellPadding = CellPadding;
                table.CellSpacing = CellSpacing;
                table.Style = HtmlStyle;
                return table.Tag;
            }
        }
        #endregion

        #region Overrides

        /// <summary>
        /// Gets a value indicating whether this instance has any effect
        /// </summary>
        /// <value></value>
        public override bool HasEffect
        {
            get
            {
                // A value of 1 counts as neutral for both settings. For example, padding 1 and
                // spacing 3 returns true at the spacing check without consulting the base class.
                if (CellPadding != 1)
                    return true;
                if (CellSpacing != 1)
                    return true;
                return base.HasEffect;
            }
        }

        /// <summary>
        /// Clones the TableFormat
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            // Uses the copy constructor, which also copies the SharedFormat state through
            // base(other).
            return new TableFormat(this);
        }
        #endregion

    }
}
