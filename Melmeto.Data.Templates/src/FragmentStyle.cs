using System;
using System.ComponentModel;
using Melmeto.Data.Converters.FormatWriters;

namespace Melmeto.Data.Templates
{
    /// <summary>
    /// The character style of one fragment: the character format (font, size, colours, weight)
    /// with its inheritance from an owner style. Render opens it on the writer, Unrender closes
    /// it (HTML: a font tag, RTF: a group; plain text has no style). Compiled templates declare
    /// one per field and set its properties.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class FragmentStyle : CharacterFormatWriter
    {
        public FragmentStyle() { }

        public FragmentStyle(FragmentStyle other) : base(other) { }

        /// <summary>Raised when a property of the style changes (the format's change event).</summary>
        public event EventHandler StyleChanged
        {
            add { FormatChanged += value; }
            remove { FormatChanged -= value; }
        }

        /// <summary>Puts the style into the tag's style attribute; with fontOnly, only its font face and size.</summary>
        public void ApplyStyle(Melmeto.Data.DOM.Html.HtmlTag tag, bool fontOnly)
        {
            if (!fontOnly)
            {
                ApplyStyle(tag);
                return;
            }
            CharacterFormatWriter font = new CharacterFormatWriter();
            font.FontFace = FontFace;
            font.FontSize = FontSize;
            font.FontSizeFloat = FontSizeFloat;
            font.ApplyStyle(tag);
        }

        public override object Clone()
        {
            return new FragmentStyle(this);
        }
    }
}
