using System.Collections.Generic;
using Melmeto.Data.Converters.FormatWriters;
using Melmeto.Data.DOM.Html;

namespace Melmeto.Data.Converters
{
    /// <summary>
    /// A stack of character styles as a template is compiled or written: a layout pushes its
    /// style, the components inside push theirs, and the style in force is all of them merged,
    /// the innermost winning. Writers and the template compiler each keep three: the current
    /// style, the style of constant text and the style of fields.
    /// </summary>
    public class CharacterStyle
    {
        private readonly Stack<CharacterFormatWriter> _styles = new Stack<CharacterFormatWriter>();

        /// <summary>Pushes a style; a null style is pushed too (so each push has its pop) and adds nothing.</summary>
        public void PushStyle(CharacterFormatWriter style)
        {
            _styles.Push(style);
        }

        /// <summary>Pushes the style in force on another stack.</summary>
        public void PushStyle(CharacterStyle style)
        {
            _styles.Push(style == null ? null : style.Style);
        }

        public CharacterFormatWriter PopStyle()
        {
            return _styles.Pop();
        }

        public int Count
        {
            get { return _styles.Count; }
        }

        /// <summary>The pushed styles merged from the outermost to the innermost.</summary>
        public CharacterFormatWriter Style
        {
            get
            {
                CharacterFormatWriter merged = new CharacterFormatWriter();
                CharacterFormatWriter[] styles = _styles.ToArray();
                for (int i = styles.Length - 1; i >= 0; i--)
                {
                    if (styles[i] != null)
                        merged.Merge(styles[i]);
                }
                return merged;
            }
        }

        /// <summary>True when any pushed style sets something.</summary>
        public bool HasEffect
        {
            get { return Style.HasEffect; }
        }

        /// <summary>
        /// Puts the style in force into the tag's style attribute; with fontOnly, only its font
        /// face and size.
        /// </summary>
        public void ApplyStyle(HtmlTag tag, bool fontOnly)
        {
            CharacterFormatWriter style = Style;
            if (fontOnly)
            {
                CharacterFormatWriter font = new CharacterFormatWriter();
                font.FontFace = style.FontFace;
                font.FontSize = style.FontSize;
                font.FontSizeFloat = style.FontSizeFloat;
                style = font;
            }
            style.ApplyStyle(tag);
        }
    }
}
