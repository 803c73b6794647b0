using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Xml.Serialization;
using Melmeto.Common;
using Melmeto.Common.Attributes;
using Melmeto.Data.Converters;
using Melmeto.Data.Converters.Attributes;
using Melmeto.Data.Templates.Renderer.Helpers;
using Melmeto.Data.Templates.Resources;

namespace Melmeto.Data.Templates.Components
{
    /// <summary>
    /// Renders a block of text, either styled or as raw markup.
    /// </summary>
    [Serializable]
    [SupportedProducts(SupportedProductFlags.None)]
    [Renderer.Helpers.InsertableComponent("TextBlock", "Melmeto.Data.Templates.Components.TextBlock")]
    public class TextBlock : InsertableComponent, IFragmentEditor, ICopy<TextBlock>
    {
        #region Private instance fields

        private string _content;
        private readonly string _defaultDisplayName = Localize.TextBlock_DefaultDisplayName_Text_Block;

        #endregion

        #region Constructors and Destructor

        /// <summary>
        /// Default Constructor
        /// Prefer this constructor for Serialization and in contexts that don't need an IPart (e.g WebConsole)
        /// otherwise use the constructor that accepts an IPart
        /// </summary>
        public TextBlock()
        {
            DisplayName = _defaultDisplayName;
        }

        /// <summary>
        /// For use in DesignTime.
        /// </summary>
        /// <param name="part"></param>
        public TextBlock(PartBase part)
            : base(part)
        {
            DisplayName = _defaultDisplayName;
        }

        public TextBlock(IInsertableObject insertableObject, PartBase part)
            : base(insertableObject, part)
        {
            DisplayName = _defaultDisplayName;
        }

        /// <summary>
        /// Copy Constructor.
        /// </summary>
        /// <param name="other"></param>
        public TextBlock(TextBlock other)
            : base(other)
        {

        }
    
        /// <summary>
        /// CopyFrom InternalCopyFrom.
        /// </summary>
        /// <param name="other"></param>
        protected override void InternalCopyFrom(object other)
        {
            // A non-TextBlock argument arrives as null, and CopyFrom then throws when it reads
            // other.Content.
            CopyFrom(other as TextBlock);
        }
    
        #endregion

        #region ICopy<TextBlock> Members

        /// <summary>
        /// CopyFrom.
        /// </summary>
        /// <param name="other"></param>
        public void CopyFrom(TextBlock other)
        {
            base.CopyFrom(other);

            // Set through the property, so copying raises a change notification. TreatAsMarkup is
            // copied as well.
            TreatAsMarkup = other.TreatAsMarkup;
            Content = other.Content;
        }

        #endregion

        #region Public instance properties

        [LocalizedDisplayName(typeof(TextBlock), "TextBlock_Content_DisplayName")]
        [LocalizedCategory(typeof(TextBlock), "TextBlock_Content_Category")]
        [LocalizedDescription(typeof(TextBlock), "TextBlock_Content_Description")]
        [Browsable(true)]
        [WebEditorModel("Melmeto.WebConsole.Models.PropertyEditor.MultilineStringPropertyEditorModel")]
        [Editor(typeof(MultilineStringEditor), typeof(UITypeEditor))]
        public string Content
        {
            get
            {
                return _content;
            }
            set
            {
                // Every assignment raises a change, even when the value is unchanged.
                _content = value;
                FireChanged();
            }
        }

        /// <summary>
        /// Gets the default display name.
        /// </summary>
        [LocalizedDefaultValue(typeof(TextBlock), "TextBlock_DefaultDisplayName_Text_Block")]
        [Browsable(false)]
        public override string DisplayName
        {
            get { return _defaultDisplayName; }
        }

        /// <summary>
        /// Get Category.
        /// </summary>
        public override string Category
        {
            get
            {
                return Localize.TextBlock_Category_Advanced;
            }
        }

        /// <summary>
        /// Get CategorySort.
        /// </summary>
        public override string CategorySort
        {
            get
            {
                return "1";
            }
        }

        /// <summary>
        /// Gets description.
        /// </summary>
        public override string Description
        {
            get
            {
                return Localize.TextBlock_Description_A_block_of_text__with_specified_font__colour_and_formatting_;
            }
        }

        /// <summary>
        /// Gets the icon.
        /// </summary>
        public override Icon Icon
        {
            get
            {
                return Icons.Text;
            }
        }

        /// <summary>
        /// Create a new Fragment.
        /// </summary>
        /// <param name="part"></param>
        /// <returns></returns>
        public override IFragment CreateFragment(PartBase part)
        {
            return new TextBlock(part);
        }

        /// <summary>
        /// Pre render final.
        /// </summary>
        /// <param name="imprint"></param>
        public override void PreRenderFinal(RenderedImprint imprint)
        {
        }

        /// <summary>
        /// Render final.
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="imprint"></param>
        public override void RenderFinal(IMelmetoTextWriter writer, RenderedImprint imprint)
        {
            // A null or empty Content renders nothing, not even the wrapping span.
            if (string.IsNullOrEmpty(Content))
                return;

            // The output is wrapped in a span through the Encapsulator, which is disposed after
            // the content is written.
            using (new Encapsulator(writer, this, "<span>"))
            {
                if (TreatAsMarkup)
                {
                    // Markup mode writes Content straight to the underlying writer with no styling
                    // or encoding, so the text must already be valid markup.
                    writer.BaseWriter.Write(Content);
                }
                else
                {
                    // Plain mode applies the block's CharacterStyle to the text.
                    ConstantFragment.RenderTextWithStyle(writer, CharacterStyle, Content);
                }
            }
        }

        //overridden to return a new copy rather than copying the original pointer
        //which is needed since the class is used by reference rather than by value
        /// <summary>
        /// Clone this instance of the TextBlock.
        /// </summary>
        /// <returns>Returns a clone of this instance of the TextBlock.</returns>
        public override object Clone()
        {
            return new TextBlock(this);
        }

        public bool TreatAsMarkup
        {
            get; set;
        }

        /// <summary>
        /// The company detail (a CorporateAssets.PropertyNames name) whose value replaces the text
        /// when the designer's corporate assets are imported; null for plain text.
        /// </summary>
        [Browsable(false)]
        [DefaultValue(null)]
        public string LinkToCorporateAsset { get; set; }

        /// <summary>Compiled templates write the text in the block's style (as markup when TreatAsMarkup).</summary>
        public override void Compile(TemplateCompiler compiler)
        {
            if (string.IsNullOrEmpty(Content))
                return;
            compiler.CompileStyledOutput(new System.CodeDom.CodePrimitiveExpression(Content), CharacterStyle, TreatAsMarkup);
        }

        /// <summary>
        /// In this version we have no smart tag
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool HasSmartTag
        {
            get { return false; }
        }

        [XmlIgnore]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool ShowSmartTagOnNew
        {
            get { return false; }
        }

        /// <summary>
        /// No smart tag is shown; OK is returned so callers carry on as if the edit was accepted.
        /// </summary>
        public DialogResult ShowSmartTag(int top, int left)
        {
            return DialogResult.OK;
        }

        public DialogResult ShowSmartTag()
        {
            return DialogResult.OK;
        }

        #endregion

        #region Object Methods

        /// <summary>
        /// To String.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Returns null when Content has not been set.
            return Content;
        }

        #endregion
    }
}
