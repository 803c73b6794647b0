using System;
using System.CodeDom;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Xml.Serialization;
using Melmeto.Data.Converters;
using Melmeto.Data.DOM.Html;

namespace Melmeto.Data.Templates.Components
{
    /// <summary>
    /// A small table of cells, each an expandable field; a row may carry a condition that shows
    /// it only when a field of the imprint is not blank. It compiles into an HTML table, RTF text
    /// with tab stops between cells, and plain text with tabs between cells, one line per row.
    /// </summary>
    [Serializable]
    public class Tabulator : InsertableComponent, ICopy<Tabulator>
    {
        private TabulatorRowCollection _rows = new TabulatorRowCollection();
        private HtmlTableElement _htmlTableProperties = new HtmlTableElement("<TABLE cellSpacing=0 cellPadding=0 border=0>");

        protected Tabulator() { }

        public Tabulator(PartBase part)
            : base(part)
        {
        }

        protected Tabulator(IInsertableObject insertableObject, PartBase part)
            : base(insertableObject, part)
        {
        }

        protected Tabulator(Tabulator other)
            : base(other)
        {
            CopyRows(other);
        }

        public override object Clone()
        {
            return new Tabulator(this);
        }

        public void CopyFrom(Tabulator other)
        {
            base.CopyFrom(other);
            CopyRows(other);
        }

        private void CopyRows(Tabulator other)
        {
            _htmlTableProperties = (HtmlTableElement)other._htmlTableProperties.Clone();
            _rows = new TabulatorRowCollection();
            foreach (TabulatorRow row in other.Rows)
                _rows.Add((TabulatorRow)row.Clone());
        }

        /// <summary>The TABLE tag the HTML output opens with.</summary>
        [Browsable(false)]
        public HtmlTableElement HtmlTableProperties
        {
            get { return _htmlTableProperties; }
            set { _htmlTableProperties = value; }
        }

        [Browsable(false)]
        public TabulatorRowCollection Rows
        {
            get { return _rows; }
            set { _rows = value; }
        }

        /// <summary>
        /// Width: cells per row; Height: rows. Setting it adds or removes rows and cells (new
        /// cells are empty) and keeps the content of the cells that remain.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public Size TableSize
        {
            get
            {
                int width = 0;
                foreach (TabulatorRow row in _rows)
                    width = Math.Max(width, row.Cells.Count);
                return new Size(width, _rows.Count);
            }
            set
            {
                while (_rows.Count > value.Height)
                    _rows.RemoveAt(_rows.Count - 1);
                while (_rows.Count < value.Height)
                    _rows.Add(new TabulatorRow());
                foreach (TabulatorRow row in _rows)
                {
                    while (row.Cells.Count > value.Width)
                        row.Cells.RemoveAt(row.Cells.Count - 1);
                    while (row.Cells.Count < value.Width)
                        row.Cells.Add(new TabulatorCell(Part));
                }
                FireChanged();
            }
        }

        public override void Compile(TemplateCompiler compiler)
        {
            Type writerType = compiler.OutputNameStack.Peek().Type;
            bool html = typeof(HtmlTextWriter).IsAssignableFrom(writerType);
            bool rtf = typeof(RtfTextWriter).IsAssignableFrom(writerType);

            if (html)
                compiler.CompileBaseWriterConstant(_htmlTableProperties.Tag.OpeningHTML);
            foreach (TabulatorRow row in _rows)
            {
                CodeConditionStatement condition = row.Condition == null ? null : row.Condition.Compile(compiler);
                if (condition != null)
                {
                    compiler.Statements.Add(condition);
                    compiler.StatementsStack.Push(condition.TrueStatements);
                }
                try
                {
                    compiler.CompileBaseWriterConstant(html ? row.HtmlTableRowProperties.Tag.OpeningHTML : null);
                    for (int i = 0; i < row.Cells.Count; i++)
                    {
                        if (html)
                            compiler.CompileBaseWriterConstant(row.Cells[i].HtmlTableCellProperties.Tag.OpeningHTML);
                        else if (i > 0)
                            compiler.CompileBaseWriterConstant(rtf ? "\\tab " : "\t");
                        if (row.Cells[i].Content != null)
                            row.Cells[i].Content.Compile(compiler);
                        if (html)
                            compiler.CompileBaseWriterConstant("</TD>");
                    }
                    compiler.CompileBaseWriterConstant(html ? "</TR>" : rtf ? "\\par " : "\r\n");
                }
                finally
                {
                    if (condition != null)
                        compiler.StatementsStack.Pop();
                }
            }
            if (html)
                compiler.CompileBaseWriterConstant("</TABLE>");
        }
    }

