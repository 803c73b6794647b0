// Stand-in for the syntax-highlighting script editor control (renamed into Melmeto.Common.UI.SyntaxEditor):
// the editor is a multi-line TextBox showing its Document's text (read-only when the document is), with the
// margin, renderer and language settings the wizard pages set kept as plain values.
using System.Drawing;
using System.Windows.Forms;

namespace Melmeto.Common.UI.SyntaxEditor
{
    public enum SyntaxEditorSplitType
    {
        None,
        DualHorizontal,
        DualVertical,
        FourWay
    }

    public enum WordWrapType
    {
        None,
        Word,
        Character
    }

    public class SyntaxLanguage
    {
        public SyntaxLanguage(string key)
        {
            Key = key;
        }

        public string Key { get; private set; }
    }

    public class Document
    {
        public bool AutoCaseCorrectOnlyOnModification { get; set; }
        public bool AutoConvertTabsToSpaces { get; set; }
        public bool AutoTrimTrailingWhitespaceOnPaste { get; set; }
        public bool AutoTrimTrailingWhitespaceOnTextReplacement { get; set; }
        public SyntaxLanguage CurrentLanguage { get; set; }
        public bool LineModificationMarkingEnabled { get; set; }
        public bool ReadOnly { get; set; }
    }

    public class SyntaxEditor : TextBox
    {
        private Document document = new Document();

        public SyntaxEditor()
        {
            Multiline = true;
            ScrollBars = ScrollBars.Both;
            WordWrap = WordWrapType.None;
        }

        public Document Document
        {
            get { return document; }
            set
            {
                document = value ?? new Document();
                ReadOnly = document.ReadOnly;
            }
        }

        public Drawing.VisualStudio2005SyntaxEditorRenderer Renderer { get; set; }

        /// <summary>
        /// These margin, spelling and split settings are only stored: the TextBox draws no margins
        /// or line numbers and never splits its view, while the editor control it imitates acts on
        /// each of them.
        /// </summary>
        public int IndicatorMarginWidth { get; set; }
        public bool LineNumberMarginVisible { get; set; }
        public int LineNumberMarginWidth { get; set; }
        public int SelectionMarginWidth { get; set; }
        public bool SpellingEnabled { get; set; }
        public SyntaxEditorSplitType SplitType { get; set; }

        public new WordWrapType WordWrap
        {
            // A TextBox wraps only at words, so a wrap type set to Character reads back as Word
            // here.
            get { return base.WordWrap ? WordWrapType.Word : WordWrapType.None; }
            set
            {
                base.WordWrap = value != WordWrapType.None;
                ScrollBars = base.WordWrap ? ScrollBars.Vertical : ScrollBars.Both;
            }
        }
    }
}

namespace Melmeto.Common.UI.SyntaxEditor.Resources
{
    public static class LanguageResource
    {
        public static readonly SyntaxLanguage PowerShell = new SyntaxLanguage("PowerShell");
    }
}

namespace Melmeto.Common.UI.SyntaxEditor.Drawing
{
    public enum SimpleBorderStyle
    {
        None,
        ThinSolid,
        Fixed3D
    }

    public class SimpleBorder
    {
        public Color Color { get; set; }
        public SimpleBorderStyle Style { get; set; }
    }

    public class VisualStudio2005SyntaxEditorRenderer
    {
        public SimpleBorder Border { get; set; }
    }
}
