/*
 * Builds a linked image from four content fields when a template is compiled. Compile first emits
 * plain text writers for the link, title and alternative text, each filled from its field's
 * fragments by Hyperlink.CompileToPlainText. For HTML output it also fills one for the image
 * address and writes an anchor around an IMG tag. For any other output it passes the alternative
 * text, link and title to Hyperlink.CompileHyperlinkWriter.
 */
using System;
using System.CodeDom;
using System.ComponentModel;
using System.Xml.Serialization;
using Melmeto.Data.Converters;
using Melmeto.Data.Converters.FormatWriters;

namespace Melmeto.Data.Templates.Components
{
    /// <summary>
    /// An image that links somewhere: the image address, the link, the tooltip and the alternative
    /// text are each a content field. HTML gets an anchor around an IMG; RTF and plain text, which
    /// show no image, get the link with the alternative text as its text.
    /// </summary>
    [Serializable]
    public class HyperlinkedImage : InsertableComponent, ICopy<HyperlinkedImage>
    {
        private ContentField _imageUrl;
        private ContentField _link;
        private ContentField _title;
        private ContentField _altText;

        public HyperlinkedImage()
        {
            _imageUrl = new ContentField();
            _link = new ContentField();
            _title = new ContentField();
            _altText = new ContentField();
        }

        /// <summary>
        /// Every field is handed the same part this image is built with.
        /// </summary>
        public HyperlinkedImage(PartBase part)
            : base(part)
        {
            _imageUrl = new ContentField(part);
            _link = new ContentField(part);
            _title = new ContentField(part);
            _altText = new ContentField(part);
        }

        public HyperlinkedImage(HyperlinkedImage other)
            : base(other)
        {
            CopyFields(other);
        }

        public void CopyFrom(HyperlinkedImage other)
        {
            base.CopyFrom(other);
            CopyFields(other);
        }

        protected override void InternalCopyFrom(object other)
        {
            CopyFrom(other as HyperlinkedImage);
        }

        /// <summary>
        /// The copy constructor and CopyFrom both use this. Each field is cloned, so the copy gets
        /// its own ContentField objects rather than the source's references. other and its four
        /// fields must be non-null, because Clone is called on each.
        /// </summary>
        private void CopyFields(HyperlinkedImage other)
        {
            _imageUrl = (ContentField)other._imageUrl.Clone();
            _link = (ContentField)other._link.Clone();
            _title = (ContentField)other._title.Clone();
            _altText = (ContentField)other._altText.Clone();
        }

        [XmlIgnore]
        [Browsable(false)]
        public ContentField ImageUrl
        {
            get { return _imageUrl; }
            set { _imageUrl = value; }
        }

        [XmlIgnore]
        [Browsable(false)]
        public ContentField Link
        {
            get { return _link; }
            set { _link = value; }
        }

        [XmlIgnore]
        [Browsable(false)]
        public ContentField Title
        {
            get { return _title; }
            set { _title = value; }
        }

        [XmlIgnore]
        [Browsable(false)]
        public ContentField AltText
        {
            get { return _altText; }
            set { _altText = value; }
        }

        /// <summary>
        /// These four properties read and write the Content of the matching field, so that field
        /// must be non-null when they are used.
        /// </summary>
        [Category("Content")]
        [DisplayName("Image")]
        [Description("The address of the image")]
        public ExpandableFieldPart ImageUrlContent
        {
            get { return _imageUrl.Content; }
            set { _imageUrl.Content = value; }
        }

        [Category("Content")]
        [DisplayName("Link")]
        [Description("The address the image links to")]
        public ExpandableFieldPart LinkContent
        {
            get { return _link.Content; }
            set { _link.Content = value; }
        }

        [Category("Content")]
        [DisplayName("Title")]
        [Description("The tooltip shown over the image")]
        public ExpandableFieldPart TitleContent
        {
            get { return _title.Content; }
            set { _title.Content = value; }
        }

        [Category("Content")]
        [DisplayName("Alternative text")]
        [Description("The text shown where the image is not")]
        public ExpandableFieldPart AltTextContent
        {
            get { return _altText.Content; }
            set { _altText.Content = value; }
        }

        /// <summary>
        /// Copies this image and binds the copy to the given part. Clone below returns a copy
        /// without assigning Part.
        /// </summary>
        public override IFragment CreateFragment(PartBase part)
        {
            HyperlinkedImage fragment = new HyperlinkedImage(this);
            fragment.Part = part;
            return fragment;
        }

        public override object Clone()
        {
            return new HyperlinkedImage(this);
        }

        public override void Compile(TemplateCompiler compiler)
        {
            // The sequence number suffixes every variable this image generates. With sequence 7
            // the writers are twImageLink_7, twImageTitle_7 and twImageAlt_7, and the non-HTML
            // writer is imageHyperlink_7.
            int sequence = compiler.GetNextSequence();
            string link = Hyperlink.CompileToPlainText(compiler, _link, "twImageLink_" + sequence);
            string title = Hyperlink.CompileToPlainText(compiler, _title, "twImageTitle_" + sequence);
            string altText = Hyperlink.CompileToPlainText(compiler, _altText, "twImageAlt_" + sequence);
            // CompileToPlainText pops the output name it pushes, so OutputName here is the image's
            // own output again, and it stays so after the image address is compiled below.
            CodeExpression output = new CodeVariableReferenceExpression(compiler.OutputName);

            // The choice goes by the writer type on top of the output name stack, so the same
            // template compiles to different code for HTML and for other formats.
            if (typeof(HtmlTextWriter).IsAssignableFrom(compiler.OutputNameStack.Peek().Type))
            {
                // Only HTML shows the image, so only this branch declares a writer for its
                // address.
                string imageUrl = Hyperlink.CompileToPlainText(compiler, _imageUrl, "twImageUrl_" + sequence);
                // Fixed markup to the base writer, the values through the writer (escaped)
                compiler.CompileBaseWriterConstant("<a href='");
                WriteText(compiler, output, link);
                compiler.CompileBaseWriterConstant("' title='");
                WriteText(compiler, output, title);
                compiler.CompileBaseWriterConstant("'><img src='");
                WriteText(compiler, output, imageUrl);
                compiler.CompileBaseWriterConstant("' alt='");
                WriteText(compiler, output, altText);
                compiler.CompileBaseWriterConstant("' border=0></a>");
            }
            else
            {
                // The alternative text becomes the visible link text and the title becomes the
                // tooltip. The image address is not used here.
                Hyperlink.CompileHyperlinkWriter(compiler, "imageHyperlink_" + sequence, altText, link, title);
            }
        }

        /// <summary>
        /// Emits output.Write(writer.ToString()) for a writer declared by CompileToPlainText. When
        /// the field or its content was null, that writer has nothing compiled into it.
        /// </summary>
        private static void WriteText(TemplateCompiler compiler, CodeExpression output, string writerName)
        {
            compiler.Statements.Add(new CodeMethodInvokeExpression(output, "Write",
                new CodeMethodInvokeExpression(new CodeVariableReferenceExpression(writerName), "ToString")));
        }
    }
}
