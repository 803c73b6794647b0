using System;
using System.CodeDom;
using System.ComponentModel;
using System.Xml.Serialization;
using Melmeto.Data.Converters;
using Melmeto.Data.Converters.FormatWriters;

namespace Melmeto.Data.Templates.Components
{
    /// <summary>
    /// A hyperlink made of three expandable fields: the link target, the visible link text and
    /// the title (tooltip). It compiles into a HyperlinkWriter built from the three fields' text,
    /// which writes an anchor in HTML, a HYPERLINK field in RTF and the target in plain text.
    /// </summary>
    [Serializable]
    public abstract class Hyperlink : InsertableComponent, ICopy<Hyperlink>
    {
        private ContentField _link;
        private ContentField _linkText;
        private ContentField _title;

        protected Hyperlink()
        {
            _link = new ContentField();
            _linkText = new ContentField();
            _title = new ContentField();
        }

        protected Hyperlink(PartBase part)
            : base(part)
        {
            _link = new ContentField(part);
            _linkText = new ContentField(part);
            _title = new ContentField(part);
        }

        protected Hyperlink(IInsertableObject insertableObject, PartBase part)
            : base(insertableObject, part)
        {
            _link = new ContentField(null, part);
            _linkText = new ContentField(null, part);
            _title = new ContentField(null, part);
        }

        protected Hyperlink(Hyperlink other)
            : base(other)
        {
            _link = (ContentField)other.Link.Clone();
            _linkText = (ContentField)other.LinkText.Clone();
            _title = (ContentField)other.Title.Clone();
        }

        public void CopyFrom(Hyperlink other)
        {
            base.CopyFrom(other);
            Link = (ContentField)other.Link.Clone();
            LinkText = (ContentField)other.LinkText.Clone();
            Title = (ContentField)other.Title.Clone();
        }

        /// <summary>The target of the link (e.g. "mailto:" and an address).</summary>
        [XmlIgnore]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ContentField Link
        {
            get { return _link; }
            set { _link = value; }
        }

        /// <summary>The text the reader sees.</summary>
        [XmlIgnore]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ContentField LinkText
        {
            get { return _linkText; }
            set { _linkText = value; }
        }

        /// <summary>The tooltip of the link.</summary>
        [XmlIgnore]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ContentField Title
        {
            get { return _title; }
            set { _title = value; }
        }

        /// <summary>
        /// A plain hyperlink offers no smart tag; components built on it that have one override these.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public virtual bool HasSmartTag
        {
            get { return false; }
        }

        [XmlIgnore]
        [Browsable(false)]
        public virtual bool ShowSmartTagOnNew
        {
            get { return false; }
        }

        // The three contents are what a template stores and what the property grid edits.
        [Category("Content")]
        [DisplayName("Link")]
        [Description("The address the hyperlink points to")]
        public virtual ExpandableFieldPart LinkContent
        {
            get { return _link.Content; }
            set { _link.Content = value; }
        }

        [Category("Content")]
        [DisplayName("Link text")]
        [Description("The text shown for the hyperlink")]
        public virtual ExpandableFieldPart LinkTextContent
        {
            get { return _linkText.Content; }
            set { _linkText.Content = value; }
        }

        [Category("Content")]
        [DisplayName("Title")]
        [Description("The tooltip shown over the hyperlink")]
        public virtual ExpandableFieldPart TitleContent
        {
            get { return _title.Content; }
            set { _title.Content = value; }
        }

        /// <summary>
        /// Emits, for the current output: three PlainTextWriters filled by the link text, link and
        /// title fields, a HyperlinkWriter made of their text, and output.Write of that writer.
        /// </summary>
        public override void Compile(TemplateCompiler compiler)
        {
            int sequence = compiler.GetNextSequence();
            string text = CompileToPlainText(compiler, _linkText, "twHyperlink_" + sequence);
            string uri = CompileToPlainText(compiler, _link, "twUri_" + sequence);
            string popup = CompileToPlainText(compiler, _title, "twHyperlinkPopup_" + sequence);

            CompileHyperlinkWriter(compiler, "hyperlink_" + sequence, text, uri, popup);
        }

        /// <summary>
        /// Declares a HyperlinkWriter of the given name made of the text of the three plain text
        /// writers, and writes it to the current output.
        /// </summary>
        internal static void CompileHyperlinkWriter(TemplateCompiler compiler, string hyperlink, string text, string uri, string popup)
        {
            compiler.Statements.Add(new CodeVariableDeclarationStatement(typeof(HyperlinkWriter), hyperlink,
                new CodeObjectCreateExpression(typeof(HyperlinkWriter),
                    new CodeMethodInvokeExpression(new CodeVariableReferenceExpression(text), "ToString"),
                    new CodeMethodInvokeExpression(new CodeVariableReferenceExpression(uri), "ToString"),
                    new CodePrimitiveExpression(""),
                    new CodeMethodInvokeExpression(new CodeVariableReferenceExpression(popup), "ToString"),
                    new CodePrimitiveExpression(""))));
            compiler.Statements.Add(new CodeMethodInvokeExpression(
                new CodeVariableReferenceExpression(compiler.OutputName), "Write",
                new CodeVariableReferenceExpression(hyperlink)));
        }

        /// <summary>Declares a PlainTextWriter of the given name and compiles the field's fragments into it.</summary>
        internal static string CompileToPlainText(TemplateCompiler compiler, ContentField field, string writerName)
        {
            compiler.Statements.Add(new CodeVariableDeclarationStatement(typeof(PlainTextWriter), writerName,
                new CodeObjectCreateExpression(typeof(PlainTextWriter))));
            if (field == null || field.Content == null)
                return writerName;

            compiler.OutputNameStack.Push(new TemplateCompiler.VariableName(typeof(PlainTextWriter), writerName));
            try
            {
                foreach (Fragment fragment in field.Content.Fragments)
                    fragment.Compile(compiler);
            }
            finally
            {
                compiler.OutputNameStack.Pop();
            }
            return writerName;
        }
    }
}
