// Stand-in for TX Text Control: its enums, settings and event data.
using System;

namespace TXTextControl
{
    public enum StreamType { RichTextFormat, PlainText, HTMLFormat, InternalFormat }
    public enum StringStreamType { RichTextFormat, PlainText, HTMLFormat, InternalFormat }
    public enum ApplicationFieldFormat { Undefined, MSWord, MSWordTocEntry }
    public enum HorizontalAlignment { Left, Center, Right, Justify }
    public enum ListType { None, Bulleted, Numbered }
    public enum FontUnderlineStyle { None, Single, Double, Dotted }
    public enum TextFieldPosition { InsideTextField, Before, After }
    public enum EditMode { Edit, Normal = Edit, ReadOnly, ReadAndSelect }
    public enum BorderStyle { None, FixedSingle, Fixed3D }

    [Flags]
    public enum FindOptions
    {
        None = 0,
        MatchCase = 1,
        MatchWholeWord = 2,
        Reverse = 4,
        NoMessageBox = 8,
        MatchSubstring = 16,
        MatchBoth = 32
    }

    /// <summary>The older name of the underline styles: a continuous line is the single underline.</summary>
    public static class Lines
    {
        public const FontUnderlineStyle Continuous = FontUnderlineStyle.Single;
    }

    public class LoadSettings
    {
        public ApplicationFieldFormat ApplicationFieldFormat { get; set; }
    }

    /// <summary>A caret position: a 0-based text position and its side of a text field.</summary>
    public class InputPosition
    {
        public InputPosition(int textPosition) : this(textPosition, TextFieldPosition.InsideTextField) { }

        public InputPosition(int textPosition, TextFieldPosition textFieldPosition)
        {
            TextPosition = textPosition;
            TextFieldPosition = textFieldPosition;
        }

        public int TextPosition { get; private set; }
        public TextFieldPosition TextFieldPosition { get; private set; }
    }

    public class TextFieldEventArgs : EventArgs
    {
        public TextFieldEventArgs(TextField textField) { TextField = textField; }
        public TextField TextField { get; private set; }
    }

    public delegate void TextFieldEventHandler(object sender, TextFieldEventArgs e);

    public class HypertextLink
    {
        public HypertextLink(string text, string target) { Text = text; Target = target; }
        public string Text { get; private set; }
        public string Target { get; private set; }
    }

    public class HypertextLinkEventArgs : EventArgs
    {
        public HypertextLinkEventArgs(HypertextLink link) { HypertextLink = link; }
        public HypertextLink HypertextLink { get; private set; }
    }

    public delegate void HypertextLinkEventHandler(object sender, HypertextLinkEventArgs e);
}