    /// <summary>One row of a Tabulator.</summary>
    [Serializable]
    public class TabulatorRow : ICloneable
    {
        private List<TabulatorCell> _cells = new List<TabulatorCell>();

        public List<TabulatorCell> Cells
        {
            get { return _cells; }
            set { _cells = value; }
        }

        /// <summary>The TR tag the HTML output opens the row with.</summary>
        public HtmlTableRowElement HtmlTableRowProperties { get; set; } = new HtmlTableRowElement("<TR>");

        /// <summary>When set to a field, the row is written only if that field is not blank.</summary>
        public Condition Condition { get; set; } = new Condition();

        public object Clone()
        {
            TabulatorRow other = new TabulatorRow();
            foreach (TabulatorCell cell in _cells)
                other._cells.Add((TabulatorCell)cell.Clone());
            other.Condition = Condition;
            other.HtmlTableRowProperties = (HtmlTableRowElement)HtmlTableRowProperties.Clone();
            return other;
        }
    }

    /// <summary>One cell of a Tabulator row: a content field holding its fragments.</summary>
    [Serializable]
    public class TabulatorCell : ICloneable
    {
        public TabulatorCell() : this(null) { }

        public TabulatorCell(PartBase part)
        {
            Content = new ContentField(null, part);
        }

        public ContentField Content { get; set; }

        /// <summary>The TD tag the HTML output opens the cell with.</summary>
        public HtmlTableCellElement HtmlTableCellProperties { get; set; } = new HtmlTableCellElement("<TD>");

        public void AddFragment(Fragment fragment)
        {
            Content.AddFragment(fragment);
        }

        public object Clone()
        {
            TabulatorCell other = new TabulatorCell();
            other.Content = Content == null ? null : (ContentField)Content.Clone();
            other.HtmlTableCellProperties = (HtmlTableCellElement)HtmlTableCellProperties.Clone();
            return other;
        }
    }

    /// <summary>
    /// Shows a Tabulator row only when a field is not blank. The field is named as the designer
    /// lists it: the DisplayName of the imprint property (e.g. "Telephone number"), or the
    /// property's own name.
    /// </summary>
    [Serializable]
    public class Condition
    {
        public Condition() { }

        public Condition(TemplateDesigner designer, string fieldName)
        {
            FieldName = fieldName;
        }

        public string FieldName { get; set; }

        /// <summary>The field fragment the row shows; its TemplateField names the field when FieldName is not set.</summary>
        [System.Xml.Serialization.XmlIgnore]
        public Fragment Fragment { get; set; }

        public TemplateField TemplateField { get; set; }

        /// <summary>The imprint property the condition tests; null if the imprint has none of that name.</summary>
        public PropertyInfo GetProperty(Type imprintType)
        {
            if (imprintType != null && string.IsNullOrEmpty(FieldName) && TemplateField != null)
                return TemplateField.GetProperty(imprintType);
            if (imprintType == null || string.IsNullOrEmpty(FieldName))
                return null;
            foreach (PropertyInfo property in imprintType.GetProperties())
            {
                DisplayNameAttribute displayName = (DisplayNameAttribute)Attribute.GetCustomAttribute(property, typeof(DisplayNameAttribute));
                if (displayName != null && displayName.DisplayName == FieldName)
                    return property;
            }
            return imprintType.GetProperty(FieldName);
        }

        /// <summary>
        /// An "if" whose test is that the field, as text, is not empty; null when the field is not a
        /// property of the imprint (the row is then always written).
        /// </summary>
        internal CodeConditionStatement Compile(TemplateCompiler compiler)
        {
            PropertyInfo property = GetProperty(compiler.ImprintType);
            if (property == null)
                return null;
            compiler.AddUsedProperty(property);
            CodeExpression value = new CodeMethodInvokeExpression(
                new CodeTypeReferenceExpression(typeof(Convert)), "ToString",
                new CodePropertyReferenceExpression(new CodeThisReferenceExpression(), property.Name));
            CodeExpression isBlank = new CodeMethodInvokeExpression(
                new CodeTypeReferenceExpression(typeof(string)), "IsNullOrEmpty", value);
            return new CodeConditionStatement(
                new CodeBinaryOperatorExpression(isBlank, CodeBinaryOperatorType.ValueEquality, new CodePrimitiveExpression(false)));
        }
    }

    /// <summary>The rows of a Tabulator.</summary>
    [Serializable]
    public class TabulatorRowCollection : List<TabulatorRow>
    {
    }
}
